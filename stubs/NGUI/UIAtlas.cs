// Stand-in for NGUI 2.x's UIAtlas (not NGUI's code): a component holding the list of named
// sprites (UIAtlas.Sprite) that the host adds; no texture or coordinates.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
	}

	public List<Sprite> spriteList = new List<Sprite>();
}
