/*
 * Detects quick single-finger swipes on the touch screen and forwards the direction to the active
 * scene. A touch's Began phase records its start time and position. When it Ends, the time and
 * distance are compared with the limits set in Start, and the larger axis of the movement picks
 * one of four directions. Only the "Instructions" scene acts on it.
 */
using UnityEngine;

public class SwipeGestureTouch : MonoBehaviour {

	/// <summary>
	/// The start state is held once rather than per touch, so the most recent touch to begin
	/// overwrites it.
	/// </summary>
	private Vector2 fingerStartPos = Vector2.zero;

    private float fingerStartTime 	= 0.0f;

    private bool isSwipe = false;

    private float minSwipeDist;

    private float maxSwipeTime;

    private SwipeDirection swipeDirection;

    // Use this for initialization
    void Start()
    {
        fingerStartTime = 0.0f;
        fingerStartPos = Vector2.zero;

        // A swipe must cover more than 50 pixels in under half a second.
        minSwipeDist = 50f;
        maxSwipeTime = 0.5f;

        isSwipe = false;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;
                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;
                    case TouchPhase.Ended:

                        // Example: a touch that starts at (100,200) at t=1.0 and ends at (180,210)
                        // at t=1.3 takes 0.3 s, under the 0.5 s limit, and covers about 80.6
                        // pixels, above 50. Since |80| > |10| the swipe is horizontal, and the
                        // sign +1 gives RIGHT.
                        float gestureTime = Time.time - fingerStartTime;
                        float gestureDist = (touch.position - fingerStartPos).magnitude;

                        if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                        {
                            Vector2 direction = touch.position - fingerStartPos;
                            Vector2 swipeType = Vector2.zero;

                            // When |x| equals |y| the vertical branch is taken.
                            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                            {
                                // the swipe is horizontal:
                                swipeType = Vector2.right * Mathf.Sign(direction.x);
                                if (swipeType.x == 1)
                                {
                                    swipeDirection = SwipeDirection.RIGHT;
                                }
                                else
                                {
                                	swipeDirection = SwipeDirection.LEFT;
                                }
                            }
                            else
                            {
                                // the swipe is vertical:
                                swipeType = Vector2.up * Mathf.Sign (direction.y);
                                if (swipeType.y == 1)
                                {
                                	swipeDirection = SwipeDirection.UP;
                                }
                                else
                                {
                                	swipeDirection = SwipeDirection.DOWN;
                                }
                            }

                            ActionSwipe_DepedingOnScen(swipeDirection);

                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Scenes other than "Instructions" ignore the swipe.
    /// </summary>
    private void ActionSwipe_DepedingOnScen(SwipeDirection swipeDirection) {
    	switch (Utils.GetCurrentScene()) {
			case "Instructions":
				ControllerInstructions.GetInstance().ChangeSlide(swipeDirection);
				break;
    	}
    }
}
