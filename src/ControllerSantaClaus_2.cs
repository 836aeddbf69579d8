using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Brussels scene: monuments grow in on timers, background photos cycle, and the scene ends when
/// the narration audio finishes.
/// </summary>
public class ControllerSantaClaus_2 : MonoBehaviour 
{
	#region Variables to set
	// Name of audio
	private const string NAME_AUDIO = "PapaNoelBruselas";
	// Time to show the earth
	private const float TIME_SHOW_EARTH = 14.0f;
	#endregion
	#region Name GameObjects
	// Name of the GameObject in Unity
	private const string SHINE = "Shine";
	// Name of the GameObject in Unity
	private const string SANTA_CLAUS = "Santa_Character";
	// Name of the GameObject in Unity
	private const string IMAGES_BACKGROUND = "ImagesBackground";
	// Name of the GameObject in Unity
	private const string ATOMIUM = "Atomium";
	// Name of the GameObject in Unity
	private const string MANNEKEN_PIS = "MannekenPis";
	// Name of the GameObject model
	private const string FLAG = "flag_med";
	#endregion
	// For singleton use
	private static ControllerSantaClaus_2 instance;
	// Santa Claus GameObject
	private GameObject santaGO;
	/** Name of the GameObject in Unity */
	private GameObject flagGO;
	/** Shine behaviour script */
	private ShineBehaviour shineBehav;
	// Santa Claus script
	private SantaClausBehaviour santaBehav;
	// State of the state machine
	private int state;
	// Flag that control the on off state
	private bool changingState;
	/** Component CanvasGroup from GameObject IMAGES_BACKGROUND */
	private CanvasGroup cgImagesBack;
	/** Reference of Image component to show AR Photos */
	private Image imageBackground;
	/** Controller to change images */
	private bool showImagesBackground;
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
	
	public void SetAttrsEarthBehaviour()
	{
		// Called through Invoke one second after LoadScene.
		EarthBehaviour.GetInstance().SetAttrs("Bruselas", 0.256f);
	}
	
	/**
	 * Controller target
	 */
	public void Actions_TargetFoundLost(bool targetFound)
	{
		// Turning the flag's SkinnedMeshRenderer on or off to match the tracking target makes the
		// flag show only while the target is found.
		if(flagGO != null)
		{
			SkinnedMeshRenderer smr = flagGO.GetComponentInChildren<SkinnedMeshRenderer>();
			if(smr != null)
			{
				smr.enabled = targetFound;
			}
			else
			{
				Debug.LogWarning("ERROR: " + GetType() + ": Actions_TargetFoundLost(): SkinnedMeshRenderer<smr> is NULL");	
			}
		}
		else
		{
			Debug.LogWarning("ERROR: " + GetType() + ": Actions_TargetFoundLost(): GameObject<flagGO> is NULL");	
		}
	}
	
	/**
	 * Set the name of the audio Papa Noel
	 */
	private void SetAudioPapaNoel()
	{
		SantaClausBehaviour auxSCBehav = santaGO.GetComponent<SantaClausBehaviour>();
		if(auxSCBehav != null)
		{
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
	 * 'GameObject' change. 
	 * @param preTime -> the time to wait before of the tween
	 * @param targetSize -> the 'Vector3' size which you what to reach
	 * @param timeAnim -> the time that it's going to spend with the tween
	 */
	private IEnumerator ShowMonument(string nameGO, float preTime, float targetSize, float timeAnim)
	{
		// Getting the GameObject
		GameObject go = GameObject.Find(nameGO);
		// If the object is missing, a warning is logged and the coroutine ends without waiting.
		if(go != null)
		{
			// Wait
			yield return new WaitForSeconds(preTime);
			// Play bip
			AudioManager.GetInstance().PlayAudioByKey("Book", "bip", false, false, 1f, 1f);
			// Kill previous tweens
			Go.killAllTweensWithTarget(go.transform);
			// Show the Atomium with an effect (Tween) (pitch animation)
			Go.to(go.transform, timeAnim, new GoTweenConfig().scale(Utils.GetScale(targetSize), false).setEaseType(GoEaseType.BackOut));
		}
		else
		{
			// The message says "NULL or empty", but only a null result of GameObject.Find reaches
			// this branch.
			Debug.LogWarning("ERROR: " + GetType() + ": ShowMonument(): GameObject<" + nameGO + "> is NULL or empty");
		}
	}
	
	/**
	 * Access to info of this class
	 */
	public static ControllerSantaClaus_2 GetInstance()
	{
		return instance;
	}
	
	/**
	 * Reset all auxialiar variables
	 */
	private void LoadAuxVariables()
	{
		instance = this;
		state = -1;
		changingState = false;
		// Nothing in this class sets this back to false, so the photo loop runs until its
		// coroutine is stopped by StopPresentation.
		showImagesBackground = true;
	}
	
	/**
	 * Reset all components
	 */
	private void LoadComponents()
	{
		// Set material
		flagGO = GameObject.Find(FLAG);
		// Atomium
		GameObject.Find(ATOMIUM).transform.localScale = Utils.GetScale(1e-07f);
		// Manneken Pis
		GameObject.Find(MANNEKEN_PIS).transform.localScale = Utils.GetScale(1e-07f);
		// The photo panel starts hidden, and ShowImages fades it in later.
		cgImagesBack = GameObject.Find(IMAGES_BACKGROUND).GetComponent<CanvasGroup>();	
		Utils.ShowCG(cgImagesBack, false, false, false);
		// Set images
		imageBackground = GameObject.Find(IMAGES_BACKGROUND).GetComponent<Image>();	
		// Set other GameObjects and Scripts	
		santaGO = GameObject.Find(SANTA_CLAUS);
		santaBehav = santaGO.GetComponent<SantaClausBehaviour>();
		// Shines
		if(GameObject.Find(SHINE) != null)
		{
			shineBehav = GameObject.Find(SHINE).GetComponent<ShineBehaviour>();	
		}
	}
	
	/**
	 * Start the interaction
	 */
	public void StartPresentation()
	{
		state++;
		changingState = true;
	}
	
	/**
	 * Stop the interaction
	 */
	public void StopPresentation()
	{
		// Stop all invokes
		CancelInvoke();
		// Stop the timers and the photo loop, so none of them goes on after the stop
		StopAllCoroutines();
		
		// Hide by default the show music
		if(santaBehav != null)
		{
			santaBehav.StopAnim();
		}
		
		changingState = false;
		state = -1;
	}
	
	/**
	 * State_0: Scale up the GameOBJECTS and start animation Snow Man and start music
	 */
	private void StartState_0()
	{
		// Start state 0
		StartCoroutine("StartState_0_CO");
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_0_CO()
	{
		// The Atomium grows at 19 s and the Manneken Pis at 23 s, both over 0.5 s, to fixed sizes
		// that differ from the scales recorded for other models.
		yield return null;
		// Show the Atomium
		StartCoroutine(ShowMonument(ATOMIUM, 19f, 0.00353f, 0.5f));
		// Show the Manneken Pis
		StartCoroutine(ShowMonument(MANNEKEN_PIS, 23f, 0.031f, 0.5f));
		// Show the point in the EarthBehaviour
		StartCoroutine("ShowEarthPoint");
		// Photos begin at TIME_SHOW_EARTH, the same time as the globe, and their sprites come from
		// ControllerARPresentation, keyed "0", "1", and so on.
		StartCoroutine("ShowImages");
		// Show all GameObjects with a tween
		GameObject[] render3D = GameObject.FindGameObjectsWithTag("Model3D");
		foreach(GameObject r3D in render3D)
		{
			if(scalesRenders.ContainsKey(r3D.name))
			{
				// Scaling the Game Object with a Tween
				Go.to(r3D.transform, 0.5f, new GoTweenConfig().scale(scalesRenders[r3D.name], false));
			}
		}
		// Play the Ambiend Music
		AudioManager.GetInstance().PlayAudioByKey("Ambient", "Music", false, true, 0.1f, 3f);
		// Jump next State
		NextState();
	}
	
	/**
	 * Change de images background
	 */
	private IEnumerator ShowImages()
	{
		// Wait to start
		yield return new WaitForSeconds(TIME_SHOW_EARTH);
		// Index to controll
		int i = 0;
		// Infinite loop
		while(showImagesBackground)
		{
			// Change image
			imageBackground.overrideSprite = ControllerARPresentation.GetInstance().GetSprite(i + "");
			// Show the image
			Utils.ShowCG(cgImagesBack, true, true, false);
			yield return new WaitForSeconds(2.5f);
			// Hide the image
			Utils.ShowCG(cgImagesBack, false, true, false);
			yield return new WaitForSeconds(0.5f);
			// Logs the number of sprites on every photo cycle.
			Debug.LogWarning(ControllerARPresentation.GetInstance().GetLengthSprites());
			// Index
			if(i == ControllerARPresentation.GetInstance().GetLengthSprites()-1)
			{
				i=0;	
			}
			else
			{
				i++;
			}
		}
	}
	
	/**
	 * Show the name of the capital of City and country
	 */
	private IEnumerator ShowEarthPoint()
	{
		yield return new WaitForSeconds(TIME_SHOW_EARTH);
		// Show the GameObject
		EarthBehaviour.GetInstance().Show(true, true, null);
		yield return new WaitForSeconds(0.2f);
		// Start animation
		EarthBehaviour.GetInstance().StartShowPoint(true);
		// This globe point stays 10 s, longer than the 5 s in the other scenes.
		yield return new WaitForSeconds(10.0f);
		// Exit animation
		EarthBehaviour.GetInstance().StartShowPoint(false);
		yield return new WaitForSeconds(1.0f);
		// Hide the Game Object
		EarthBehaviour.GetInstance().Show(false, true, null);
	}
	
	/**
	 * State_1: hide GTS and show Santa Claus
	 */
	private void StartState_1()
	{
		// Start the coroutine
		StartCoroutine("WaitForFinishAudio");
		
		// Start coroutine
		StartCoroutine("StartState_1_CO");
	}
	
	/**
	 * While the audio reproduces
	 */
	private IEnumerator WaitForFinishAudio()
	{
		// Get the audio length
		yield return new WaitForSeconds(AudioManager.GetInstance().GetLenghtAudio(NAME_AUDIO));
		// Load next scene
		StopPresentation();
		// The scene ends after the narration audio's length, not when state 3 finishes.
		GUIBlackPanel.GetInstance().Show(true, true, delegate()
		{
			// Loading a new scene
			Utils.LoadNextScene("Start");
		});
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_1_CO()
	{
		if(santaBehav != null)
		{
			santaBehav.ShowAnimInScene();
		}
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
		// With no Shine object found at load, state 3 does nothing.
		if(shineBehav != null)
		{
			// Fall down the shines with a animation
			shineBehav.ShowFallDownAnim();
			yield return new WaitForSeconds(3);
			// Show the other shines with a animation
			shineBehav.ShowBigAnim();
			yield return new WaitForSeconds(3);
		}
	}
}
