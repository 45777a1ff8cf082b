// Stand-in for NGUI 2.x's UIPanel (not NGUI's code): the component that groups widgets for
// drawing; nothing is drawn, so it holds nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
