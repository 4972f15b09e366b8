using UnityEngine;


public class IBuyable : MonoBehaviour {

    public Sprite icon;
    public int price = 10;
    public int ammoPrice = 1;
    public string itemName = "test name";
    [TextArea]
    public string itemDescription = "test description";

   


}
