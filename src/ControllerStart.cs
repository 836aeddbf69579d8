using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


public class ControllerStart : MonoBehaviour {
	
	/// <summary>
	/// The info file counts only if it was written less than this many seconds before currentDate,
	/// which is read once in Start.
	/// </summary>
	private const float MAX_TIME_READ = 15.0f;		// Máximo número de segundos que puede pasar antes de que el móvil obtenga el texto
	private const string PREFFIX_FILE = "file:///";
	
	private const string ANDROID_PATH = "/sdcard/Download/InfoReaderMitevia.txt";
	private const string IOS_PATH = "/var/mobile/Library/Zoolz/InfoReaderMitevia.txt";
	
	private static ControllerStart instance;
	
	private string pathFile;
	
	private DateTime currentDate;
	
	private Dictionary <int, List <DateRange>> dateRangesList;
	
	private bool isLoading;
	
	void Start () {

		// Borrar cache
		Utils.CleanCache ();

		// Cargar la pantalla de loading
		Utils.LoadGUILoading ();

		instance = this;
		currentDate = DateTime.Now;
		isLoading = false;
		
		ReadFileAndDelete ();
		
		// Ocultar el GUILoading
		Utils.ShowLoading (false);

		GUILoaderComponents.GetInstance ().Show (false, false);

	}

	void Update () {
		// Progress is shown only during a download started from this screen, which is marked by
		// isLoading.
		if (Loader.wwwRequest != null && isLoading) { 
			GUILoaderComponents.GetInstance ().SetLoadingProcess (Loader.wwwRequest.downloadProgress);
		}
	}

	public void SetIsLoading (bool value) {
		isLoading = value;
	}

	public static ControllerStart GetInstance () {
		return instance;
	}
	#region Format functions
	
	// Funciones para leer los fichero externos
	
	private void ReadFileAndDelete () {
		// Mostrar botones
		GUIStart.GetInstance ().ShowButtons (true, true);
	}
	
	private IEnumerator ReadFileAndDelete_CO () {
		
		// pathFile is never assigned in the shown code, so the URL would be just the file prefix.
		WWW www = new WWW (PREFFIX_FILE + pathFile);
		yield return www;
		
		if (www.error != null) {
			Debug.LogWarning (www.error + "\nNo se encontró el fichero de información");
		}
		else if (www.text != null) {
			
			if (www.text.Equals (string.Empty)) {
				Debug.LogWarning ("No existe información en el fichero");
			}
			else {
				
				// Se lee el fichero y si el contenido es correcto se carga la presentación
				try {
					ProcessInfoText (www.text);
				}
				catch (Exception) {
					Debug.LogWarning ("La información escrita en el fichero no es válida");
				}
			}

		}
	}
	
	private void ProcessInfoText (string stringFile) {
		try {
			
			// Expected format: line 0 is the scene id and line 1 is the write time in DateTime
			// ticks; any parse or index error is caught and only logged.
			string[] line = stringFile.Split ('\n');
			
			// Cargar la fecha del fichero
			long ticksFile = long.Parse (line[1]);
			DateTime fechaFichero = new DateTime (ticksFile);
			
			// En caso de que la fecha en la que se encuentra en el fichero sea conforme, entonces valdría el siguiente código:
			int idScene = int.Parse (line[0]);
			
			// A file dated in the future gives a negative difference and still passes this check.
			if ((currentDate - fechaFichero).TotalSeconds < MAX_TIME_READ) {
				
				// Cargar la presentación NORMAL
				LoadNextScene (idScene);
				
			}
			else {
				Debug.LogWarning ("Ha pasado más tiempo de <" + MAX_TIME_READ + "> segundos");
			}
		}
		catch (Exception) {
			Debug.LogWarning ("La información escrita en el fichero no es válida");
		}
	}


	public void LoadNextScene (int idScene) {
		
		// asignar el id de la escena que se va a cargar
		Utils.NAME_SCENE_COMPS = idScene + "_Scene";
		
		Debug.LogWarning (Utils.ASSETBUNDLE_DOWNLOAD);
		
		// Cargar escena
		Utils.LoadNextScene (Utils.GetSceneById (idScene));
	}

	/// <summary>
	/// The input is used as the bundle path, and its scene id is the text before the first
	/// underscore, so "4_x" gives scene 4; text without a leading number throws on parse.
	/// </summary>
	public void LoadDebugScene () {

		// Obtener el input text
		string pathAssetBundle = GameObject.Find ("InputField").GetComponent<InputField> ().text;

		// Cargar la ruta del asset bundle
		Utils.ASSETBUNDLE_DOWNLOAD = pathAssetBundle;

		// Sacar el id de la escena
		int idScene = int.Parse (pathAssetBundle.Split ("_".ToCharArray (), StringSplitOptions.RemoveEmptyEntries) [0]);

		// Cargar el id de la escena
		Utils.NAME_SCENE_COMPS = idScene + "_Scene";

		// Sacar el nombre de la escena
		string nameScene = Utils.GetSceneById (idScene);
		Debug.LogWarning ("idScene = <" + idScene + "> <" + nameScene + ">");

		// No cargar el fichero de información
		Loader.CheckAssetBundle (Utils.ASSETBUNDLE_DOWNLOAD, () => {

			// Cargar el modelo
			Loader.existsAB = true;

			// Mostrar Loading
			Utils.ShowLoading (true);

			// Cargar la escena
			GUIBlackPanel.GetInstance ().Show (false, true, () => {
				SceneManager.LoadScene (nameScene);
			});

		}, () => {

			// Descargar el modelo
			Loader.existsAB = false;
			
			GUILoaderComponents.GetInstance ().Show (true, false);

			Loader.DownloadModelFromWeb (() => {
				// Cargar la escena
				GUIBlackPanel.GetInstance ().Show (false, true, () => {
					SceneManager.LoadScene (nameScene);
				});
			});
		});
	}
	
	#endregion
	
}
