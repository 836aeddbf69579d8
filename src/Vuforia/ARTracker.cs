/*
 * Vuforia tracking listener for an image target. On detection it hides the scanning bar, runs the
 * border fill, and only after the fill completes tells the scene's controller the target was
 * found. On loss it clears the border, tells the controller at once, and shows the scanning bar
 * again. The "CatalogueAR" scene goes to ControllerCatalogueAR, and any other scene goes to
 * ControllerARPresentation.
 */
using UnityEngine;

namespace Vuforia {
    public class ARTracker : MonoBehaviour, ITrackableEventHandler {
        private TrackableBehaviour mTrackableBehaviour;

        void Start () {
            mTrackableBehaviour = GetComponent<TrackableBehaviour>();
            // Without a TrackableBehaviour on this object, no events are registered and the
            // handler stays inert.
            if (mTrackableBehaviour) {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }
        }

        /********** METHOD OF VUFORIA LISTENER **********/
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
            // DETECTED, TRACKED and EXTENDED_TRACKED count as found; every other status, including
            // any status reported before first detection, counts as lost.
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED ||
                newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED) {
                OnTrackingFound();
            }
            else {
                OnTrackingLost();
            }
        }

        /** TARGET DETECTED **/
        private void OnTrackingFound() {                        
            GUIARView.GetInstance().ShowScanningBar(false);

            // The controller hears TargetFound only if the 1.5 s fill completes; a loss during the
            // fill cancels it.
            ARTrackingBorder.GetInstance().TargetFound(() => {
                TargetFoundLost_DependingOnScene(true);
            });
        }

        /** TARGET NOT DETECTED **/
        private void OnTrackingLost() {
            ARTrackingBorder.GetInstance().TargetLost();

            TargetFoundLost_DependingOnScene(false);
            GUIARView.GetInstance().ShowScanningBar(true);
        }

        private void TargetFoundLost_DependingOnScene(bool targetFound) {
            if(Utils.GetCurrentScene().Equals("CatalogueAR")) { 
                if(targetFound) 
                    ControllerCatalogueAR.GetInstance().TargetFound();
                else 
                    ControllerCatalogueAR.GetInstance().TargetLost();
            }
            else {
                if(targetFound) 
                    ControllerARPresentation.GetInstance().TargetFound();
                else
                    ControllerARPresentation.GetInstance().TargetLost();
            }
        }
    }
}
