/*
 * Runs the overworld scene from one MonoBehaviour. On start it finds the map, player and three
 * companion handlers, restores progress from PlayerPrefs, and then either skips the intro or plays
 * it. Each frame it sends input to either the dialog or the menu keys, ticks the flash, message,
 * shark, bird and coin-prewarm timers, and then chooses the music track. Panels and minigames open
 * through Toggle methods that change the music index, hide or restore the on-screen controls and
 * disable the player while shown. Progress lives in static GameState fields shared with other
 * handlers, and map tweaks, trophies and bag items are kept as delimited strings that Save writes
 * and LoadPlayer replays.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameHandler : MonoBehaviour 
{
    /// <summary>
    /// Parking spot for the water plane indoors, for the shark once its animation ends, and for the
    /// coin props when that game closes.
    /// </summary>
    public static readonly Vector3 OFFSCREEN = new Vector3(-100f, 100f, -100f);
    /// <summary>
    /// Local position the coin game props move to while that game is open.
    /// </summary>
    public static readonly Vector3 ONSCREEN = new Vector3(0, 0, 5);
    /// <summary>
    /// Parking spot for the coin game and its props; its x of -1000 is what ToggleCoinGame tests
    /// against -50 to tell whether the game is showing.
    /// </summary>
    public static readonly Vector3 OFFSCREEN_MINIGAME = new Vector3(-1000f, -1000f, -1000f);

    /// <summary>
    /// Default tile used by SetDefaults, and the anchor for placing fresh companions at z offsets
    /// -1, +1 and +2.
    /// </summary>
    public int startX;
    public int startZ;

    /// <summary>
    /// Seconds between flips of GameState.flash.
    /// </summary>
    public float flashTime;
    /// <summary>
    /// Seconds a message stays up after the last Message call before the messager is cleared.
    /// </summary>
    public float messageTime;
    /// <summary>
    /// Overwritten in Start with the water's scene height, so the value set in the inspector is
    /// replaced.
    /// </summary>
    public float waterHeight;
    public Transform water;
    public GameObject menu;
    public GameObject dialogBox;
    public GameObject dpad;
    public GameObject button;
    public GameObject menuButton;
    public GameObject bagButton;
    public GameObject titleBox;
    public GameObject menuCloseButton;
    public GameObject glowy;
    public GameObject coconutGameProps;
    public GameObject boatGameProps;
    public GameObject pyramidGameProps;
    public GameObject ballGameProps;
    public GameObject trackGameProps;
    public GameObject fishingGameProps;
    public GameObject divingGameProps;
    public GameObject skiingGameProps;
    public GameObject coinGameProps;
    public GameObject solitaireGameProps;
    public ScrollRect bagScroller;
    public TextAsset map;
    public Messager messager;
    public Dialoger dialoger;
    public PrizeOptionDialoger prizeOptionDialoger;
    public IntroHandler introHandler;
    public CharacterHandler characterHandler;
    public BagHandler bagHandler;
    public MapScreenHandler mapScreenHandler;
    public OptionsHandler optionsHandler;
    public CoconutGameHandler coconutGameHandler;
    public BoatGameHandler boatGameHandler;
    public PyramidGameHandler pyramidGameHandler;
    public BallGameHandler ballGameHandler;
    public TrackGameHandler trackGameHandler;
    public FishingGameHandler fishingGameHandler;
    public DivingGameHandler divingGameHandler;
    public SkiingGameHandler skiingGameHandler;
    public CoinGameHandler coinGameHandler;
    public SolitaireGameHandler solitaireGameHandler;

    /// <summary>
    /// Intro state from the previous frame; Update compares it with the current state to catch the
    /// one frame the intro ends.
    /// </summary>
    private bool introHandlerWasPlaying;
    /// <summary>
    /// Index into prefabStore.musics that HandleMusic should be playing; lastMusic holds last
    /// frame's index so a change restarts playback.
    /// </summary>
    private int music;
    private int lastMusic;
    /// <summary>
    /// Counts TickleCard calls since the menu was last toggled.
    /// </summary>
    private int tickles;
    private float flashTick;
    private float messageTick;
    /// <summary>
    /// Countdown to the next shark spawn attempt; it starts at 0, so the first attempt happens on
    /// the first frame.
    /// </summary>
    private float sharkTime;
    /// <summary>
    /// Per-second movement applied to the bird: straight along negative z at BIRD_SPEED.
    /// </summary>
    private Vector3 birdVector; 

    private Transform mainCamera;
    private AudioSource musicPlayer;
    private PrefabStore prefabStore;
    private MapHandler mapHandler;
    private PlayerHandler playerHandler;

    void Start()
    {
        // ToggleXGame methods set this same rate again when a minigame opens or closes.
        Application.targetFrameRate = 60;
        GameState.language = new LanguageEnGb();
        mainCamera = Camera.main.transform;
        waterHeight = water.localPosition.y;
        // The scene must contain objects with these exact names, or GetComponent is called on null
        // and Start stops here.
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
        mapHandler = GameObject.Find("MapHandler").GetComponent<MapHandler>();
        playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
        GameState.otherPlayerHandler1 = GameObject.Find("OtherPlayerHandler1").GetComponent<OtherPlayerHandler>();
        GameState.otherPlayerHandler2 = GameObject.Find("OtherPlayerHandler2").GetComponent<OtherPlayerHandler>();
        GameState.otherPlayerHandler3 = GameObject.Find("OtherPlayerHandler3").GetComponent<OtherPlayerHandler>();
        musicPlayer = GetComponent<AudioSource>();
        // The map has to be built before LoadPlayer, which checks walkability of the saved tile
        // and replays saved tile tweaks and trophies onto it.
        mapHandler.Initialise(map);
        LoadPlayer();
        // Runs after LoadPlayer so the saved music and sound levels are the ones applied.
        UpdateVolumes();
        // Uses the position LoadPlayer settled on: the saved tile if it was valid, otherwise
        // startX/startZ from SetDefaults.
        playerHandler.transform.position = new Vector3(GameState.playerX, 0, GameState.playerZ);
        // Calls AddSecond after one second and then once per second for the rest of the scene,
        // driving the play clock and timed tweaks.
        InvokeRepeating("AddSecond", 1, 1);
        music = PrefabStore.MUS_OVERWORLD;
        birdVector = new Vector3(0, 0, -Constant.BIRD_SPEED);
        // The coin game refuses to open until HandlePrewarmCoin has run this countdown down to
        // zero.
        GameState.coinGameWarmingTime = Constant.COIN_GAME_PREWARM_TIME;
        // The coin game is initialised once here and then only moved on or off screen, unlike the
        // other minigames, which are re-initialised on every open.
        coinGameHandler.Initialise();
        coinGameHandler.transform.localPosition = OFFSCREEN_MINIGAME;
        coinGameProps.transform.localPosition = OFFSCREEN_MINIGAME;
    }

    /// <summary>
    /// Places the three companions, either from their saved strings or at fixed spots around the
    /// start tile. It is called once the player's character is known, from a loaded save or
    /// presumably from the character choice.
    /// </summary>
    public void InitialisePlayers()
    {
        playerHandler.Initialise();
        // Saved companions are used only when all three strings are present and non-empty; if any
        // one is missing, all three are placed fresh.
        if (GameState.serializedOtherPlayer1 != null && GameState.serializedOtherPlayer1.Length > 0
        && GameState.serializedOtherPlayer2 != null && GameState.serializedOtherPlayer2.Length > 0
        && GameState.serializedOtherPlayer3 != null && GameState.serializedOtherPlayer3.Length > 0)
        {
            GameState.otherPlayerHandler1.Initialise(GameState.serializedOtherPlayer1);
            GameState.otherPlayerHandler2.Initialise(GameState.serializedOtherPlayer2);
            GameState.otherPlayerHandler3.Initialise(GameState.serializedOtherPlayer3);
        }
        else
        {
            // The companion using the player's chosen frame is given frame 0 instead, so no two
            // characters share a sprite frame. The last two arguments are passed unchanged for
            // every case.
            switch (GameState.characterFrame)
            {
                // The default branch also catches any frame not listed here, such as the
                // no-character value set while the intro plays.
                case Constant.CHARACTER_FRAME_MUSH:
                default:
                    GameState.otherPlayerHandler1.Initialise(startX, startZ - 1, Constant.CHARACTER_FRAME_MOON, Constant.OTHER_PLAYER_1_DESTINATION_X, Constant.OTHER_PLAYER_1_DESTINATION_Z);
                    GameState.otherPlayerHandler2.Initialise(startX, startZ + 1, Constant.CHARACTER_FRAME_DAN, Constant.OTHER_PLAYER_2_DESTINATION_X, Constant.OTHER_PLAYER_2_DESTINATION_Z);
                    GameState.otherPlayerHandler3.Initialise(startX, startZ + 2, Constant.CHARACTER_FRAME_ROB, Constant.OTHER_PLAYER_3_DESTINATION_X, Constant.OTHER_PLAYER_3_DESTINATION_Z);
                    break;
                case Constant.CHARACTER_FRAME_MOON:
                    GameState.otherPlayerHandler1.Initialise(startX, startZ - 1, Constant.CHARACTER_FRAME_MUSH, Constant.OTHER_PLAYER_1_DESTINATION_X, Constant.OTHER_PLAYER_1_DESTINATION_Z);
                    GameState.otherPlayerHandler2.Initialise(startX, startZ + 1, Constant.CHARACTER_FRAME_DAN, Constant.OTHER_PLAYER_2_DESTINATION_X, Constant.OTHER_PLAYER_2_DESTINATION_Z);
                    GameState.otherPlayerHandler3.Initialise(startX, startZ + 2, Constant.CHARACTER_FRAME_ROB, Constant.OTHER_PLAYER_3_DESTINATION_X, Constant.OTHER_PLAYER_3_DESTINATION_Z);
                    break;
                case Constant.CHARACTER_FRAME_DAN:
                    GameState.otherPlayerHandler1.Initialise(startX, startZ - 1, Constant.CHARACTER_FRAME_MOON, Constant.OTHER_PLAYER_1_DESTINATION_X, Constant.OTHER_PLAYER_1_DESTINATION_Z);
                    GameState.otherPlayerHandler2.Initialise(startX, startZ + 1, Constant.CHARACTER_FRAME_MUSH, Constant.OTHER_PLAYER_2_DESTINATION_X, Constant.OTHER_PLAYER_2_DESTINATION_Z);
                    GameState.otherPlayerHandler3.Initialise(startX, startZ + 2, Constant.CHARACTER_FRAME_ROB, Constant.OTHER_PLAYER_3_DESTINATION_X, Constant.OTHER_PLAYER_3_DESTINATION_Z);
                    break;
                case Constant.CHARACTER_FRAME_ROB:
                    GameState.otherPlayerHandler1.Initialise(startX, startZ - 1, Constant.CHARACTER_FRAME_MOON, Constant.OTHER_PLAYER_1_DESTINATION_X, Constant.OTHER_PLAYER_1_DESTINATION_Z);
                    GameState.otherPlayerHandler2.Initialise(startX, startZ + 1, Constant.CHARACTER_FRAME_MUSH, Constant.OTHER_PLAYER_2_DESTINATION_X, Constant.OTHER_PLAYER_2_DESTINATION_Z);
                    GameState.otherPlayerHandler3.Initialise(startX, startZ + 2, Constant.CHARACTER_FRAME_DAN, Constant.OTHER_PLAYER_3_DESTINATION_X, Constant.OTHER_PLAYER_3_DESTINATION_Z);
                    break;
            }
        }
    }

    /// <summary>
    /// Restores GameState from PlayerPrefs over the defaults, then either resumes a saved game or
    /// starts the intro. Missing int keys read as 0 and missing strings as empty, so each value is
    /// applied only when it passes its check.
    /// </summary>
    private void LoadPlayer()
    {
        // Defaults go in first so that every key that is missing or rejected below falls back to a
        // starting value.
        SetDefaults();
        try
        {
            int playerX = PlayerPrefs.GetInt("playerX");
            int playerZ = PlayerPrefs.GetInt("playerZ");
            int uiScale = PlayerPrefs.GetInt("uiScale");
            int seconds = PlayerPrefs.GetInt("seconds");
            int statueSeconds = PlayerPrefs.GetInt("statueSeconds");
            string playerName = PlayerPrefs.GetString("playerName");
            int highScoreCoconuts = PlayerPrefs.GetInt("highScoreCoconuts");
            int highScoreTrack = PlayerPrefs.GetInt("highScoreTrack");
            int highScoreFish = PlayerPrefs.GetInt("highScoreFish");
            int highScoreSki = PlayerPrefs.GetInt("highScoreSki");
            int lowScoreSolitaire = PlayerPrefs.GetInt("lowScoreSolitaire");
            int characterFrame = PlayerPrefs.GetInt("characterFrame");
            string otherPlayer1 = PlayerPrefs.GetString("otherPlayer1");
            string otherPlayer2 = PlayerPrefs.GetString("otherPlayer2");
            string otherPlayer3 = PlayerPrefs.GetString("otherPlayer3");
            string mapTweaks = PlayerPrefs.GetString("mapTweaks");
            string trophies = PlayerPrefs.GetString("trophies", "");
            string items = PlayerPrefs.GetString("items", "");
            int soundLevel = PlayerPrefs.GetInt("soundLevel", Constant.LEVEL_HIGH);
            int musicLevel = PlayerPrefs.GetInt("musicLevel", Constant.LEVEL_HIGH);
            GameState.indoors = PlayerPrefs.GetInt("indoors", 0) == 1;
            GameState.smilies = PlayerPrefs.GetInt("smilies", 1) == 1;
            GameState.teleportCount = PlayerPrefs.GetInt("teleportCount", 0);
            GameState.minigameCount = PlayerPrefs.GetInt("minigameCount", 0);
            GameState.tokensSpent = PlayerPrefs.GetInt("tokensSpent", 0);
            GameState.tilesWalked = PlayerPrefs.GetInt("tilesWalked", 0);
            GameState.npcChats = PlayerPrefs.GetInt("npcChats", 0);
            GameState.wallsBopped = PlayerPrefs.GetInt("wallsBopped", 0);
            GameState.snakeSteps = PlayerPrefs.GetInt("snakeSteps", 0);
            GameState.otherPlayerSteps = PlayerPrefs.GetInt("otherPlayerSteps", 0);
            // A saved tile is kept only if both coordinates are positive and the map says it is
            // walkable; otherwise the start tile from SetDefaults stays.
            if (playerX > 0 && playerZ > 0 && TileIsWalkable(playerX, playerZ))
            {
                GameState.playerX = playerX;
                GameState.playerZ = playerZ;
            }
            // Integer division rounds the frame down to a multiple of 16; for example, a stored 37
            // becomes 16 * 2 = 32.
            GameState.characterFrame = 16 * (characterFrame / 16);
            if (otherPlayer1.Length > 0)
            {
                GameState.serializedOtherPlayer1 = otherPlayer1;
            }
            if (otherPlayer2.Length > 0)
            {
                GameState.serializedOtherPlayer2 = otherPlayer2;
            }
            if (otherPlayer3.Length > 0)
            {
                GameState.serializedOtherPlayer3 = otherPlayer3;
            }
            if (playerName.Length > 0)
            {
                GameState.playerName = playerName;
            }
            if (highScoreCoconuts > 0)
            {
                GameState.highScoreCoconuts = highScoreCoconuts;
            }
            if (highScoreTrack > 0)
            {
                GameState.highScoreTrack = highScoreTrack;
            }
            if (highScoreFish > 0)
            {
                GameState.highScoreFish = highScoreFish;
            }
            if (highScoreSki > 0)
            {
                GameState.highScoreSki = highScoreSki;
            }
            // A stored 0 means no solitaire score was saved, so the low score starts at
            // SOLITAIRE_MARBLES rather than 0, which would otherwise beat every real score.
            if (lowScoreSolitaire > 0)
            {
                GameState.lowScoreSolitaire = lowScoreSolitaire;
            }
            else
            {
                GameState.lowScoreSolitaire = Constant.SOLITAIRE_MARBLES;
            }
            // Tweaks are stored as "x,z,type;" entries, the format Tweak appends, and are replayed
            // in saved order. A malformed entry stops the loop, but tiles already updated keep
            // their change.
            if (mapTweaks != null && mapTweaks.Length > 0)
            {
                GameState.mapTweaks = mapTweaks;
                try
                {
                    foreach (string tweakData in GameState.mapTweaks.Split(';'))
                    {
                        if (tweakData.Length > 0)
                        {
                            string[] tweakDataParts = tweakData.Split(',');
                            mapHandler.UpdateTile(int.Parse(tweakDataParts[0]), int.Parse(tweakDataParts[1]), int.Parse(tweakDataParts[2]));
                        }
                    }
                }
                catch (System.Exception)
                {
                    Error(GameState.language.GetText("invalidMapTweaks"));
                }
            }
            // Trophies are stored as "id," entries, e.g. "3,7," enables trophies 3 and 7. The
            // empty piece after the last comma is skipped.
            GameState.trophies = trophies;
            if (GameState.trophies != null && GameState.trophies.Length > 0)
            {
                try
                {
                    foreach (string trophyId in GameState.trophies.Split(','))
                    {
                        if (trophyId.Length > 0)
                        {
                            mapHandler.EnableTrophy(int.Parse(trophyId));
                        }
                    }
                }
                catch (System.Exception)
                {
                    Error(GameState.language.GetText("invalidTrophies"));
                }
            }
            // Items are stored as "id,count;" pairs written by Save, and each pair is given back
            // to the player through GiveItem.
            if (items != null && items.Length > 0)
            {
                try
                {
                    foreach (string itemData in items.Split(';'))
                    {
                        if (itemData.Length > 0)
                        {
                            string[] itemDataParts = itemData.Split(',');
                            playerHandler.GiveItem(short.Parse(itemDataParts[0]), short.Parse(itemDataParts[1]));
                        }
                    }
                }
                catch (System.Exception)
                {
                    Error(GameState.language.GetText("invalidItems"));
                }
            }
            // The bag button starts hidden; ClearDownControls shows it again only when the bag has
            // something in it.
            glowy.SetActive(false);
            bagButton.SetActive(false);
            GameState.soundLevel = soundLevel;
            GameState.musicLevel = musicLevel;
            // A positive play clock marks an existing game, so the intro is skipped and the
            // companions are placed. A clock of 0 means a first run: the player and companions are
            // frozen and the intro plays.
            if (seconds > 0)
            {
                try
                {
                    GameState.seconds = seconds;
                    GameState.statueSeconds = statueSeconds;
                    introHandler.gameObject.SetActive(false);
                    water.gameObject.SetActive(true);
                    introHandlerWasPlaying = false;
                    GameState.hasChosen = true;
                    InitialisePlayers();
                    ClearDownControls();
                }
                catch (System.Exception)
                {
                    Error(GameState.language.GetText("errorInitialisePlayer"));
                }
            }
            else
            {
                try
                {
                    playerHandler.SetEnabled(false);
                    GameState.otherPlayerHandler1.SetEnabled(false);
                    GameState.otherPlayerHandler2.SetEnabled(false);
                    GameState.otherPlayerHandler3.SetEnabled(false);
                    ClearUpControls();
                    // While the intro runs no character is chosen, so InitialisePlayers and the
                    // statue code would take their default branches.
                    GameState.characterFrame = Constant.CHARACTER_FRAME_NOBODY;
                    introHandler.Play();
                    // Update sees this flag on the frame the intro ends and re-enables the player
                    // and companions.
                    introHandlerWasPlaying = true;
                }
                catch (System.Exception)
                {
                    Error(GameState.language.GetText("errorPlayIntro"));
                }
            }
            // UI scale is applied on both branches so the controls are sized before the first
            // frame.
            GameState.uiScale = uiScale;
            UpdateUiScale();
        }
        catch (System.Exception)
        {
            // Any failure not caught above leaves the game in resumed mode: the intro is hidden,
            // the water shown and the companions placed, so play can continue.
            Error(GameState.language.GetText("invalidSaveData"));
            introHandler.gameObject.SetActive(false);
            water.gameObject.SetActive(true);
            introHandlerWasPlaying = false;
            GameState.hasChosen = true;
            InitialisePlayers();
            ClearDownControls();
        }
    }

    /// <summary>
    /// Fills GameState with starting values. The bag is replaced with an empty array of BAG_SIZE
    /// slots, each holding an item id and a count.
    /// </summary>
    void SetDefaults()
    {
        GameState.playerX = startX;
        GameState.playerZ = startZ;
        GameState.playerName = "Mushroom Boy";
        GameState.uiScale = Constant.UI_SCALE_LARGE;
        GameState.seconds = 0;
        GameState.statueSeconds = 0;
        GameState.soundLevel = Constant.LEVEL_HIGH;
        GameState.musicLevel = Constant.LEVEL_HIGH;
        GameState.bag = new short[Constant.BAG_SIZE, 2];
        GameState.smilies = true;
        GameState.teleportCount = 0;
        GameState.minigameCount = 0;
        GameState.tokensSpent = 0;
        GameState.tilesWalked = 0;
        GameState.npcChats = 0;
        GameState.wallsBopped = 0;
        GameState.snakeSteps = 0;
        GameState.otherPlayerSteps = 0;

    }

    /// <summary>
    /// Sizes the d-pad and action button and sets the matching touch distance that
    /// GameState.dpadDistance holds for other handlers. An unknown scale value falls through to the
    /// large layout.
    /// </summary>
    public void UpdateUiScale()
    {
        switch (GameState.uiScale)
        {
            case Constant.UI_SCALE_LARGE:
            default:
                dpad.transform.localScale = Constant.LARGE_UI;
                button.transform.localScale = Constant.LARGE_UI;
                GameState.dpadDistance = Constant.SQUARED_LARGE_DPAD_DISTANCE;
                break;
            case Constant.UI_SCALE_MEDIUM:
                dpad.transform.localScale = Constant.MEDIUM_UI;
                button.transform.localScale = Constant.MEDIUM_UI;
                GameState.dpadDistance = Constant.SQUARED_MEDIUM_DPAD_DISTANCE;
                break;
            case Constant.UI_SCALE_SMALL:
                dpad.transform.localScale = Constant.SMALL_UI;
                button.transform.localScale = Constant.SMALL_UI;
                GameState.dpadDistance = Constant.SQUARED_SMALL_DPAD_DISTANCE;
                break;
        }
    }

    void Update()
    {
        // While the intro plays, only the intro track is chosen and no game input is read; the
        // timers and music below still run.
        if (introHandler.IsPlaying())
        {
            music = PrefabStore.MUS_INTRO;
        }
        else
        {
            // True only on the first frame after the intro stops, because introHandlerWasPlaying
            // is updated after this check, further down.
            if (introHandlerWasPlaying)
            {
                music = PrefabStore.MUS_OVERWORLD;
                playerHandler.SetEnabled(true);
                GameState.otherPlayerHandler1.SetEnabled(true);
                GameState.otherPlayerHandler2.SetEnabled(true);
                GameState.otherPlayerHandler3.SetEnabled(true);
            }
            // An open dialog takes all input, so menu keys are ignored until it is cleared.
            if (dialoger.IsDialoging()) 
            {
                HandleDialogInput();
            }
            else
            {
                HandleInput();
            }
        }
        // The water follows the camera on whole-unit steps; casting truncates toward zero, so x
        // 12.7 gives 12 and -3.4 gives -3. Indoors it is parked out of view.
        water.localPosition = GameState.indoors ? OFFSCREEN : new Vector3((int)mainCamera.position.x, waterHeight, (int)mainCamera.position.z);

        HandleTimers();
        introHandlerWasPlaying = introHandler.IsPlaying();
        HandleMusic();
    }

    /// <summary>
    /// Handles keyboard shortcuts outside dialogs. Escape closes the first open panel in the order
    /// bag, map, options, and otherwise opens or closes the main menu.
    /// </summary>
    void HandleInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (bagHandler.gameObject.activeInHierarchy)
            {
                ToggleBag();
            }
            else if (mapScreenHandler.gameObject.activeInHierarchy)
            {
                ToggleMapScreen();
            }
            else if (optionsHandler.gameObject.activeInHierarchy)
            {
                ToggleOptions();
            }
            else
            {
                ToggleMenu();
            }
        }
        // The map screen opens only if some bag slot holds the map item with a positive count and
        // neither the bag nor the options panel is open.
        if (Input.GetKeyDown(KeyCode.M))
        {
            for (int i = 0; i < GameState.bag.GetLength(0); i++)
            {
                if (GameState.bag[i, 0] == Constant.ITEM_MAP && GameState.bag[i, 1] > 0 
                && !bagHandler.gameObject.activeInHierarchy && !optionsHandler.gameObject.activeInHierarchy)
                {
                    ToggleMapScreen();
                }
            }
        }
    }

    /// <summary>
    /// Advances the open dialog on a fresh press: the first press unfurls the text and the next one
    /// closes it.
    /// </summary>
    void HandleDialogInput()
    {
        bool pressed = false;
        Touch[] touches = null;
        if (GameState.android)
        {
            // On Android real touches are used; on other platforms a held left mouse button is
            // turned into one synthetic touch.
            touches = Input.touches;
        }
        else if (Input.GetMouseButton(0))
        {
            touches = new Touch[1];
            touches[0].position = Input.mousePosition;
        }
        // && binds tighter than ||, so this reads as at least one touch, or any of the three keys
        // pressed this frame.
        if (touches != null && touches.Length > 0 || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            pressed = true;
        }
        // keyLock holds last frame's pressed state, so a touch or mouse button held across frames
        // acts only once, on its first frame.
        if (!GameState.keyLock)
        {
            if (pressed)
            {
                if (dialoger.IsUnfurled())
                {
                    ClearDialog();
                }
                else
                {
                    dialoger.Unfurl();
                }
            }
        }
        GameState.keyLock = pressed;
        GameState.skippingDialog = true;
    }

    /// <summary>
    /// Runs every frame, whether or not the intro or a dialog is active.
    /// </summary>
    void HandleTimers()
    {
        HandleFlash();
        HandleMessages();
        HandleRandomShark();
        HandleRandomBird();
        HandlePrewarmCoin();
    }

    void HandleFlash()
    {
        // Adds frame time and flips the flag once it reaches flashTime; the tick resets to 0, so
        // any overshoot is dropped.
        flashTick += Time.deltaTime;
        if (flashTick >= flashTime)
        {
            GameState.flash = !GameState.flash;
            flashTick = 0f;
        }
    }

    /// <summary>
    /// Once a message is older than messageTime, Clear is called every frame until a new Message
    /// call resets messageTick.
    /// </summary>
    void HandleMessages()
    {
        if (messageTick >= messageTime)
        {
            messager.Clear();
        }
        else
        {
            messageTick += Time.deltaTime;
        }
    }

    /// <summary>
    /// Each SHARK_SPAWN_TIME seconds, picks a random tile near the player and shows the shark there
    /// only if that tile is water.
    /// </summary>
    void HandleRandomShark()
    {
        if (sharkTime <= 0)
        {
            // Integer Random.Range excludes its maximum, so with a range of 5 the offsets run from
            // -5 to 4.
            int x = GameState.playerX + Random.Range(-Constant.SHARK_RANGE, Constant.SHARK_RANGE);
            int z = GameState.playerZ + Random.Range(-Constant.SHARK_RANGE, Constant.SHARK_RANGE);
            if (mapHandler.GetTile(x, z) == Constant.TILE_WATER)
            {
                mapHandler.shark.position = new Vector3(x, Constant.OBJECT_HEIGHT, z);
                mapHandler.sharkAnimation.Play();
            }
            // The timer resets even when the chosen tile is not water, so a miss waits a full
            // period before the next attempt.
            sharkTime = Constant.SHARK_SPAWN_TIME;
        }
        // A finished animation sends the shark off screen and stops the animation, so it is hidden
        // until the next spawn.
        if (mapHandler.sharkAnimation.IsDone())
        {
            mapHandler.shark.position = OFFSCREEN;
        }
        if (mapHandler.sharkAnimation.IsDone())
        {
            mapHandler.sharkAnimation.Stop();
        }
        sharkTime -= Time.deltaTime;
    }

    /// <summary>
    /// Moves the bird steadily along negative z; once it falls BIRD_RANGE_Z behind the player it is
    /// put back BIRD_RANGE_Z ahead, at a random x near the player.
    /// </summary>
    void HandleRandomBird()
    {
        mapHandler.bird.Translate(birdVector * Time.deltaTime);
        if (mapHandler.bird.position.z < GameState.playerZ - Constant.BIRD_RANGE_Z)
        {
            mapHandler.bird.position = new Vector3(GameState.playerX + Random.Range(-Constant.BIRD_RANGE_X, Constant.BIRD_RANGE_X), Constant.BIRD_HEIGHT, GameState.playerZ + Constant.BIRD_RANGE_Z);
        }
        // The bird keeps moving indoors but is hidden there.
        mapHandler.bird.gameObject.SetActive(!GameState.indoors);
    }

    /// <summary>
    /// Counts the coin game's warm-up down by frame time; it stops once the value reaches zero or
    /// below.
    /// </summary>
    void HandlePrewarmCoin()
    {
        if (GameState.coinGameWarmingTime > 0)
        {
            GameState.coinGameWarmingTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Restarts playback when the chosen track changes. When a clip ends it plays the same track
    /// again, which loops it.
    /// </summary>
    void HandleMusic()
    {
        if (musicPlayer.isPlaying)
        {
            if (music != lastMusic)
            {
                musicPlayer.Stop();
                // PlayOneShot is stopped by Stop on the same source, so the old clip ends before
                // the new one starts.
                musicPlayer.PlayOneShot(prefabStore.musics[music]);
            }
        }
        else
        {
            musicPlayer.PlayOneShot(prefabStore.musics[music]);
        }
        lastMusic = music;
    }

    bool TileIsWalkable(int x, int z)
    {
        return mapHandler.TileIsWalkable(x, z);
    }

    /// <summary>
    /// Every Message overload resets messageTick, so each new message gets a full messageTime
    /// seconds on screen.
    /// </summary>
    public void Message(string message) 
    {
        messager.Message(message);
        messageTick = 0f;
    }

    public void Message(int type, string message)
    {
        messager.Message(type, message);
        messageTick = 0f;
    }

    public void Message(string message, byte smiley)
    {
        // The smiley text is added to the end of the message; with smilies turned off GetSmiley
        // adds nothing.
        messager.Message(message + GetSmiley(smiley));
        messageTick = 0f;
    }

    public void Message(int type, string message, byte smiley)
    {
        messager.Message(type, message + GetSmiley(smiley));
        messageTick = 0f;
    }

    /// <summary>
    /// Sends the text to the Unity error log and also shows it to the player as an ordinary
    /// message.
    /// </summary>
    public void Error(string error)
    {
        Debug.LogError(error);
        Message(error);
    }

    public void Dialog(int portrait, string message) 
    {
        Dialog(portrait, message, true);
    }
    
    /// <summary>
    /// Opens a dialog and freezes the player; ClearDialog is what unfreezes them.
    /// </summary>
    public void Dialog(int portrait, string message, bool unfurl)
    {
        dialoger.Message(portrait, message, unfurl);
        playerHandler.SetEnabled(false);
    }

    /// <summary>
    /// Also hides the prize choice box, so closing a dialog never leaves a prize offer showing.
    /// </summary>
    public void ClearDialog()
    {
        dialoger.Clear();
        prizeOptionDialoger.gameObject.SetActive(false);
        playerHandler.SetEnabled(true);
    }

    /// <summary>
    /// Freezes the player and shows the prize choice box. The input must be two comma-separated
    /// shorts; for example, "5,2" calls SetOffer(5, 2), and anything else throws.
    /// </summary>
    public void OfferPrize(string parameters)
    {
        playerHandler.SetEnabled(false);
        string[] strings = parameters.Split(',');
        prizeOptionDialoger.gameObject.SetActive(true);
        prizeOptionDialoger.SetOffer(short.Parse(strings[0]), short.Parse(strings[1]));
    }

    /// <summary>
    /// Any open dialog is closed first. The character panel, title and close button then follow the
    /// menu's new state, and the player can move only while the menu is closed.
    /// </summary>
    public void ToggleMenu()
    {
        tickles = 0;
        ClearDialog();
		menu.SetActive(!menu.activeInHierarchy);
		characterHandler.gameObject.SetActive(menu.activeInHierarchy);
		titleBox.SetActive(menu.activeInHierarchy);
		menuCloseButton.SetActive(menu.activeInHierarchy);
        if (characterHandler.gameObject.activeInHierarchy)
        {
            characterHandler.Initialise();
        }
        playerHandler.SetEnabled(!menu.activeInHierarchy);
    }

    /// <summary>
    /// Hides the menu and its parts and restores the menu and bag buttons; each panel toggle below
    /// calls it first.
    /// </summary>
    void TurnMenuOff()
    {
		menu.SetActive(false);
    	characterHandler.gameObject.SetActive(false);
		titleBox.SetActive(false);
		menuCloseButton.SetActive(false);
        ClearDownControls();
    }

    public void ToggleBag()
    {
        TurnMenuOff();
        ClearDialog();
        glowy.SetActive(false);
        // A normalizedPosition of (0, 1) scrolls the bag list back to the top each time the bag is
        // toggled.
        bagScroller.normalizedPosition = new Vector2(0, 1);
        bagHandler.gameObject.SetActive(!bagHandler.gameObject.activeInHierarchy);
        if (bagHandler.gameObject.activeInHierarchy)
        {
            bagHandler.Initialise();
        }
        playerHandler.SetEnabled(!bagHandler.gameObject.activeInHierarchy);
    }

    public void ToggleMapScreen()
    {
        TurnMenuOff();
        mapScreenHandler.gameObject.SetActive(!mapScreenHandler.gameObject.activeInHierarchy);
        if (mapScreenHandler.gameObject.activeInHierarchy)
        {
            mapScreenHandler.Initialise();
        }
        playerHandler.SetEnabled(!mapScreenHandler.gameObject.activeInHierarchy);
    }

    public void ToggleOptions()
    {
        TurnMenuOff();
        optionsHandler.gameObject.SetActive(!optionsHandler.gameObject.activeInHierarchy);
        if (optionsHandler.gameObject.activeInHierarchy)
        {
            optionsHandler.Initialise();
        }
        playerHandler.SetEnabled(!optionsHandler.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Every standard minigame toggle follows this pattern: flip the handler and props to the
    /// opposite state, switch the music index, initialise the game and hide the controls on open,
    /// restore them on close, and freeze the player while it runs.
    /// </summary>
    public void ToggleCoconutGame()
    {
        bool activated = !coconutGameHandler.gameObject.activeInHierarchy;
        coconutGameHandler.gameObject.SetActive(activated);
        coconutGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_COCONUT;
            coconutGameHandler.Initialise();
            // Hiding the controls also clears the messager, so no overworld message stays over the
            // minigame.
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleBoatGame()
    {
        bool activated = !boatGameHandler.gameObject.activeInHierarchy;
        boatGameHandler.gameObject.SetActive(activated);
        boatGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_BOAT;
            boatGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleFishingGame()
    {
        bool activated = !fishingGameHandler.gameObject.activeInHierarchy;
        fishingGameHandler.gameObject.SetActive(activated);
        fishingGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_FISHING;
            fishingGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void TogglePyramidGame()
    {
        bool activated = !pyramidGameHandler.gameObject.activeInHierarchy;
        pyramidGameHandler.gameObject.SetActive(activated);
        pyramidGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_PYRAMID;
            pyramidGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleTrackGame()
    {
        bool activated = !trackGameHandler.gameObject.activeInHierarchy;
        trackGameHandler.gameObject.SetActive(activated);
        trackGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_TRACK;
            trackGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleBallGame()
    {
        bool activated = !ballGameHandler.gameObject.activeInHierarchy;
        ballGameHandler.gameObject.SetActive(activated);
        ballGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_BALL;
            ballGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleDivingGame()
    {
        bool activated = !divingGameHandler.gameObject.activeInHierarchy;
        divingGameHandler.gameObject.SetActive(activated);
        divingGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_DIVING;
            divingGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleSkiingGame()
    {
        bool activated = !skiingGameHandler.gameObject.activeInHierarchy;
        skiingGameHandler.gameObject.SetActive(activated);
        skiingGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_SKI;
            skiingGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    /// <summary>
    /// The coin game is moved rather than activated and cannot open while its warm-up countdown is
    /// still running.
    /// </summary>
    public void ToggleCoinGame()
    {
        if (GameState.coinGameWarmingTime > 0)
        {
            Message(GameState.language.GetText("outOfOrder"));
            return;
        }
        // Open and closed are judged by position: parked at x -1000 is below -50, so the game
        // opens; at Vector3.zero x is 0, so it closes.
        bool activated = coinGameHandler.transform.localPosition.x < -50f;
        coinGameHandler.transform.localPosition = activated ? Vector3.zero : OFFSCREEN_MINIGAME;
        // On close the props go to OFFSCREEN while the handler goes to OFFSCREEN_MINIGAME; only
        // the handler's position is checked on the next toggle.
        coinGameProps.transform.localPosition = activated ? ONSCREEN : OFFSCREEN;
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_COIN;
            coinGameHandler.Activate();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    public void ToggleSolitaireGame()
    {
        bool activated = !solitaireGameHandler.gameObject.activeInHierarchy;
        solitaireGameHandler.gameObject.SetActive(activated);
        solitaireGameProps.gameObject.SetActive(activated);
        if (activated)
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_SOLITAIRE;
            solitaireGameHandler.Initialise();
            ClearUpControls();
        }
        else
        {
            Application.targetFrameRate = 60;
            music = PrefabStore.MUS_OVERWORLD;
            ClearDownControls();
        }
        playerHandler.SetEnabled(!activated);
    }

    /// <summary>
    /// Changes a map tile now and records it for saving. For example, Tweak(3, 4, 7) adds "3,4,7;",
    /// which LoadPlayer splits and replays in order.
    /// </summary>
    public void Tweak(int x, int z, int type)
    {
        mapHandler.UpdateTile(x, z, type);
        GameState.mapTweaks = GameState.mapTweaks + x + "," + z + "," + type + ";";
    }

    /// <summary>
    /// Amounts of zero or less do nothing. An amount of 1 uses the singular text key, and any other
    /// amount uses the plural one.
    /// </summary>
    public void IncreaseTokens(short amount)
    {
        if (amount > 0)
        {
            Message(Constant.ITEM_TOKEN, GameState.language.GetText("acquiredTokens1") + amount + GameState.language.GetText(amount == 1 ? "acquiredToken2" : "acquiredTokens2"));
            playerHandler.GiveItem(Constant.ITEM_TOKEN, amount);
        }
    }

    /// <summary>
    /// Adds the amount to the tokens-spent statistic before taking the tokens out of the bag.
    /// </summary>
    public void DecreaseTokens(short amount)
    {
        GameState.tokensSpent += amount;
        playerHandler.RemoveItem(Constant.ITEM_TOKEN, amount);
    }

    /// <summary>
    /// Called once a second by InvokeRepeating from Start. It runs even while the intro or a
    /// minigame is showing.
    /// </summary>
    void AddSecond()
    {
        GameState.seconds += 1;
        CheckTimeouts();
    }

    /// <summary>
    /// Each check is exact equality, so a tweak fires only on the one second its timeout is hit. A
    /// save loaded past that second does not fire it again, and relies on the tweak already saved
    /// in mapTweaks.
    /// </summary>
    void CheckTimeouts()
    {
        // As an else-if chain, at most one tweak fires per second; if two timeouts were equal,
        // only the earlier one in the chain would apply.
        if (GameState.seconds == Constant.ROOM_1_LAVA_LAMP_TIMEOUT)
        {
            Tweak(Constant.ROOM_1_LAVA_LAMP_X, Constant.ROOM_1_LAVA_LAMP_Z, Constant.TILE_LAVA_LAMP);
        }
        else if (GameState.seconds == Constant.ROOM_3_TEDDY_TIMEOUT)
        {
            Tweak(Constant.ROOM_3_TEDDY_X, Constant.ROOM_3_TEDDY_Z, Constant.TILE_TEDDY);
        }
        else if (GameState.seconds == Constant.ROOM_4_SNAKE_TIMEOUT)
        {
            Tweak(Constant.ROOM_4_SNAKE_X, Constant.ROOM_4_SNAKE_Z, Constant.TILE_SNAKE);
        }
        else if (GameState.seconds == Constant.ROOM_1_BALLOON_TIMEOUT)
        {
            Tweak(Constant.ROOM_1_BALLOON_X, Constant.ROOM_1_BALLOON_Z, Constant.TILE_BALLOON);
        }
        else if (GameState.seconds == Constant.ROOM_4_LAVA_LAMP_TIMEOUT)
        {
            Tweak(Constant.ROOM_4_LAVA_LAMP_X, Constant.ROOM_4_LAVA_LAMP_Z, Constant.TILE_LAVA_LAMP);
        }
    }

    /// <summary>
    /// Drives the action button: it advances an open dialog just as HandleDialogInput does, and
    /// otherwise tries to use what is in front of the player, playing a positive or negative sound
    /// for success or failure.
    /// </summary>
    public void Interact()
    {
        if (dialoger.IsDialoging())
        {
            if (dialoger.IsUnfurled())
            {
                ClearDialog();
            }
            else
            {
                dialoger.Unfurl();
            }
        }
        else if (playerHandler.CheckForObjectInFront())
        {
            playerHandler.PlaySound(PrefabStore.SND_POSITIVE);
        }
        else
        {
            playerHandler.PlaySound(PrefabStore.SND_NEGATIVE);
        }
    }

    /// <summary>
    /// Duplicate ids are ignored. A new id is enabled on the map and added as "id,"; the trophy
    /// that completes the set also records the completion time and builds the statue.
    /// </summary>
    public void GiveTrophy(int trophyId)
    {
        if (!HasTrophy(trophyId))
        {
            Message(Constant.ITEM_TROPHY, GameState.language.GetText("trophyWin"));
            mapHandler.EnableTrophy(trophyId);
            GameState.trophies = GameState.trophies + trophyId + ",";
            if (HasAllTrophies())
            {
                // The completion time is recorded only once, so a later call cannot overwrite it.
                if (GameState.statueSeconds <= 0)
                {
                    GameState.statueSeconds = GameState.seconds;
                }
                // The statue base goes at (STATUE_X, STATUE_Y) and a top matching the player's
                // character one tile further along z; unknown frames get the default top.
                Tweak(Constant.STATUE_X, Constant.STATUE_Y, Constant.TILE_STATUE_BOTTOM);
                switch (GameState.characterFrame)
                {
                    case Constant.CHARACTER_FRAME_MUSH:
                    default:
                        Tweak(Constant.STATUE_X, Constant.STATUE_Y + 1, Constant.TILE_STATUE_MUSH);
                        break;
                    case Constant.CHARACTER_FRAME_MOON:
                        Tweak(Constant.STATUE_X, Constant.STATUE_Y + 1, Constant.TILE_STATUE_MOON);
                        break;
                    case Constant.CHARACTER_FRAME_DAN:
                        Tweak(Constant.STATUE_X, Constant.STATUE_Y + 1, Constant.TILE_STATUE_DAN);
                        break;
                    case Constant.CHARACTER_FRAME_ROB:
                        Tweak(Constant.STATUE_X, Constant.STATUE_Y + 1, Constant.TILE_STATUE_ROB);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Checks every id from 0 to MAX_TROPHIES inclusive, which is MAX_TROPHIES + 1 trophies in all.
    /// </summary>
    bool HasAllTrophies()
    {
        for (int i = 0; i <= Constant.MAX_TROPHIES; i++)
        {
            if (!HasTrophy(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Splits the saved list and compares each non-empty entry. A non-numeric entry makes int.Parse
    /// throw.
    /// </summary>
    bool HasTrophy(int trophyId)
    {
        string[] trophies = GameState.trophies.Split(',');
        foreach (string trophy in trophies)
        {
            if (trophy.Length > 0 && int.Parse(trophy) == trophyId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts non-empty entries; for example, "2,5," splits into "2", "5" and "", which gives 2.
    /// </summary>
    public int GetTrophyCount()
    {
        int count = 0;
        string[] trophies = GameState.trophies.Split(',');
        foreach (string trophy in trophies)
        {
            if (trophy.Length > 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Hides the menu, bag, d-pad and action buttons and clears any message; used when a minigame
    /// or the intro takes over the screen.
    /// </summary>
    public void ClearUpControls()
    {
        menuButton.SetActive(false);
        bagButton.SetActive(false);
        dpad.SetActive(false);
        button.SetActive(false);
        messager.Clear();
    }

    /// <summary>
    /// Shows the menu button and shows the bag button only when the bag holds an item. It does not
    /// show the d-pad or action button again.
    /// </summary>
    public void ClearDownControls()
    {
        menuButton.SetActive(true);
        if (playerHandler.BagContainsItems())
        {
            bagButton.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the music level to a volume, with unknown levels treated as off, then has every player,
    /// companion and minigame handler reread its own level.
    /// </summary>
    public void UpdateVolumes()
    {
        switch (GameState.musicLevel)
        {
            case Constant.LEVEL_OFF:
            default:
                musicPlayer.volume = 0f;
                break;
            case Constant.LEVEL_LOW:
                musicPlayer.volume = Constant.MIN_VOLUME;
                break;
            case Constant.LEVEL_HIGH:
                musicPlayer.volume = Constant.MAX_VOLUME;
                break;
        }
        playerHandler.UpdateVolume();
        GameState.otherPlayerHandler1.UpdateVolume();
        GameState.otherPlayerHandler2.UpdateVolume();
        GameState.otherPlayerHandler3.UpdateVolume();
        coconutGameHandler.UpdateVolume();
        pyramidGameHandler.UpdateVolume();
        ballGameHandler.UpdateVolume();
        trackGameHandler.UpdateVolume();
        fishingGameHandler.UpdateVolume();
        boatGameHandler.UpdateVolume();
        divingGameHandler.UpdateVolume();
        skiingGameHandler.UpdateVolume();
        coinGameHandler.UpdateVolume();
        solitaireGameHandler.UpdateVolume();
    }

    /// <summary>
    /// Returns a text emoticon for the smiley code, with a space in front of each listed one.
    /// Unlisted codes get the default; when smilies are off every code gives an empty string.
    /// </summary>
    public string GetSmiley(byte smiley)
    {
        if (GameState.smilies)
        {
        switch (smiley)
            {
                default: return ":|";
                case Constant.SMILE: return " :)";
                case Constant.GRIN: return " :D";
                case Constant.VERY_GRIN: return " :D!";
                case Constant.SAD: return " :(";
                case Constant.SURPRISE: return " :O";
                case Constant.VERY_SURPRISE: return " :O!";
                case Constant.QUESTION_SURPRISE: return " :O!?";
                case Constant.XD: return " xD";
            }
        }
        return "";
    }

    public void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The saved message is shown every time, but data is written only after a character is chosen,
    /// so a save during the intro leaves earlier data as it was.
    /// </summary>
    public void Save()
    {
        Message(GameState.language.GetText("saved"), Constant.SMILE);
        if (GameState.hasChosen)
        {

            PlayerPrefs.SetString("version", "v1.10");
            PlayerPrefs.SetString("language", "en-gb");
            PlayerPrefs.SetInt("playerX", GameState.playerX);
            PlayerPrefs.SetInt("playerZ", GameState.playerZ);
            PlayerPrefs.SetInt("uiScale", GameState.uiScale);
            PlayerPrefs.SetInt("seconds", GameState.seconds);
            PlayerPrefs.SetInt("statueSeconds", GameState.statueSeconds);
            PlayerPrefs.SetString("playerName", GameState.playerName);
            PlayerPrefs.SetInt("highScoreCoconuts", GameState.highScoreCoconuts);
            PlayerPrefs.SetInt("highScoreTrack", GameState.highScoreTrack);
            PlayerPrefs.SetInt("highScoreFish", GameState.highScoreFish);
            PlayerPrefs.SetInt("highScoreSki", GameState.highScoreSki);
            PlayerPrefs.SetInt("lowScoreSolitaire", GameState.lowScoreSolitaire);
            PlayerPrefs.SetInt("characterFrame", GameState.characterFrame);
            PlayerPrefs.SetString("otherPlayer1", GameState.otherPlayerHandler1.Serialise());
            PlayerPrefs.SetString("otherPlayer2", GameState.otherPlayerHandler2.Serialise());
            PlayerPrefs.SetString("otherPlayer3", GameState.otherPlayerHandler3.Serialise());
            PlayerPrefs.SetString("mapTweaks", GameState.mapTweaks);
            PlayerPrefs.SetString("trophies", GameState.trophies);
            // Only slots with a positive item id and count are written, as "id,count;" pairs, the
            // format LoadPlayer parses back.
            string items = "";
            for (int i = 0; i < Constant.BAG_SIZE; i++)
            {
                if (GameState.bag[i, 0] > 0 && GameState.bag[i, 1] > 0)
                {
                    items = items + GameState.bag[i, 0] + "," + GameState.bag[i, 1] + ";";
                }
            }
            PlayerPrefs.SetString("items", items);
            PlayerPrefs.SetInt("soundLevel", GameState.soundLevel);
            PlayerPrefs.SetInt("musicLevel", GameState.musicLevel);
            PlayerPrefs.SetInt("indoors", GameState.indoors ? 1 : 0);
            PlayerPrefs.SetInt("smilies", GameState.smilies ? 1 : 0);
            PlayerPrefs.SetInt("teleportCount", GameState.teleportCount);
            PlayerPrefs.SetInt("minigameCount", GameState.minigameCount);
            PlayerPrefs.SetInt("tokensSpent", GameState.tokensSpent);
            PlayerPrefs.SetInt("tilesWalked", GameState.tilesWalked);
            PlayerPrefs.SetInt("npcChats", GameState.npcChats);
            PlayerPrefs.SetInt("wallsBopped", GameState.wallsBopped);
            PlayerPrefs.SetInt("snakeSteps", GameState.snakeSteps);
            PlayerPrefs.SetInt("otherPlayerSteps", GameState.otherPlayerSteps);
        }
    }

    /// <summary>
    /// Once the count goes past MAX_TICKLES, every further call shows one random statistic.
    /// Random.Range(0, 8) returns 0 to 7, so one of the eight cases is always chosen; ToggleMenu
    /// resets the count.
    /// </summary>
    public void TickleCard()
    {
        tickles++;
        if (tickles > Constant.MAX_TICKLES)
        {
            switch (Random.Range(0, 8))
            {
                case 0:
                    Message(GameState.language.GetText("teleportCount") + GameState.teleportCount);
                    break;
                case 1:
                    Message(GameState.language.GetText("minigameCount") + GameState.minigameCount);
                    break;
                case 2:
                    Message(GameState.language.GetText("tokensSpent") + GameState.tokensSpent);
                    break;
                case 3:
                    Message(GameState.language.GetText("tilesWalked") + GameState.tilesWalked);
                    break;
                case 4:
                    Message(GameState.language.GetText("npcChats") + GameState.npcChats);
                    break;
                case 5:
                    Message(GameState.language.GetText("wallsBopped") + GameState.wallsBopped);
                    break;
                case 6:
                    Message(GameState.language.GetText("snakeSteps") + GameState.snakeSteps);
                    break;
                case 7:
                    Message(GameState.language.GetText("otherPlayerSteps") + GameState.otherPlayerSteps);
                    break;
            }
        }
    }

    /// <summary>
    /// Saves when the app is paused, for example sent to the background on a phone; resuming does
    /// nothing here.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {   
            Save();
        }
    }

    /// <summary>
    /// Saves again on quit, through the same path as the pause handler.
    /// </summary>
    void OnApplicationQuit()
    {
        Save();
    }
}
