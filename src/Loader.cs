/*
 * Fetches an asset bundle over HTTP into a local folder, loads it, and hands its assets to
 * whichever scene is active. DownloadModelFromWeb and LoadModelFromWeb first run
 * CheckInternetConnection, then start either a download coroutine or ShowErrorConnection.
 * GetAssetBundleFromURLPath writes the bytes to disk and loads from that file, or with persistent
 * true loads the file already there. The static wwwRequest and ab are shared across these
 * coroutines. Every failure shows a translated message for TIME_SHOW_ERROR seconds and then loads
 * the "Start" scene.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class Loader {

	/// <summary>
	/// Default server root, used only when PlayerPrefs has no "BASE_URL" value; a platform folder
	/// and the bundle name are appended to it.
	/// </summary>
	private const string BASE_URL = "http://203.0.113.10/mods/MiteviaRA/";

	/// <summary>
	/// Address probed to test connectivity, overridable through the PlayerPrefs key "SAMPLE_WEB".
	/// </summary>
	private const string SAMPLE_WEB = "http://www.google.com";

	public const string PREFFIX_FILE = "file:///";

	/// <summary>
	/// Seconds an error message stays on screen before returning to the "Start" scene.
	/// </summary>
	public const float TIME_SHOW_ERROR = 4f;

	/// <summary>
	/// Bundle loaded by GetAssetBundleFromURLPath and read by ProcessInfo_FromAssetBundle_Sync, so
	/// it must be set before that call.
	/// </summary>
	public static AssetBundle ab;

	/// <summary>
	/// Shared by the connectivity probe and both downloads; each call replaces the previous
	/// request.
	/// </summary>
	public static UnityWebRequest wwwRequest = null;

	public static bool existsAB;

	private static Action<bool> fx;

	/// <summary>
	/// In the editor and on every platform except iPhone the "Android/" folder is used; with the
	/// default root and nameAB "x" on iPhone the result is the root followed by "IPhonePlayer/x".
	/// </summary>
	private static string GetURLToDownload(string nameAB)
	{
		string platform = "Android/";
		if (!Application.isEditor) {
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				platform = "IPhonePlayer/";
			}
		}
		
		return PlayerPrefs.GetString("BASE_URL", BASE_URL) + platform + nameAB;
	}

	/// <summary>
	/// No download handler is attached, so only the status matters: an HTTP error or a network
	/// error reports false, and anything else reports true once the request completes.
	/// </summary>
	public static IEnumerator CheckInternetConnection(Action<bool> action) {
		wwwRequest = new UnityWebRequest(PlayerPrefs.GetString("SAMPLE_WEB", SAMPLE_WEB));
		yield return wwwRequest.Send();

		if(wwwRequest.isHttpError || wwwRequest.isNetworkError) {
			action(false);
		} else {
			action(true);
		}
	}

	/// <summary>
	/// Only downloads and saves the bundle without loading it; finishAction runs once the file is
	/// written.
	/// </summary>
	public static void DownloadModelFromWeb(Action finishAction = null) {
		Utils.ExecuteCoroutine(CheckInternetConnection(isConnected => {
			Debug.LogWarning ("isConnected = " + isConnected);
			if(isConnected) {
				SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_Download"));
				Utils.ExecuteCoroutine(DownloadAssetbundleFromURLPath(finishAction));
			} else {
				Utils.ExecuteCoroutine(ShowErrorConnection());
			}
		}));
	}

	public static IEnumerator DownloadAssetbundleFromURLPath(Action finishAction = null){
		// The element label is set only when NAME_SCENE_COMPS is neither null nor empty.
		if (Utils.NAME_SCENE_COMPS != null && !Utils.NAME_SCENE_COMPS.Equals(string.Empty)) {
			SetNameElementToLoad_InScene (I18n.GetInstance().Translate(Utils.NAME_SCENE_COMPS));
		}

		string urlPath = string.Empty;
		string loadMessage = string.Empty;
		
		urlPath = GetURLToDownload(Utils.ASSETBUNDLE_DOWNLOAD);
		loadMessage = I18n.GetInstance().Translate("ML_Download");

		Debug.LogWarning("FROM: <" + urlPath + ">");
		wwwRequest = new UnityWebRequest(urlPath, UnityWebRequest.kHttpVerbGET);
		wwwRequest.downloadHandler = new DownloadHandlerBuffer();
		
		SetIsLoading_InScene(true);
		SetInfoProcess_InScene(loadMessage);

		yield return wwwRequest.Send();
		// The loading flag is cleared before the result is checked, so it is reset on both success
		// and failure.
		SetIsLoading_InScene(false);

		// On error the request is disposed, the message is shown, and the scene returns to
		// "Start"; finishAction is not called.
		if (wwwRequest.error != null) {
			Debug.LogWarning("ERROR:\n" + wwwRequest.error);
			HideInfoProgress_InScene();
			SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_ErrorConnection"));
			wwwRequest.Dispose();
			yield return new WaitForSeconds(TIME_SHOW_ERROR);
			BackPreviousSceneFromDownload();
			yield break;
		} else {
			// write to a file
			File.WriteAllBytes(Utils.PATH_ASSETBUNDLES + Utils.ASSETBUNDLE_DOWNLOAD, wwwRequest.downloadHandler.data);
			// The bytes are saved to PATH_ASSETBUNDLES and ASSETBUNDLE_DOWNLOAD joined by plain
			// concatenation, the same path GetAssetBundleFromURLPath later loads from.
			wwwRequest.Dispose();
			
		}

		if(finishAction != null) {
			finishAction();
		}

	}

	/// <summary>
	/// Always downloads a fresh copy, because persistent is passed as false.
	/// </summary>
	public static void LoadModelFromWeb() {
		Utils.ExecuteCoroutine(CheckInternetConnection(isConnected => {
			Debug.LogWarning ("isConnected = " + isConnected);
			if(isConnected) { 
				SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_Download"));
				Utils.ExecuteCoroutine(GetAssetBundleFromURLPath(false));
			} else {
				Utils.ExecuteCoroutine(ShowErrorConnection());
			}
		}));
	}

	/// <summary>
	/// Used when the connectivity probe fails: it shows the no-connection message, waits, then
	/// returns to "Start".
	/// </summary>
	public static IEnumerator ShowErrorConnection() {
		SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_NoConnection"));
		yield return new WaitForSeconds(TIME_SHOW_ERROR);
		BackPreviousSceneFromDownload();
	}

	/// <summary>
	/// With persistent true no request is made and the file already on disk is loaded; with false
	/// the bundle is first downloaded and written to that same file.
	/// </summary>
	public static IEnumerator GetAssetBundleFromURLPath(bool persistent){
		Debug.LogWarning("GetAssetBundleFromURLPath => persistente=" + persistent);
		if (Utils.NAME_SCENE_COMPS != null && !Utils.NAME_SCENE_COMPS.Equals(string.Empty)) {
			SetNameElementToLoad_InScene (I18n.GetInstance().Translate(Utils.NAME_SCENE_COMPS));
		}

		string urlPath = string.Empty;
		string loadMessage = string.Empty;
		if (persistent) {
			loadMessage = I18n.GetInstance().Translate("ML_LoadingComp");
		} else {
			urlPath = GetURLToDownload(Utils.ASSETBUNDLE_DOWNLOAD);
			loadMessage = I18n.GetInstance().Translate("ML_Download");
		}

		if(!persistent) {
			Debug.LogWarning("FROM: <" + urlPath + ">");
			wwwRequest = new UnityWebRequest(urlPath, UnityWebRequest.kHttpVerbGET);
			wwwRequest.downloadHandler = new DownloadHandlerBuffer();
			
			SetIsLoading_InScene(true);
			SetInfoProcess_InScene(loadMessage);
			yield return wwwRequest.Send();
			SetIsLoading_InScene(false);

			if (wwwRequest.error != null) {
				Debug.LogWarning("ERROR:\n" + wwwRequest.error);
				HideInfoProgress_InScene();
				SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_ErrorConnection"));
				yield return new WaitForSeconds(TIME_SHOW_ERROR);
				BackPreviousSceneFromDownload();
				yield break;
			} else {
				// write to a file
				File.WriteAllBytes(Utils.PATH_ASSETBUNDLES + Utils.ASSETBUNDLE_DOWNLOAD, wwwRequest.downloadHandler.data);
				
			}
		}

		// Only in the persistent case is the black panel hidden before loading.
		if(persistent) {
			// if component is loaded, close black panel
			GUIBlackPanel.GetInstance().Show(false, false, null);
		}

		ab = AssetBundle.LoadFromFile(Utils.PATH_ASSETBUNDLES + Utils.ASSETBUNDLE_DOWNLOAD);
		// A missing file or bytes that are not a valid bundle give null here, which is reported as
		// a bad package.
		if (ab == null) {
			HideInfoProgress_InScene();
			SetInfoProcess_InScene(I18n.GetInstance().Translate("ML_BadPackage"));
			yield return new WaitForSeconds(TIME_SHOW_ERROR);
			BackPreviousSceneFromDownload();
		} else {
			ProcessInfo_FromAssetBundle_Sync();
			// wwwRequest is created only on the download path, so it is disposed only then.
			if(!persistent)
				wwwRequest.Dispose();
		}
	}

	/// <summary>
	/// The "CatalogueAR" scene has no loader GUI, so this helper and the next two do nothing there.
	/// </summary>
	private static void HideInfoProgress_InScene() {
		if (Utils.GetCurrentScene ().Equals ("CatalogueAR")) {
			// Nothing
		} else {
			GUILoaderComponents.GetInstance().HideLoadingProgress();
		}	
	}

	private static void SetNameElementToLoad_InScene(string name) {
		if (Utils.GetCurrentScene ().Equals ("CatalogueAR")) {
			// Nothing
		} else {
			GUILoaderComponents.GetInstance().SetNameElementToLoad(name);
		}
	}

	private static void SetInfoProcess_InScene(string msg) {
		if(Utils.GetCurrentScene().Equals("CatalogueAR")) {
			// Nothing
		} else {
			// Of these helpers, only this one checks that the GUI instance exists before using it.
			if(GUILoaderComponents.GetInstance() != null) {
				GUILoaderComponents.GetInstance().SetInfoProcess(msg);
			}
		}
	}

	private static void SetIsLoading_InScene(bool value) {
		if (Utils.GetCurrentScene().Equals ("CatalogueAR")) {
			ControllerCatalogueAR.GetInstance().SetIsLoading(value);
		} else {
			ControllerStart.GetInstance().SetIsLoading(value);
		}
	}


	/// <summary>
	/// Each name that passes CheckLoadPrefab is routed by its name, in this order: ".prefab" is
	/// instantiated into the scene, a path containing "/audios" goes to AudioManager, ".mat" is
	/// loaded as a material, and a path containing "/sprites" is loaded as a sprite. A prefab
	/// inside an "/audios" folder therefore goes down the prefab branch, and a name matching no
	/// branch is skipped.
	/// </summary>
	private static void ProcessInfo_FromAssetBundle_Sync() {
		foreach (string nameAsset in ab.GetAllAssetNames()) {
			SetInfoProcess_InScene("Cargando componentes individuales de la escena...");
			if(CheckLoadPrefab(nameAsset)) {
				if(nameAsset.EndsWith(".prefab")){
					LoadModelFromAB_InScene(MonoBehaviour.Instantiate (ab.LoadAsset<GameObject> (nameAsset)));
				} else if(nameAsset.Contains("/audios")) {
					AudioManager.GetInstance().SetAudioInList(ab.LoadAsset<AudioClip> (nameAsset));
				} else if(nameAsset.EndsWith(".mat")) {
					ControllerARPresentation.GetInstance().LoadMaterial_FromAB(ab.LoadAsset<Material>(nameAsset));
				} else if(nameAsset.Contains("/sprites")) {
					ControllerARPresentation.GetInstance().LoadSprite_FromAB(ab.LoadAsset<Sprite>(nameAsset));
				}
			}
		}
		DoFinalActionsInScene();
	}

	/// <summary>
	/// Does the same as the synchronous version, but waits one frame first and then loads each
	/// asset asynchronously; it has no sprite branch.
	/// </summary>
	private static IEnumerator ProcessInfo_FromAssetBundle(AssetBundle ab){
		yield return null;
		
		foreach (string nameAsset in ab.GetAllAssetNames()){
			SetInfoProcess_InScene("Cargando componentes individuales de la escena...");
			
			if(CheckLoadPrefab(nameAsset)) {
				if(nameAsset.EndsWith(".prefab")){
					AssetBundleRequest request = ab.LoadAssetAsync (nameAsset, typeof(GameObject));
					yield return request;
					LoadModelFromAB_InScene(MonoBehaviour.Instantiate (request.asset as GameObject));
				} else if(nameAsset.Contains("/audios")) {
					AssetBundleRequest request = ab.LoadAssetAsync (nameAsset, typeof(AudioClip));
					yield return request;
					AudioManager.GetInstance().SetAudioInList(request.asset as AudioClip);
				} else if(nameAsset.EndsWith(".mat")) {
					AssetBundleRequest request = ab.LoadAssetAsync (nameAsset, typeof(Material));
					yield return request;
					ControllerARPresentation.GetInstance().LoadMaterial_FromAB(request.asset as Material);
				}
			}
		}

		DoFinalActionsInScene();
	}

	/// <summary>
	/// In "CatalogueAR" this only hides the loading view; in any other scene it enables orientation
	/// changes, plays the button animations and loads the presentation scene.
	/// </summary>
	private static void DoFinalActionsInScene() {
		if (Utils.GetCurrentScene ().Equals ("CatalogueAR")) {
			ControllerCatalogueAR.GetInstance().HideLoadingProcess();
		} else {
			ControllerARPresentation.GetInstance().SetChangeOrientation(true);
			
			GUIARView.GetInstance().PlayButtonsAnims();

			ControllerARPresentation.GetInstance().LoadScene();
		}

		// The scanning bar is started in both cases, one second later through InitScanningBar.
		Utils.ExecuteCoroutine(InitScanningBar());
	}

	private static IEnumerator InitScanningBar() {
		yield return new WaitForSeconds(1f);
		GUIARView.GetInstance().LoadScanningBar();
	}


	private static void LoadModelFromAB_InScene(GameObject go) {
		if(Utils.GetCurrentScene().Equals("CatalogueAR")) {
			ControllerCatalogueAR.GetInstance().LoadModel_FromAB(go);
		} else {
			ControllerARPresentation.GetInstance().LoadModel_FromAB(go);
		}
	}

	/// <summary>
	/// Takes the last segment after '/', with its extension kept; for example
	/// "assets/models/chair.prefab" gives "chair.prefab", which AssetsToLoad checks against the
	/// current bundle name.
	/// </summary>
	private static bool CheckLoadPrefab(string nameprefab) {
		string[] parts = nameprefab.Split(new char[]{'/'});
		string nameWithoutExtension = parts[parts.Length - 1];
		return AssetsToLoad.CheckLoadAsset (Utils.ASSETBUNDLE_DOWNLOAD, nameWithoutExtension);
	}

	private static void BackPreviousSceneFromDownload(){
		Utils.LoadNextScene ("Start");
	}

	/// Check if AB exists in device and loads it on AssetBundle
	public static void CheckAssetBundle(string idModel, Action onSuccess = null, Action onError = null) {
		// Only compares the file names in PATH_ASSETBUNDLES with idModel, by exact and
		// case-sensitive match; nothing is opened or loaded. If the folder is missing it is
		// created and onError runs, since the bundle cannot be there yet.
		DirectoryInfo di = new DirectoryInfo(Utils.PATH_ASSETBUNDLES);

		if(!di.Exists) {
			Directory.CreateDirectory(Utils.PATH_ASSETBUNDLES);
			if(onError != null) {
				onError();
			}
		} else {
			// An empty folder and a folder without a match both end in onError, but each logs its
			// own message.
			FileInfo [] fi = di.GetFiles();
			if(fi != null && fi.Length > 0) {
				bool exists = false;
				foreach(FileInfo f in fi) {
					if(f.Name.Equals(idModel)) { 
						exists = true;
						break;
					}	
				}

				if(exists) {
					if(onSuccess != null) {
						onSuccess();
					}
				} else {
					Debug.LogWarning("ERROR: Loader: CheckAssetBundle(): Not found in device AssetBundle<" + idModel + ">in path:\n<" + Utils.PATH_ASSETBUNDLES + ">\n. Going to server....");
					if(onError != null) {
						onError();
					}
				}
			} else {
				Debug.LogWarning("ERROR: Loader: CheckAssetBundle(): There are not any files in path:\n<" + Utils.PATH_ASSETBUNDLES + ">\n. Going to server....");
				if(onError != null) {
					onError();
				}
			}
		}
	}

}
