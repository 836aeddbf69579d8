/*
 * Finds the three scene camels and sends each one's Show and walk calls to its CamelBehaviour by
 * index. Start only registers the static instance. LoadComponents must run before Show or
 * WalkDistance; until then both methods only log a warning.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerCamels : MonoBehaviour {
    private const int NUM_CAMELS = 3;
    private const string PREFFIX_CAMEL = "Camel_";

    private static ControllerCamels instance;

    private List<GameObject> camels;
    private List<CamelBehaviour> camelsBehavs;

    void Start () {
        instance = this;
    }

    /** GET INSTANCE FROM SINGLETON **/
    public static ControllerCamels GetInstance() {
        return instance;
    }

    /** LOAD CAMELS AND THEIR BEHAVIOURS **/
    public void LoadComponents() {
        camels = new List<GameObject> ();
        camelsBehavs = new List<CamelBehaviour> ();

        GameObject camel;
        // Looks up "Camel_0" to "Camel_2", so list index i matches the camel's name suffix. Each
        // name must exist in the scene, and each object must carry a CamelBehaviour.
        for(int i = 0; i < NUM_CAMELS; i++) {
            camel = GameObject.Find(PREFFIX_CAMEL + i);

            camelsBehavs.Add(camel.GetComponent<CamelBehaviour>());    
            camels.Add(camel);
        }
    }

    public void Show(int indexCamel, bool show, bool withAnim) {
        if(camelsBehavs != null && camelsBehavs.Count > 0) {
            // Valid indices are 0 to Count-1, which is 0 to 2 with three camels. Any other index
            // only logs a warning.
            if(indexCamel >= 0 && indexCamel <= (camelsBehavs.Count-1)) {
                camelsBehavs[indexCamel].Show(show, withAnim);
            }
            else {
                Debug.LogWarning ("ERROR: " + GetType() + ": Show(): indexCamel<" + indexCamel + "> Out of range");
            }
        }
        else {
            Debug.LogWarning ("ERROR: " + GetType() + ": Show(): <camelsBehavs> is empty or NULL");
        }
    }

    public void WalkDistance(int indexCamel, float time) {
        if(camelsBehavs != null && camelsBehavs.Count > 0) {
            if(indexCamel >= 0 && indexCamel <= (camelsBehavs.Count-1)) {
                camelsBehavs[indexCamel].WalkDistance(time);
            }
            else {
                Debug.LogWarning ("ERROR: " + GetType() + ": WalkDistance(): indexCamel<" + indexCamel + "> Out of range");
            }
        }
        else {
            Debug.LogWarning ("ERROR: " + GetType() + ": WalkDistance(): <camelsBehavs> is empty or NULL");
        }
    }
}
