using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

//! Manejador de textos para el multi-idioma.
public class I18n {
	/// <summary>
	/// Created lazily by GetInstance; not thread-safe, so it is only expected to be reached from
	/// Unity's main thread.
	/// </summary>
	private static I18n instance; //!< Instancia estatica.
	/// <summary>
	/// Static and shared by every instance; LoadLanguage writes into it, and keys from an earlier
	/// language persist unless the new file overwrites them.
	/// </summary>
	private static Dictionary<string, string> labels; //!< Lista de etiquetas del idioma actual.

	private static string PATH_RESOURCES = "Languages/"; //!< Ruta donde estan los ficheros multi-idioma.
	private static char SEPARATOR = '=';  //!< Separador entre elemento y valor en los ficheros multi-dioma.

	private List<string> registredLangs; //!< Lista de idiomas soportados.

	//! Constructor vacio y privado.
	private I18n() {
		registredLangs = new List<string> ();
		registredLangs.Add ("es");
		registredLangs.Add ("en");

		// Created empty, so Translate reports an empty list until SetLanguage has loaded a file.
		labels = new Dictionary<string, string> ();
	}

	//! Devuelve la instancia estatica de la clase I18n.
	public static I18n GetInstance() {
		if (instance == null)
			instance = new I18n ();

		return instance;
	}

	//! Devuelve el idioma en el que esta la aplicacion actualmente.
	public string GetLanguage() {
		// Returns an empty string when no language has ever been stored; the constructor does not
		// load a language.
		return PlayerPrefs.GetString ("lang");
	}

	//! Establece el idioma de la aplicacion.
	/*! \param[lang] Idioma deseado. Debe estar dentro de la lista de idiomas soportados: E.G "es", "en".
	 */
	public void SetLanguage(string lang) {
		// The comparison is exact and case-sensitive, so "ES" is rejected.
		bool valid = false;
		foreach (string currentlang in registredLangs) {
			if (currentlang.Equals(lang)) {
				valid = true;
				break;
			}
		}
		if (!valid) {
			Debug.LogError ("ERROR: I18N: SetLanguage(): <" + lang + "> Invalid language");
			return;
		}

		// Saved before loading, so the preference still changes if the language file later fails
		// to load.
		PlayerPrefs.SetString ("lang", lang);
		LoadLanguage (lang);
	}

	//! Realiza la carga del idiona indicado.
	/*! \details Debe haber previamente un fichero de idioma dentro de resources.
	 */
	private static void LoadLanguage(string lang) {
		// Resources.Load takes the path without an extension, e.g. "Languages/es" for lang "es".
		TextAsset s =  (TextAsset)Resources.Load (PATH_RESOURCES + lang, typeof(TextAsset));

		StringReader reader = new StringReader (s.text);
		if (reader == null) {
			Debug.LogError ("ERROR: LoadLanguage: <" + lang + "> not found or not readable");
			return;
		}

		string currentLine = string.Empty;
		// Each line must contain at least one '='; a line without one, including a blank line,
		// throws on splitLabel[1]. Text after a second '=' is dropped.
		while ((currentLine = reader.ReadLine ()) != null) {
			//Separamos la cadena en cada una de sus lineas (key:value)
			string[] splitLabel = currentLine.Split(new char[]{SEPARATOR}); 

			//Guardamos el par en el diccionario de labels
			labels[splitLabel[0].Trim()] = splitLabel[1].Trim(); 
		}
	}

	//! Obtiene la etiqueta del idioma.
	/*! \param[key] Clave identificativa de la etqueta a obtener: E.G "woundsInfoTitle"
	 *  \return Devuelve el valor en el idioma actual de la etiqueta solicitada por clave.
	 */
	public string Translate(string key)	{
		// Returns null for every failure, so callers must cope with a null label.
		if (labels != null) {
			if (labels.Count == 0) {
				Debug.LogError ("ERROR: I18N: labels list is EMPTY");
				return null;
			}
			if (labels.ContainsKey (key)) {
				return labels [key];		
			}

			Debug.LogError ("ERROR: I18N: Translate: <" + key + "> Not key found");
		} else {
			Debug.LogError ("ERROR: I18N: Translate: labels list is NULL");
		}
		return null;
	}

	//! Devuelve la lista de idiomas soportados por el manejador.
	public List<string> GetRegistredLangs() {
		return registredLangs;
	}
}
