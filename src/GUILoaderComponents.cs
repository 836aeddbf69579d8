/*
 * Drives a loading overlay: a name label, a status text, a percentage text with a fill bar, and a
 * spinning centre icon. Start caches these through GameObject.Find and clears them, so the other
 * methods need Start to have run. Show fades the overlay's CanvasGroup and, once the fade ends,
 * sets whether it takes input, starts or stops the spinner and runs the caller's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUILoaderComponents : MonoBehaviour {

	//attrs
	private const string NAME_ELEMENT = "NameElement";
	private const string INFO_PROCESS = "InfoProcess";
	private const string LOADING_CENTER = "CenterCircles";
	private const string LOADING_PROCESS = "LoadingProcess";
	private const string LOADING_BAR = "LoadingProcessBar";

	private Text nameToLoad, infoProcess, loadingProcess;
	private Image loadingIcon, loadingBar;
	private GameObject centerCircles;
	private CanvasGroup cgPanel;
	private static GUILoaderComponents instance;

	/*
	 * load components gui
	 * */
	private void Start () {

		instance = this;

		this.cgPanel = gameObject.GetComponent<CanvasGroup>();
		
		this.nameToLoad = GameObject.Find(NAME_ELEMENT).GetComponent<Text>();
		this.infoProcess = GameObject.Find(INFO_PROCESS).GetComponent<Text>();	
		this.loadingProcess = GameObject.Find(LOADING_PROCESS).GetComponent<Text>();
		this.centerCircles = GameObject.Find(LOADING_CENTER);
		this.loadingBar = GameObject.Find(LOADING_BAR).GetComponent<Image>();

		SetInfoProcess(string.Empty);
		SetLoadingProcess(0f);
		SetNameElementToLoad(string.Empty);
	}
	
	/*
	 * show loading panel
	 * @param withAnim boolean
	 * */
	public void Show(bool show, bool withAnim, Action finishAction = null){
	
		if(cgPanel != null){
			
			float alpha = 0f;
			
			if(show){
				
				alpha = 1f;
			}
			
			// With animation, interactable and blocksRaycasts change only when the 0.3 s fade
			// completes, so a panel fading out keeps blocking input until it has vanished.
			if(withAnim){
				
				Go.killAllTweensWithTarget(cgPanel);
				Go.to(cgPanel, 0.3f, new GoTweenConfig().floatProp("alpha", alpha).onComplete(delegate(AbstractGoTween obj){

					cgPanel.interactable = cgPanel.blocksRaycasts = show;
					StartLoadingIcon(show);

					if(finishAction != null){
						
						finishAction();
					}
				}));	
			}
			else{
				
				cgPanel.alpha = alpha;
				
				cgPanel.interactable = cgPanel.blocksRaycasts = show;
				StartLoadingIcon(show);

				if(finishAction != null){
					
					finishAction();
				}
			}
		}
		else{
			
			Debug.LogWarning("ERROR: " + GetType() + ": Show(): CanvasGroup<cgPanel> is NULL or not attached");
		}
	}

	/*
	 * hide and reset infoprogress loading
	 * */
	public void HideLoadingProgress(){
		
		loadingProcess.text = string.Empty;
		loadingBar.fillAmount = 0;
	}

	/*
	 * get instance
	 * @return GUILoaderComponents
	 * */
	public static GUILoaderComponents GetInstance(){

		return instance;
	}

	/*
	 * set info process text
	 * @param string
	 * */
	public void SetInfoProcess(string value){

		infoProcess.text = value;
	}
	
	/*
	 * start loading icon by params <show, hide, start and stop>
	 * @params boolean
	 * */
	public void StartLoadingIcon(bool startStop){

		// Rotation is reset to identity before any new tween, so stopping leaves the icon upright
		// and restarting begins from zero.
		Go.killAllTweensWithTarget(centerCircles.gameObject.transform);
		
		centerCircles.gameObject.transform.localRotation = Quaternion.identity;

		if(startStop){

			// One full turn every 5 seconds, repeated without end (-1 iterations) until the next
			// call kills it.
			Go.to(centerCircles.gameObject.transform, 5f, new GoTweenConfig().localEulerAngles(new Vector3(0, 0, 360)).setIterations(-1));
		}
	}
	
	/*
	 * set percentage loading
	 * @param float
	 * */
	public void SetLoadingProcess(float value){

		// Any negative value clears the display, e.g. -1 gives an empty text and an empty bar.
		if(value < 0){

			loadingProcess.text = string.Empty;
			loadingBar.fillAmount = 0f;
		}	
		else{
			
			// The percentage is truncated, not rounded: 0.456 shows 45 % and 0.999 shows 99 %,
			// while the bar takes the raw value.
			loadingProcess.text = (int)(value * 100) + " %";
			loadingBar.fillAmount = value;	
		}
	}

	/*
	 * set name current scene or element to load
	 * @params string
	 * */
	public void SetNameElementToLoad(string value){
		
		nameToLoad.text = value;
	}
}
