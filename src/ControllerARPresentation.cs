/*
 * Runs the part shared by all AR scenes. Start finds the image target, prepares the GUI and empty
 * caches, then starts the asset bundle loader. LoadModel_FromAB, LoadMaterial_FromAB and
 * LoadSprite_FromAB fill those caches. TargetFound and TargetLost show or hide the loaded models
 * and forward the event to the scene's own controller. That controller is chosen by the current
 * scene name and, for SantaClausAR and WiseMenAR, by the number after the underscore in
 * Utils.ASSETBUNDLE_DOWNLOAD. The same dispatch serves LoadScene, start and stop, and ExitHandler
 * stops everything, frees memory and returns to the Start scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Vuforia;

public class ControllerARPresentation : MonoBehaviour {
	
	//--------DECLARE VARIABLES
	private static ControllerARPresentation instance;

	//STATIC
	private const string IMAGETARGET_NAME = "ImageTarget";
	/// <summary>
	/// Found by name in Start; both fields are read once there and are not refreshed when
	/// UpdateSizeImageTracker rescales the target.
	/// </summary>
	private GameObject imageTargetGO;
	private Vector2 sizeImageTarget;

	/// <summary>
	/// Read only by CheckLoadAsset; when it is null or empty, every check returns false.
	/// </summary>
	private List<string> assetsToLoad;
	/// <summary>
	/// Every model passed to LoadModel_FromAB; ShowRenderers walks this list on target found and
	/// lost.
	/// </summary>
	private List<GameObject> renderGOs;
	/// <summary>
	/// Keyed by asset name; a second asset with the same name replaces the first.
	/// </summary>
	private Dictionary<string, Material> materialsList;
	private Dictionary<string, Sprite> spritesList;
	/// <summary>
	/// While true, Escape in Update does not stop the presentation; set through SetIsLoading.
	/// </summary>
	private bool isLoading;
	/// <summary>
	/// Makes the scene presentation start only on the first target detection; later detections only
	/// forward found or lost.
	/// </summary>
	private bool initPresentation;
	/// <summary>
	/// Set from outside through SetChangeOrientation and consumed by the next Update, which reloads
	/// the screen configuration once.
	/// </summary>
	private bool changeOrientation;


	//-------LOAD FUNCTIONS
	private void Start () {
		// GameObject.Find returns null if no active object named ImageTarget exists, and the next
		// line would then throw, so the scene must contain it.
		this.imageTargetGO = GameObject.Find (IMAGETARGET_NAME);
		this.sizeImageTarget = this.imageTargetGO.GetComponent<ImageTargetAbstractBehaviour>().GetSize();

		// Only bundle key "3_4" enables the FrostEffect on the main camera; any other key disables
		// it, and the camera must carry that component either way.
		if (Utils.ASSETBUNDLE_DOWNLOAD.Equals ("3_4")) {
			Camera.main.gameObject.GetComponent<FrostEffect> ().enabled = true;
		} else {
			Camera.main.gameObject.GetComponent<FrostEffect> ().enabled = false;
		}


		if (Application.isEditor) { //GUI only in Editor
			Utils.LoadLangConfig ();
		}
		Utils.LoadGUILoading ();

		// Must run before the bundle load below: it creates the lists and dictionaries the
		// LoadXxx_FromAB methods write into, and sets the static instance other controllers read
		// through GetInstance.
		LoadAuxVariables ();
		GUIARView.GetInstance ().LoadActionsButtons ();
		Utils.UpdteGUILabels ();
		Utils.ShowLoading (false);

		this.changeOrientation = false;  //avoid layout update

		LoadComponentsFromAssetBundle ();
	}

	public void SetChangeOrientation (bool value) {
		this.changeOrientation = value;
	}

	/// <summary>
	/// True resets the target to identity rotation at the world origin; false rotates it -90
	/// degrees about X and does not change its position.
	/// </summary>
	public void NotificateChangeOrientation (bool paper_monitor) {
		if (paper_monitor) {
			this.imageTargetGO.transform.localRotation = Quaternion.identity;
			this.imageTargetGO.transform.position = Vector3.zero;
		} else {
			Vector3 pos = this.imageTargetGO.transform.position;
			pos.y -= this.sizeImageTarget.y / 2F; //movemos la mitad del ejeY de la textura = eje Z del telefono papel
			this.imageTargetGO.transform.localRotation = Quaternion.Euler (-90, 0, 0);
		}
	}

	/// <summary>
	/// The loader runs as a coroutine on this component, so StopAllCoroutines in StopPresentation
	/// also halts it; GC.Collect runs right after the coroutine's first step, not after loading
	/// finishes.
	/// </summary>
	private void LoadComponentsFromAssetBundle () {
		StartCoroutine(Loader.GetAssetBundleFromURLPath(true));

		//DEBUG - CLEAN ASSET BUNDLES
		System.GC.Collect();
	}

	/// <summary>
	/// Returns false with a warning when the list is null or empty; otherwise
	/// Utils.ContainsItemList decides the name match.
	/// </summary>
	public bool CheckLoadAsset (string namePrefab) {
		if (this.assetsToLoad != null && this.assetsToLoad.Count > 0) {
			return Utils.ContainsItemList(this.assetsToLoad, namePrefab);
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": CheckLoadPrefab(): <prefabsToLoad> list it NULL or empty");
			return false;
		}
	}

	private void LoadAuxVariables () {
		instance = this;

		this.isLoading = false;
		this.initPresentation = false;
		this.renderGOs = new List<GameObject> ();
		this.materialsList = new Dictionary<string, Material> ();
		this.spritesList = new Dictionary<string, Sprite> ();

	}

	/// <summary>
	/// Instantiated copies carry a "(Clone)" suffix; removing it lets lookups by name, such as
	/// GameObject.Find, match the prefab name.
	/// </summary>
	public void LoadModel_FromAB (GameObject go) {
		if (go != null) {
			//Remove clone string from GameObject name
			go.name = go.name.Replace("(Clone)", string.Empty);
			go.transform.position = Vector3.zero; //position
			// The Model3D tag is how ControllerChristmasGreetingAR finds these objects to hide,
			// reveal and fade them.
			go.transform.tag = "Model3D";

			this.renderGOs.Add (go);


			//Get value actual asset to scale image tarjet
			float faceScale = AssetsToLoad.CheckSizeAsset (Utils.ASSETBUNDLE_DOWNLOAD);
			if (faceScale != -1F) {
				UpdateSizeImageTracker (faceScale);
			}
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": LoadModelFromAB(): GameObject<go> is NULL");
		}
	}

	/// <summary>
	/// Divides the tracked size of each ImageTarget in every active data set by newSize. Each set
	/// is deactivated while its sizes change and reactivated after, then the ImageTarget object's
	/// local scale is divided by the same factor. For example, newSize 2 turns a 0.2 x 0.3 target
	/// into 0.1 x 0.15 and a scale of 1 into 0.5.
	/// </summary>
	private void UpdateSizeImageTracker (float newSize) {
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker> (); //ObjectTracker type from Vuforia SDK
		if (tracker != null) {
			for (int i = 0; i < tracker.GetActiveDataSets().ToList().Count; i++) {
				DataSet dataSet = tracker.GetActiveDataSets().ToList()[i];
				tracker.DeactivateDataSet(dataSet); //2. Deactivate data set
				
				for (int j = 0; j < dataSet.GetTrackables().ToList().Count; j++) {
					Trackable trackable = dataSet.GetTrackables().ToList()[j];
					
					if (trackable is ImageTarget) { //only update values for ImageTarget
						ImageTarget imageTarget = trackable as ImageTarget;
						Debug.LogWarning (imageTarget.Name);
						imageTarget.SetSize(imageTarget.GetSize() / newSize);
					}
				}
				
				tracker.ActivateDataSet(dataSet); //3. Reactivate data set
			}
			
			
			//Update scale image tracker
			GameObject.Find (IMAGETARGET_NAME).transform.localScale /= newSize;
		} else {
			Debug.LogWarning ("ERROR: " + this.GetType () + ": UpdateSizeImageTracker(): ObjectTracker<tracker> is NULL");
		}
	}

	/// <summary>
	/// Forwards LoadScene to the current scene's controller. For SantaClausAR and WiseMenAR, the
	/// controller is picked by the integer after the first underscore of the bundle key, so "3_2"
	/// gives 2. The key must contain an underscore followed by an integer, or Split or Parse
	/// throws; unknown scenes and numbers do nothing.
	/// </summary>
	public void LoadScene () {
		int selectedSanta = -1;

		switch (Utils.GetCurrentScene ()) {
			case "ChristmasGreetingAR":
				ControllerChristmasGreetingAR.GetInstance().LoadScene();
				break;
			case "SantaClausAR":
				selectedSanta = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
				switch (selectedSanta) {
					case 0:
						ControllerSantaClaus_0.GetInstance().LoadScene();
						break;
					case 1:
						ControllerSantaClaus_1.GetInstance().LoadScene();
						break;
					case 2:
						ControllerSantaClaus_2.GetInstance().LoadScene();
						break;
					case 3:
						ControllerSantaClaus_3.GetInstance().LoadScene();
						break;
					case 4:
						ControllerSantaClaus_4.GetInstance().LoadScene();
						break;
				}
				break;
			case "WiseMenAR":
				int selectedWiseMen = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
				switch (selectedWiseMen) {
				case 0:
					ControllerWiseMen_0.GetInstance().LoadScene();
					break;
				case 1:
					ControllerWiseMen_1.GetInstance().LoadScene();
					break;
				case 2:
					ControllerWiseMen_2.GetInstance().LoadScene();
					break;
				case 3:
					ControllerWiseMen_3.GetInstance().LoadScene();
					break;
				case 4:
					ControllerWiseMen_4.GetInstance().LoadScene();
					break;
				case 5:
					ControllerWiseMen_5.GetInstance().LoadScene();
					break;
				}
				break;
		}
	}

	/// <summary>
	/// Indexer assignment adds or replaces, so reloading a material with the same name overwrites
	/// the cached one.
	/// </summary>
	public void LoadMaterial_FromAB (Material mat) {
		if (mat != null) {
			this.materialsList[mat.name] = mat;
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": LoadMaterialFromAB(): Material<mat> is NULL");
		}
	}

	public void LoadSprite_FromAB (Sprite sprite) {
		if (sprite != null) {
			this.spritesList[sprite.name] = sprite;
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": LoadSprite_FromAB(): Sprite<sprite> is NULL");
		}
	}

	/// <summary>
	/// Returns null with a warning for a null or empty name or a name not cached, so callers must
	/// handle null.
	/// </summary>
	public Material GetMaterial (string nameMat) {
		if (nameMat != null && !nameMat.Equals(string.Empty)) {
			if (this.materialsList.ContainsKey(nameMat)) {
				return this.materialsList[nameMat];
			} else {
				Debug.LogWarning("ERROR: " + this.GetType() + ": GetMaterial(): Not key found in list: <" + nameMat + ">");
				return null;
			}
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": GetMaterial(): string<nameMat> is NULL or empty");
			return null;
		}
	}

	/// <summary>
	/// Same lookup rules as GetMaterial, applied to the sprite cache.
	/// </summary>
	public Sprite GetSprite (string nameSprite) {
		if (nameSprite != null && !nameSprite.Equals(string.Empty)) {
			if (this.spritesList.ContainsKey(nameSprite)) {
				return this.spritesList[nameSprite];
			} else {
				Debug.LogWarning("ERROR: " + this.GetType() + ": GetSprite(): Not key found in list: <" + nameSprite + ">");
				return null;
			}
		} else {
			Debug.LogWarning("ERROR: " + this.GetType() + ": GetSprite(): string<nameSprite> is NULL or empty");
			return null;
		}
	}

	/// <summary>
	/// Returns -1 only before LoadAuxVariables has created the dictionary.
	/// </summary>
	public int GetLengthSprites () {
		if (this.spritesList != null) {
			return this.spritesList.Count;
		} else {
			return -1;
		}
	}








	/// <summary>
	/// instance is set in LoadAuxVariables during Start, so this returns null until then.
	/// </summary>
	public static ControllerARPresentation GetInstance(){
		return instance;
	}

	public void SetIsLoading (bool value) {
		this.isLoading = value;
	}
	private void Update () {
		// Escape stops the scene's presentation unless isLoading is set.
		if (Input.GetKey (KeyCode.Escape) && !this.isLoading) {
			StopPresentation_DependingOnScene ();
		}

		// The flag is cleared after one reload, so each SetChangeOrientation(true) triggers a
		// single LoadScreenConfiguration.
		if (this.changeOrientation) {
			Utils.LoadScreenConfiguration ();
			this.changeOrientation = false;
		}
	}

	public void TargetFound () {
		Debug.LogWarning ("TargetFound");
		ShowRenderers (true);
		GUIARView.GetInstance ().ShowShareButton (true, true);

		// CatalogueAR handles the event itself and never starts a presentation; other scenes start
		// theirs on the first detection and then get the found notification.
		if (Utils.GetCurrentScene ().Equals ("CatalogueAR")) {
			//1.CALL SPRITES CONTROLLERS_AR (PREFABS CAT)
			ControllerCatalogueAR.GetInstance().TargetFound();
		} else {
			if (!this.initPresentation) {
				this.initPresentation = true;
				StartPresentation_DependingOnScene ();
			}

			TargetFoundLostAux_DependingOnScene (true);
		}
	}

	/// <summary>
	/// Only SantaClausAR with bundle number 2 reacts to found or lost; every other scene and number
	/// is ignored.
	/// </summary>
	private void TargetFoundLostAux_DependingOnScene (bool tFound) {
		switch (Utils.GetCurrentScene ()) {
				case "SantaClausAR":
				int selected = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
					if (selected == 2) { //GIFTS
						ControllerSantaClaus_2.GetInstance().Actions_TargetFoundLost(tFound);
					}
				break;
		}
	}

	/// <summary>
	/// Same dispatch as LoadScene but calls StartPresentation; reached only once, guarded by
	/// initPresentation.
	/// </summary>
	private void StartPresentation_DependingOnScene () {
		int selectedSanta = -1;

		switch (Utils.GetCurrentScene ()) {
		case "ChristmasGreetingAR":
			ControllerChristmasGreetingAR.GetInstance().StartPresentation();
			break;
		case "SantaClausAR":
			selectedSanta = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
			switch (selectedSanta) {
				case 0:
					ControllerSantaClaus_0.GetInstance().StartPresentation();
					break;
				case 1:
					ControllerSantaClaus_1.GetInstance().StartPresentation();
					break;
				case 2:
					ControllerSantaClaus_2.GetInstance().StartPresentation();
					break;
				case 3:
					ControllerSantaClaus_3.GetInstance().StartPresentation();
					break;
				case 4:
					ControllerSantaClaus_4.GetInstance().StartPresentation();
					break;
			}
			break;
		case "WiseMenAR":
			int selectedWiseMen = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
			switch (selectedWiseMen) {
				case 0:
					ControllerWiseMen_0.GetInstance().StartPresentation();
					break;
				case 1:
					ControllerWiseMen_1.GetInstance().StartPresentation();
					break;
				case 2:
					ControllerWiseMen_2.GetInstance().StartPresentation();
					break;
				case 3:
					ControllerWiseMen_3.GetInstance().StartPresentation();
					break;
				case 4:
					ControllerWiseMen_4.GetInstance().StartPresentation();
					break;
				case 5:
					ControllerWiseMen_5.GetInstance().StartPresentation();
					break;
			}
			break;
		}
	}

	/// <summary>
	/// Mirrors TargetFound but hides the renderers last, after the scene controller has been told.
	/// initPresentation is not reset, so the next detection does not restart the presentation.
	/// </summary>
	public void TargetLost () {
		GUIARView.GetInstance ().ShowShareButton (false, false);

		if (Utils.GetCurrentScene ().Equals ("CatalogueAR")) {
			ControllerCatalogueAR.GetInstance().TargetLost();
		} else {
			TargetFoundLostAux_DependingOnScene (false);
		}

		ShowRenderers (false);
	}

	/// <summary>
	/// Entries that have become null, such as destroyed objects, only log a warning in ShowGO.
	/// </summary>
	private void ShowRenderers (bool show) {
		foreach (GameObject go in this.renderGOs) {
			ShowGO (go, show);
		}
	}

	/// <summary>
	/// Hides without deactivating: renderers and canvases are disabled and particle systems stopped
	/// on the object and its active children, so scripts on them keep running.
	/// </summary>
	private void ShowGO (GameObject go, bool show) {
		if (go != null) {
			Renderer[] rendererGO = go.GetComponentsInChildren<Renderer> ();
			foreach (Renderer render in rendererGO) {
				render.enabled = show;
			}

			Canvas[] canvasGO = go.GetComponentsInChildren<Canvas> ();
			foreach (Canvas canvas in canvasGO) {
				canvas.enabled = show;
			}

			ParticleSystem[] particleGO = go.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem particle in particleGO) {
				if (show) {
					particle.Play();
				} else {
					particle.Stop();
				}
			}
		} else {
			Debug.LogWarning ("ERROR: ShowGO(): GameObject<go> is NULL or empty");
		}
	}

	/// <summary>
	/// StopPresentation runs first because its StopAllCoroutines would otherwise kill the
	/// FreeMemory_CO coroutine started next. After unused assets are unloaded, the black panel is
	/// shown. Its callback unloads the bundle together with its loaded objects, collects garbage,
	/// clears the cache and loads Start.
	/// </summary>
	public void ExitHandler () {
		StopPresentation();
		StartCoroutine (FreeMemory_CO (() => {
			GUIBlackPanel.GetInstance().Show(true, true, () => {
				//MEMORY CLEAN
				Loader.ab.Unload (true);
				System.GC.Collect ();
				Utils.CleanCache ();

				Utils.LoadNextScene ("Start");
			});
		}));
	}

	//FreeMemory
	private IEnumerator FreeMemory_CO (Action finishAction) {
		// Yielding the AsyncOperation resumes only after the unload completes; a null finishAction
		// is skipped.
		AsyncOperation asyncOp = Resources.UnloadUnusedAssets ();
		yield return asyncOp;
		if (finishAction != null) {
			finishAction ();
		}
	}

	public void ViewPathHandler () {
		// Every scene other than SantaClausAR selects the wise men path.
		if (Utils.GetCurrentScene ().Equals ("SantaClausAR")) {
			Utils.TYPE_PATH = Utils.SANTACLAUS_NAME;
		} else {
			Utils.TYPE_PATH = Utils.WISEMEN_NAME;
		}

		Utils.LoadNextScene ("SelectionPointPath");
	}

	public void StopPresentation () {
		// StopAllCoroutines and CancelInvoke act only on this component; the scene controller's
		// own StopPresentation handles its coroutines.
		StopAllCoroutines ();
		CancelInvoke ();

		StopPresentation_DependingOnScene ();
	}

	/// <summary>
	/// Same dispatch as LoadScene but calls StopPresentation; also reached from Escape in Update.
	/// </summary>
	private void StopPresentation_DependingOnScene () {
		int selectedSanta = -1;
		switch (Utils.GetCurrentScene ()) {
		case "ChristmasGreetingAR":
			ControllerChristmasGreetingAR.GetInstance().StopPresentation();
			break;
		case "SantaClausAR":
			selectedSanta = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
			switch (selectedSanta) {
				case 0:
					ControllerSantaClaus_0.GetInstance().StopPresentation();
					break;
				case 1:
					ControllerSantaClaus_1.GetInstance().StopPresentation();
					break;
				case 2:
					ControllerSantaClaus_2.GetInstance().StopPresentation();
					break;
				case 3:
					ControllerSantaClaus_3.GetInstance().StopPresentation();
					break;
				case 4:
					ControllerSantaClaus_4.GetInstance().StopPresentation();
					break;
			}
			break;
		case "WiseMenAR":
			int selectedWiseMen = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());
			switch (selectedWiseMen) {
				case 0:
					ControllerWiseMen_0.GetInstance().StopPresentation();
					break;
				case 1:
					ControllerWiseMen_1.GetInstance().StopPresentation();
					break;
				case 2:
					ControllerWiseMen_2.GetInstance().StopPresentation();
					break;
				case 3:
					ControllerWiseMen_3.GetInstance().StopPresentation();
					break;
				case 4:
					ControllerWiseMen_4.GetInstance().StopPresentation();
					break;
				case 5:
					ControllerWiseMen_5.GetInstance().StopPresentation();
					break;
			}
			break;
		}
	}
}
