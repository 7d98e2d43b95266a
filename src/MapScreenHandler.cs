/*
 * Map screen panel: Initialise finds the game handler and initialises the player node, and Back
 * asks the game handler to toggle the map screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapScreenHandler : MonoBehaviour
{
	// assigned references
    public PlayerNode playerNode;
    // instantiated references
    private GameHandler gameHandler;
	
    public void Initialise()
    {
		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
    	playerNode.Initialise();
   }
    
    public void Back()
    {
    	gameHandler.ToggleMapScreen();
    }
}
