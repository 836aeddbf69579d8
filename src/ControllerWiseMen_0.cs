/*
 * Plays the Wise Men opening for the Oriente point as a three-state machine, with Update consuming
 * a changingState flag. LoadScene records and shrinks the models, finds the logo and the Portal_04
 * particle systems, loads the camels, schedules the globe settings and calls TargetLost.
 * StartPresentation then starts state 0, which spins the logo, times the globe and restores the
 * models before starting particles and sounds. State 1 releases three camels at staggered delays,
 * and state 2 stops everything 4.5 s later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vuforia;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ControllerWiseMen_0 : MonoBehaviour {

	/// <summary>
	/// The globe shows 4 s into state 0 and hides at 4 + 0.2 + 5 + 1 = 10.2 s.
	/// </summary>
	private const float TIME_SHOW_EARTH = 4.0f;
	private const string NAME_POINT = "Oriente";
	private const string PORTAL = "Portal_04";

	private const string LOGO_MITEVIA = "LogoMitevia";
	
	private static ControllerWiseMen_0 instance;
	
	private int state;
	private bool changingState;
	
	// PARTÍCULAS
	private ParticleSystem[] listPS;

	private GameObject logoMiteviaGO;

	private Dictionary<string, Vector3> scalesRenders;

	void Start () {
		instance = this;
	}

	/// <summary>
	/// This must run before StartPresentation: it resets state to -1 and fills scalesRenders and
	/// listPS, both of which state 0 reads.
	/// </summary>
	public void LoadScene () {

		// Cargar el tamaño original
		LoadInitScales ();

		// Cargar las variables auxiliares
		LoadAuxVariables ();
		
		// Cargar los componentes necesarios
		LoadComponents ();

		// Load Camels script
		ControllerCamels.GetInstance ().LoadComponents ();

		// Delayed for the same reason as in the Santa scenes; here the globe gets NAME_POINT
		// ("Oriente") as its place name.
		Invoke ("SetAttrsEarthBehaviour", 1.0f);

		
		// Desactivar el tracker
		ControllerARPresentation.GetInstance ().TargetLost ();
		
	}
	public void SetAttrsEarthBehaviour () {
		EarthBehaviour.GetInstance ().SetAttrs (NAME_POINT, 0.089f);
	}
	
	// Mirar en el principio cual es la escala actual de los Renders para saber en que escala volver a ponerlo en caso de desactivarse en el escaneo
	private void LoadInitScales () {
		scalesRenders = new Dictionary<string, Vector3> ();
		GameObject[] listGO = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject go in listGO) {
			scalesRenders[go.name] = go.transform.localScale;
			if (!go.name.Contains ("Gift") && !go.name.Contains ("Spruce") && !go.name.Contains ("Snow"))
				go.transform.localScale = Utils.GetScale (0.0000001f);
		}
	}
	
	void Update () {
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
			}
		}
	}
	
	public static ControllerWiseMen_0 GetInstance () {
		return instance;
	}

	#region Init functions
	
	private void LoadAuxVariables () {
		instance = this;
		state = -1;
		changingState = false;
	}

	
	/// <summary>
	/// listPS must already be set by LoadComponents; iterating a null array throws.
	/// </summary>
	private void ShowParticleSystems (bool show) {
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
	
	private void LoadComponents () {

		logoMiteviaGO = GameObject.Find (LOGO_MITEVIA);

		// GetComponentsInChildren skips inactive objects, so the systems are gathered while still
		// active. Hiding them right after leaves them in the array, which lets
		// ShowParticleSystems(true) bring them back.
		listPS = GameObject.Find (PORTAL).GetComponentsInChildren<ParticleSystem> ();
		ShowParticleSystems (false);

	}

	#endregion
	
	#region Main functions
	
	public void StartPresentation () {
		state ++;
		changingState = true;
	}
	
	public void StopPresentation () {
		
		StopAllCoroutines ();
		CancelInvoke ();
		
		changingState = false;
		state = -1;
		
	}
	
	#endregion
	
	#region State functions
	
	private void StartState_0 () {

		Go.killAllTweensWithTarget (logoMiteviaGO.transform);
		// One full turn takes 8 s and is repeated without end.
		Go.to (logoMiteviaGO.transform, 8.0f, new GoTweenConfig ().localEulerAngles (new Vector3 (0.0f, 360.0f, 0.0f)).setIterations (-1));

		StartCoroutine ("ShowEarthPoint");
		StartCoroutine ("StartState_0_CO");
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
	
	private IEnumerator StartState_0_CO () {
		
		yield return null;
		
		// Make all render visible
		foreach (GameObject go in GameObject.FindGameObjectsWithTag ("Model3D"))
			if (scalesRenders.ContainsKey (go.name))
				Go.to (go.transform, 0.5f, new GoTweenConfig ().scale (scalesRenders[go.name]));
		
		// This wait equals the 0.5 s scale tween, so particles and sounds start once the models
		// have grown back.
		yield return new WaitForSeconds (0.5f);
		
		// Activar las partículas
		ShowParticleSystems (true);
		
		// Poner los sonidos
		AudioManager.GetInstance ().PlayAudioByKey ("Speaker", "WiseMen_Oriente", false, false, 0.1f, 3.0f);
		AudioManager.GetInstance ().PlayAudioByKey ("Portal", "Portal", true, false, 0.08f, 3.0f);
		AudioManager.GetInstance ().PlayAudioByKey ("Music", "Music", true, true, 0.1f, 3.0f);
		
		// Siguiente estado
		NextState ();

	}
	
	private void StartState_1 () {
		StartCoroutine ("StartState_1_CO");
	}
	
	/// <summary>
	/// After 6 s this starts three camel coroutines and advances at once; they keep running into
	/// state 2.
	/// </summary>
	IEnumerator StartState_1_CO () {
		
		yield return new WaitForSeconds (6.0f);
		
		// aparecen los camellos
		StartCoroutine (ShowCamel_CO (0, 2.0f));
		StartCoroutine (ShowCamel_CO (1, 2.6f));
		StartCoroutine (ShowCamel_CO (2, 3.0f));
		
		// Siguiente estado
		state ++;
		changingState = true;
	}
	
	/// <summary>
	/// The camel at index appears after timeWait and walks 0.2 s later. The last one, at 3.0 s,
	/// walks at 3.2 s, inside state 2's 4.5 s window, so every camel starts before StopPresentation
	/// ends the coroutines.
	/// </summary>
	IEnumerator ShowCamel_CO (int index, float timeWait) {
		yield return new WaitForSeconds (timeWait);
		ControllerCamels.GetInstance ().Show (index, true, true);
		yield return new WaitForSeconds (0.2f);
		ControllerCamels.GetInstance ().WalkDistance (index, 2.0f);
	}

	private void NextState () {
		state ++;
		changingState = true;
	}
	
	private void StartState_2 () {
		StartCoroutine ("StartState_2_CO");
	}
	
	/// <summary>
	/// The stop comes about 11 s into state 0, after the globe sequence has ended at 10.2 s.
	/// </summary>
	private IEnumerator StartState_2_CO () {
		
		yield return new WaitForSeconds (4.5f);
		
		// Dejar de seguir los pasos al llegar a su destino
		StopPresentation ();
	}
	
	#endregion
	
}
