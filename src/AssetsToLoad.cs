using System.Collections.Generic;
using UnityEngine;

//! Almacen de configuraciones estaticas del lado de los assets.
public class AssetsToLoad {
	/// <summary>
	/// Sizes are in megabytes and indexed by the same bundle keys as assetsToLoad; bundles without
	/// an entry make CheckSizeAsset return -1.
	/// </summary>
	static Dictionary<string, float> assetsSizes = new Dictionary<string, float> ()
	{
		{"3_0", 0.0427f}, //LaponiaAR  		
		{"3_1", 0.0263f}, //PragaAR 		
		{"3_2", 0.03f}, //BrusilasAR
		{"3_3", 0.0442f}, //ToulouseAR
		{"3_4", 0.03f}, //PirineosAR

		{"1_0", 0.094f}, //OrientearAR
		{"1_1", 0.114f}, //IstambulAR 
		{"1_2", 0.139f}, //AtenasAR
		{"1_3", 0.19f}, //RomaAR
		{"1_4", 0.196f}, //ParisAR
		{"1_5", 0.179f}, //PirineosAR
	};

	/// <summary>
	/// Keys follow the form "scene_index" or just "scene". Names are lowercase relative asset names
	/// and must match exactly what CheckLoadAsset is passed; the same file name may appear in
	/// several bundles.
	/// </summary>
	static Dictionary<string, List<string>> assetsToLoad = new Dictionary<string, List<string>>(){
		{"0_0", new List<string>{"dron.prefab"}},
		{"0_1", new List<string>{"truck.prefab"}},
		{"0_2", new List<string>{"sonajeros.prefab"}},
		{"0_3", new List<string>{"nancyanim.prefab"}},
		{"0_4", new List<string>{"dolphin.prefab"}},
		{"0_5", new List<string>{"logo.prefab"}},
		{"0_6", new List<string>{"bouniemoving.prefab"}},

		{"2", new List<string>{"santaclausar.prefab", "footstepssnow.mp3", "music.mp3", 
								"skiing.wav", "star1.wav", "star2.mp3", "papanoelsalute.mp3", "piecepaper.mp3",
								"ballspruce1.mat", "ballspruce2.mat", "ballspruce3.mat"}},

		{"3_0", new List<string>{"laponiaar.prefab", "music.mp3", "footstepssnow.mp3", "star1.wav", "papanoellaponia.wav",
								"bip.mp3", "ballspruce1.mat", "ballspruce2.mat", "ballspruce3.mat"}},
		{"3_1", new List<string>{"pragaar.prefab", "bip.mp3", "footstepssnow.mp3", "music.mp3", "papanoelpraga.wav",
								"star1.wav", "tranvia.mp3", "0.png", "1.png", "2.png", "3.png"}},
		{"3_2", new List<string>{"bruselasar.prefab", "papanoelbruselas.wav", "bip.mp3", "music.mp3", 
								"footstepssnow.mp3", "0.png","1.png", "2.png", "3.png"}},
		{"3_3", new List<string>{"toulousear.prefab", "star1.wav", "papanoeltoulouse.wav", "bip.mp3", 
								"music.mp3", "footstepssnow.mp3", "selection.mp3", "0.png","1.png", "2.png", "3.png"}},
		{"3_4", new List<string>{"pirineosar.prefab", "music.mp3", "bip.mp3", "papanoelpirineos.wav", "star1.wav",
								"footstepssnow.mp3"}},

		{"1_0", new List<string>{"orientear.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"wisemen_oriente.wav"}},
		{"1_1", new List<string>{"estambular.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"bip.mp3", "wisemen_estambul.wav"}},
		{"1_2", new List<string>{"atenasar.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"bip.mp3", "wisemen_atenas.wav"}},
		{"1_3", new List<string>{"romaar.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"bip.mp3", "wisemen_roma.wav"}},
		{"1_4", new List<string>{"parisar.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"bip.mp3", "wisemen_paris.wav", "0.png", "1.png", "2.png", "3.png"}},
		{"1_5", new List<string>{"pirineosar.prefab", "camelsound0.mp3", "camelsound1.mp3", "camelsound2.mp3", "portal.mp3",
								"bip.mp3", "wisemen_pirineos.wav"}},
	};

	//! Comprueba si el asset indicado por parametro esta en la lista a descargar para el bundle pasado.
	/*! \param[bundle] Nombre del bundle.
	 *  \param[nameAsset] Relativo del asset a comprobar.
	 *  \return Retorna si existe la lista de assets a descargar y el asset concreto indicado por parametro.
	 */
	public static bool CheckLoadAsset(string bundle, string nameAsset) {
		// An unknown bundle is logged and treated as "do not load" rather than throwing.
		if (assetsToLoad != null && assetsToLoad.Count > 0) {
			if (assetsToLoad.ContainsKey(bundle))
				return Utils.ContainsItemList<string>(assetsToLoad[bundle], nameAsset);
			else
				Debug.LogWarning ("ERROR: AssetsToLoad: CheckLoadAsset(): Not contains key for bundle: <" + bundle + ">");
		} else
			Debug.LogWarning ("ERROR: AssetsToLoad: CheckLoadAsset(): <assetsToLoad> list it NULL or empty");
		return false;
	}

	//! Comprueba el tamaño del bundle indicado.
	/*! \param[bundle] Nombre del bundle.
	 *  \return Retorna el tamaño en MB del bundle.
	 */
	public static float CheckSizeAsset(string bundle) {
		if (assetsSizes != null && assetsSizes.Count > 0) {
			if (assetsSizes.ContainsKey(bundle))
				return  assetsSizes[bundle];
			else
				Debug.LogWarning ("ERROR: AssetsToLoad: CheckSizeAsset(): Not contains key for bundle: <" + bundle + ">");
		} else
			Debug.LogWarning ("ERROR: AssetsToLoad: CheckSizeAsset(): <assetsSizes> list it NULL or empty");
		// -1 marks a missing size; callers must check for it before showing or adding sizes.
		return -1;
	}
}
