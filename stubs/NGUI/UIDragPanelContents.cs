// Stand-in for NGUI 2.x's UIDragPanelContents (not NGUI's code): marks an item as dragging its
// panel; the host delivers no drags, so it holds nothing.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
}
