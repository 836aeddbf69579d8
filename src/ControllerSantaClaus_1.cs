using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Prague scene: background photos, a tram moving between marker objects, and a dizzy effect,
/// driven by the same four-state machine.
/// </summary>
public class ControllerSantaClaus_1 : MonoBehaviour 
{
	#region Variables to set
	// Name of audio
	private const string NAME_AUDIO = "PapaNoelPraga";
	// Time to show the earth
	private const float TIME_SHOW_EARTH = 14.0f;
	#endregion
	#region Name GameObjects
	private const string SHINE = "Shine";
	private const string SANTA_CLAUS = "Santa_Character";
	// Name of the GameObject in Unity
	private const string IMAGES_BACKGROUND = "ImagesBackground";
	// Name of the GameObject in Unity
	private const string INITPOS_STREETCAR = "InitPosStreetCar";
	// Name of the GameObject in Unity
	private const string FINALPOS_STREETCAR = "FinalPosStreetCar";
	// Name of the GameObject in Unity
	private const string STREET_CAR = "StreetCar";
	// Name of the GameObject in Unity
	private const string DIZZY_EFFECT = "DizzyEffect";
	#endregion
	#region Static vars
	// For singleton use
	private static ControllerSantaClaus_1 instance;
	/** GameObjects */
	private GameObject santaGO;
	/** Scripts */
	private ShineBehaviour shineBehav; 
	private SantaClausBehaviour santaBehav; 
	/** State of the state machine */
	private int state;
	/** Flag that control the on off state */
	private bool changingState;
	private GameObject streetCarGO; 
	private GameObject dizzyEffectGO; 
	private CanvasGroup cgImagesBack;
	/** Reference of Image component to show AR Photos */
	private Image imageBackground;
	private bool showImagesBackground; 
	private bool showStreetCar;
	private bool firstTimeStreetCar;
	private List<Sprite> listImgs; 
	/** List of the GameObject Scale (to make a tween in 'StartState_0_CO') */
	private Dictionary<string, Vector3> scalesRenders;
	#endregion
	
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
	
	/**
	 * Set PostOffice attributes feom Earth GameObject
	 */
	public void SetAttrsEarthBehaviour()
	{
		EarthBehaviour.GetInstance().SetAttrs("Praga", 0.23f);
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
	 * Access to info of this class
	 */
	public static ControllerSantaClaus_1 GetInstance()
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
		
		// Start the street car
		showStreetCar = true;
		// Start the change images background
		showImagesBackground = true;
		// First time the Street car
		firstTimeStreetCar = true;
	}
	
	/**
	 * Reset all components
	 */
	private void LoadComponents()
	{
		// Reset GameObjects; a later load keeps the ones found first, as Find skips them once hidden
		if(dizzyEffectGO == null)
		{
			dizzyEffectGO = GameObject.Find(DIZZY_EFFECT);
		}
		// Both objects start hidden; their coroutines turn them on later.
		dizzyEffectGO.SetActive(false);
		if(streetCarGO == null)
		{
			streetCarGO = GameObject.Find(STREET_CAR);
		}
		streetCarGO.SetActive(false);
		
		// List Sprites
		listImgs = new List<Sprite>();
		
		// Set canvas group
		cgImagesBack = GameObject.Find(IMAGES_BACKGROUND).GetComponent<CanvasGroup>();	
		// The photo panel starts hidden and is faded in only by StartShowImagesBackground_CO.
		Utils.ShowCG(cgImagesBack, false, false, false);
		
		// Set images
		imageBackground = GameObject.Find(IMAGES_BACKGROUND).GetComponent<Image>();	
		
		// Set other GameObjects and Scripts	
		santaGO = GameObject.Find(SANTA_CLAUS);
		santaBehav = santaGO.GetComponent<SantaClausBehaviour>();
		
		// Shines
		if(GameObject.Find(SHINE) != null)
		{
			// The Shine object may be missing here, so shineBehav can stay null.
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
		// Stop background
		showStreetCar = false;
		// Clearing these flags ends the tram and photo loops at their next check, and
		// StopAllCoroutines below stops them at once.
		showImagesBackground = false;
		Go.killAllTweensWithTarget(cgImagesBack);
		StopAllCoroutines();
		CancelInvoke();
		// Hide what the stopped coroutines would have hidden
		if(dizzyEffectGO != null)
		{
			dizzyEffectGO.SetActive(false);
		}
		if(streetCarGO != null)
		{
			streetCarGO.SetActive(false);
		}
		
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
		// A stop cleared the loops' flags: set them again for a new start
		showImagesBackground = true;
		showStreetCar = true;
		// Change the images background
		StartCoroutine("StartShowImagesBackground_CO");
		// Show the dizzy effect
		StartCoroutine("ShowDizzyEffect");
		// Start state 0
		StartCoroutine("StartState_0_CO");
	}
	
	/**
	 * Show the dizzy effect
	 */
	private IEnumerator ShowDizzyEffect()
	{
		// The dizzy effect shows from 20 s to 27 s after state 0 begins.
		yield return new WaitForSeconds(20f);
		// Show
		dizzyEffectGO.SetActive(true);
		// Wait
		yield return new WaitForSeconds(7.0f);
		// Hide
		dizzyEffectGO.SetActive(false);
	}
	
	/**
	 * Change the images background
	 */
	private IEnumerator StartShowImagesBackground_CO()
	{
		// Wait to start
		yield return new WaitForSeconds(15f);
		// Get list images
		listImgs = Resources.LoadAll<Sprite>("Sprites-Praga").ToList();
		// Index to controll
		int i = 0;
		// Infinite loop
		while(showImagesBackground)
		{
			// Change image
			imageBackground.overrideSprite = listImgs[i];
			// Show the image
			Utils.ShowCG(cgImagesBack, true, true, false);
			// Each photo is shown for 2.5 s and then hidden for 0.5 s, so one photo cycle is 3 s.
			yield return new WaitForSeconds(2.5f);
			// Hide the image
			Utils.ShowCG(cgImagesBack, false, true, false);
			yield return new WaitForSeconds(0.5f);
			// Index
			if(i == listImgs.Count-1)
			{
				// Wraps back to the first photo after the last, so the photos loop for as long as
				// the loop runs.
				i=0;	
			}
			else
			{
				i++;
			}
		}
	}
	
	/**
	 * Show the Streetcar
	 */
	private IEnumerator ShowStreetCar_CO()
	{
		// Variables to controller
		float timeToWait = -1.0f;
		// Marker positions are read once, when the coroutine starts.
		Vector3 initPos = GameObject.Find(INITPOS_STREETCAR).transform.position;
		Vector3 finalPos = GameObject.Find(FINALPOS_STREETCAR).transform.position;
		
		// The first run moves in two legs with a pause in the middle, where Santa appears; later
		// runs cross in one 4 s move after a random wait of 5 to 6 s.
		while(showStreetCar)
		{
			// First time with middle animation
			if(firstTimeStreetCar)
			{
				// Show Streetcar
				streetCarGO.SetActive(true);
				// Make sure it goes from 0 position
				streetCarGO.transform.position = initPos;
				// Play new sound
				AudioManager.GetInstance().PlayAudioByKey("Book", "tranvia", false, true, 0.5f, 0.3f);
				// Move
				Go.to(streetCarGO.transform, 2f, new GoTweenConfig().position(GameObject.Find("FirstPosStreetCar").transform.position, false).setEaseType(GoEaseType.QuadInOut));
				// Wait
				yield return new WaitForSeconds(2.0f);
				// Fade out audio
				AudioManager.GetInstance().StopAudioWithFade("Book", 0.2f);
				// Show animation btween
				if(santaBehav != null)
				{
					santaBehav.ShowAnimInScene();
				}
				yield return new WaitForSeconds(2.0f);
				// Move
				Go.to(streetCarGO.transform, 2f, new GoTweenConfig().position(finalPos, false));
				yield return new WaitForSeconds(2.0f);
				// Hide Streetcar
				streetCarGO.SetActive(false);
				// Reset flag
				firstTimeStreetCar = false;
			}
			else
			{
				// Animation in loop
				timeToWait = UnityEngine.Random.Range(5.0f, 6.0f);
				yield return new WaitForSeconds(timeToWait);
				// Make sure it goes from 0 position
				streetCarGO.transform.position = initPos;
				// Show Streetcar
				streetCarGO.SetActive(true);
				// Play new sound
				AudioManager.GetInstance().PlayAudioByKey("Book", "tranvia", false, true, 0.5f, 0.3f);
				// Move
				Go.to(streetCarGO.transform, 4f, new GoTweenConfig().position(finalPos, false));
				// Wait
				yield return new WaitForSeconds(4.0f);
				// Fade out audio
				AudioManager.GetInstance().StopAudioWithFade("Book", 0.5f);
				// Hide Streetcar
				streetCarGO.SetActive(false);
			}
		}
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_0_CO()
	{
		// Waits one frame before tweening models and starting music.
		yield return null;
		// Show the point in the EarthBehaviour
		StartCoroutine("ShowEarthPoint");
		// Show all GameObjects with a tween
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
		// Wait
		yield return new WaitForSeconds(1f);
		// Play the Ambiend Music
		AudioManager.GetInstance().PlayAudioByKey("Ambient", "Music", false, true, 0.1f, 3f);
		// Jump next State
		NextState();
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
		yield return new WaitForSeconds(5.0f);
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
		StartCoroutine("ShowStreetCar_CO");
		// Start coroutine
		StartCoroutine("StartState_1_CO");
	}
	
	/** '*_CO' to use with 'StartCoroutine' */
	private IEnumerator StartState_1_CO()
	{
		// Length animation papa noel
		yield return new WaitForSeconds(SantaClausBehaviour.GetLengthAnim());
		// Jump next state
		state++;
		// State 1 starts the tram and, after Santa's animation length, moves on to state 2.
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
		// State 3 does nothing here, so the scene stays at its end until StopPresentation is
		// called.
		yield return null;
	}
}
