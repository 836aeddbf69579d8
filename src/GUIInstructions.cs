/*
 * Runs the instructions screen: a carousel of NUM_SLIDES translated slides shown in one info
 * panel, with a numbered button per slide that grows while its slide is current. Start caches the
 * panel's components, builds the slide list and its buttons, shows slide 0, then wires the exit,
 * scene and slide buttons. Each slide change follows one sequence: hide the panel, shrink the old
 * button, change indexSlide, load that slide's text and image, show the panel and enlarge the new
 * button. indexSlide is the state these steps share.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIInstructions : MonoBehaviour {

	private const int NUM_SLIDES = 4; 
	private const float FACTOR_SCALE = 1.5f;

	private const string GUI_SLIDEBUTTON = "GUISlideButton";
	
	private const string PREFFIX_TITLE = "Title_";
	private const string PREFFIX_INSTRUCTIONS = "Instructions_";
	
	private const string INFO_INSTRUCTIONS = "InfoInstructions";
	private const string INFO_IMAGE = INFO_INSTRUCTIONS + "/InfoImage";
	private const string INFO_TEXT = INFO_INSTRUCTIONS + "/InfoText";
	private const string INFO_TITLE = INFO_INSTRUCTIONS + "/InfoTitle";

	private const string SLIDES_LIST = "SlidesListButtons";

	private const string EXIT_BUTTON = "ExitButton";

	private static GUIInstructions instance;

	//GUI components
	private Image infoImage;
	private Text infoText;
	private Text infoTitle;
	private CanvasGroup cgInfoInstructions;
	private Sprite imgNoImage;	
	private GameObject slidesListGO;

	//attrs
	private List<TutoInfo> slidesList;
	private int indexSlide;
	
	private void Start () {

		if(Application.isEditor){
			
			Utils.LoadLangConfig();
		}

		instance = this;
		
		Utils.LoadScreenConfiguration();

		// LoadComponentes must run first, because LoadSlidesInfo parents the new buttons under
		// slidesListGO and InitAttrs writes into the cached text and image fields.
		LoadComponentes();
		
		LoadSlidesInfo();
		
		InitAttrs();

		Utils.UpdteGUILabels();

		// Slide buttons exist only after LoadSlidesInfo, so they can only be wired after it.
		LoadActionButtons();
		
		// Enlarges button 0 at once, without a tween, to mark the starting slide.
		ChangeAspectSlideButton(indexSlide, true, false);

		GUIBlackPanel.GetInstance().Show(false, true);
	}

	public void LoadActionButtons(){

		//exit button
		GameObject.Find(EXIT_BUTTON).GetComponent<Button>().onClick.AddListener(delegate() {

			Utils.LoadNextScene("Start");
		});

		//action buttons: access other points
		Button[] buttons = GameObject.Find("GUIAccessOtherPoints").GetComponentsInChildren<Button>();

		// Each button's name must parse as an integer scene id, or int.Parse throws; the button
		// for the scene already open is hidden instead of wired.
		foreach (Button b in buttons) {

			if(Utils.GetCurrentScene().Equals(Utils.GetSceneById(int.Parse(b.gameObject.name)))){

				b.gameObject.SetActive(false);
			}
			else{
				
				AddListenerButtons_AccessPoints(b, int.Parse(b.gameObject.name));
			}
		}

		//action buttons: slides
		Button[] buttonList = GameObject.Find(SLIDES_LIST).GetComponentsInChildren<Button>();
		
		foreach (Button b in buttonList) {
			
			// These are the buttons LoadSlidesInfo named 0 to NUM_SLIDES - 1, so the parsed name
			// is the slide index.
			AddListenerButton_Slides(b, int.Parse(b.name));
		}
	}
	
	/*
	 * add listener for button, and load next scene
	 * @param UnityEngine.UI.Button: b <buttom to right event>
	 * @param int: idScene
	 * */
	private void AddListenerButtons_AccessPoints(Button b, int idScene) {
		
		b.onClick.AddListener(delegate() {

			GUIBlackPanel.GetInstance().Show(false, true, delegate() {

				Utils.LoadNextScenByIdFromDate(idScene);
			});
		});
	}

	/*
	 * if client press 'ESC', load scene 'Start'
	 * */
	private void Update () {

		if(Input.GetKey(KeyCode.Escape)){
		
			Utils.LoadNextScene("Start");
		}
	}

	/*
	 * add on click listener on button
	 * @param Button: b
	 * */
	private void AddListenerButton_Slides(Button b, int index){
		
		b.onClick.AddListener(delegate() {

			// The content swap runs from the callback handed to the hiding ShowCG call rather than
			// right away.
			Utils.ShowCG(cgInfoInstructions, false, true, false, delegate() {

				ChangeAspectSlideButton(indexSlide, false);
				
				indexSlide = index;
				LoadSlideInfoByIndex();
			

				Utils.ShowCG(cgInfoInstructions, true, true);

				ChangeAspectSlideButton(indexSlide, true);
			});
		});
	}

	/*
	 * resize Slide button
	 * @param int: index <point number>
	 * @param boolean: showHide <it's scale factor>
	 * */
	private void ChangeAspectSlideButton(int index, bool showHide, bool withAnim = true){

		GameObject go = GameObject.Find(SLIDES_LIST + "/" + index);

		// The selected button is scaled to FACTOR_SCALE (1.5), any other back to 1.
		float scaleFactor = 1f;
		if(showHide){

			scaleFactor = FACTOR_SCALE;
		}

		if(withAnim){
			
			// Earlier scale tweens are killed, so only the newest 0.2 s tween drives the button.
			Go.killAllTweensWithTarget(go.transform);
			Go.to(go.transform, 0.2f, new GoTweenConfig().scale(scaleFactor));
		}
		else{

			go.transform.localScale = Utils.GetScale(scaleFactor);
		}
	}

	/*
	 * load next slide
	 * @param boolean: nextPrevious <self-explanatory>
	 * */
	public void NextPreviousSlide(bool nextPrevious){

		Utils.ShowCG(cgInfoInstructions, false, true, false, delegate() {

			ChangeAspectSlideButton(indexSlide, false);

			// Indices wrap around: with NUM_SLIDES 4, next from 3 gives 0 and previous from 0
			// gives 3.
			if(nextPrevious){

				if(indexSlide == NUM_SLIDES - 1){

					indexSlide = 0;
				}
				else{
					
					indexSlide++;
				}
			}
			else{

				if(indexSlide == 0){
					
					indexSlide = NUM_SLIDES - 1;
				}
				else{
					
					indexSlide--;
				}
			}
		
			LoadSlideInfoByIndex();

			Utils.ShowCG(cgInfoInstructions, true, true);

			ChangeAspectSlideButton(indexSlide, true);
		});
	}

	/*
	 * clear attrs and load initial components
	 * */
	private void InitAttrs(){
		
		Utils.ShowCG(cgInfoInstructions, false, false);

		LoadSlideInfoByIndex();

		Utils.ShowCG(cgInfoInstructions, true, true);
	}

	/*
	 * load png image, text and title
	 * */
	private void LoadSlideInfoByIndex(){

		// An index outside the list only logs a warning and leaves the slide shown before on
		// screen.
		if(indexSlide >= 0 && indexSlide <= slidesList.Count - 1){

			infoText.text = slidesList[indexSlide].info;
			infoTitle.text = slidesList[indexSlide].title;

			if(slidesList[indexSlide].image == null){

				// A slide without an image shows the NoImage sprite loaded in LoadComponentes.
				infoImage.overrideSprite = imgNoImage;
			}
			else{

				infoImage.overrideSprite = slidesList[indexSlide].image;
			}
		}
		else{

			Debug.LogWarning("ERROR: " + GetType() + ": LoadSlideInfoByIndex(): int<indexSlide> out of range");
		}
	}

	/*
	 * create buttons slide and load sprites
	 * */
	private void LoadSlidesInfo(){
		
		indexSlide = 0;

		//slides from 0 to 3
		slidesList = new List<TutoInfo>();

		for(int i = 0; i < NUM_SLIDES; i++){
			
			// Title and text come from the translation keys Title_i and Instructions_i, so slide 2
			// reads Title_2 and Instructions_2.
			slidesList.Add(new TutoInfo(i, I18n.GetInstance().Translate(PREFFIX_TITLE + (i)), I18n.GetInstance().Translate(PREFFIX_INSTRUCTIONS + (i)) ));

			//slide button
			GameObject buttonSlide = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs" + "/" + GUI_SLIDEBUTTON));
			// The button's name is its slide index as text; LoadActionButtons and
			// ChangeAspectSlideButton look buttons up by this name.
			buttonSlide.name = i.ToString();
			buttonSlide.transform.SetParent(slidesListGO.transform, false);
		}
	}

	/*
	 * load componentes from GUI unity canvas
	 * */
	private void LoadComponentes(){

        infoImage = GameObject.Find(INFO_IMAGE).GetComponent<Image>();
		infoText = GameObject.Find(INFO_TEXT).GetComponent<Text>();
		infoTitle = GameObject.Find(INFO_TITLE).GetComponent<Text>();
        slidesListGO = GameObject.Find(SLIDES_LIST);
		cgInfoInstructions = GameObject.Find(INFO_INSTRUCTIONS).GetComponent<CanvasGroup>();
		imgNoImage = Resources.Load<Sprite>("Images/Instructions/NoImage");
	}

	/*
	 * get current instance of script: GUIInstructions.cs
	 * @return GUIInstructions: instance
	 * */
	public static GUIInstructions GetInstance(){

		return instance;
	}
}
