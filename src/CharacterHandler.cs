/*
 * Fills the character panel. It picks a portrait cell from GameState.characterFrame and writes the
 * name, time played, token count and trophy count into one text block, one per line. It gets the
 * counts from the player and game handlers, which it finds by object name. StringifyTimePlayed is
 * a static helper that turns a count of seconds into a compact string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterHandler : MonoBehaviour
{
	// assigned references
	public RawImage icon;
	public Text stats;
    // instantiated references
    private GameHandler gameHandler;
    private PlayerHandler playerHandler;
	
    public void Initialise()
    {
    	gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
    	playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
    	// The three named frames all use column x 0.75, on rows 0.25, 0.5 and 0.75. Any other
    	// frame value falls back to row 0.
    	switch(GameState.characterFrame)
    	{
    		case Constant.CHARACTER_FRAME_MOON:
	    	icon.uvRect = new Rect(0.75f, 0.25f, 0.125f, 0.125f);
	    	break;
	    	case Constant.CHARACTER_FRAME_DAN:
	    	icon.uvRect = new Rect(0.75f, 0.5f, 0.125f, 0.125f);
	    	break;
	    	case Constant.CHARACTER_FRAME_ROB:
	    	icon.uvRect = new Rect(0.75f, 0.75f, 0.125f, 0.125f);
	    	break;
	    	default:
	    	icon.uvRect = new Rect(0.75f, 0.0f, 0.125f, 0.125f);
	    	break;
	    }
	    stats.text = "" + GameState.playerName + "\n" + GameState.language.GetText("time") + CharacterHandler.StringifyTimePlayed(GameState.seconds)
	    + "\n" + GameState.language.GetText("tokens") + playerHandler.CountItem(Constant.ITEM_TOKEN)
	    + "\n" + GameState.language.GetText("trophies") + gameHandler.GetTrophyCount();
    }

    /// <summary>
    /// Splits the total into days, hours, minutes and seconds, then leaves out leading units that
    /// are zero. Zeros in the middle are kept. For example, 90061 gives "1d 1h 1m 1s", 3605 gives
    /// "1h 0m 5s", 59 gives "59s" and 0 gives "0s".
    /// </summary>
    public static string StringifyTimePlayed(int totalSeconds)
	{
		// Calculate the days, hours, minutes, and remaining seconds.
		int days = totalSeconds / (24 * 60 * 60);
		int remainingSeconds = totalSeconds % (24 * 60 * 60);
		int hours = remainingSeconds / (60 * 60);
		remainingSeconds = remainingSeconds % (60 * 60);
		int minutes = remainingSeconds / 60;
		int seconds = remainingSeconds % 60;
		// Formatting
		if (days > 0)
		{
			return days + "d " + hours + "h " + minutes + "m " + seconds + "s";
		}
		else if (hours > 0)
		{
			return hours + "h " + minutes + "m " + seconds + "s";
		}
		else if (minutes > 0)
		{
			return minutes + "m " + seconds + "s";
		}
		else
		{
			return seconds + "s";
		}
	}
}
