/*
 * Runs the start menu. LoadComponents gathers the child scene buttons, except debug ones,
 * remembers each one's laid-out position and then parks it at the centre at near-zero scale; after
 * the logo fades in, the buttons fly back out one by one. A click clears all labels, spins and
 * shrinks the centre group, shows the black panel and then loads the scene whose id is the
 * button's name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GUIStart : MonoBehaviour {

	private const string STARTBUTTON_DEBUG = "StartButtonDebug";
	private const string BUTTONS_PANEL = "ButtonsPanel";
	private const string CENTER_BUTTONS = "CenterButtons";
	private const string LOGO_A = "LogoA";

	private const float TIME_SHOW_ARTYPEPANEL = 0.15f;
	private const float TIME_ANIM_BUTTON = 0.5f;
	
	private static GUIStart instance;

	private CanvasGroup cgButtons, cgLogoA;
	private List<Button> listButtons;
	private List<Vector3> targetPos;

	private void Start () {

		instance = this;

		Utils.LoadScreenConfiguration();

		Utils.LoadLangConfig();

		LoadComponents();

		LoadInitialAnims();

		Utils.UpdteGUILabels();

		GUIBlackPanel.GetInstance().Show(false, true);
	}

	/*
	 * load inital anims
	 * */
	private void LoadInitialAnims(){

		bool intactPanel = false;

		// The logo is first hidden without animation, so the following call fades it in from
		// nothing.
		Utils.ShowCG(cgLogoA, intactPanel, false);
		Utils.ShowCG(cgLogoA, ! intactPanel, true);

		// The button animation is started by method name half a second later, after LoadComponents
		// has filled both lists.
		Invoke("InvokeButtonsAnims", TIME_ANIM_BUTTON);
	}
	
	/*
	 * show buttons panel
	 * */
	private void InvokeButtonsAnims(){

		for(int i = 0; i < listButtons.Count; i++){
			
			Go.killAllTweensWithTarget(listButtons[i].gameObject.transform);
			// listButtons and targetPos share indices; each button starts 0.2 s after the one
			// before (0.15 + 0.05), so the fourth starts at 0.6 s, with a BackOut ease.
			Go.to(listButtons[i].gameObject.transform, TIME_ANIM_BUTTON, new GoTweenConfig().localPosition(targetPos[i]).scale(1f).setDelay(i * (TIME_SHOW_ARTYPEPANEL + 0.05f)).setEaseType(GoEaseType.BackOut));
		}
	}

	/*
	 * hide and remove elements anim
	 * */
	public void HideElementsAnim(Action finishAction){

		//clear text
		foreach (Text text in GetComponentsInChildren<Text>()) {
			
			text.text = string.Empty;
		}
		
		//hide circle
		GameObject go = GameObject.Find(CENTER_BUTTONS);
		
		// If CenterButtons is missing, finishAction is never called, so the clicked scene is not
		// loaded.
		if(go != null){
			
			Go.killAllTweensWithTarget(go.transform);
			float time = 0.7f;
			Go.to(go.transform, time, new GoTweenConfig().scale(1E-07f).localEulerAngles(new Vector3(0, 0, 360)).onComplete(delegate(AbstractGoTween obj) {

				if(finishAction != null){
					
					finishAction();
				}
			}));
		}
		else{

			Debug.LogWarning("ERROR: " + GetType() + ": HideElementsAnim(): GameObject<CenterButtons> is NULL");
		}
	}

	/*
	 * show buttons gui
	 * @params boolean: show, withAnim
	 * */
	public void ShowButtons(bool show, bool withAnim){
		
		Utils.ShowCG(cgButtons, show, withAnim);
	}

	/*
	 * load initial componetes and callbacks
	 * */
	private void LoadComponents(){

		cgButtons = GameObject.Find(BUTTONS_PANEL).GetComponent<CanvasGroup>();
		cgLogoA = GameObject.Find(LOGO_A).GetComponent<CanvasGroup>();

		this.listButtons = new List<Button>();

		//require per scene
		Button[] buttons = GetComponentsInChildren<Button>();  
		
		foreach (Button b in buttons) {

			if(! b.name.Contains(STARTBUTTON_DEBUG)){

				AddListenerButtonScene(b);
				this.listButtons.Add(b);
			}
		}

		//load list
		this.targetPos = new List<Vector3>();

		for(int i = 0; i < listButtons.Count; i++){

			targetPos.Add(listButtons[i].transform.localPosition);
			// The position is saved before the button is moved to the centre, so
			// InvokeButtonsAnims can send it back there.
			listButtons[i].gameObject.transform.localPosition = Vector3.zero;

			listButtons[i].gameObject.transform.localScale = Utils.GetScale( 1E-07f );
		}
	}

	/*
	 * load scene by button name
	 * @param Button b
	 * */
	private void AddListenerButtonScene(Button b){
		
		b.onClick.AddListener(delegate() {

			GetInstance().HideElementsAnim(delegate() {
				
				GUIBlackPanel.GetInstance().Show(true, true, delegate() {
					
					// The trimmed button name must parse as an integer scene id, or the click
					// throws before any scene loads.
					Utils.LoadNextScenByIdFromDate(int.Parse(b.gameObject.name.Trim()));
				});
			});
		});
	}

	/*
	 * get current instance of script: GUIStart.cs
	 * @return GUIStart: instance
	 * */
	public static GUIStart GetInstance(){
		
		return instance;
	}
}
