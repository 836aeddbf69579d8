// Stand-ins for the plug-in scripts the project calls: MediaPlayerCtrl (video), MegaBookBuilder
// (page-turning book), FrostEffect (camera effect), SantaClaus.SantaClausConfig (character asset).
// Nothing is shown; each keeps the state the scripts set.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public bool m_bLoop;
	public string loadedFile { get; private set; }
	public bool isPlaying { get; private set; }
	public void Load(string fileName) { loadedFile = fileName; }
	public void UnLoad() { loadedFile = null; isPlaying = false; }
	public void Play() { isPlaying = loadedFile != null; }
	public void Stop() { isPlaying = false; }
}

public class MegaBookBuilder : MonoBehaviour
{
	public int NumPages = 1;
	public Texture2D[] pageTextures = new Texture2D[0];
	public int currentPage { get; private set; }
	public void SetPageTexture(Texture2D texture, int page, bool front) {
		if (pageTextures.Length < NumPages) System.Array.Resize(ref pageTextures, NumPages);
		pageTextures[page] = texture;
	}
	public void NextPage() { currentPage++; }
	public void PrevPage() { if (currentPage > 0) currentPage--; }
}

public class FrostEffect : MonoBehaviour { }

namespace SantaClaus
{
	public class SantaClausConfig : MonoBehaviour
	{
		public int sacksDropped { get; private set; }
		public void DropSack() { sacksDropped++; }
	}
}
