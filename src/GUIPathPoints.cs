/*
 * Draws the route map shown over an AR scene: numbered points and the path segments between them,
 * for the Santa Claus and Wise Men routes. Start caches the three panels, reads the current point
 * from the downloaded asset bundle name and counts the points; it then empties every segment,
 * lights points up to the current one, fills the segments already travelled and animates the next
 * one. The Wise Men route is drawn only in scene WiseMenAR, the Santa Claus route otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIPathPoints : MonoBehaviour {

	public const string MAIN = "Main";
	public const string SANTA_CLAUS = "SantaClaus";
	public const string WISE_MEN = "WiseMen";

	private const string PATH_LINES = "Paths";
	private const string POINTS = "Points";
	
	public const float TIME_SHOW_PANEL = 0.2f;
	public const float TIME_ANIM_PATH = 1.5f;

	private static GUIPathPoints instance;
	
	private Dictionary<string, CanvasGroup> cgList;
	private string currentPoint;
	private int maxNumPoints;

	private void Start () {

		instance = this;

		LoadComponents();

		LoadInitialAttrs();
	}

	/*
	 * load canvas groups
	 * */
	private void LoadComponents(){

		cgList = new Dictionary<string, CanvasGroup>();

		//main panel
		cgList[MAIN] = GameObject.Find(gameObject.name).GetComponent<CanvasGroup>();

		//Santa Claus panel
		cgList[SANTA_CLAUS] = GameObject.Find(gameObject.name + "/SantaClaus").GetComponent<CanvasGroup>();

		//Wise Men panel
		cgList[WISE_MEN] = GameObject.Find(gameObject.name + "/WiseMen").GetComponent<CanvasGroup>();

		//parse current point from assetbundle name
		currentPoint =  Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim();

		//only santaclaus points and lines
		maxNumPoints = GameObject.Find(gameObject.name + "/SantaClaus/Points").GetComponentsInChildren<Image>().Length;
	}

	/*
	 * load inital attributes with anim
	 * */
	private void LoadInitialAttrs(){

		// Segments of both routes are emptied first, so only the fills set by the next calls
		// appear.
		ResetPathLines(SANTA_CLAUS);
		ResetPathLines(WISE_MEN);

		ShowAllPointsUntilCurrent();

		HideAllPathsExceptCurrent();

		//show main panel if is from map AR
		if(Utils.GetCurrentScene().Equals("SantaClausAR") || Utils.GetCurrentScene().Equals("WiseMenAR")){
			
			Utils.ShowCG(cgList[MAIN], true, false);
		}
		else{
			
			Utils.ShowCG(cgList[MAIN], false, false);
		}
	}

	/*
	 * get current instance of script: GUIPathPoints.cs
	 * @return GUIPathPoints: instance
	 * */
	public static GUIPathPoints GetInstance(){
		
		return instance;
	}

	/*
	 * show generic panel
	 * @param string: name
	 * @param bool: show
	 * @param bool: withAnim
	 * */
	public void ShowGenericPanel(string name, bool show, bool withAnim){

		// Only the keys MAIN, SANTA_CLAUS and WISE_MEN exist; any other name throws before the
		// null check.
		CanvasGroup cg = cgList[name];

		if(cg != null){

			Utils.ShowCG(cg, show, withAnim);
		}
	}

	/*
	 * reset path lines
	 * */
	public void ResetPathLines(string name){

		Image[] pathList = GameObject.Find(gameObject.name + "/"  + name + "/Paths").GetComponentsInChildren<Image>();

		foreach (Image img in pathList) {

			img.fillAmount = 0f;		
		}
	}

	/*
	 * update gui start points
	 * */
	public void ShowAllPointsUntilCurrent(){

		string pointGO = GUIPathPoints.SANTA_CLAUS;
		if(Utils.GetCurrentScene().Equals("WiseMenAR")){
			
			pointGO = GUIPathPoints.WISE_MEN ;
		}

		Image[] pointList = GameObject.Find(gameObject.name + "/"  + pointGO + "/Points").GetComponentsInChildren<Image>();

		float alpha = 1f;

		foreach (Image img in pointList) {

			Color c = img.color;
			
			// Each point's object name must be its number; points up to the current one are opaque
			// and the rest transparent.
			if(int.Parse( img.gameObject.name ) <= int.Parse(currentPoint)){
				
				alpha = 1f;

				//add anim
				if(int.Parse( img.gameObject.name ) == int.Parse(currentPoint)){

					Go.killAllTweensWithTarget(img.gameObject.transform);
					// The current point pulses between its scale and 1.5 times it, half a second
					// each way, without end.
					Go.to(img.gameObject.transform, 0.5f, new GoTweenConfig().scale(img.gameObject.transform.localScale * 1.5f).setIterations(-1, GoLoopType.PingPong));
				}
			}
			else{
				
				alpha = 0f;
			}
			
			c.a = alpha;
			
			img.color = c;
		}

		ShowAnimPathFromCurrentPoint(null);
	}

	/*
	 * fill paths until current point
	 * */
	public void HideAllPathsExceptCurrent(){

		string pointGO = GUIPathPoints.SANTA_CLAUS;
		if(Utils.GetCurrentScene().Equals("WiseMenAR")){
			
			pointGO = GUIPathPoints.WISE_MEN ;
		}

		//Lines numbers
		float alpha = 1f;

		if(int.Parse(currentPoint) > 0){

			// Fills each finished segment, named from-to: for current point 3 these are 2-3, 1-2
			// and 0-1.
			for(int i = int.Parse(currentPoint); i > 0; i--){

				Debug.LogWarning(maxNumPoints);
				Debug.LogWarning(gameObject.name + "/"  + pointGO + "/Paths/" + (i - 1) + "-" + i);
				Image img = GameObject.Find(gameObject.name + "/"  + pointGO + "/Paths/" + (i - 1) + "-" + i).GetComponent<Image>();
				
				img.fillAmount = 1f;		
			}
		}

		ShowAnimPathFromCurrentPoint(null);
	}

	/*
	 * show anim path lines and points
	 * @param Action: finishAction
	 * */
	public void ShowAnimPathFromCurrentPoint(Action finishAction){

		// The next segment current-(current+1), e.g. 3-4, is animated only while the current point
		// is below maxNumPoints; otherwise a warning is logged.
		if(int.Parse(currentPoint) < maxNumPoints){
			
			//add anim, on the path of this scene's route
			string pointGO = Utils.GetCurrentScene().Equals("WiseMenAR") ? GUIPathPoints.WISE_MEN : GUIPathPoints.SANTA_CLAUS;
			GameObject go = GameObject.Find(gameObject.name + "/"  + pointGO + "/Paths/" + currentPoint + "-" + (int.Parse(currentPoint) + 1));

			if(go != null){
				
				// Both startup steps call this method, so the kill leaves a single 1.5 s fill
				// tween on the segment; finishAction runs only if the segment exists and the tween
				// completes.
				Go.killAllTweensWithTarget(go.GetComponent<Image>());
				Go.to(go.GetComponent<Image>(), TIME_ANIM_PATH, new GoTweenConfig().floatProp("fillAmount", 1f).onComplete(delegate(AbstractGoTween obj) {
					
					if(finishAction != null){
						
						finishAction();
					}
				}));
			}
		}
		else{
			
			Debug.LogWarning("ERROR: " + GetType() + ": ShowAnimPathFromCurrentPoint(): currentPoint<" + currentPoint + "> maxNumPoints<" + maxNumPoints+ ">");
		}
	}
}
