/*
 * Runs the opening sequence as a small state machine. Play enters the first state, a tap, click,
 * Space or Enter moves it on, and the Continue button leaves the character-choice screen. Each
 * Update reads input, then moves the yachts and camera for the current state, then refreshes the
 * character icons and the Continue button. SetState decides which scene objects are visible and
 * where the camera and yachts start. The last state hands control back by clearing GameHandler's
 * controls and deactivating this object, which stops its Update. The chosen character and cleaned
 * name are written into the shared GameState.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroHandler : MonoBehaviour
{
    /// <summary>
    /// States in the order they are entered. HandleInput ignores taps in STATE_INTRO2 (character
    /// choice), so only Continue can leave it.
    /// </summary>
    private const byte STATE_INTRO1 = 0;
    private const byte STATE_INTRO2 = 1;
    private const byte STATE_INTRO3 = 2;
    private const byte STATE_INTRO4 = 3;
    private const byte STATE_END = 4;

    public float incomingYachtMoveSpeed;
    public float outgoingYachtMoveSpeed;
    public float cameraMoveSpeed;
    public Vector3 startCameraPosition;
    public Vector3 endCameraPosition;
    public Vector3 startYachtPosition;
    public Vector3 endYachtPosition;
    public GameObject scrollyWater;
    public GameObject incomingYacht;
    public GameObject outgoingYacht;
    public GameObject chooseDialog;
    public GameObject dpad;
    public GameObject button;
    public GameObject[] players;
    public InputField nameField;
    public RawImage mushIcon;
    public RawImage moonIcon;
    public RawImage danIcon;
    public RawImage robIcon;
    public Button continueButton;
    public Dialoger dialoger;
    public GameHandler gameHandler;

    private bool playing;
    private byte state;
    private string lastNameFieldText;
    private Vector3 incomingYachtMove;
    private Vector3 outgoingYachtMove;
    private Vector3 cameraMove;
    private Rect defaultCharacterRect;
    private Camera mainCamera;

    private void Start()
    {
        mainCamera = Camera.main;
        // The speeds become x-axis vectors only here, so changing the public speed fields after
        // Start has no effect on the movement.
        incomingYachtMove = new Vector3(incomingYachtMoveSpeed, 0, 0);
        outgoingYachtMove = new Vector3(outgoingYachtMoveSpeed, 0, 0);
        cameraMove = new Vector3(cameraMoveSpeed, 0, 0);
        // This is the bottom-left quarter of an icon texture, which is what every icon that is not
        // selected shows.
        defaultCharacterRect = new Rect(0, 0, 0.5f, 0.5f);

        nameField.text = GameState.playerName;
    }

    private void Update()
    {
        HandleInput();
        HandlePuppets();
        HandleUi();
    }

    private void HandleInput()
    {
        var isTouchingDown = false;
        Touch[] touches = null;
        if (GameState.android)
        {
            touches = Input.touches;
        }
        else if (Input.GetMouseButton(0))
        {
            // A held left mouse button gives a one-element Touch array, so desktop input counts as
            // a touch. Only the array's length is read below.
            touches = new Touch[1];
            touches[0].position = Input.mousePosition;
        }

        if (touches != null && touches.Length > 0 || (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
        {
            isTouchingDown = true;
        }

        // Do functionaliies here:
        if (!GameState.keyLock)
        {
            // The switch has no case for STATE_INTRO2 or STATE_END. The dialog is still cleared on
            // every fresh press, including in those states.
            if (isTouchingDown)
            {
                switch (state)
                {
                    case STATE_INTRO1:
                        SetState(STATE_INTRO2);
                        break;
                    case STATE_INTRO3:
                        SetState(STATE_INTRO4);
                        break;
                    case STATE_INTRO4:
                        SetState(STATE_END);
                        break;
                }

                ClearDialog();
            }
        }

        // Storing this frame's press means the next frame sees keyLock set while the press is
        // held. As a result, each press advances the state once, however long it lasts.
        GameState.keyLock = isTouchingDown;
    }

    private void HandlePuppets()
    {
        switch (state)
        {
            case STATE_INTRO3:
                // In this state the incoming yacht and the camera each move right by speed times
                // frame time until they pass their end x. The state never ends by itself; only a
                // tap moves on to STATE_INTRO4.
                if (incomingYacht.transform.localPosition.x < endYachtPosition.x)
                {
                    incomingYacht.transform.Translate(incomingYachtMove * Time.deltaTime);
                }

                if (mainCamera.transform.localPosition.x < endCameraPosition.x)
                {
                    mainCamera.transform.Translate(cameraMove * Time.deltaTime);
                }

                break;

            case STATE_INTRO4:
                // SetState places the outgoing yacht at endYachtPosition. It keeps moving until
                // its x is no greater than startYachtPosition.x, so the intro ends by itself only
                // if outgoingYachtMoveSpeed carries it toward lower x.
                if (outgoingYacht.transform.localPosition.x > startYachtPosition.x)
                {
                    outgoingYacht.transform.Translate(outgoingYachtMove * Time.deltaTime);
                }
                else
                {
                    SetState(STATE_END);
                }

                break;
        }
    }

    private void HandleUi()
    {
        // All four icons are reset every frame before the selected one is set. That way only the
        // selected icon uses the top row, with its x offset alternating between 0 and 0.5 on
        // GameState.flash. For example, flash true gives Rect(0, 0.5, 0.5, 0.5), the top-left
        // quarter.
        mushIcon.uvRect = defaultCharacterRect;
        moonIcon.uvRect = defaultCharacterRect;
        danIcon.uvRect = defaultCharacterRect;
        robIcon.uvRect = defaultCharacterRect;

        switch (GameState.characterFrame)
        {
            case Constant.CHARACTER_FRAME_MUSH:
                mushIcon.uvRect = new Rect(GameState.flash ? 0 : 0.5f, 0.5f, 0.5f, 0.5f);
                break;
            case Constant.CHARACTER_FRAME_MOON:
                moonIcon.uvRect = new Rect(GameState.flash ? 0 : 0.5f, 0.5f, 0.5f, 0.5f);
                break;
            case Constant.CHARACTER_FRAME_DAN:
                danIcon.uvRect = new Rect(GameState.flash ? 0 : 0.5f, 0.5f, 0.5f, 0.5f);
                break;
            case Constant.CHARACTER_FRAME_ROB:
                robIcon.uvRect = new Rect(GameState.flash ? 0 : 0.5f, 0.5f, 0.5f, 0.5f);
                break;
        }

        // The button is rechecked only when the text differs from last frame. lastNameFieldText
        // starts null, so the first frame always checks, and each Choose method changes the text,
        // which also triggers a recheck. The button stays disabled while no character is chosen,
        // or while the cleaned name is empty or contains a listed word.
        if (nameField.text != lastNameFieldText)
        {
            continueButton.interactable = IsNameValid(SanitizeName(nameField.text)) && GameState.characterFrame != Constant.CHARACTER_FRAME_NOBODY;
        }

        lastNameFieldText = nameField.text;
    }

    private static bool IsNameValid(string newName)
    {
        // An empty name, or one made only of spaces, fails here.
        if (newName.Trim().Length <= 0)
        {
            return false;
        }

        // The check is a case-insensitive substring test, so a listed word inside a longer name
        // also rejects it.
        foreach (var word in Constant.BAD_WORDS)
        {
            if (newName.ToLower().Contains(word.ToLower()))
            {
                return false;
            }
        }

        return true;
    }

    private static string SanitizeName(string newName)
    {
        // Trace: "  jOHN   smith7 " becomes "john   smith7", then "john smith7" after space
        // collapsing, then "john smith" after digit removal, and finally "John Smith".
        var sanitizedName = newName.ToLower().Trim();

        // A single Replace pass only shortens each run of spaces (three spaces become two), so it
        // repeats until no double space is left.
        while (sanitizedName.Contains("  "))
        {
            sanitizedName = sanitizedName.Replace("  ", " ");
        }

        // Digits are removed after spaces are collapsed. Removing a digit between two words can
        // therefore leave two spaces, as in "bob 9 ann" becoming "bob  ann".
        for (var i = 0; i < 10; i++)
        {
            sanitizedName = sanitizedName.Replace(i.ToString(), "");
        }

        // An input of only digits and spaces becomes empty here, which IsNameValid rejects.
        if (sanitizedName.Length > 0)
        {
            // Splitting on single spaces keeps an empty entry wherever two spaces sit together.
            // Rejoining with one space between entries restores the same spacing, while each
            // non-empty word gets an upper-case first letter.
            var splitName = sanitizedName.Split(new[] {' '});

            for (var i = 0; i < splitName.Length; i++)
            {
                if (splitName[i].Length > 0)
                {
                    splitName[i] = char.ToUpper(splitName[i][0]) + splitName[i].Substring(1);
                }
            }

            var wordIndex = 0;
            sanitizedName = "";

            foreach (var word in splitName)
            {
                sanitizedName += word;

                if (wordIndex < splitName.Length - 1)
                {
                    sanitizedName += " ";
                }

                wordIndex++;
            }
        }
        
        return sanitizedName;
    }

    private void SetState(byte newState)
    {
        // The state is stored before the switch so HandleInput and HandlePuppets act on it from
        // their next call. Each case sets the water, both yachts and the choice dialog explicitly,
        // so no state depends on what the previous one showed.
        state = newState;

        switch (state)
        {
            case STATE_INTRO1:
                // playing stays true from here until STATE_END, and IsPlaying reports it. The
                // player objects stay hidden until STATE_INTRO4.
                playing = true;

                foreach (var player in players)
                {
                    player.SetActive(false);
                }

                Dialog(Constant.DIALOG_PORTRAIT_CAPTAIN, GameState.language.GetText("intro1"));
                scrollyWater.SetActive(true);
                incomingYacht.SetActive(true);
                outgoingYacht.SetActive(false);
                chooseDialog.SetActive(false);

                // The camera and incoming yacht are put back at their start points so the movement
                // in STATE_INTRO3 begins from there. STATE_INTRO2 repeats the same reset.
                mainCamera.transform.localPosition = startCameraPosition;
                incomingYacht.transform.position = startYachtPosition;
                break;

            case STATE_INTRO2:
                scrollyWater.SetActive(true);
                incomingYacht.SetActive(true);
                outgoingYacht.SetActive(false);
                chooseDialog.SetActive(true);

                mainCamera.transform.localPosition = startCameraPosition;
                incomingYacht.transform.position = startYachtPosition;
                break;

            case STATE_INTRO3:
                Dialog(Constant.DIALOG_PORTRAIT_CAPTAIN, GameState.language.GetText("intro2"));
                scrollyWater.SetActive(false);
                incomingYacht.SetActive(true);
                outgoingYacht.SetActive(false);
                chooseDialog.SetActive(false);
                break;

            case STATE_INTRO4:
                // The players become visible as the outgoing yacht starts at the end point and the
                // camera jumps to its end position.
                foreach (var player in players)
                {
                    player.SetActive(true);
                }

                scrollyWater.SetActive(false);
                incomingYacht.SetActive(false);
                outgoingYacht.SetActive(true);
                chooseDialog.SetActive(false);

                mainCamera.transform.localPosition = endCameraPosition;
                outgoingYacht.transform.position = endYachtPosition;
                break;

            case STATE_END:
                playing = false;
                scrollyWater.SetActive(false);
                incomingYacht.SetActive(false);
                outgoingYacht.SetActive(false);
                chooseDialog.SetActive(false);
                // This branch gives control back before deactivating this object. After that, none
                // of this object's Update methods run.
                gameHandler.ClearDownControls();
                gameObject.SetActive(false);
                break;
        }
    }

    public void Play()
    {
        SetState(STATE_INTRO1);
    }

    public void Continue()
    {
        // The cleaned name is stored before GameHandler.InitialisePlayers runs, and only then does
        // the scene move to the yacht crossing.
        GameState.hasChosen = true;
        GameState.playerName = SanitizeName(nameField.text);
        gameHandler.InitialisePlayers();
        SetState(STATE_INTRO3);
    }

    public void ChooseMush()
    {
        GameState.characterFrame = Constant.CHARACTER_FRAME_MUSH;
        // Each Choose method writes the frame and a default name into GameState and into the
        // field. The changed field text makes HandleUi recheck the Continue button next frame.
        GameState.playerName = "Mushroom Boy";
        nameField.text = GameState.playerName;
    }

    public void ChooseMoon()
    {
        GameState.characterFrame = Constant.CHARACTER_FRAME_MOON;
        GameState.playerName = "Moon Girl";
        nameField.text = GameState.playerName;
    }

    public void ChooseDan()
    {
        GameState.characterFrame = Constant.CHARACTER_FRAME_DAN;
        GameState.playerName = "Dan Bro";
        nameField.text = GameState.playerName;
    }

    public void ChooseRob()
    {
        GameState.characterFrame = Constant.CHARACTER_FRAME_ROB;
        GameState.playerName = "Rob Friend";
        nameField.text = GameState.playerName;
    }

    public bool IsPlaying()
    {
        return playing;
    }

    public void Dialog(int portrait, string message)
    {
        dialoger.Message(portrait, message);
    }

    public void ClearDialog()
    {
        dialoger.Clear();
    }
}
