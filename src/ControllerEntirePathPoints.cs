/*
 * Enables the points of the chosen character's path and loads the scene for a tapped point. The
 * enabled list runs from the number after the underscore in Utils.ASSETBUNDLE_DOWNLOAD down to 0,
 * so "3_2" gives [2, 1, 0]. HandlerPoint writes the key back as scene id and point, with Santa as
 * scene 3 and the wise men as scene 1, then loads that scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControllerEntirePathPoints : MonoBehaviour {
	private static ControllerEntirePathPoints instance;

	void Start(){
		instance = this;

		LoadPointsToShowAndStartAnimation();
	}

	public static ControllerEntirePathPoints GetInstance(){
		return instance;
	}







	private void LoadPointsToShowAndStartAnimation(){
		int scene = -1;
		if (Utils.TYPE_PATH.Equals (Utils.SANTACLAUS_NAME)) {
			scene = 3;
		} 
		if (Utils.TYPE_PATH.Equals (Utils.WISEMEN_NAME)) {
			scene = 1;
		}

		DateTime dateToday = DateInfo.GetInstance().GetCurrentDate();
		int index = DateInfo.GetInstance().Includes(scene, dateToday);
		Debug.LogWarning ("index = " + index);
		index = int.Parse(Utils.ASSETBUNDLE_DOWNLOAD.Split('_')[1].Trim());

		if (index != -1) {
			List<int> pointsAvailable = new List<int> ();
			for (int i = index; i >= 0 ; i--) { //first points = [5-0.] , last point = [0]
				pointsAvailable.Add (i);
			}

			GUIEntirePathPoints.GetInstance ().SetPointsListEnable (pointsAvailable);
		}
	}

	public void HandlerPoint (int indexPoint) {
		int scene = -1;
		if (Utils.TYPE_PATH == Utils.SANTACLAUS_NAME) {
			scene = 3;
		} 
		if (Utils.TYPE_PATH == Utils.WISEMEN_NAME) {
			scene = 1;
		}

		Utils.ASSETBUNDLE_DOWNLOAD = scene + "_" + indexPoint;
		Utils.LoadNextScene (Utils.GetSceneById(scene));
	}
}
