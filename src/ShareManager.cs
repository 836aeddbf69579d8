/*
 * On Android only, captures a screenshot and passes the message and the image's path under
 * persistentDataPath to a Java method "shareAction" on the current activity; elsewhere, apart from
 * logging, nothing happens.
 */
using UnityEngine;

public class ShareManager : MonoBehaviour {

	private const string IMAGE_NAME = "Screenshot.png";

	private static string GetPathImage() {
		return Application.persistentDataPath + "/" + IMAGE_NAME;
	}

	public static void Share(string message) {
		Debug.LogWarning("Share <" + message + ">");

		if (!Application.isEditor) {
			if(Application.platform == RuntimePlatform.Android) {
				ScreenCapture.CaptureScreenshot(IMAGE_NAME);
				using AndroidJavaClass myClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

				using AndroidJavaObject activity = myClass.GetStatic<AndroidJavaObject> ("currentActivity");

				// The arguments are passed in the order message, then image path.
				object [] param = new object[2]{message, GetPathImage()};

				activity.Call("shareAction", param);
			}
		}
	}
}
