/*
 * Configures the screen, then makes StartButton load the Start scene on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIInit : MonoBehaviour {

	private void Start () {

		Utils.LoadScreenConfiguration();

		GameObject.Find("StartButton").GetComponent<Button>().onClick.AddListener(delegate() {

			Utils.LoadNextScene("Start");
		});
	}
}
