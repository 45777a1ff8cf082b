// Stand-in for NGUI 2.x's UIFont (not NGUI's code): a component on a font prefab. The font is
// known by its object's name; no glyphs are kept.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
