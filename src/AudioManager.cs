using System.Collections.Generic;
using UnityEngine;

//! Manejador de los audios dentro de la aplicacion.
public class AudioManager : MonoBehaviour {
	public const string AUDIO_AMBIENT = "Ambient"; //!< Canal de audio para los sonidos de ambiente.
	public const string AUDIO_SPEAKER = "PapaNoel"; //!< Canal de audio para los sonidos de Papa Noel.
	public const string AUDIO_SLEIGH = "Sleigh"; //!< Canal de audio para el trineo.
	public const string AUDIO_STAR = "Star"; //!< Canal de audio para los sonidos de las estrellas.
	public const string AUDIO_BOOK = "Book"; //!< Canal de audio para los sonidos en los libros.
	public const string AS_MUSIC = "Music"; //!<  Canal de audio para la música de fondo.
	public const string AS_PORTAL = "Portal"; //!< Canal de audio para los sonidos de los portales.
	public const string AS_NARRATOR = "Speaker"; //!< Canal de audio para los sonidos del narrador.
	public const string AS_GUI = "GUI"; //!< Canal de audio para los sonidos de la interfaz.

	public string[] audioSourcesList; //!< Lista de canales de audio.
	/// <summary>
	/// Set in Start, so GetInstance returns null before the first Start and always refers to the
	/// most recent AudioManager.
	/// </summary>
	private static AudioManager instance;

	private Dictionary<string, AudioSource> aSourceList;  //!< Diccionario de canales de audios.
	private Dictionary<string, AudioClip> audiosList;  //!< Diccionario de Audios.

	/// <summary>
	/// Clips are loaded before the sources exist, so PlayAudioByKey called before Start throws on a
	/// null dictionary.
	/// </summary>
	void Start () {
		instance = this;
		LoadAudiosList ();
		// Sources are parented to the main camera so the sounds follow the listener; Camera.main
		// must exist when Start runs.
		LoadAudioSources (Camera.main.gameObject);
	}

	//! Devuelve la instancia estatica de la clase AudioManager.
	public static AudioManager GetInstance(){
		return instance;
	}

	//! Realiza la carga de canales de audio.
	/*! \param[cameraGO] GameObject asociado a la camara.
	 */
	private void LoadAudioSources(GameObject cameraGO) {
		aSourceList = new Dictionary<string, AudioSource> ();
		if (audioSourcesList != null && audioSourcesList.Length > 0) {
			GameObject go;
			for (int i=0; i < audioSourcesList.Length; i++) {
				// A duplicate channel name creates a second GameObject but replaces the first
				// entry in the dictionary, leaving the earlier source unreachable.
				go = new GameObject (audioSourcesList[i]);
				go.AddComponent<AudioSource> ();
				aSourceList[audioSourcesList[i]] = go.GetComponent<AudioSource> ();

				// When the camera is missing or inactive, the source still gets registered but
				// stays at the world origin.
				if (cameraGO != null && cameraGO.activeInHierarchy) {
					go.transform.position = cameraGO.transform.position;
					go.transform.SetParent (cameraGO.transform);
				} else
					Debug.LogWarning ("ERROR: AudioManager: LoadAudioSources(): <cameraGO> is NULL or is disabled in scene");
			}
		}
	}

	//! Establece el volumen de un auidio determinado.
	/*! \param[nameAudioSource] Id del canal de audio: E.G AS_NARRATOR
	 *  \param[valueVolume] Volumen a establecer.
	 */
	public void SetVolume(string nameAudioSource, float valueVolume) {
		if (aSourceList != null && aSourceList.Count > 0) {
			if (aSourceList.ContainsKey (nameAudioSource)) {
				aSourceList [nameAudioSource].volume = valueVolume;
			} else {
				Debug.LogWarning ("ERROR: " + this.GetType() + ": PlayAudioByKey(): AudioSource<" + nameAudioSource + "> Not exists or is NULL");
			}
		}
	}

	//! Indica la duracion de un audio.
	/*! \param[nameAudio] Nombre del audio a consultar: E.G ambient.wav
	 *  \return Retorna la duracion del audio en segundos.
	 */
	public float GetLenghtAudio(string nameAudio) {
		if (audiosList != null && audiosList.Count > 0) {
			if (audiosList.ContainsKey (nameAudio))
				return  audiosList [nameAudio].length;
			else
				Debug.LogWarning("ERROR: AudioManager: GetLenghtAudio(): <"+ nameAudio +"> key not found");
		} else
			Debug.LogWarning ("ERROR: AudioManager: GetLenghtAudio(): List of audios is NULL or empty");

		// -1 marks a missing clip, matching PlayAudioByKey's failure value.
		return -1;
	}

	//! Realiza la carga del listado de audios.
	private void LoadAudiosList() {
		audiosList = new Dictionary<string, AudioClip>();

		AudioClip[] audioclips = Resources.LoadAll<AudioClip> ("Audios/");
		if (audioclips != null && audioclips.Length > 0) {
			for(int i=0; i < audioclips.Length; i++) {
				// Keys are clip names without an extension; a later clip with the same name
				// replaces the earlier one.
				audiosList [audioclips [i].name] = audioclips [i];
			}
		}
	}

	//! Cambia el audio asociado a un nombre especifico.
	/*! \param[audioclip] Audioclip.
	 */
	public void SetAudioInList(AudioClip audioclip) {
		if (audioclip != null) {
			// Replaces any clip with the same name, so downloaded clips can override bundled ones.
			audiosList [audioclip.name] = audioclip;
		} else
			Debug.LogWarning ("ERROR: " + this.GetType() + ": SetAudioInList(): Audioclip<audioclip> is NULL");
	}

	//! Comprueba si existe un audio indicado por nombre.
	/*! \param[nameAudioClip] Nombre del clip a comprobar.
	 *  \return Retorna si existe el audio en el diccionario del manejador.
	 */
	public bool CheckExistsAudioClip(string nameAudioClip) {
		// Throws if called before Start has created the dictionary.
		return audiosList.ContainsKey (nameAudioClip);
	}
		
	//! Reproduce un audio determinado.
	/*! \param[nameAudioSource] Id del canal de audio: E.G AS_NARRATOR
	 *  \param[nameAudioclip] ID del audio.
	 *  \param[loop] Indica si debe repetirse en bucle el audio.
	 *  \param[withFade] Indica si debe realizarse fade en la  reproduccion del audio.
	 *  \param[finalVolume] Indica el volumen final que debe alcanzar el audio.
	 *  \param[timeFade] Indica el tiempo de duracion del fade.
 	 *  \return Retorna la duracion del audio a reproducir.
	 */
	public float PlayAudioByKey(string nameAudioSource, string nameAudioclip, bool loop=false, bool withFade=false, float finalVolume=1f, float timeFade=1f) {
		if(aSourceList.ContainsKey(nameAudioSource)) {
			if (audiosList.ContainsKey (nameAudioclip)) {
				if (aSourceList [nameAudioSource].isPlaying)
					aSourceList [nameAudioSource].Stop();
				
				aSourceList [nameAudioSource].clip = audiosList [nameAudioclip];
				aSourceList [nameAudioSource].loop = loop;

				if (withFade) {
					aSourceList [nameAudioSource].volume = 0;
					aSourceList [nameAudioSource].Play ();

					// Kills any running fade on this source first, so an earlier fade-out's
					// onComplete cannot stop the new clip.
					Go.killAllTweensWithTarget (aSourceList [nameAudioSource]);
					// The volume starts at 0 and rises to finalVolume over timeFade seconds; e.g.
					// 0 to 1 over 1 s by default.
					Go.to (aSourceList [nameAudioSource], timeFade, new GoTweenConfig ().floatProp ("volume", finalVolume));
				} else {
					// Kills any running fade here too, so a fade-out cannot stop this clip either.
					Go.killAllTweensWithTarget (aSourceList [nameAudioSource]);
					aSourceList [nameAudioSource].volume = finalVolume;
					aSourceList [nameAudioSource].Play ();
				}

				// The clip length ignores loop, so a looping clip still reports a single pass.
				return audiosList [nameAudioclip].length;
			} else {
				Debug.LogWarning ("ERROR: " + this.GetType() + ": PlayAudioByKey(): AudioClip<" + nameAudioclip + "> Not exists or is NULL");
			}
		} else {
			Debug.LogWarning ("ERROR: " + this.GetType() + ": PlayAudioByKey(): AudioSource<" + nameAudioSource + "> Not exists or is NULL");
		}
		return -1f;
	}

	//! Detiene un auido determinado.
	/*! \param[nameAudioSource] Id del canal de audio: E.G AS_NARRATOR
	 */
	public void StopAudio(string nameAudioSource) {
		if (aSourceList.ContainsKey (nameAudioSource))
			aSourceList [nameAudioSource].Stop ();
	}

	//! Detiene un auido determinado con un fade de por medio.
/*! \param[nameAudioSource] Id del canal de audio: E.G AS_NARRATOR
	 *  \param[timeFade] Indica el tiempo de duracion del fade.
	 */
	public void StopAudioWithFade(string nameAudioSource, float timeFade) {
		if (aSourceList.ContainsKey (nameAudioSource)) {
			// Earlier tweens are not killed here; a clip started during the fade kills this one.
			Go.to (aSourceList [nameAudioSource], timeFade, new GoTweenConfig ().floatProp ("volume", 0).onComplete (obj => {
				aSourceList [nameAudioSource].Stop ();
			}));
		}
	}

	//! Detiene todos lo audios que estan siendo reproducidos.
	public void StopAudios() {
		foreach (KeyValuePair<string,AudioSource> item in aSourceList) {
				item.Value.Stop ();
		}
	}
}
