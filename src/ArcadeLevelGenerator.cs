/*
 * Each time it is enabled, fills a draggable grid with one level button per arcade level of the
 * current enemy, and destroys those buttons again when disabled. The list is therefore rebuilt for
 * whichever enemy Game.Manager.P2 holds.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;


[Serializable]
public class ArcadeLevelGenerator : MonoBehaviour
{
    public Transform gridParent;
    public UIPanel gridPanel;
    public GameObject gridItem;
    public virtual void OnEnable()
    {
        int index = 0;
        // The button count follows P2.ArcadeLevel; zero or less gives an empty grid.
        while (index < Game.Manager.P2.ArcadeLevel)
        {
            GameObject button = (GameObject)UnityEngine.Object.Instantiate(gridItem, Vector3.zero, Quaternion.identity);
            // Names are zero-padded to three digits: index 0 gives "Level 001" and index 11 gives
            // "Level 012".
            button.name = Boo.Lang.Runtime.RuntimeServices.op_Addition("Level ", string.Format("{0:000}", index + 1));
            button.transform.parent = gridParent;
            button.transform.localScale = Vector3.one;
            UIDragObject dragObject = (UIDragObject) button.GetComponent(typeof(UIDragObject));
            // Dragging any button moves the whole grid.
            dragObject.target = gridParent;
            ArcadeLevelController levelController = (ArcadeLevelController) button.GetComponent(typeof(ArcadeLevelController));
            // Level numbers start at 1, and Initialize must follow so the label shows the new
            // value.
            levelController.EnemyLevel = index + 1;
            levelController.Initialize();
            ++index;
        }
        UIGrid grid = (UIGrid) gridParent.gameObject.GetComponent(typeof(UIGrid));
        grid.Reposition();
        Vector3 localPosition = gridParent.transform.localPosition;
        // After Reposition, the grid is moved to a fixed y of 138.5.
        localPosition.y = 138.5f;
        gridParent.transform.localPosition = localPosition;
    }

    public virtual void OnDisable()
    {
        System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(gridParent.transform);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            if (!(current is UnityEngine.Transform)) current = RuntimeServices.Coerce(current, typeof(UnityEngine.Transform));
            Transform item = (UnityEngine.Transform)current;
            // Destroy is deferred to the end of the frame, so removing children while iterating
            // over them leaves the enumeration intact.
            UnityEngine.Object.Destroy(item.gameObject);
            UnityRuntimeServices.Update(enumerator, item);
        }
    }

    public virtual void Update()
    {
        return;
    }
    public new void Main()
    {
    }
}
