/*
 * Plays the Pirineos Santa Claus sequence with a flag-and-Update state machine. Start only
 * registers the singleton, so LoadScene and then StartPresentation have to be called for anything
 * to play. State 0 starts an endless logo spin, restores the shrunken models and launches timed
 * coroutines that reveal the globe, the image panel and the gift group. States 1 to 3 play Santa's
 * animation, a 4.5 s pause and the shine animations. The sequence then stops and returns to the
 * Start scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ControllerSantaClaus_4 : MonoBehaviour {
	
	private const string NAME_CITY = "Pirineos";
	private const string NAME_AUDIO = "PapaNoelPirineos";
	
	private const string SHINE = "Shine";
	private const string SANTA_CLAUS = "Santa_Character";
	private const string LOGO_MITEVIA = "LogoMitevia";

	private const string IMAGES_BACKGROUND = "ImagesBackground";
	private const string IMAGE_POS_INIT = "ImagePosInit";
	private const string IMAGE_POS_FINAL = "ImagePosFinal";
	
	private const string ALL_GIFTS = "AllGifts";
	
	/// <summary>
	/// The globe shows 10 s into state 0 and hides at 10 + 0.2 + 5 + 1 = 16.2 s.
	/// </summary>
	private const float TIME_SHOW_EARTH = 10.0f;
	private const float TIME_SHOW_ENVELOPE = 19.0f;
	private const float SIZE_SHOW_ENVELOPE = 0.54f;
	
	private static ControllerSantaClaus_4 instance;
	
	private GameObject santaGO;
	private GameObject logoMitevia;

	private ShineBehaviour shineBehav;
	private SantaClausBehaviour santaBehav;

	private GameObject imagesBackGO;
	/// <summary>
	/// LoadComponents deactivates this object and ShowGifts reactivates it 18 s into state 0. It is
	/// held in a field because GameObject.Find cannot locate an inactive object.
	/// </summary>
	private GameObject allGiftsGO;
	
	private int state;
	private bool changingState;

	private Dictionary<string, Vector3> scalesRenders;
	
	// Para evitar los problemas de timing de Unity
	void Awake () {
		Camera.main.gameObject.GetComponent<FrostEffect> ().enabled = true;
	}
	/// <summary>
	/// Without LoadScene first, StartPresentation moves state from its default 0 to 1, so state 0
	/// is skipped and scalesRenders is still null.
	/// </summary>
	void Start () {
		instance = this;
	}

	public void LoadScene () {

		// Cargar el tamaño original
		LoadInitScales ();

		// Cargar las variables auxiliares
		LoadAuxVariables ();
		
		// Cargar los componentes necesarios
		LoadComponents ();
		
		// Poner el sonido de Papá Noel
		SetAudioPapaNoel ();

		// The call is made by name, so StopPresentation's CancelInvoke drops it if it has not
		// fired yet.
		Invoke ("SetAttrsEarthBehaviour", 1.0f);
	}	
	public void SetAttrsEarthBehaviour () {
		EarthBehaviour.GetInstance ().SetAttrs (NAME_CITY, 0.165f);
	}

	private void SetAudioPapaNoel () {
		SantaClausBehaviour santaBehav = santaGO.GetComponent<SantaClausBehaviour> ();
		if (santaBehav != null) SantaClausBehaviour.SetNameAudioPapaNoel (NAME_AUDIO);
		else Debug.LogWarning ("ERROR: " + GetType () + ": SetAudioPapaNoel(): <SantaClausBehaviour> is NULL");
	}


	// Mirar en el principio cual es la escala actual de los Renders para saber en que escala volver a ponerlo en caso de desactivarse en el escaneo
	private void LoadInitScales () {
		scalesRenders = new Dictionary<string, Vector3> ();
		GameObject[] listGO = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject go in listGO) {
			scalesRenders[go.name] = go.transform.localScale;
			// Any Model3D object whose name lacks Gift, Spruce and Snow shrinks until
			// StartState_0_CO tweens it back to its stored scale.
			if (!go.name.Contains ("Gift") && !go.name.Contains ("Spruce") && !go.name.Contains ("Snow"))
				go.transform.localScale = Utils.GetScale (0.0000001f);
		}
	}

	void Update () {
		if (changingState) {
			// Each raise of the flag starts one state; -1 and values above 3 do nothing.
			changingState = false;
			switch (state) {
			case 0:
				StartState_0 ();
				break;
			case 1:
				StartState_1 ();
				break;
			case 2:
				StartState_2 ();
				break;
			case 3:
				StartState_3 ();
				break;
			}
		}
	}
	
	public static ControllerSantaClaus_4 GetInstance () {
		return instance;
	}
	#region Init functions
	
	private void LoadAuxVariables () {
		instance = this;
		state = -1;
		changingState = false;
	}
	
	/// <summary>
	/// ALL_GIFTS must still be active here, because Find skips inactive objects. The image panel
	/// stays active but shrunk until ShowImages grows it.
	/// </summary>
	private void LoadComponents () {
		
		allGiftsGO = GameObject.Find (ALL_GIFTS);
		allGiftsGO.SetActive (false);
		imagesBackGO = GameObject.Find (IMAGES_BACKGROUND);
		imagesBackGO.transform.localScale = Utils.GetScale (0.0000001f);

		logoMitevia = GameObject.Find (LOGO_MITEVIA);
		santaGO = GameObject.Find (SANTA_CLAUS);
		santaBehav = santaGO.GetComponent<SantaClausBehaviour> ();
		if ( GameObject.Find (SHINE) != null ) shineBehav = GameObject.Find (SHINE).GetComponent<ShineBehaviour> ();
	}
	
	#endregion
	
	#region Main functions
	
	public void StartPresentation () {
		state ++;
		changingState = true;
	}
	
	public void StopPresentation () {
		
		// Kills the looping logo spin and stops the coroutines, so no pending timer fires later.
		Go.killAllTweensWithTarget (logoMitevia.transform);
		// If the presentation stops before 18 s, this ends ShowGifts while it is still waiting, so
		// the gifts stay inactive.
		StopAllCoroutines ();
		CancelInvoke ();
		
		if (santaBehav != null)
			santaBehav.StopAnim ();
		
		changingState = false;
		state = -1;
		
	}
	
	#endregion
	
	#region State functions
	
	private void StartState_0 () {

		Go.killAllTweensWithTarget (logoMitevia.transform);
		// Each turn to 360 degrees takes 7 s, and setIterations(-1) repeats it without end.
		// Killing earlier tweens first keeps a restart from stacking two spins.
		Go.to (logoMitevia.transform, 7.0f, new GoTweenConfig ().localEulerAngles (new Vector3 (0.0f, 360.0f, 0.0f)).setIterations (-1));
		
		StartCoroutine ("ShowGifts");
		StartCoroutine ("ShowImages");
		StartCoroutine ("StartState_0_CO");
	}
	
	private IEnumerator StartState_0_CO () {
		
		yield return null;
		
		StartCoroutine ("ShowEarthPoint");

		// Make all render visible
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Model3D"))
			if (scalesRenders.ContainsKey (go.name))
				Go.to (go.transform, 0.5f, new GoTweenConfig ().scale (scalesRenders[go.name]));
		
		AudioManager.GetInstance ().PlayAudioByKey ("Ambient", "Music", false, true, 0.1f, 3.0f);
		
		// Siguiente estado
		NextState ();
	}
	/// <summary>
	/// At 13 s the panel is placed at ImagePosInit and grown to its scale in 0.2 s. It then moves
	/// to ImagePosFinal in 0.7 s and, on completion, takes that marker's scale in 0.3 s, finishing
	/// about 14.2 s into state 0.
	/// </summary>
	private IEnumerator ShowImages () {
		
		yield return new WaitForSeconds (13.0f);
		
		// Recolocar el padre de todas las imágenes
		imagesBackGO.transform.position = GameObject.Find (IMAGE_POS_INIT).transform.position;
		imagesBackGO.transform.localRotation = GameObject.Find (IMAGE_POS_INIT).transform.localRotation;
		
		// Anima las imágenes
		Go.killAllTweensWithTarget (imagesBackGO.transform);
		Go.to (imagesBackGO.transform, 0.2f, new GoTweenConfig ().scale (GameObject.Find (IMAGE_POS_INIT).transform.localScale));
		yield return new WaitForSeconds (0.2f);
		// This clears the grow tween before the move starts, in case it has not quite finished
		// after 0.2 s.
		Go.killAllTweensWithTarget (imagesBackGO.transform);
		Go.to (imagesBackGO.transform, 0.7f, new GoTweenConfig ().position (GameObject.Find (IMAGE_POS_FINAL).transform.position).onComplete ((obj) => {
			Go.to (imagesBackGO.transform, 0.3f, new GoTweenConfig ().scale (GameObject.Find (IMAGE_POS_FINAL).transform.localScale));
		}));
	}
	
	private IEnumerator ShowGifts () {
		yield return new WaitForSeconds (18.0f);
		allGiftsGO.SetActive (true);
	}
	
	private IEnumerator ShowEarthPoint () {
		yield return new WaitForSeconds (TIME_SHOW_EARTH);
		EarthBehaviour.GetInstance ().Show (true, true);
		yield return new WaitForSeconds (0.2f);
		EarthBehaviour.GetInstance ().StartShowPoint (true);
		yield return new WaitForSeconds (5.0f);
		EarthBehaviour.GetInstance ().StartShowPoint (false);
		yield return new WaitForSeconds (1.0f);
		EarthBehaviour.GetInstance ().Show (false, true);
	}

	private void StartState_1 () {
		StartCoroutine ("StartState_1_CO");
	}
	
	private IEnumerator StartState_1_CO () {
		
		// Comienza la secuencia de animaciones de terminación (estado 1)
		if (santaBehav != null) {
			santaBehav.ShowAnimInScene ();
		}
		
		// Esperar a que se termine la animación actual
		yield return new WaitForSeconds (SantaClausBehaviour.GetLengthAnim ());
		
		state ++;
		changingState = true;
	}

	private void NextState () {
		state ++;
		changingState = true;
	}

	
	private void StartState_2 () {
		StartCoroutine ("StartState_2_CO");
	}
	
	private IEnumerator StartState_2_CO () {

		// Esperar a que se termine la animación
		yield return new WaitForSeconds (4.5f);
		
		// Empezar el siguiente estado
		state ++;
		changingState = true;
	}

	private void StartState_3 () {
		StartCoroutine ("StartState_3_CO");
	}
	
	/// <summary>
	/// Without a Shine object both 3 s animations are skipped, but the scene still stops.
	/// StopPresentation halts this coroutine only at its next yield, so the rest of this step runs
	/// and the panel callback loads Start.
	/// </summary>
	private IEnumerator StartState_3_CO () {
		
		if (shineBehav != null) {
			
			// Mostrar la animación de caer del cielo
			shineBehav.ShowFallDownAnim ();
			yield return new WaitForSeconds (3.0f);
			
			// Mostrar Gift big animación de englobamiento
			shineBehav.ShowBigAnim ();
			yield return new WaitForSeconds (3.0f);

		}
		
		// Parar la presentación
		StopPresentation ();
		
		// Cargar la escena de Start
		GUIBlackPanel.GetInstance ().Show (true, true, new System.Action (() => {
			Utils.LoadNextScene ("Start");
		}));
	}
	
	#endregion
	
}
