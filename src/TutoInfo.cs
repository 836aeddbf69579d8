/*
 * Holds one tutorial slide: a title, its text, and a sprite loaded from Resources by the slide
 * index.
 */
using UnityEngine;

public class TutoInfo {

	private const string PATH = "Images/Instructions/";

	public TutoInfo (int index, string title, string info)
	{
		this.title = title;
		this.info = info;
		// For example, index 3 loads "Images/Instructions/3"; image is null if no such sprite
		// exists.
		this.image = Resources.Load<Sprite>(PATH + index);
	}

	public string title { get; set; }

	public string info { get; set; }

	public Sprite image { get; set; }
}
