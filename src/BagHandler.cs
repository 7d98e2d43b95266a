/*
 * Builds a vertical list of bag rows under scrollView from the two-dimensional GameState.bag and
 * passes item use from a row back to the player. There is one row per bag index. Initialise finds
 * the shared handlers by object name, so it must run before Use or Back. Calling it again destroys
 * the slot objects from the earlier call and rebuilds them. The bag closes through the game
 * handler when the player handler reports a use, and Back closes it directly.
 */
using UnityEngine;

public class BagHandler : MonoBehaviour
{
	// assigned references
	public Transform scrollView;
    // instantiated references
    private PrefabStore prefabStore;
    private GameHandler gameHandler;
    private PlayerHandler playerHandler;
    // server generated values
    private GameObject[] bagSlots;
	
    public void Initialise()
    {
    	prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
    	gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
    	playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
		// create slots
		if(bagSlots == null)
		{
			// The array is sized only on the first call; later calls reuse it, so the clear and
			// rebuild loops rely on the bag's first dimension keeping the same length.
			bagSlots = new GameObject[GameState.bag.GetLength(0)];
		}
		else // clear previous
		{
			for(int i = 0; i < GameState.bag.GetLength(0); i++)
    		{
    			if(bagSlots[i] != null)
    			{
    				Destroy(bagSlots[i]);
    			}
    		}
		}
		// define slots
		for(int i = 0; i < GameState.bag.GetLength(0); i++)
    	{
    		// A row counts as filled only when both id and amount are positive. Otherwise an
    		// empty-slot prefab takes its place, so every index still gets a row. Rows are 48
    		// units apart, so index 3 sits at y = -144.
    		if(GameState.bag[i,GameState.ITEM_ID] > 0 && GameState.bag[i,GameState.ITEM_AMOUNT] > 0)
    		{
				GameObject slot = Instantiate(prefabStore.prefabs[PrefabStore.GO_BAG_SLOT], scrollView);
				slot.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -i*48.0f, 0.0f);
    			slot.GetComponent<BagSlotHandler>().Initialise(this, GameState.bag[i,GameState.ITEM_ID], GameState.bag[i,GameState.ITEM_AMOUNT]);
    			bagSlots[i] = slot;
    		}
    		else
    		{
    			GameObject slot = Instantiate(prefabStore.prefabs[PrefabStore.GO_EMPTY_BAG_SLOT], scrollView);
				slot.GetComponent<RectTransform>().localPosition = new Vector3(0.0f, -i*48.0f, 0.0f);
				bagSlots[i] = slot;
    		}
    	}
    }
	
	public void Use(short type)
	{
		// The bag closes only when UseItem reports success; otherwise it stays open.
		bool used = playerHandler.UseItem(type);
		if(used)
		{
    		gameHandler.ToggleBag();
    	}
	}
	
	public void Back()
    {
    	gameHandler.ToggleBag();
    }
}
