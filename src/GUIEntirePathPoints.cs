using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Map screen for the current route (Utils.TYPE_PATH); only that route's points and paths are
/// shown, and every point starts hidden and non-interactive until SetPointsListEnable reveals some.
/// </summary>
public class GUIEntirePathPoints : MonoBehaviour {

	private const string UPPER_ICON = "UpperIcon";
	private const string EXIT_BUTTON = "ExitButton";
	
	private const string PREFFIX_EXPL = "Explanation";
	
	private const string PATHS = "Paths/";
	private const string POINTS = "Points/";

	private const float TIME_ANIM_PATH = 1f;
	private const float TIME_ANIM_POINT = 0.5f;

	private static GUIEntirePathPoints instance;

	// Each point's scale before its first pulse
	private Dictionary<Transform, Vector3> scalesPoints = new Dictionary<Transform, Vector3>();
	
	private void Start () {

		// Set before anything else so callers of GetInstance during this frame see this object; a
		// later instance of this script overwrites it.
		instance = this;
		
		if(Application.isEditor){

			Utils.LoadLangConfig();
		}

		LoadUpperIcon();
		
		ShowCurrentSetPoints();
		
		LoadExitButton();
		
		// Must run after ShowCurrentSetPoints and before UpdteGUILabels, so the renamed
		// "Explanation1_<route>" objects are picked up when labels are applied.
		RenameForLabels();

		// Runs after ShowCurrentSetPoints, so the active route's "Points/" object can be found by
		// path.
		HidePoints();
		
		Utils.UpdteGUILabels();
	}

	/*
	 * load GUI Exit button to return to the AR scene
	 * */
	private void LoadExitButton(){
		
		GameObject.Find(EXIT_BUTTON).GetComponent<Button>().onClick.AddListener(delegate() {
			
			if(Utils.TYPE_PATH.Equals(Utils.SANTACLAUS_NAME)){

				Utils.LoadNextScene("SantaClausAR");
			}
			else{

				Utils.LoadNextScene("WiseMenAR");
			}

		});
	}

	/*
	 * get current instance of script: GUIEntirePathPoints.cs
	 * @return GUIEntirePathPoints: instance
	 * */
	public static GUIEntirePathPoints GetInstance(){
		
		return instance;
	}

	/*
	 * load GUI upper title icon
	 * */
	private void LoadUpperIcon(){

		GameObject.Find(UPPER_ICON).GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("Images/GUI/" + Utils.TYPE_PATH + "_icon");
	}

	/*
	 * rename elements for use languages assets
	 * */
	private void RenameForLabels(){

		GameObject explanation;

		// Only Explanation1 and Explanation2 are renamed; a missing one is skipped.
		for(int i = 1; i <= 2; i++){

			explanation = GameObject.Find(PREFFIX_EXPL + i);

			if(explanation != null){

				explanation.name = explanation.name + "_" + Utils.TYPE_PATH;
			}
		}
	}

	/*
	 * show current set of points, hide the other one
	 * */
	private void ShowCurrentSetPoints(){

		bool santaClaus = Utils.TYPE_PATH == Utils.SANTACLAUS_NAME;
		bool wiseMen = Utils.TYPE_PATH == Utils.WISEMEN_NAME;
	
		Utils.ShowCG(GameObject.Find(Utils.SANTACLAUS_NAME).GetComponent<CanvasGroup>(), santaClaus, false);
		Utils.ShowCG(GameObject.Find(Utils.WISEMEN_NAME).GetComponent<CanvasGroup>(), wiseMen, false);
	}

	/*
	 * set points to invisible and disable button
	 * */
	private void HidePoints(){
		
		Debug.LogWarning(Utils.TYPE_PATH + "/" + POINTS);
		
		// Every Image under the points object is treated as a point, and any that lack a Button
		// get one, so later lookups always find a Button.
		Image[] imageList = GameObject.Find(Utils.TYPE_PATH + "/" + POINTS).GetComponentsInChildren<Image>();
		
		for(int i = 0; i < imageList.Length; i++){

			Button b = imageList[i].gameObject.GetComponent<Button>();

			if(b == null){

				b = imageList[i].gameObject.AddComponent<Button>();
			}

			b.interactable = false;

			Color c = imageList[i].color;
			
			// Alpha 0 hides the point without disabling it, so GameObject.Find can still locate it
			// later.
			c.a = 0f;
			
			imageList[i].color = c;
		}
	}

	/*
	 * set listed point numbers visible and enable button and activate anim
	 * @param List_int<Number point>: list
	 * */
	public void SetPointsListEnable(System.Collections.Generic.List<int> list){

		// A null list logs the warning below and changes nothing; an empty list changes nothing
		// either.
		Debug.LogWarning("SetPointsListEnable(): " + (list != null ? list.Count : 0) + " " + Utils.TYPE_PATH);
	
		if(list != null){
		
			//Show Points
			GameObject pointGO;
			for(int i = 0; i < list.Count; i++){
			
				// Each number must match a child named exactly that under "<route>/Points/"; a
				// missing child throws here.
				pointGO = GameObject.Find(Utils.TYPE_PATH + "/" + POINTS + list[i]);
				
				Button b = pointGO.GetComponent<Button>();
				
				if(b == null){
					
					b = pointGO.AddComponent<Button>();
				}
				
				b.interactable = true;

				Image img = GameObject.Find(Utils.TYPE_PATH + "/" + POINTS + list[i]).GetComponent<Image>();
				
				Color c = img.color;
				
				c.a = 1f;
				
				img.color = c;
			
				// Earlier listeners are removed, so a point's click runs HandlerPoint once.
				b.onClick.RemoveAllListeners();
				AddListenerButton(b, list[i]);
				
				//add anim
				Go.killAllTweensWithTarget(b.gameObject.transform);
				// The tweens from an earlier call are killed and the point set back to its own
				// scale, so each pulse scales 1.5 times that.
				if(!scalesPoints.ContainsKey(b.gameObject.transform)){

					scalesPoints[b.gameObject.transform] = b.gameObject.transform.localScale;
				}
				b.gameObject.transform.localScale = scalesPoints[b.gameObject.transform];
				Go.to(b.gameObject.transform, TIME_ANIM_POINT, new GoTweenConfig().scale(b.gameObject.transform.localScale * 1.5f).setIterations(-1, GoLoopType.PingPong));
			}
		
			//Show anim Paths
			if(list.Count > 1){
				
				int indexDelay = 0;
				
				// Walks the list backwards and fills the path leaving each point, so the last
				// entry's path animates first. With list {1,2,3}: path 3-4 at 0 s, then 2-3 at 1
				// s; the first entry's path is never filled.
				for(int j = list.Count - 1; j > 0; j--){
				
					// Path objects are named "<from>-<from+1>" and must exist for every entry but
					// the first.
					Image img = GameObject.Find(Utils.TYPE_PATH + "/" + PATHS + list[j] + "-" + (list[j] + 1)).GetComponent<Image>();

					Go.killAllTweensWithTarget(img);
					Go.to(img, TIME_ANIM_PATH, new GoTweenConfig().floatProp("fillAmount", 1f).setDelay(indexDelay * TIME_ANIM_PATH) );
					
					indexDelay++;
				}
			}
		}
		else{
			
			Debug.LogWarning("ERROR: " + GetType() + ": SetPointsListEnable(): List_int<list> is NULL");
		}
	}

	/*
	 * Add listener to buttons
	 * @param Button: b <button to add listener>
	 * @param int: number <to callback by id point>
	 * */
	private void AddListenerButton(Button b, int number){
		
		b.onClick.AddListener(() => {
			
			ControllerEntirePathPoints.GetInstance().HandlerPoint(number);
		});
	}
}
