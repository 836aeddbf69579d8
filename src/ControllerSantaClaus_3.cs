/*
 * Plays the Toulouse Santa Claus sequence as a small state machine. Start registers the singleton,
 * runs LoadScene and then StartPresentation. State changes only adjust state and raise
 * changingState, and Update turns that flag into the matching StartState_N call on the next frame.
 * State 0 restores the shrunken models and starts timed coroutines for the globe, the envelope and
 * the background slideshow. States 1 to 3 play Santa's animation, a pause and the shine
 * animations, after which StopPresentation resets everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.UI;

public class ControllerSantaClaus_3 : MonoBehaviour {

	private const string NAME_CITY = "Toulouse";
	private const string NAME_AUDIO = "PapaNoelToulouse";

	private const string SHINE = "Shine";
	private const string SANTA_CLAUS = "Santa_Character";
	private const string ENVELOPE = "Envelope";
	
	private const string PS_ANIM = "PSAnim";
	private const string IMAGES_BACKGROUND = "ImagesBackground";

	/// <summary>
	/// The globe appears this long after state 0 begins; with the waits in ShowEarthPoint it hides
	/// again at 12 + 0.2 + 5 + 1 = 18.2 s.
	/// </summary>
	private const float TIME_SHOW_EARTH = 12.0f;
	private const float TIME_SHOW_ENVELOPE = 32.0f;
	private const float SIZE_SHOW_ENVELOPE = 0.54f;

	private static ControllerSantaClaus_3 instance;

	private GameObject santaGO;
	private GameObject envelopeGO;

	private ShineBehaviour shineBehav;
	private SantaClausBehaviour santaBehav;

	private int state;
	/// <summary>
	/// This is a one-shot flag. It is raised with every change of state, so the new state starts on
	/// the next frame.
	/// </summary>
	private bool changingState;

	private ParticleSystem[] listPS;
	private CanvasGroup cgImagesBack;
	private bool showImagesBackground;
	private Image imageBackground;

	private Dictionary<string, Vector3> scalesRenders;
	
	void Start () {
		instance = this;
		LoadScene ();
		StartPresentation ();
	}

	/// <summary>
	/// While listPS is null this returns at once; otherwise it activates and plays, or stops and
	/// deactivates, each system in it.
	/// </summary>
	private void ShowParticleSystems (bool show) {
		if (listPS == null)
			return;
		foreach (ParticleSystem ps in listPS) {
			if (show) {
				ps.gameObject.SetActive (true);
				ps.Play ();
			}
			else {
				ps.Stop ();
				ps.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// LoadInitScales comes first so the stored scales are the scene's own. LoadComponents must
	/// come before SetAudioPapaNoel, which reads santaGO and would throw while it is still null.
	/// </summary>
	public void LoadScene () {

		// Cargar el tamaño original
		LoadInitScales ();

		// Cargar las variables auxiliares
		LoadAuxVariables ();
		
		// Cargar los componentes necesarios
		LoadComponents ();
		
		// Poner el sonido de Papá Noel
		SetAudioPapaNoel ();
		
		// The call is made by name through Invoke, so CancelInvoke in StopPresentation also drops
		// it if the second has not yet passed.
		Invoke ("SetAttrsEarthBehaviour", 1.0f);

	}
	public void SetAttrsEarthBehaviour () {
		EarthBehaviour.GetInstance ().SetAttrs (NAME_CITY, 0.18f);
	}

	private void SetAudioPapaNoel () {
		SantaClausBehaviour santaBehav = santaGO.GetComponent<SantaClausBehaviour> ();
		if (santaBehav != null)
			SantaClausBehaviour.SetNameAudioPapaNoel (NAME_AUDIO);
		else
			Debug.LogWarning ("ERROR: " + GetType () + ": SetAudioPapaNoel(): <SantaClausBehaviour> is NULL");
	}


	// Mirar en el principio cual es la escala actual de los Renders para saber en que escala volver a ponerlo en caso de desactivarse en el escaneo
	private void LoadInitScales () {
		scalesRenders = new Dictionary<string, Vector3> ();
		GameObject[] listGO = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject go in listGO) {
			scalesRenders[go.name] = go.transform.localScale;
			// Any Model3D object whose name lacks Gift, Spruce and Snow is shrunk to
			// Utils.GetScale(0.0000001f). StartState_0_CO tweens each one back to its stored
			// scale.
			if (!go.name.Contains ("Gift") && !go.name.Contains ("Spruce") && !go.name.Contains ("Snow"))
				go.transform.localScale = Utils.GetScale (0.0000001f);
		}
	}

	void Update () {
		// The flag is cleared before dispatch, so each raise starts exactly one state. State -1,
		// or any value above 3, matches no case.
		if (changingState) {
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
	
	public static ControllerSantaClaus_3 GetInstance () {
		return instance;
	}
	#region Init functions
	
	private void LoadAuxVariables () {
		instance = this;
		state = -1;
		changingState = false;
		showImagesBackground = true;
	}
	
	private void LoadComponents () {
		imageBackground = GameObject.Find (IMAGES_BACKGROUND).GetComponent<Image> ();
		cgImagesBack = GameObject.Find (IMAGES_BACKGROUND).GetComponent<CanvasGroup> ();
		Utils.ShowCG (cgImagesBack, false, false);
		envelopeGO = GameObject.Find (ENVELOPE);
		santaGO = GameObject.Find (SANTA_CLAUS);
		santaBehav = santaGO.GetComponent<SantaClausBehaviour> ();
		if ( GameObject.Find (SHINE) != null ) shineBehav = GameObject.Find (SHINE).GetComponent<ShineBehaviour> ();
		envelopeGO.transform.localScale = Utils.GetScale (0.0000001f);
	}

	/// <summary>
	/// After 15 s this cycles sprites "0", "1" and so on from ControllerARPresentation, each shown
	/// for 2.5 s and then hidden for 0.5 s, wrapping after the last. With 3 sprites the order is 0,
	/// 1, 2, 0, repeating every 9 s. StopAllCoroutines ends the loop.
	/// </summary>
	private IEnumerator StartShowImagesBackground_CO () {
		
		yield return new WaitForSeconds (15.0f);
		
		int count = 0;
		while (showImagesBackground) {
			imageBackground.overrideSprite = ControllerARPresentation.GetInstance ().GetSprite (count + "");
			Utils.ShowCG (cgImagesBack, true, true);
			yield return new WaitForSeconds (2.5f);
			Utils.ShowCG (cgImagesBack, false, true);
			yield return new WaitForSeconds (0.5f);
			if (count == ControllerARPresentation.GetInstance ().GetLengthSprites () - 1)
				count = 0;
			else
				count ++;
		}
	}
	
	#endregion
	
	#region Main functions
	
	public void StartPresentation () {		
		state ++;
		changingState = true;
	}	

	/// <summary>
	/// StopAllCoroutines also ends the state-3 coroutine that calls this, at its next yield.
	/// Clearing the flag drops any pending transition, and -1 lets StartPresentation restart at
	/// state 0.
	/// </summary>
	public void StopPresentation () {		
		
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
		StartCoroutine ("StartState_0_CO");	// Comienza la animación de Papá Noel en su entrada
	}
	
	/// <summary>
	/// After one frame this starts the side sequences and moves to state 1 without waiting for
	/// them; they keep running through the later states.
	/// </summary>
	private IEnumerator StartState_0_CO () {
		
		yield return null;
		
		StartCoroutine ("StartShowImagesBackground_CO");
		
		StartCoroutine ("ShowEarthPoint");
		StartCoroutine ("ShowEnvelope");
		StartCoroutine ("ShowImages");
		
		// Make all render visible
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Model3D"))
			if (scalesRenders.ContainsKey (go.name))
				Go.to (go.transform, 0.5f, new GoTweenConfig ().scale (scalesRenders[go.name]));
		
		AudioManager.GetInstance ().PlayAudioByKey ("Ambient", "Music", false, true, 0.1f, 3.0f);
		
		// Siguiente estado
		NextState ();

	}
	
	private IEnumerator ShowImages () {
		
		yield return null;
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

	private IEnumerator ShowEnvelope () {
		// The envelope shows 35 s into state 0 and hides at 35 + 0.7 + 6 + 1.5 = 43.2 s, with the
		// selection sound at both ends.
		yield return new WaitForSeconds (35.0f);
		AudioManager.GetInstance ().PlayAudioByKey ("Star", "selection");
		EnvelopesBehaviour.GetInstance ().Show (true, true);
		yield return new WaitForSeconds (0.7f);
		EnvelopesBehaviour.GetInstance ().ShowAnim (true, true);
		yield return new WaitForSeconds (6.0f);
		EnvelopesBehaviour.GetInstance ().ShowAnim (false, true);
		yield return new WaitForSeconds (1.5f);
		EnvelopesBehaviour.GetInstance ().Show (false, true);
		AudioManager.GetInstance ().PlayAudioByKey ("Star", "selection");
	}

	private void StartState_1 () {
		StartCoroutine ("StartState_1_CO");

	}
	
	private IEnumerator StartState_1_CO () {

		yield return new WaitForSeconds (3.0f);
		
		// Comienza la secuencia de animaciones de terminación (estado 2)
		ShowParticleSystems (false);
		if (santaBehav != null)
			santaBehav.ShowAnimInScene ();
		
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
	/// Without a Shine object this does nothing, so state stays at 3 and StopPresentation is not
	/// reached.
	/// </summary>
	private IEnumerator StartState_3_CO () {
		
		if (shineBehav != null) {
			
			// Mostrar la animación de caer del cielo
			shineBehav.ShowFallDownAnim ();
			yield return new WaitForSeconds (3.0f);
			
			// Mostrar Gift big animación de englobamiento
			shineBehav.ShowBigAnim ();
			yield return new WaitForSeconds (3.0f);

			// Stop presentation
			StopPresentation ();
		}
	}
	
	#endregion
	
}
