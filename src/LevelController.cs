using UnityEngine;

public class LevelController : MonoBehaviour 
{
	public GameObject[] Items;	//Elements to match
	public GameObject Grid;  //Parent
	public GameObject[] uniqueItem; //Items on screen
	public int selectedItem;
	
	// Initialization
	public LevelController()
	{
		selectedItem = -1;
	}
	
	// Use this for initialization
	public virtual void Start () {
		
		//Add item from array
		for (int i=0; i < Items.Length; i++)
		{
			// Each pick comes from i up to the end and trades places with prefab i, so every
			// prefab appears once, in a random order.
			int pick = Random.Range(i,Items.Length);
			GameObject item = Items[pick];
			Items[pick] = Items[i];
			Items[i] = item;
			AddItem(i);
		}
		
	}
	
	// Dynamic Add methods
	public virtual void AddItem(int i)
	{

		GameObject draggablePanel =  Instantiate(Items[i],Vector3.zero, Quaternion.identity) as GameObject;
		draggablePanel.tag = "Element";
		draggablePanel.name = "Item";
		draggablePanel.transform.parent = Grid.transform;
		draggablePanel.transform.localScale = new Vector3 (1,1,1);
		// Finds every object tagged "Element" in the scene, not only this grid's children.
		uniqueItem = GameObject.FindGameObjectsWithTag("Element"); 

		( draggablePanel.GetComponent(typeof(UIDragObject)) as UIDragObject ).target = Grid.transform;
		
		//Record all Items
		uniqueItem = GameObject.FindGameObjectsWithTag("Element");

		// UIGrid repositions on its next update, so several adds in one frame cost a single
		// layout.
		Arrange();
		

	}

	public virtual void MoveDown(int MyRef)
	{
		//Move items down	
		for (int i = 0; i <= uniqueItem.Length -1 ; i++)
		{
			// Items after MyRef move; each move shifts x by 125.
			if(i > MyRef)
			{
				Transform itemTransform = uniqueItem[i].transform;
				 float pos = itemTransform.localPosition.x + 125;
				Vector3 itemPosition = itemTransform.localPosition;
				itemPosition.x = pos;
				itemTransform.localPosition = itemPosition;
			}

		}
		
	}

	public virtual void Arrange()
	{
		UIGrid grid = (Grid.GetComponent(typeof(UIGrid)) as UIGrid);
		grid.repositionNow = true;

	}

	public virtual void Exit()
	{
		Game.Manager.LoadLevel(1);
	}
}
