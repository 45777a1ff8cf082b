// Stand-in for NGUI 2.x's UIAtlas (not NGUI's code): a component holding the list of named
// sprites (UIAtlas.Sprite) that the host adds; no texture or coordinates.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[Serializable]
	public class Sprite
	{
		public string name = "";

		public Sprite()
		{
		}
	}

	[SerializeField] private List<Sprite> sprites = new List<Sprite>();

	public List<Sprite> spriteList
	{
		get { return sprites; }
		set { sprites = value ?? new List<Sprite>(); }
	}
}
