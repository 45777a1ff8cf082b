/*
 * Fills a grid with instances of item prefabs and keeps at most one of them expanded. Each added
 * item is tagged, named, parented to the grid and made draggable against it. The tagged list is
 * then refreshed and the grid repositioned. Select toggles an item's Expand by its index in that
 * list.
 */
using UnityEngine;

[System.Serializable]
public class QuitsItemController : MonoBehaviour{
    public GameObject[] Items;
    public GameObject Grid;
    public GameObject[] uniqueItem;
    public int selectedItem;

    /// <summary>
    /// -1 means that no item is open.
    /// </summary>
    public QuitsItemController(){
        selectedItem = -1;
    }
    public void Start() {
        // Add all the items
        for (int i = 0; i < Items.Length; i++) {
            AddItem(i);
        }
    }
    public void AddItem(int i) {
        GameObject m_Item = (GameObject)Instantiate(Items[i], Vector3.zero, Quaternion.identity);
        m_Item.tag = "Element";
        m_Item.name = "Item";
        m_Item.transform.parent = Grid.transform;
        m_Item.transform.localScale = new Vector3(1, 1, 1);
        // The lookup returns every object tagged Element in the scene, and the indexes passed to
        // Select refer to this array.
        uniqueItem = GameObject.FindGameObjectsWithTag("Element");
        ((UIDragObject)m_Item.GetComponent(typeof(UIDragObject))).target = Grid.transform;

        // after instantiated

        Arrange();
    }
    public void Select(int MyRef) {
        if (selectedItem < 0) {
            selectedItem = MyRef;
            ((Expand)uniqueItem[selectedItem].GetComponent(typeof(Expand))).Open();
        }
        else if (selectedItem == MyRef) {
            ((Expand)uniqueItem[selectedItem].GetComponent(typeof(Expand))).Close();
            selectedItem = -1;
        }
        else {
            // Selecting the open item again closes it and resets to -1, so the new item then
            // opens.
            Select(selectedItem);
            Select(MyRef);
        }
    }
    public void Arrange() {
        // Closes any open item before the grid repositions.
        if (selectedItem > -1) Select(selectedItem);

        UIGrid m_Grid = (UIGrid)Grid.GetComponent(typeof(UIGrid));
        m_Grid.repositionNow = true;
    }
}
