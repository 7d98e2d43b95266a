/*
 * Runs a diving minigame: the diver steers sideways with device tilt or the horizontal axis, holds
 * a touch or Space to swim down, and must fetch the pearl from the bottom of the shaft and bring
 * it back to the surface before the air runs out. SetState switches among the main, playing, end
 * and help screens, setting every UI object and building or clearing the map. While playing, each
 * Update runs HandleInput, HandlePhysics and HandleTimers in that order, and they share the
 * player's position, velocity, air and the parallel object arrays. The diver stays at a fixed
 * screen height while props, walls and boundaries are drawn offset by playerY, so the world
 * scrolls past.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DivingGameHandler : MonoBehaviour
{
    /// <summary>
    /// The fixed screen Y where the diver is drawn; any world Y is shown at y + cameraOffsetY -
    /// playerY.
    /// </summary>
    public float cameraOffsetY;
    public float minX;
    public float maxX;
    /// <summary>
    /// Surface height: playerY is clamped to it, touching it refills air, and depth in metres is
    /// counted down from it.
    /// </summary>
    public float maxY;
    public float startingPlayerX;
    public float startingPlayerY;
    /// <summary>
    /// Scales only horizontal motion; vertical motion is scaled by maxSpeedModifier alone.
    /// </summary>
    public float moveSpeed;
    /// <summary>
    /// Caps the absolute horizontal input, so tilt plus axis stays within plus or minus this value
    /// before moveSpeed scales it.
    /// </summary>
    public float inputAcceleration;
    public float playerAccelerationY;
    /// <summary>
    /// Degrees of roll per unit of horizontal velocity, used when the diver sprite is tilted.
    /// </summary>
    public float steerMagnitude;
    public Transform divingGameProps;
    public Transform leftRocks;
    public Transform rightRocks;
    public Transform player;
    public Transform top; // so we don't see the player flying into infinity when drowning
    public Transform bottom;
    /// <summary>
    /// Hit effect placed at the diver for DIVING_SLAPPY_TIME after a clam or shark hit, and parked
    /// offscreen otherwise.
    /// </summary>
    public Transform slappy;
    public AudioSource sounder;
    public GameObject titleBox;
    public GameObject beginButton;
    public GameObject backButton;
    public GameObject returnButton;
    public GameObject menuButton;
    public GameObject airBox;
    public GameObject depthBox;
    public GameObject finalBox;
    public GameObject helpBox;
    public GameObject helpButton;
    public GameObject leftPlayer;
    public GameObject rightPlayer;
    /// <summary>
    /// Its alpha rises as air falls below DIVING_LOW_AIR, darkening the screen.
    /// </summary>
    public RawImage vignette;
    public Text airLabel;
    public Text depthLabel;
    public Text finalScoreLabel;
    private bool holdingPearl;
    private bool hasDroppedPearl; // for trophy
    private byte state; // 0 = main, 1 = game, 2 = final, 3 = help
    /// <summary>
    /// Parallel per-slot arrays of length MAX_DIVING_OBJECTS hold type, world X, world Y and prop
    /// transform; after GenerateMap the slot LAST_DIVING_OBJECT holds the pearl.
    /// </summary>
    private byte[] objectTypes;
    /// <summary>
    /// Whole seconds of air: it drops by one each second in HandleTimers and by DIVING_AIR_LOSS per
    /// hit, and at zero or below the game ends.
    /// </summary>
    private int air;
    private int nextObstacle;
    private int playerIntegerY;
    private int lastPlayerIntegerY; // for depth measuring
    private float playerX;
    private float playerY;
    private float playerVelocityX; // note: Y is backwards
    /// <summary>
    /// Negative values move the diver down toward DIVING_MAP_BOTTOM, positive values up toward
    /// maxY.
    /// </summary>
    private float playerVelocityY;
    private float airTick;
    /// <summary>
    /// While positive, the diver blinks and ignores hits and pearl pickup.
    /// </summary>
    private float flashingTime;
    /// <summary>
    /// Set during the collision pass and applied to movement in the next frame; it is 0 until the
    /// first collision pass runs.
    /// </summary>
    private float maxSpeedModifier;
    /// <summary>
    /// Set to -1 or 1 when steering passes the dead zone; it starts at 0, so a held pearl sits at
    /// the diver's own X until the first turn.
    /// </summary>
    private float direction;
    private float slappyTime;
    private float[] objectXs;
    private float[] objectYs;
    private Transform[] objectTransforms;
    /// <summary>
    /// HandlePhysics rewrites x and y of every prop and the diver while keeping z, so the z of
    /// these start positions sets each kind's draw depth.
    /// </summary>
    public static readonly Vector3 OFFSCREEN_PLAYER = new Vector3(-100, -100, -0.7f);
    public static readonly Vector3 OFFSCREEN_OBSTACLE = new Vector3(-100, -100, -0.4f);
    public static readonly Vector3 OFFSCREEN_SHARK = new Vector3(-100, -100, -0.5f);
    public static readonly Vector3 OFFSCREEN_SLAPPY = new Vector3(-100f, -100f, -0.8f);
    public static readonly Color INVISIBLE = new Color(1f, 1f, 1f, 0f);
    private Touch mouseTouch;
    private GameHandler gameHandler;
    private PrefabStore prefabStore;
    private PlayerAvatar leftPlayerAvatar;
    private PlayerAvatar rightPlayerAvatar;
    private PlayerHandler playerHandler;

    void Start()
    {
        // Aligns both rock walls to the current playerY with the same wrap formula HandlePhysics
        // uses each frame.
        playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
        leftRocks.localPosition = new Vector3(leftRocks.localPosition.x, (cameraOffsetY - playerY) % Constant.DIVING_WALL_REPEAT, leftRocks.localPosition.z);
        rightRocks.localPosition = new Vector3(rightRocks.localPosition.x, (cameraOffsetY - playerY) % Constant.DIVING_WALL_REPEAT, rightRocks.localPosition.z);
    }

    // WARNING - Initialise needs to be called manually because of execution order issues.

    public void Initialise()
    {
        // Handlers are found by object name on every call, but the arrays are allocated only when
        // missing, so a later call keeps them. SetState runs last because it calls ClearMap, which
        // indexes those arrays.
        gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
        playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
        leftPlayerAvatar = leftPlayer.GetComponent<PlayerAvatar>();
        rightPlayerAvatar = rightPlayer.GetComponent<PlayerAvatar>();
        if (objectTransforms == null)
        {
            objectTransforms = new Transform[Constant.MAX_DIVING_OBJECTS];
        }
        if (objectTypes == null)
        {
            objectTypes = new byte[Constant.MAX_DIVING_OBJECTS];
        }
        if (objectXs == null)
        {
            objectXs = new float[Constant.MAX_DIVING_OBJECTS];
        }
        if (objectYs == null)
        {
            objectYs = new float[Constant.MAX_DIVING_OBJECTS];
        }
        SetState(Constant.DIVING_STATE_MAIN);
    }

    void Update()
    {
        // Only the playing state does per-frame work; the other screens change only through the
        // button methods.
        switch (state)
        {
            case Constant.DIVING_STATE_MAIN: // main
                break;
            case Constant.DIVING_STATE_PLAYING: // game
                if (air > 0)
                { 
                    HandleInput();
                }
                else
                {
                    // The state becomes the end screen here, yet HandlePhysics and HandleTimers
                    // still run for the rest of this frame.
                    SetState(Constant.DIVING_STATE_END); // done, go to final scene
                }
                HandlePhysics();
                HandleTimers();
                break;
            case Constant.DIVING_STATE_END: // final
                break;
            default:
                break;
        }
    }

    private void HandleInput()
    {
        // The touches are copied only so their count can be checked below.
        List<Touch> touches = new List<Touch>();
        foreach (Touch t in Input.touches)
        {
            touches.Add(t);
        }
        // Velocity is replaced each frame, not accumulated. Example: tilt 0.8 plus axis 1 gives
        // 1.8, which with inputAcceleration 1 is clamped to 1.
        playerVelocityX = Input.acceleration.x + Input.GetAxis("Horizontal");
        if (playerVelocityX > inputAcceleration)
        {
            playerVelocityX = inputAcceleration;
        }
        if (playerVelocityX < -inputAcceleration)
        {
            playerVelocityX = -inputAcceleration;
        }
        if (touches.Count > 0 || Input.GetKey(KeyCode.Space))
        {
            // Any upward speed is dropped at once, so a press turns the diver downward without
            // first slowing.
            if (playerVelocityY > 0) // stop falling if you just swam up
            {
                playerVelocityY = 0;
            }
            // Acts as a floor: velocity keeps falling by playerAccelerationY per second while
            // above it, so the last step can pass it slightly.
            if (playerVelocityY > Constant.MAX_DIVE_SPEED)
            {
                playerVelocityY -= playerAccelerationY * Time.deltaTime;
            }
        }
        else
        {
            if (playerVelocityY < 0) // stop swimming if you just fell down
            {
                playerVelocityY = 0;
            }
            // Acts as a ceiling the same way, so releasing the press makes the diver rise up to
            // this speed.
            if (playerVelocityY < Constant.MAX_SURFACE_SPEED)
            {
                playerVelocityY += playerAccelerationY * Time.deltaTime; // gravity sucks
            }
        }
    }

    private void HandlePhysics()
    {
        // Horizontal speed is the clamped input times moveSpeed and the kelp modifier; hitting
        // either side wall stops it.
        playerX += playerVelocityX * moveSpeed * maxSpeedModifier * Time.deltaTime;
        if (playerX < minX)
        {
            playerX = minX;
            playerVelocityX = 0;
        }
        if (playerX > maxX)
        {
            playerX = maxX;
            playerVelocityX = 0;
        }
        playerY += playerVelocityY * maxSpeedModifier * Time.deltaTime;
        // Reaching within one unit of the surface while holding the pearl wins; SetState re-checks
        // the same test to choose the win text.
        if (playerY > maxY-1 && holdingPearl)
        {
            SetState(Constant.DIVING_STATE_END); // done, win!
        }
        if (playerY > maxY)
        {
            playerY = maxY;
            playerVelocityY = 0;
            // The breath sound plays only once air has dropped by DIVING_AIR_SPAM, so resting at
            // the surface does not replay it each frame. Example: with 30 max and 3 spam, it plays
            // once air is 27 or less.
            if (air <= Constant.MAX_DIVING_AIR - Constant.DIVING_AIR_SPAM)
            {
                PlaySound(PrefabStore.SND_AIR); // ahh breathe
            }
            air = Constant.MAX_DIVING_AIR;
            UpdateAir();
        }
        if (playerY < Constant.DIVING_MAP_BOTTOM)
        {
            playerY = Constant.DIVING_MAP_BOTTOM;
            playerVelocityY = 0;
        }
        // The cast truncates toward zero, e.g. -3.7 becomes -3, so the depth label is redrawn only
        // when the diver crosses a whole unit.
        playerIntegerY = (int)playerY;
        if (playerIntegerY != lastPlayerIntegerY) // once block is passed
        {
            UpdateDepth();
            lastPlayerIntegerY = playerIntegerY;
        }
        // During the flash the diver alternates between its place and offscreen, following the
        // shared GameState.flash toggle.
        if (flashingTime > 0)
        {
            flashingTime -= Time.deltaTime;
            if (GameState.flash)
            {
                player.localPosition = new Vector3(playerX, cameraOffsetY, player.localPosition.z);
            }
            else
            {
                player.localPosition = OFFSCREEN_PLAYER;
            }
        }
        else
        {
            player.localPosition = new Vector3(playerX, cameraOffsetY, player.localPosition.z);
        }
        // Reset every frame, so kelp slows the diver only while overlapping it. Multiple kelps
        // still give 0.5.
        maxSpeedModifier = 1;
        // Each live object is tested with an open box of DIVING_COLLISION_RANGE_X by
        // DIVING_COLLISION_RANGE_Y around its centre.
        for (var i = 0; i < Constant.MAX_DIVING_OBJECTS; i++)
        {
            if (objectTransforms[i] != null && playerX > objectXs[i] - Constant.DIVING_COLLISION_RANGE_X && playerX < objectXs[i] + Constant.DIVING_COLLISION_RANGE_X && playerY > objectYs[i] - Constant.DIVING_COLLISION_RANGE_Y && playerY < objectYs[i] + Constant.DIVING_COLLISION_RANGE_Y)
            {
                switch (objectTypes[i])
                {
                    case Constant.DIVING_OBJECT_KELP: // kelp
                        maxSpeedModifier = Constant.DIVING_KELP_SPEED_MODIFIER;
                        break;
                    case Constant.DIVING_OBJECT_LEFT_CLAM: // clam or shark
                    case Constant.DIVING_OBJECT_RIGHT_CLAM:
                    case Constant.DIVING_OBJECT_LEFT_SHARK:
                    case Constant.DIVING_OBJECT_RIGHT_SHARK:
                        // The flash time doubles as invulnerability, so one hit costs air only
                        // once even while the boxes keep overlapping.
                        if (flashingTime <= 0)
                        {
                            slappy.localPosition = new Vector3(playerX, cameraOffsetY, slappy.localPosition.z);
                            slappyTime = Constant.DIVING_SLAPPY_TIME;
                            air -= Constant.DIVING_AIR_LOSS;
                            UpdateAir();
                            flashingTime = Constant.DIVING_FLASH_TIME;
                            // Losing the pearl leaves it where it was; hasDroppedPearl then blocks
                            // the trophy for the rest of the run.
                            holdingPearl = false;
                            hasDroppedPearl = true;
                            PlaySound(PrefabStore.SND_HIT); // boing
                        }
                        break;
                    case Constant.DIVING_OBJECT_O2: // bubble
                        air = Constant.MAX_DIVING_AIR;
                        UpdateAir();
                        // Unity's overloaded null check treats a destroyed object as null once
                        // destruction completes at the end of the frame, so a used bubble then
                        // drops out of every loop.
                        Object.Destroy(objectTransforms[i].gameObject);
                        PlaySound(PrefabStore.SND_AIR); // ahh breathe
                        break;
                    case Constant.DIVING_OBJECT_PEARL: // pearl
                        // The flash check keeps a pearl that was just knocked loose from being
                        // picked up again at once.
                        if (!holdingPearl && flashingTime <= 0)
                        {
                            holdingPearl = true;
                            PlaySound(PrefabStore.SND_CATCH); // swallow
                        }
                        break;
                }
            }
        }
        // While rising or nearly still the diver rolls by steering; when diving faster than 0.1 it
        // is flipped 180 degrees, head down, and the roll is mirrored.
        player.localEulerAngles = new Vector3(0, 0, playerVelocityY > -0.1f ? playerVelocityX * steerMagnitude : 180 - playerVelocityX * steerMagnitude);
        // Inside the DIVING_MOVEMENT_BLEED dead zone the facing and direction stay as they were.
        if (playerVelocityX < -Constant.DIVING_MOVEMENT_BLEED)
        {
            leftPlayer.SetActive(true);
            rightPlayer.SetActive(false);
            direction = -1;
        }
        else if (playerVelocityX > Constant.DIVING_MOVEMENT_BLEED)
        {
            leftPlayer.SetActive(false);
            rightPlayer.SetActive(true);
            direction = 1;
        }
        // The wall offset wraps every DIVING_WALL_REPEAT units. Example: repeat 10, cameraOffsetY
        // 2, playerY -23 gives 25 % 10 = 5.
        leftRocks.localPosition = new Vector3(leftRocks.localPosition.x, (cameraOffsetY - playerY) % Constant.DIVING_WALL_REPEAT, leftRocks.localPosition.z);
        rightRocks.localPosition = new Vector3(rightRocks.localPosition.x, (cameraOffsetY - playerY) % Constant.DIVING_WALL_REPEAT, rightRocks.localPosition.z);
        for (var i = 0; i < Constant.MAX_DIVING_OBJECTS; i++)
        {
            if (objectTransforms[i] != null)
            {
                // A held pearl follows the diver at DIVING_HAND_OFFSET on the facing side; a loose
                // one moves by PEARL_FALL_SPEED per second while above the map bottom.
                if (i == Constant.LAST_DIVING_OBJECT) // pearl
                {
                    if (holdingPearl)
                    {
                        objectXs[i] = playerX + Constant.DIVING_HAND_OFFSET * direction;
                        objectYs[i] = playerY;
                    }
                    else if (objectYs[i] > Constant.DIVING_MAP_BOTTOM) // push towards starting position
                    {
                        objectYs[i] += Constant.PEARL_FALL_SPEED * Time.deltaTime;
                    }
                }
                // Sharks swim out to twice the shaft bound and then reappear at twice the opposite
                // bound, so they cross the shaft endlessly.
                switch (objectTypes[i])
                {
                    case Constant.DIVING_OBJECT_LEFT_SHARK: // leftmost shark
                        if (objectXs[i] > minX * 2)
                        {
                            objectXs[i] -= Constant.DIVING_SHARK_MOVE_SPEED * Time.deltaTime;
                        }
                        else
                        {
                            objectXs[i] = maxX * 2;
                        }
                        break;
                    case Constant.DIVING_OBJECT_RIGHT_SHARK: // rightmost shark
                        if (objectXs[i] < maxX * 2)
                        {
                            objectXs[i] += Constant.DIVING_SHARK_MOVE_SPEED * Time.deltaTime;
                        }
                        else
                        {
                            objectXs[i] = minX * 2;
                        }
                        break;
                }
                // Example: an object at y -40 with playerY -35 and cameraOffsetY 2 is drawn at -3,
                // five units below the diver.
                objectTransforms[i].localPosition = new Vector3(objectXs[i], objectYs[i] + cameraOffsetY - playerY, objectTransforms[i].localPosition.z);
            }
        }
        // The surface cover and the bottom scroll with the same offset as the props.
        top.localPosition = new Vector3(0, Constant.DIVING_TOP_Y + cameraOffsetY - playerY, Constant.DIVING_TOP_Z);
        bottom.localPosition = new Vector3(0, Constant.DIVING_MAP_BOTTOM + cameraOffsetY - playerY, -0.65f);
    }

    private void HandleTimers()
    {
        // The tick is reset to 0 rather than reduced by 1, so the part past a full second is
        // dropped: 0.98 plus 0.05 becomes 0.
        airTick += Time.deltaTime;
        if (airTick >= 1)
        {
            airTick = 0;
            air--;
            UpdateAir();
        }
        // Each hit restarts slappyTime in HandlePhysics; once it runs out the effect is parked
        // offscreen every frame.
        if (slappyTime > 0)
        {
            slappyTime -= Time.deltaTime;
        }
        else
        {
            slappy.localPosition = OFFSCREEN_SLAPPY;
        }
    }

    private void UpdateAir()
    {
        // The label shows whole seconds with an "s" suffix after the localized "air" text.
        airLabel.text = GameState.language.GetText("air") + air + "s";
        if (air < Constant.DIVING_LOW_AIR)
        {
            // Alpha is 1 - air / DIVING_LOW_AIR: with a limit of 10, air 4 gives 0.6 and air 0
            // gives 1.
            vignette.color = new Color(1, 1, 1, 1 - (float)air / Constant.DIVING_LOW_AIR);
        }
        else
        {
            vignette.color = INVISIBLE;
        }
    }

    private void UpdateDepth()
    {
        // Metres are maxY minus the integer height, clamped to 0 to 200. Example: maxY 5 and
        // playerIntegerY -30 give 35.
        int meters = -(int)(playerIntegerY - maxY);
        if (meters < 0)
        {
            meters = 0;
        }
        if (meters > 200)
        {
            meters = 200;
        }
        depthLabel.text = GameState.language.GetText("depth") + meters + "m" + GameState.language.GetText("of") + (200) + "m";
    }

    private void SetState(byte newState)
    {
        // Each branch sets every UI object's active flag, so the screen looks the same whichever
        // state it came from.
        state = newState;
        switch (state)
        {
            case Constant.DIVING_STATE_MAIN: // main
                titleBox.SetActive(true);
                beginButton.SetActive(true);
                backButton.SetActive(true);
                returnButton.SetActive(false);
                menuButton.SetActive(false);
                airBox.SetActive(false);
                depthBox.SetActive(false);
                finalBox.SetActive(false);
                leftPlayer.SetActive(false);
                rightPlayer.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(true);
                vignette.color = INVISIBLE;
                // The main screen clears the props and resets air, position and velocity, so the
                // title screen shows no leftover map.
                ClearMap();
                air = Constant.MAX_DIVING_AIR;
                playerX = startingPlayerX;
                playerY = startingPlayerY;
                playerVelocityX = playerVelocityY = 0;
                break;
            case Constant.DIVING_STATE_PLAYING: // game
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(true);
                menuButton.SetActive(false);
                airBox.SetActive(true);
                depthBox.SetActive(true);
                finalBox.SetActive(false);
                // The map is rebuilt before the labels are drawn; the player values are reset
                // after them.
                GenerateMap();
                UpdateAir();
                UpdateDepth();
                leftPlayer.SetActive(true);
                rightPlayer.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                vignette.color = INVISIBLE;
                holdingPearl = false;
                hasDroppedPearl = false;
                playerX = startingPlayerX;
                playerY = startingPlayerY;
                playerVelocityX = playerVelocityY = 0;
                flashingTime = 0;
                break;
            case Constant.DIVING_STATE_END: // final
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(false);
                menuButton.SetActive(true);
                airBox.SetActive(false);
                depthBox.SetActive(false);
                finalBox.SetActive(true);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                vignette.color = INVISIBLE;
                ClearMap();
                // Running out of air reaches this branch too, and it counts as a win only if the
                // diver is at the surface holding the pearl.
                if (playerY > maxY - 1 && holdingPearl) // win
                {
                    finalScoreLabel.text = GameState.language.GetText("divingPearl") + gameHandler.GetSmiley(Constant.VERY_SURPRISE);
                    gameHandler.IncreaseTokens(Constant.DIVING_TOKENS);
                    gameHandler.Message(Constant.ITEM_PEARL, GameState.language.GetText("getPearl"));
                    playerHandler.GiveItem(Constant.ITEM_PEARL, 1); // pearl
                    // The trophy is given only when no clam or shark hit knocked the pearl loose
                    // during this run.
                    if (!hasDroppedPearl)
                    {
                        gameHandler.GiveTrophy(Constant.TROPHY_DIVING_PEARL);
                    }
                }
                else
                {
                    finalScoreLabel.text = GameState.language.GetText("divingFail") + gameHandler.GetSmiley(Constant.SAD);
                }
                break;
            case Constant.DIVING_STATE_HELP: // help
                // The help screen hides everything else but leaves the map and player values
                // untouched.
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(false);
                menuButton.SetActive(false);
                airBox.SetActive(false);
                depthBox.SetActive(false);
                finalBox.SetActive(false);
                leftPlayer.SetActive(false);
                rightPlayer.SetActive(false);
                helpBox.SetActive(true);
                helpButton.SetActive(false);
                vignette.color = INVISIBLE;
                break;
        }
    }

    private void GenerateMap()
    {
        // Bubble slots are placed at fixed depths: slot 0 at -25, slot 1 at -50, and so on down.
        float distanceBetweenBubbles = 25;
        ClearMap();
        for (var i = 0; i < Constant.MAX_DIVING_OBJECTS; i++)
        {
            if (i < Constant.DIVING_MAX_O2) // bubbles at start
            {
                objectTypes[i] = Constant.DIVING_OBJECT_O2;
            }
            else if (i == Constant.LAST_DIVING_OBJECT) // find pearl
            {
                objectTypes[Constant.LAST_DIVING_OBJECT] = Constant.DIVING_OBJECT_PEARL;
            }
            else // ok to go into other categories
            {
                // The integer overload of Random.Range excludes its maximum, so these slots get
                // types 0 to 4.
                objectTypes[i] = (byte)Random.Range(0, 5);
            }
            int propIndex;
            switch (objectTypes[i])
            {
                case Constant.DIVING_OBJECT_KELP: // kelp
                    propIndex = PrefabStore.GO_DIVING_KELP;
                    break;
                case Constant.DIVING_OBJECT_LEFT_CLAM: // left clam
                    propIndex = PrefabStore.GO_DIVING_LEFT_CLAM;
                    break;
                case Constant.DIVING_OBJECT_RIGHT_CLAM: // right clam
                    propIndex = PrefabStore.GO_DIVING_RIGHT_CLAM;
                    break;
                case Constant.DIVING_OBJECT_LEFT_SHARK: // left shark
                    propIndex = PrefabStore.GO_DIVING_LEFT_SHARK;
                    break;
                case Constant.DIVING_OBJECT_RIGHT_SHARK: // right shark
                    propIndex = PrefabStore.GO_DIVING_RIGHT_SHARK;
                    break;
                case Constant.DIVING_OBJECT_O2: // bubble
                    propIndex = PrefabStore.GO_DIVING_O2;
                    break;
                case Constant.DIVING_OBJECT_PEARL: // pearl
                    propIndex = PrefabStore.GO_DIVING_PEARL;
                    break;
                // Any type not listed above is drawn with the kelp prefab.
                default:
                    propIndex = PrefabStore.GO_DIVING_KELP;
                    break;
            }
            // Props are made children of divingGameProps, so their local positions are in the
            // game's own space.
            var prop = Object.Instantiate(prefabStore.prefabs[propIndex], divingGameProps);
            switch (propIndex)
            {
                case PrefabStore.GO_DIVING_KELP: // kelp
                    objectXs[i] = Random.Range(minX, maxX);
                    // Kelp skips the overlap test, so it may sit on top of other objects.
                    objectYs[i] = Random.Range(Constant.DIVING_MAP_SPAWN_BOTTOM, Constant.DIVING_MAP_TOP);
                    prop.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
                    // The prop waits offscreen until the next HandlePhysics call places it from
                    // objectXs and objectYs.
                    prop.transform.localPosition = OFFSCREEN_OBSTACLE;
                    break;
                case PrefabStore.GO_DIVING_LEFT_CLAM: // left clam
                    bool found = false;
                    // Rejection sampling: it draws random spots until CoordinatesAreTaken finds no
                    // nearby object, and it has no retry limit.
                    while (!found)
                    {
                        // Left clams stay in the left half and right clams in the right half
                        // of the shaft.
                        float x = Random.Range(minX, minX / 2);
                        float y = Random.Range(Constant.DIVING_MAP_SPAWN_BOTTOM, Constant.DIVING_MAP_TOP);
                        if (!CoordinatesAreTaken(x, y))
                        {
                            objectXs[i] = x;
                            objectYs[i] = y;
                            found = true;
                        }
                    }
                    prop.transform.localPosition = OFFSCREEN_OBSTACLE;
                    break;
                case PrefabStore.GO_DIVING_RIGHT_CLAM: // right clam
                    found = false;
                    while (!found)
                    {
                        float x = Random.Range(maxX / 2, maxX);
                        float y = Random.Range(Constant.DIVING_MAP_SPAWN_BOTTOM, Constant.DIVING_MAP_TOP);
                        if (!CoordinatesAreTaken(x, y))
                        {
                            objectXs[i] = x;
                            objectYs[i] = y;
                            found = true;
                        }
                    }
                    prop.transform.localPosition = OFFSCREEN_OBSTACLE;
                    break;
                case PrefabStore.GO_DIVING_LEFT_SHARK: // left shark
                case PrefabStore.GO_DIVING_RIGHT_SHARK: // right shark
                    found = false;
                    while (!found)
                    {
                        float x = Random.Range(minX, maxX);
                        float y = Random.Range(Constant.DIVING_MAP_SPAWN_BOTTOM, Constant.DIVING_MAP_TOP);
                        if (!CoordinatesAreTaken(x, y))
                        {
                            objectXs[i] = x;
                            objectYs[i] = y;
                            found = true;
                        }
                    }
                    prop.transform.localPosition = OFFSCREEN_SHARK;
                    break;
                case PrefabStore.GO_DIVING_O2: // bubble
                    found = false;
                    while (!found)
                    {
                        float x = Random.Range(minX, maxX);
                        // Only X is drawn again on a retry; Y is fixed by the slot index.
                        float y = (i + 1) * -distanceBetweenBubbles;
                        if (!CoordinatesAreTaken(x, y))
                        {
                            objectXs[i] = x;
                            objectYs[i] = y;
                            found = true;
                        }
                    }
                    prop.transform.localPosition = OFFSCREEN_OBSTACLE;
                    break;
                case PrefabStore.GO_DIVING_PEARL: // pearl
                    objectXs[i] = Random.Range(minX, maxX);
                    // The pearl always starts on the map bottom at a random X.
                    objectYs[i] = Constant.DIVING_MAP_BOTTOM;
                    prop.transform.localPosition = OFFSCREEN_OBSTACLE;
                    break;
            }
            // Each slot keeps its prop's transform so HandlePhysics and ClearMap can reach it
            // later.
            objectTransforms[i] = prop.transform;
        }
    }

    /// <summary>
    /// A spot counts as taken when it lies in an open box 3 units to each side and 6 units up or
    /// down of any slot. Slots not yet placed still hold (0,0) from ClearMap, so that box around
    /// the origin is also refused.
    /// </summary>
    private bool CoordinatesAreTaken(float x, float y)
    {
        float xDist = 3;
        float yDist = 6;
        for (var i = 0; i < Constant.MAX_DIVING_OBJECTS; i++)
        {
            if (x > objectXs[i] - xDist && x < objectXs[i] + xDist && y > objectYs[i] - yDist && y < objectYs[i] + yDist)
            {
                return true;
            }
        }
        return false;
    }

    private void ClearMap()
    {
        // Coordinates are zeroed and props destroyed, but the transforms stay in the array;
        // Unity's null check then treats them as null after the frame.
        for (var i = 0; i < Constant.MAX_DIVING_OBJECTS; i++)
        {
            objectXs[i] = 0;
            objectYs[i] = 0;
            if (objectTransforms[i] != null)
            {
                Object.Destroy(objectTransforms[i].gameObject);
            }
        }
    }

    private void PlaySound(int index)
    {
        // The index selects a clip from PrefabStore's sound list, and PlayOneShot lets clips
        // overlap.
        sounder.PlayOneShot(prefabStore.sounds[index]);
    }

    public void UpdateVolume()
    {
        // Any level not listed leaves the volume as it was.
        switch (GameState.soundLevel)
        {
            case Constant.LEVEL_OFF:
                sounder.volume = 0f;
                break;
            case Constant.LEVEL_LOW:
                sounder.volume = 0.25f;
                break;
            case Constant.LEVEL_HIGH:
                sounder.volume = 1f;
                break;
        }
    }

    // button functions

    public void Begin()
    {
        // Button handlers switch screens only through SetState, which also builds or clears the
        // map.
        SetState(Constant.DIVING_STATE_PLAYING);
    }

    public void GoToMain()
    {
        SetState(Constant.DIVING_STATE_MAIN);
    }

    public void Back()
    {
        // Leaving the minigame is handed to GameHandler.
        gameHandler.ToggleDivingGame();
    }

    public void Help()
    {
        SetState(Constant.DIVING_STATE_HELP);
    }
}

/// <summary>
/// Holds one obstacle's type and position along with an on-screen flag.
/// </summary>
internal class Obstacle
{
    public bool onScreen;
    public byte type;
    public float x;
    public float y;

    /// <summary>
    /// A new obstacle starts with onScreen false.
    /// </summary>
    public Obstacle(byte type, float x, float y)
    {
        onScreen = false;
        this.type = type;
        this.x = x;
        this.y = y;
    }
}

// coins not currently implemented

internal class Coin
{
    public bool active;
    public bool bottom;
    public float fallTime;

    /// <summary>
    /// A new coin starts inactive, not at the bottom, with no fall time.
    /// </summary>
    public Coin()
    {
        active = false;
        bottom = false;
        fallTime = 0;
    }
}
