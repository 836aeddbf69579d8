/*
 * Runs the Christmas greeting as a timed state machine. ControllerARPresentation calls LoadScene,
 * which records and shrinks every Model3D object except the book, finds scene objects and sets up
 * the book. StartPresentation then moves state from -1 to 0. Update starts the coroutine for the
 * current state once each time changingState is raised, and each coroutine raises it again when
 * done. The states are: book opens, models appear with snow and a sleigh run (0); Santa animates
 * (1); pause (2); everything fades, the book closes and Start loads (3).
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class ControllerChristmasGreetingAR : MonoBehaviour {
	/// <summary>
	/// Scale used to hide objects while leaving them active, instead of disabling them.
	/// </summary>
	private const float HIDDEN = 0.00001f;

	private const int SNOW_EMIT = 10;

	private const string SNOW_PS = "SnowPS";
	private const string SLEIGH = "Sleigh";
	private const float TIME_MOVE = 1.2f;
	/// <summary>
	/// Target scale the sleigh tweens to from HIDDEN in state 0.
	/// </summary>
	private const float SLEIGHT_FS = 0.0018f;

	private const int NUM_GIFTS = 4;
	private const string GIFT = "Gift";
	private const string SANTA_CLAUS = "Santa_Character";

	/// <summary>
	/// Materials are looked up as BallSpruce1, BallSpruce2 and BallSpruce3.
	/// </summary>
	private const int NUM_MAT_BALLS = 3;
	private const string BALL_SPRUCE = "BallSpruce";

	private const string BOOK_ANIMATED = "BookDummy";

	private const string FINAL_PANEL = "FinalPanel";
	private const string FINAL_PANEL_T1 = "FinalPanel/Text1";
	private const string FINAL_PANEL_T2 = "FinalPanel/Text2";
	private const string CONTENT_T1 = "ARSOFT y Taldalia";
	private const string CONTENT_T2 = "Les desea una Feliz Navidad";
	private const float FINALPANEL_SCALE = 0.011f;

	private const float TIME_SHOW_LOGOS = 8F;
	private const float TIME_SHOW_LETTER = 0.1F;


	//--------DECLARE VARIABLES
	private static ControllerChristmasGreetingAR instance;

	private ParticleSystem snowPS;
	private GameObject sleighGO;
	private GameObject santaGO;
	private GameObject finalPanelGO;
	/// <summary>
	/// Three points; the sleigh starts at the first and follows a closed spline through all of
	/// them.
	/// </summary>
	private Vector3[] pathSleight;
	private Color[] vectorColors;
	private Material[] ballsMaterials; 

	private Text text1;
	private Text text2;

	/// <summary>
	/// -1 before the first StartPresentation; 0 to 3 select a state coroutine in Update, and higher
	/// values start nothing.
	/// </summary>
	private int state;
	private bool changingState;

	private MegaBookBuilder bookController;
	/// <summary>
	/// Original local scale per object name, captured before hiding; objects sharing a name keep
	/// only the last scale seen.
	/// </summary>
	private Dictionary<string, Vector3> scalesRenders;


	//------LOAD FUNCTIONS
	private void Start () {
		// Set here and again in LoadAuxVariables, so GetInstance works before LoadScene is called.
		instance = this; 

		Utils.LoadGUILoading ();
		Utils.ShowLoading (false);
	}

	/// <summary>
	/// Order matters: scales are captured before anything is hidden, and components must be found
	/// before ResetAttrsComponents uses the snow system and sleigh path. The book setup runs as a
	/// coroutine and finishes after this method returns.
	/// </summary>
	public void LoadScene(){
		LoadInitScales ();
		LoadAuxVariables ();
		LoadComponents ();
		StartCoroutine("LoadBookAttrs");
		ResetAttrsComponents ();

		SetAudioPapaNoel ();
	}

	/// <summary>
	/// Sets the audio name through a static call, only when Santa has a SantaClausBehaviour;
	/// santaGO must already have been found by LoadComponents.
	/// </summary>
	private void SetAudioPapaNoel(){
		SantaClausBehaviour santaBehaviour = santaGO.GetComponent<SantaClausBehaviour> ();
		if (santaBehaviour != null) {
			SantaClausBehaviour.SetNameAudioPapaNoel ("PapaNoelSalute");
		} else {
			Debug.LogWarning ("ERROR: ");
		}
	}

	private void LoadInitScales(){
		scalesRenders = new Dictionary<string, Vector3> ();
		GameObject[] list = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject render in list) {
			if (!render.name.Equals (BOOK_ANIMATED)) {
				this.scalesRenders [render.name] = render.transform.localScale;
				render.transform.localScale = Utils.GetScale (HIDDEN);
			}
		}
	}


	//---------STATES
	private IEnumerator LoadBookAttrs(){
		// Waits 0.1 s before looking up the book, which must exist by then or the lookup throws.
		yield return new WaitForSeconds (0.1F);

		this.bookController = GameObject.Find (BOOK_ANIMATED).GetComponentInChildren<MegaBookBuilder>();

		//Load texture of pages
		Texture2D texturePages = Resources.Load<Texture2D> ("Textures/CustomBook/BookFrontPage");
		for (int i = 0; i < bookController.NumPages; i++) {
			bookController.SetPageTexture (texturePages, i, true);
		}

		// 10.08230209 x 0.12 gives a uniform scale of about 1.2099.
		Vector3 finalScale = new Vector3(10.08230209F, 10.08230209F, 10.08230209F);
		finalScale *= 0.12F;
		GameObject.Find (BOOK_ANIMATED).transform.localScale = finalScale;
		GameObject.Find(BOOK_ANIMATED).transform.position = new Vector3(1.67F, 0.14F, 0.56F);
	}
	private void Update () {
		// Clearing the flag first makes each raise start exactly one state coroutine.
		if (this.changingState) {
			this.changingState = false;

			switch (this.state) {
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


	//------FUNCTIONS
	public static ControllerChristmasGreetingAR GetInstance(){
		return instance;
	}

	private void LoadAuxVariables () {
		instance = this;

		this.state = -1;
		this.changingState = false;

		// Six colors cycled by the spruce ball coroutine.
		this.vectorColors = new Color[] { Color.red, Color.white, Color.green, Color.magenta, Color.yellow, Color.cyan};
	}

	private void LoadComponents () {
		this.snowPS = GameObject.Find (SNOW_PS).GetComponent<ParticleSystem> ();
		this.sleighGO = GameObject.Find (SLEIGH);
		this.santaGO = GameObject.Find (SANTA_CLAUS);

		this.ballsMaterials = new Material[NUM_MAT_BALLS];
		for (int i = 0; i < NUM_MAT_BALLS; i++) {
			// A missing material comes back null, and the color loop would then throw on it.
			this.ballsMaterials [i] = ControllerARPresentation.GetInstance ().GetMaterial (BALL_SPRUCE + (i + 1));
		}

		//sleigh path
		this.pathSleight = new Vector3[3] {	new Vector3 (-6.26f, 0.16f, 9.95f),
											new Vector3 (-9.26f, 0.16f, 7.02f),
											new Vector3 (-4.11f, 0.16f, -1.59f)};
	}
	/// <summary>
	/// Hides the final panel by scale and clears both texts.
	/// </summary>
	private void LoadFinalPanelComponentes () {
		this.finalPanelGO = GameObject.Find (FINAL_PANEL);
		this.finalPanelGO.transform.localScale = Utils.GetScale (HIDDEN);
		this.text1 = GameObject.Find (FINAL_PANEL_T1).GetComponent<Text> ();
		this.text2 = GameObject.Find (FINAL_PANEL_T2).GetComponent<Text> ();
		this.text1.text = string.Empty;
		this.text2.text = string.Empty;
	}

	/// <summary>
	/// The first call moves state from -1 to 0, and the book opening starts on the next frame.
	/// </summary>
	public void StartPresentation () {
		this.state++;
		this.changingState = true;
	}

	private void ResetAttrsComponents () {
		ParticleSystem.EmissionModule em = this.snowPS.emission;
		em.enabled=false;
		this.sleighGO.transform.position = this.pathSleight[0];
		this.sleighGO.transform.localScale = Utils.GetScale(HIDDEN);
	}

	/// <summary>
	/// Also ends the endless ball color loop, and resets state to -1 so a later StartPresentation
	/// begins again at state 0.
	/// </summary>
	public void StopPresentation () {
		StopAllCoroutines ();
		CancelInvoke ();

		if (this.santaGO.GetComponent<SantaClausBehaviour> () != null) {
			this.santaGO.GetComponent<SantaClausBehaviour> ().StopAnim ();
		}
		this.changingState = false;
		this.state = -1;
	}

	//STATES
	private void StartState_0 () {
		StartCoroutine ("StartState_0_CO");
	}
	/// <summary>
	/// Started by name from states 0 and 3, so it plays alongside the page turns.
	/// </summary>
	private IEnumerator PlayAudioPiecePapers(){


		AudioManager.GetInstance ().PlayAudioByKey ("Book", "PiecePaper", false, false, 1F, 1F);

		// Plays 11 sounds in total, 0.3 s apart: about 3 s of paper sound.
		for (int i = 0; i < 10; i++) {

			yield return new WaitForSeconds (0.3F);

			AudioManager.GetInstance ().PlayAudioByKey ("Book", "PiecePaper", false, false, 1F, 1F);

		}
	}

	/// <summary>
	/// Timeline: wait 4 s, turn one page, wait 2.7 s, turn ten pages 0.2 s apart, wait 1 s, stop
	/// the book audio, wait 3.5 s. Then every model except the book tweens back to its saved scale
	/// in 0.5 s. Each Model3D object must have been captured by LoadInitScales, or the dictionary
	/// lookup throws.
	/// </summary>
	private IEnumerator StartState_0_CO () {

		yield return new WaitForSeconds (4F);

		this.bookController.NextPage ();

		yield return new WaitForSeconds (2.7F);

		//PLAY ACTION TO PIECE PAPERS
		StartCoroutine ("PlayAudioPiecePapers");

		for (int i = 0; i < 10; i++) {
			this.bookController.NextPage ();


			yield return new WaitForSeconds(0.2F);
		}

		yield return new WaitForSeconds (1F);

		AudioManager.GetInstance ().StopAudio ("Book");

		yield return new WaitForSeconds (3.5F);

		GameObject[] list = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject go in list) {
			if (!go.name.Equals (BOOK_ANIMATED)) {
				Go.to (go.transform, 0.5F, new GoTweenConfig().scale(scalesRenders [go.name]));
			}
		}
		AudioManager.GetInstance().PlayAudioByKey("Ambient", "Music", false, true, 0.1F, 3F);

		StartCoroutine("ChangingnColorsBallsSpruce_CO");
		ParticleSystem.EmissionModule em = this.snowPS.emission;
		em.enabled = true;

		// The sleigh grows for 0.2 s, then runs the closed path in TIME_MOVE seconds before state
		// 1 begins.
		Go.to(this.sleighGO.transform, 0.2F, new GoTweenConfig().scale(ControllerChristmasGreetingAR.SLEIGHT_FS));
		yield return new WaitForSeconds (0.2F);

		AudioManager.GetInstance().PlayAudioByKey("Sleigh", "Skiing", true, true, 1F, 2F);
		GoSpline path = new GoSpline (pathSleight);
		path.closePath ();
		Go.to (this.sleighGO.transform, TIME_MOVE, new GoTweenConfig().positionPath(path));

		yield return new WaitForSeconds (TIME_MOVE);
		AudioManager.GetInstance().StopAudio("Sleigh");

		NextState ();
	}

	private void StartState_1() {
		StartCoroutine ("StartState_1_CO");
	}
	private IEnumerator StartState_1_CO() {
		//SantaClaus
		if (this.santaGO.GetComponent<SantaClausBehaviour> () != null) {
			this.santaGO.GetComponent<SantaClausBehaviour> ().ShowAnimInScene ();
		}

		// State 1 lasts as long as the animation length SantaClausBehaviour reports.
		yield return new WaitForSeconds (SantaClausBehaviour.GetLengthAnim ());

		this.state++;
		this.changingState = true;
	}

	private void NextState () {
		this.state++;
		this.changingState = true;
	}

	/// <summary>
	/// Three indices one apart step through the six colors each second and wrap at the end. The
	/// first tick gives red, white, green; the next gives white, green, magenta; index1 returns to
	/// 0 after the sixth tick.
	/// </summary>
	private IEnumerator ChangingnColorsBallsSpruce_CO () {
		int index1 = 0;
		int index2 = 1;
		int index3 = 2;
		while (true) {
			yield return new WaitForSeconds (1F);
			this.ballsMaterials [0].color = this.vectorColors [index1];
			this.ballsMaterials [1].color = this.vectorColors [index2];
			this.ballsMaterials [2].color = this.vectorColors [index3];

			index1++; index2++; index3++;
			if (index1 == this.vectorColors.Length) { index1 = 0;}
			if (index2 == this.vectorColors.Length) { index2 = 0;}
			if (index3 == this.vectorColors.Length) { index3 = 0;}
		}
	}

	private void StartState_2 () {
		StartCoroutine ("StartState_2_CO");
	}
	private IEnumerator StartState_2_CO () {

		// State 2 is only a 4.5 s pause.
		yield return new WaitForSeconds (4.5F);
		this.state++;
		this.changingState = true;
	}

	private void StartState_3 () {
		StartCoroutine ("StartState_3_CO");
	}
	/// <summary>
	/// Fades, over 4 s, every Model3D object that has no Canvas in its children, so the text panels
	/// are not faded.
	/// </summary>
	private IEnumerator StartState_3_CO () {
		GameObject.Find ("Shine").GetComponent<ShineBehaviour> ().ShowFallDownAnim ();

		ParticleSystem.EmissionModule em = this.snowPS.emission;
		em.enabled = false;

		yield return null;

		GameObject[] list = GameObject.FindGameObjectsWithTag ("Model3D");
		foreach (GameObject go in list) {
			if (go.GetComponentInChildren<Canvas> () == null) {
				Utils.ChangeMaterialBlendModeToColor (go, BlendMode.Fade, 0F, 4F);
			}
		}

		yield return new WaitForSeconds (6F);

		StartCoroutine("PlayAudioPiecePapers");

		// i runs from 9 down to -1: eleven PrevPage calls, matching the one plus ten NextPage
		// calls of state 0.
		for (int i = 9; i >= -1; i--) {
			this.bookController.PrevPage ();
			yield return new WaitForSeconds(0.2F);
		}

		yield return new WaitForSeconds(3F);

		GameObject.Find ("Shine").GetComponent<ShineBehaviour> ().ShowBigAnim ();

		yield return new WaitForSeconds (3F);

		// Stops this controller's coroutines, including the color loop, before switching to Start.
		StopPresentation ();
		Utils.ShowLoading (true);
		Utils.LoadNextScene ("Start");
	}
}
