using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;

//! Utilidades y datos compartidos entre escenas.
public static class Utils {

	private const float TIME_SHOW_CG = 0.3f;

	public const string SANTACLAUS_NAME = "SantaClaus";
	public const string WISEMEN_NAME = "WiseMen";

	public static string ASSETBUNDLE_DOWNLOAD = string.Empty; //!< Clave del asset bundle actual: E.G "3_2".
	public static string NAME_SCENE_COMPS = string.Empty; //!< Clave del nombre de la escena: E.G "3_Scene".
	public static string TYPE_PATH = string.Empty; //!< Ruta a mostrar: SANTACLAUS_NAME o WISEMEN_NAME.

	//! Carpeta del dispositivo donde se guardan los asset bundles.
	public static string PATH_ASSETBUNDLES {
		get { return Application.persistentDataPath + "/AssetBundles/"; }
	}

	private static MonoBehaviour coroutineRunner;
	private static GameObject guiLoading;

	private class CoroutineRunner : MonoBehaviour { }

	public static Vector3 GetScale(float value) {
		return new Vector3(value, value, value);
	}

	public static bool ContainsItemList<T>(List<T> list, T item) {
		return list.Contains(item);
	}

	public static string GetCurrentScene() {
		return SceneManager.GetActiveScene().name;
	}

	public static void LoadNextScene(string nameScene) {
		SceneManager.LoadScene(nameScene);
	}

	public static string GetSceneById(int idScene) {
		switch (idScene) {
			case 0: return "CatalogueAR";
			case 1: return "WiseMenAR";
			case 2: return "ChristmasGreetingAR";
			case 3: return "SantaClausAR";
			case 4: return "Instructions";
			default: return "Start";
		}
	}

	/*
	 * load the scene of the id, with the asset bundle of today's date
	 * @param int: idScene
	 * */
	public static void LoadNextScenByIdFromDate(int idScene) {
		string nameScene = GetSceneById(idScene);
		NAME_SCENE_COMPS = idScene + "_Scene";

		if (idScene == 1 || idScene == 3) {
			ASSETBUNDLE_DOWNLOAD = idScene + "_" + DateInfo.GetInstance().Includes(idScene, DateInfo.GetInstance().GetCurrentDate());
		} else if (idScene == 2) {
			ASSETBUNDLE_DOWNLOAD = "2";
		} else {
			LoadNextScene(nameScene);
			return;
		}

		Loader.CheckAssetBundle(ASSETBUNDLE_DOWNLOAD, () => {
			Loader.existsAB = true;
			ShowLoading(true);
			GUIBlackPanel.GetInstance().Show(false, true, () => {
				LoadNextScene(nameScene);
			});
		}, () => {
			Loader.existsAB = false;
			GUILoaderComponents.GetInstance().Show(true, false);
			Loader.DownloadModelFromWeb(() => {
				GUIBlackPanel.GetInstance().Show(false, true, () => {
					LoadNextScene(nameScene);
				});
			});
		});
	}

	/*
	 * show or hide a canvas group
	 * @params boolean: show, withAnim, interactable <input follows show>
	 * @param Action: finishAction <at the end>
	 * */
	public static void ShowCG(CanvasGroup cg, bool show, bool withAnim, bool interactable = true, Action finishAction = null) {
		float alpha = show ? 1f : 0f;

		if (withAnim) {
			Go.killAllTweensWithTarget(cg);
			Go.to(cg, TIME_SHOW_CG, new GoTweenConfig().floatProp("alpha", alpha).onComplete(delegate(AbstractGoTween obj) {
				if (interactable) {
					cg.interactable = cg.blocksRaycasts = show;
				}
				if (finishAction != null) {
					finishAction();
				}
			}));
		} else {
			cg.alpha = alpha;
			if (interactable) {
				cg.interactable = cg.blocksRaycasts = show;
			}
			if (finishAction != null) {
				finishAction();
			}
		}
	}

	//! Ejecuta una corrutina en un objeto que sobrevive a los cambios de escena.
	public static Coroutine ExecuteCoroutine(IEnumerator routine) {
		if (coroutineRunner == null) {
			GameObject go = new GameObject("CoroutineRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			coroutineRunner = go.AddComponent<CoroutineRunner>();
		}
		return coroutineRunner.StartCoroutine(routine);
	}

	//! Carga el idioma guardado o, si no hay, el del sistema.
	public static void LoadLangConfig() {
		string lang = I18n.GetInstance().GetLanguage();
		if (string.IsNullOrEmpty(lang)) {
			lang = Application.systemLanguage == SystemLanguage.Spanish ? "es" : "en";
		}
		I18n.GetInstance().SetLanguage(lang);
	}

	//! Muestra en cada Text cuyo nombre es una etiqueta el texto de esa etiqueta.
	public static void UpdteGUILabels() {
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
			string label = I18n.GetInstance().Translate(text.gameObject.name);
			if (label != null) {
				text.text = label;
			}
		}
	}

	public static void LoadScreenConfiguration() {
		Screen.orientation = ScreenOrientation.Portrait;
	}

	//! Crea una sola vez la pantalla de carga, que se mantiene entre escenas.
	public static void LoadGUILoading() {
		if (guiLoading == null) {
			guiLoading = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/GUILoading"));
			guiLoading.name = "GUILoading";
			UnityEngine.Object.DontDestroyOnLoad(guiLoading);
		}
	}

	public static void ShowLoading(bool show) {
		guiLoading.SetActive(show);
	}

	public static void CleanCache() {
		Caching.ClearCache();
	}

	public static void AutofocusHandler() {
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
	}

	/*
	 * set the blend mode of go's materials and fade their alpha
	 * @param GameObject: go
	 * @param BlendMode: mode
	 * @param float: alpha <final alpha>
	 * @param float: time <seconds of the fade>
	 * */
	public static void ChangeMaterialBlendModeToColor(GameObject go, BlendMode mode, float alpha, float time) {
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			foreach (Material mat in r.materials) {
				SetBlendMode(mat, mode);
				ExecuteCoroutine(FadeMaterial_CO(mat, alpha, time));
			}
		}
	}

	// Standard shader settings: blend factors One = 1, Zero = 0, SrcAlpha = 5, OneMinusSrcAlpha = 10.
	private static void SetBlendMode(Material mat, BlendMode mode) {
		bool opaque = mode == BlendMode.Opaque || mode == BlendMode.Cutout;
		mat.SetFloat("_Mode", (float)mode);
		mat.SetInt("_SrcBlend", mode == BlendMode.Fade ? 5 : 1);
		mat.SetInt("_DstBlend", opaque ? 0 : 10);
		mat.SetInt("_ZWrite", opaque ? 1 : 0);
		SetKeyword(mat, "_ALPHATEST_ON", mode == BlendMode.Cutout);
		SetKeyword(mat, "_ALPHABLEND_ON", mode == BlendMode.Fade);
		SetKeyword(mat, "_ALPHAPREMULTIPLY_ON", mode == BlendMode.Transparent);
		mat.renderQueue = mode == BlendMode.Opaque ? -1 : (mode == BlendMode.Cutout ? 2450 : 3000);
	}

	private static void SetKeyword(Material mat, string keyword, bool on) {
		if (on) {
			mat.EnableKeyword(keyword);
		} else {
			mat.DisableKeyword(keyword);
		}
	}

	private static IEnumerator FadeMaterial_CO(Material mat, float alpha, float time) {
		float startAlpha = mat.color.a;
		for (float t = 0; t < time; t += Time.deltaTime) {
			Color c = mat.color;
			c.a = Mathf.Lerp(startAlpha, alpha, t / time);
			mat.color = c;
			yield return null;
		}
		Color end = mat.color;
		end.a = alpha;
		mat.color = end;
	}
}
