using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one city's presentation as a state machine: each step raises 'state' and sets
/// 'changingState', and Update starts the matching state once on the next frame.
/// </summary>
public class ControllerSantaClaus_0 : MonoBehaviour 
{
	#region Variables to set
	// Number of shinings didn't catch
	private const int SNOW_EMIT = 10;
	// Number pieces Mat ball red
	private const int NUM_MAT_BALLS = 3;
	// Time to show the earth
	private const float TIME_SHOW_EARTH = 14.0f;
	// Name of the audio
	private const string NAME_AUDIO = "PapaNoelLaponia";
	#endregion
	#region GameObjects names
	// Name of the GameObject in Unity
	private const string BALL_SPRUCE = "BallSpruce";
	// Name of the GameObject in Unity
	private const string SHINE = "Shine";
	// Name of the GameObject in Unity
	private const string SANTA_CLAUS = "Santa_Character";
	// Name of the GameObject in Unity
	private const string UPPER_PHRASE = "ChristmasIsComing";
	#endregion
	// For singleton use
	private static ControllerSantaClaus_0 instance;
	// 'SantaClaus' GameObject
	private GameObject santaGO;
	// Colors of the balls spruce
	private Color[] vectorColors;
	// Materials of the balls spruce
	private Material[] ballsMaterials;
	// State to control
	private int state;
	// Flag to use for change the state
	private bool changingState;
	// Script to use
	private SantaClausBehaviour santaBehav;
	// Script to use
	private ShineBehaviour shineBehav;
	// Reference to the phrase showed up
	private Image upperPhrase;
	/** List of the GameObject Scale (to make a tween in 'StartState_0_CO') */
	private Dictionary<string, Vector3> scalesRenders;
	
	/**
	 * Start
	 */
	private void Start()
	{
		instance = this;
	}
	
	/**
	 * Load Scene
	 */
	public void LoadScene()
	{
		// Must run before any model is tweened, because it records each model's scale before
		// shrinking it; StartState_0_CO tweens back to these recorded values.
		LoadInitScales();	
		// Reset variables
		LoadAuxVariables();
		// Reset components
		LoadComponents();
		// Set the name of the audio Papa Noel
		SetAudioPapaNoel();
		// Set the attributtes to the GameObject Earth
		Invoke("SetAttrsEarthBehaviour", 1);
		
	}
	
	/**
	 * Set PostOffice attributes feom Earth GameObject
	 */
	public void SetAttrsEarthBehaviour()
	{
		// Called through Invoke one second after LoadScene, so the globe is configured a second
		// after loading rather than at once.
		EarthBehaviour.GetInstance().SetAttrs("Laponia", 0.12f);
	}
	
	/**
	 * Set the name of the audio Papa Noel
	 */
	private void SetAudioPapaNoel()
	{
		SantaClausBehaviour auxSCBehav = santaGO.GetComponent<SantaClausBehaviour>();
		if(auxSCBehav != null)
		{
			// The audio name is set through a static call, so the instance found here is used only
			// to confirm the component exists.
			SantaClausBehaviour.SetNameAudioPapaNoel(NAME_AUDIO);
		}
		else
		{
			Debug.LogWarning("ERROR: " + GetType() + ": SetAudioPapaNoel(): <SantaClausBehaviour> is NULL");	
		}
	}
	
	/**
	 * Load the initial scales of the objects
	 */
	private void LoadInitScales()
	{
		// The GameObject Scale for a tween
		scalesRenders = new Dictionary<string, Vector3>();
		// All GameObject 3D
		GameObject[] render3D = GameObject.FindGameObjectsWithTag("Model3D");
		foreach(GameObject r3D in render3D)
		{
			// Add the scale initial
			scalesRenders[r3D.name] = r3D.transform.localScale;	
			// Models whose names contain "Gift", "Spruce" or "Snow" keep their full scale and are
			// visible from the start; all others shrink to almost nothing until state 0 tweens
			// them back.
			if(!r3D.name.Contains("Gift") &&
				!r3D.name.Contains("Spruce") &&
					!r3D.name.Contains("Snow"))
			{
				// Scale 0 to the Game Object
				r3D.transform.localScale = Utils.GetScale(1e-07f);
			}
		}
	}
	
	/**
	 * Update
	 */
	private void Update()
	{
		// Check the flag
		if(changingState)
		{
			// Reset flag
			changingState = false;
			
			// Evaluate the current state
			switch(state)
			{
			// Update runs each state only once, since it clears 'changingState' before the switch;
			// a state above 3 is ignored.
			case 0:
				StartState_0();
				break;
			case 1:
				StartState_1();
				break;
			case 2:
				StartState_2();
				break;
			case 3:
				StartState_3();
				break;
			default:
				break;
			}
		}
	}
	
	/**
	 * Access to info of this class
	 */
	public static ControllerSantaClaus_0 GetInstance()
	{
		return instance;
	}
	
	/**
	 * Reset all auxialiar variables
	 */
	private void LoadAuxVariables()
	{
		instance = this;
		// At -1, the first StartPresentation raises the state to 0.
		state = -1;
		changingState = false;
		
		vectorColors = new Color[]
		{
			Color.red,
			Color.white,
			Color.green,
			Color.magenta,
			Color.yellow,
			Color.cyan
		};
	}
	
	/**
	 * Reset all components
	 */
	private void LoadComponents()
	{
		// Hidden at once, so the phrase appears only with the fill animation in state 3.
		upperPhrase = GameObject.Find(UPPER_PHRASE).GetComponent<Image>();	
		// Hide the phrase
		ShowPhrase(false, false);
		santaGO = GameObject.Find(SANTA_CLAUS);
		santaBehav = santaGO.GetComponent<SantaClausBehaviour>();
		shineBehav = GameObject.Find(SHINE).GetComponent<ShineBehaviour>();
		
		// Materials to use
		ballsMaterials = new Material[NUM_MAT_BALLS];
		for(int i=0; i<NUM_MAT_BALLS; i++)
		{
			// Materials are looked up as "BallSpruce1".."BallSpruce3"; this array must hold
			// NUM_MAT_BALLS entries because the colour loop reads indexes 0 to 2.
			ballsMaterials[i] = ControllerARPresentation.GetInstance().GetMaterial(BALL_SPRUCE + (i+1));
		}
	}
	
	/** 
	 * Show the upper phrase
	 * @param show -> true: show; false: hide
	 * @param withAnim -> true: with animation; false: without
	 */
	private void ShowPhrase(bool show, bool withAnim)
	{
		float fill = 0f;
		if(show)
		{
			fill = 1f;
		}
		
		// Clears any running fill tween so a hide does not get overwritten by a show that is still
		// running, or the other way round.
		Go.killAllTweensWithTarget(upperPhrase);
		if(withAnim)
		{
			Go.to(upperPhrase, 3f, new GoTweenConfig().floatProp("fillAmount", fill, false));
		}
		else
		{
			upperPhrase.fillAmount = fill;
		}
	}
	
	/**
	 * Start the interaction
	 */
	public void StartPresentation()
	{
		// Each call moves the machine one step forward, so calling it twice skips a state.
		state++;
		changingState = true;
	}
	
	/**
	 * Stop the interaction
	 */
	public void StopPresentation()
	{
		// Stop all actions
		StopAllCoroutines();
		// Stops the delayed SetAttrsEarthBehaviour and all running coroutines, including the
		// endless colour loop.
		CancelInvoke();
		
		// Hide by default the show music
		if(santaGO.GetComponent<SantaClausBehaviour>() != null)
		{
			santaGO.GetComponent<SantaClausBehaviour>().StopAnim();
		}
		
		changingState = false;
		// Returns the machine to its pre-start state so that StartPresentation begins again at 0.
		state = -1;
	}
	
	/**
	 * State_0: Scale up the GameOBJECTS and start animation Snow Man and start music
	 */
	private void StartState_0()
	{
		// Show the point in the EarthBehaviour
		StartCoroutine("ShowEarthPoint");
		// Start state 0
		StartCoroutine("StartState_0_CO");
	}
	
	/**
	 * Show the name of the capital of City and country
	 */
	private IEnumerator ShowEarthPoint()
	{
		// The globe appears 14 s after state 0, shows its point for 5 s, then hides, about 20.2 s
		// in all.
		yield return new WaitForSeconds(TIME_SHOW_EARTH);
		// Show the GameObject
		EarthBehaviour.GetInstance().Show(true, true, null);
		yield return new WaitForSeconds(0.2f);
		// Start animation
		EarthBehaviour.GetInstance().StartShowPoint(true);
		yield return new WaitForSeconds(5.0f);
		// Exit animation
		EarthBehaviour.GetInstance().StartShowPoint(false);
		yield return new WaitForSeconds(1.0f);
		// Hide the Game Object
		EarthBehaviour.GetInstance().Show(false, true, null);
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_0_CO()
	{
		// Waits one frame before tweening models and starting music.
		yield return null;
		
		GameObject[] render3D = GameObject.FindGameObjectsWithTag("Model3D");
		foreach(GameObject r3D in render3D)
		{
			// Find the initial scale
			if(scalesRenders.ContainsKey(r3D.name))
			{
				// Scaling the Game Object with a Tween
				Go.to(r3D.transform, 0.5f, new GoTweenConfig().scale(scalesRenders[r3D.name], false));
			}
		}
		
		// Play the Ambiend Music
		AudioManager.GetInstance().PlayAudioByKey("Ambient", "Music", false, true, 0.1f, 3f);
		// Change balls Spruce colors
		StartCoroutine("ChangingnColorsBallsSpruce_CO");
		// Jump next State
		NextState();
	}
	
	/**
	 * State_1: hide GTS and show Santa Claus
	 */
	private void StartState_1()
	{
		// Start coroutine
		StartCoroutine("StartState_1_CO");
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_1_CO()
	{
		// Show the Santa body animation from him
		if(santaGO.GetComponent<SantaClausBehaviour>() != null)
		{
			santaGO.GetComponent<SantaClausBehaviour>().ShowAnimInScene();
		}
		// The next state waits for Santa's animation length.
		yield return new WaitForSeconds(SantaClausBehaviour.GetLengthAnim());
		// Jump next state
		state++;
		changingState = true;
	}
	
	/**
	 * Go to next state
	 */
	private void NextState()
	{
		state++;
		changingState = true;
	}
	
	/**
	 * For loop
	 */
	private IEnumerator ChangingnColorsBallsSpruce_CO()
	{
		// The three balls begin one colour apart and shift by one each second, so with six colours
		// the balls show, for example, red/white/green, then white/green/magenta, and so on.
		int index1 = 0;
		int index2 = 1;
		int index3 = 2;
		// Runs without end; only StopAllCoroutines ends it.
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			
			ballsMaterials[0].color = vectorColors[index1];
			ballsMaterials[1].color = vectorColors[index2];
			ballsMaterials[2].color = vectorColors[index3];
			
			index1++;
			index2++;
			index3++;
			
			// Each index wraps to 0 at the array length, which keeps it within 0..5.
			if(index1 == vectorColors.Length)
			{
				index1 = 0;	
			}
			if(index2 == vectorColors.Length)
			{
				index2 = 0;	
			}
			if(index3 == vectorColors.Length)
			{
				index3 = 0;	
			}
		}
	}
	
	/**
	 * State_2: Change de GameObject present for the final
	 */
	private void StartState_2()
	{
		// Start coroutine
		StartCoroutine("StartState_2_CO");
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_2_CO()
	{
		yield return new WaitForSeconds(4.5f);
		// Jump next state
		state++;
		changingState = true;
	}
	
	/**
	 * State_3: show animation present
	 */
	private void StartState_3()
	{
		// Start coroutine
		StartCoroutine("StartState_3_CO");
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_3_CO()
	{
		// Show the image of the text
		ShowPhrase(true, true);
		// Fall down the shines with a animation
		shineBehav.ShowFallDownAnim();
		yield return new WaitForSeconds(5);
		// Show the other shines with a animation
		shineBehav.ShowBigAnim();
		// After the phrase and both shine effects (5 s + 3 s), the scene stops, fades to black and
		// loads the "Start" scene.
		yield return new WaitForSeconds(3);
		// End the stream audio
		StopPresentation();
		// Show Black_Panel and load the level START
		GUIBlackPanel.GetInstance().Show(true, true, delegate() {
			// Load the level    
			Utils.LoadNextScene("Start");   
		});
	}
}
