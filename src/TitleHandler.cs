/*
 * Runs the title screen as a small state machine with three states: main, erase confirmation and
 * credits. Each state switches which panels and buttons are active. A save counts as present when
 * PlayerPrefs holds a "seconds" value of 0 or more. That decides whether Begin or Continue is
 * shown and whether Erase appears. Play turns on the loading panel and leaves the scene load to
 * the next Update. Status messages go through the Messager and are cleared once messageTime
 * seconds pass without a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleHandler : MonoBehaviour
{
	// initial config values
    public float messageTime;
    // assigned references
    public GameObject beginButton;
    public GameObject continueButton;
    public GameObject eraseButton;
    public GameObject sureBox;
    public GameObject title;
    public GameObject loading;
    public GameObject creditsButton;
    public GameObject creditsBox;
    public Text continueButtonSubText;
    public Text eraseTitle;
    public AudioSource musicPlayer;
    public Messager messager;
    // states
    private const byte STATE_MAIN = 0;
    private const byte STATE_ERASE_SURE = 1;
    private const byte STATE_CREDITS = 2;
    private const int DEFAULT_MUSIC_LEVEL = 2;
	// strictly local
    private bool playing;
	// server generated values
    private byte state;
    /// <summary>
    /// Index into Constant.PIXABAY_THANKS. It wraps to 0 after the last entry, so repeated clicks
    /// cycle through the messages.
    /// </summary>
    private int nextPixabayMessage;
    private float messageTick;
    
    // Start is called before the first frame update
    void Start()
    {
    	// Set before SetState and before any GetText call in this class.
    	GameState.language = new LanguageEnGb();
    	SetState(STATE_MAIN);
    	loading.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    	if(playing)
    	{
    		try
    		{
				// This runs on the frame after Play set the flag. The flag is cleared whether the
				// load succeeds or throws, so each click tries the load once.
				SceneManager.LoadScene("Game");
			}
			catch(System.Exception)
			{
				Message(GameState.language.GetText("errorGame"));
			}
			playing = false;
    	}
    	// Once the tick reaches messageTime, Clear is called every frame. Message resets the tick
    	// to 0, which starts the countdown again.
    	if(messageTick >= messageTime)
		{
			messager.Clear();
		}
		else
		{
			messageTick += Time.deltaTime;
		}
    }

    public void Message(string message)
    {
    	messager.Message(message);
    	messageTick = 0.0f;
    }
    
    // play
    
    public void Play()
    {
    	loading.SetActive(true);
    	playing = true;
    }
    
    // erase
    
    public void OpenErase()
    {
    	SetState(STATE_ERASE_SURE);
    }
    
    public void CancelErase()
    {
    	Message(GameState.language.GetText("cancelErase"));
    	SetState(STATE_MAIN);
    }
    
    public void Erase()
    {
    	// The name is read before DeleteAll so the confirmation message can still show it. If no
    	// name is stored, it falls back to "Nobody".
    	string playerName = PlayerPrefs.GetString("playerName", "Nobody");
    	PlayerPrefs.DeleteAll();
    	// After the wipe, the music level goes back to the default and the new volume is applied
    	// at once. SetState then finds no "seconds" key and shows Begin instead of Continue.
    	GameState.musicLevel = DEFAULT_MUSIC_LEVEL;
    	UpdateVolume();
    	Message(playerName + GameState.language.GetText("erased"));
    	SetState(STATE_MAIN);
    }

    // credits
    
    public void OpenCredits()
    {
    	SetState(STATE_CREDITS);
    }
    
    public void CancelCredits()
    {
    	SetState(STATE_MAIN);
    }

    public void ThankPixabay()
    {
    	Message(Constant.PIXABAY_THANKS[nextPixabayMessage]);
    	nextPixabayMessage++;
    	if(nextPixabayMessage >= Constant.PIXABAY_THANKS.Length)
    	{
    		nextPixabayMessage = 0;
    	}
    }

	// helpers

    private void SetState(byte newState)
    {
    	state = newState;
    	switch(state)
    	{
    		case STATE_MAIN:
    		// Any unknown state value draws the main screen.
    		default:
    		bool isContinue = PlayerPrefs.GetInt("seconds", -1) > -1;
    		sureBox.SetActive(false);
    		if(isContinue)
    		{
    			beginButton.SetActive(false);
    			continueButton.SetActive(true);
    			continueButtonSubText.text = PlayerPrefs.GetString("playerName");
    			// Music level is loaded from prefs only when a save exists; otherwise the current
    			// level is kept.
    			GameState.musicLevel = PlayerPrefs.GetInt("musicLevel", DEFAULT_MUSIC_LEVEL);
    			UpdateVolume();
    		}
    		else
    		{
    			beginButton.SetActive(true);
    			continueButton.SetActive(false);
    		}
    		title.SetActive(true);
    		eraseButton.SetActive(isContinue);
    		creditsButton.SetActive(true);
    		creditsBox.SetActive(false);
    		break;
    		case STATE_ERASE_SURE:
    		sureBox.SetActive(true);
    		beginButton.SetActive(false);
    		continueButton.SetActive(false);
    		title.SetActive(false);
    		eraseButton.SetActive(false);
    		creditsButton.SetActive(false);
    		creditsBox.SetActive(false);
    		eraseTitle.text = PlayerPrefs.GetString("playerName");
    		break;
    		case STATE_CREDITS:
    		sureBox.SetActive(false);
    		beginButton.SetActive(false);
    		continueButton.SetActive(false);
    		title.SetActive(false);
    		eraseButton.SetActive(false);
    		creditsButton.SetActive(false);
    		creditsBox.SetActive(true);
    		break;
    	}
    }
    
    private void UpdateVolume()
	{
		switch(GameState.musicLevel)
		{
			case Constant.LEVEL_OFF:
			// Any level that does not match a known constant is treated as off.
			default:
			musicPlayer.volume = 0.0f;
			break;
			case Constant.LEVEL_LOW:
			musicPlayer.volume = 0.25f;
			break;
			case Constant.LEVEL_HIGH:
			musicPlayer.volume = 1.0f;
			break;
		}
	}
}
