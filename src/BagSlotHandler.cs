/*
 * One bag row: it shows an item's atlas icon and its name with the amount, and sends clicks to
 * BagHandler.Use with its item type.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagSlotHandler: MonoBehaviour
{
	// assigned references
	public RawImage icon;
	public Text label;
    // server generated values
    private short type;
    private BagHandler bagHandler;
    
    public void Initialise(BagHandler bagHandler, short type, short amount)
    {
    	this.bagHandler = bagHandler;
    	this.type = type;
    	// Picks a cell from an 8 by 8 atlas. For example, type 10 gives column 2 and row 1, which
    	// is a rect at x 0.25 and y 0.125.
    	icon.uvRect = new Rect((type % 8) * 0.125f, (type / 8) * 0.125f, 0.125f, 0.125f);
    	// The amount is shown in brackets only when it is above 1.
    	if(amount > 1)
    	{
	    	label.text = Constant.ITEM_NAMES[type] + " (" + amount + ")";
	    }
	    else
	    {
	    	label.text = Constant.ITEM_NAMES[type];	
	    }
    }
    
    public void Use()
    {
    	bagHandler.Use(type);
    }
}
