/*
 * Turns swipes into slide changes: a left swipe calls NextPreviousSlide(true), a right swipe
 * NextPreviousSlide(false), and other directions do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControllerInstructions : MonoBehaviour {
	private static ControllerInstructions instance;

	void Start () {
		instance = this;
	}

	public static ControllerInstructions GetInstance () {
		return instance;
	}

	public void ChangeSlide (SwipeDirection swipeDirection) {
		if (swipeDirection.Equals (SwipeDirection.LEFT)) {
			GUIInstructions.GetInstance().NextPreviousSlide(true);
		} else if (swipeDirection.Equals(SwipeDirection.RIGHT)) {
			GUIInstructions.GetInstance().NextPreviousSlide(false);
		}
	}
}
