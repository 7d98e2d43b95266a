/*
 * Runs a downhill skiing minigame: a state machine switches UI panels between title, help, play
 * and score screens, and while playing each frame reads steering and tap input, moves the skier,
 * checks the generated course for hits, jumps and slalom passes, then counts down timers. The
 * skier stays fixed on screen and every course object is drawn at its course y plus cameraOffsetY
 * minus skiY, so the world scrolls past. Initialise must run before any state change, because it
 * allocates the obstacle arrays and the pooled obstacle visuals that ClearMap and SpawnObstacle
 * index into. Points from jumps are held as pending and only reach the score on landing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkiingGameHandler : MonoBehaviour {
    /// <summary>
    /// Parked positions, far from the play area, used to hide the skier while blinking, unused
    /// obstacle visuals and the floating score labels.
    /// </summary>
    readonly public static Vector3 OFFSCREEN_SKI = new Vector3(0, -100, -0.6f);
    readonly public static Vector3 OFFSCREEN_OBSTACLE = new Vector3(0f, -100, -0.4f);
    readonly public static Vector3 OFFSCREEN_SCORE = new Vector3(0f, 1000f, 0f);
    readonly public static Vector3 SHADOW_START = new Vector3(0f, 0f, 0.1f);
    /// <summary>
    /// Scaled by the remaining airTime, so the shadow drifts further from the skier the higher the
    /// jump; at airTime 2 it sits at SHADOW_START plus (0.5, -0.5, 0.2).
    /// </summary>
    readonly public static Vector3 SHADOW_OFFSET = new Vector3(0.25f, -0.25f, 0.1f);
    /// <summary>
    /// Zero y scale collapses the spray sprite so it is invisible without being deactivated.
    /// </summary>
    readonly public static Vector3 HIDDEN_SPRAY = new Vector3(1f, 0f, 1f);
    public float inputAcceleration;
    public float minX;
    public float maxX;
    public float minScreenX;
    public float maxScreenX;
    public float moveSpeed;
    public float skiAcceleration;
    public float steerMagnitude;
    public float cameraOffsetY;
    public float startY;
    public float finishY;
    public Transform skiGameProps;
    public Transform leftBarrier;
    public Transform rightBarrier;
    public Transform startLine;
    public Transform finishLine;
    public Transform skiier;
    public Transform skiierSplash;
    public Transform skiierShadow;
    public AudioSource sounder;
    public GameObject titleBox;
    public GameObject beginButton;
    public GameObject backButton;
    public GameObject returnButton;
    public GameObject menuButton;
    public GameObject scoreBox;
    public GameObject highScoreBox;
    public GameObject finalBox;
    public GameObject helpBox;
    public GameObject helpButton;
    public GameObject normalSkiier;
    public GameObject invertedSkiier;
    public GameObject crashedSkiier;
    public Vector3 pointsMove;
    public Text scoreLabel;
    public Text finalScoreLabel;
    public Text appraisalLabel;
    public Text gainedPointsLabel;
    public Text lostPointsLabel;
    public Text highScoreLabel;
    public PlayerAvatar crashedAvatar;
    /// <summary>
    /// Holds one of the Constant.SKIING_STATE_* values; only PLAYING and SCORE do any work in
    /// Update.
    /// </summary>
    private byte state = 0;
    private byte playerState = 0;
    /// <summary>
    /// Next slot in the circular pool of on-screen obstacle visuals; it wraps to 0 and is not reset
    /// by ClearMap.
    /// </summary>
    private int nextObstacle = 0;
    private int score = 0;
    /// <summary>
    /// Pending points earned in the current jump, added to the score by LandJump and dropped to
    /// zero on a crash.
    /// </summary>
    private int points = 0;
    /// <summary>
    /// Running slalom streak: each correct pole pass adds SKIING_POLE_POINTS to it and awards the
    /// new total, so with a pole value P three correct passes award P, 2P and 3P.
    /// </summary>
    private int polePoints = 0;
    /// <summary>
    /// Index of the last tree jumped or pole passed, so an obstacle that stays in range over
    /// several frames scores only once; both are reset to -1 on a new run.
    /// </summary>
    private int lastTree = 0;
    private int lastPole = 0;
    private float skiVelocityX;
    private float skiVelocityY;
    private float skiX;
    private float skiY;
    private float startX;
    /// <summary>
    /// Seconds of post-crash invulnerability left; while positive, HandleCourse skips all
    /// collision, ramp and pole checks.
    /// </summary>
    private float flashingTime = 0f;
    /// <summary>
    /// Seconds left in the current jump; the skier counts as airborne while it is positive.
    /// </summary>
    private float airTime = 0f;
    // References
    private Transform normalSkiierTransform;
    private Transform invertedSkiierTransform;
    private Transform[] onScreenObstacleTransforms;
    private GameHandler gameHandler;
    private PrefabStore prefabStore;
    private Obstacle[] obstacles;
    private Obstacle[] onScreenObstacleRefs;
    private TextureShower[] onScreenObstacleTextures;
    /// <summary>
    /// Places the start and finish lines with the same scrolling formula HandleCourse uses, here
    /// with skiY still at its default.
    /// </summary>
    private void Start() {
        gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
        startX = skiier.localPosition.x;
        startLine.localPosition = new Vector3(startLine.localPosition.x, startY + cameraOffsetY - skiY, startLine.localPosition.z);
        finishLine.localPosition = new Vector3(finishLine.localPosition.x, finishY + cameraOffsetY - skiY, finishLine.localPosition.z);
        crashedAvatar.running = false;
        // Store references to the skier renderers
        normalSkiierTransform = normalSkiier.transform;
        invertedSkiierTransform = invertedSkiier.transform;
    }
    /// <summary>
    /// Arrays are allocated only when null, so calling this again reuses the pooled visuals instead
    /// of instantiating more.
    /// </summary>
    public void Initialise() {
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
        if(obstacles == null) {
            obstacles = new Obstacle[Constant.TOTAL_SKI_COURSE_OBSTACLES];
        }
        if(onScreenObstacleTextures == null) {
            onScreenObstacleTextures = new TextureShower[Constant.MAX_ON_SCREEN_OBSTACLES];
        }
        if(onScreenObstacleRefs == null) {
            onScreenObstacleRefs = new Obstacle[Constant.MAX_ON_SCREEN_OBSTACLES];
        }
        if(onScreenObstacleTransforms == null) {
            onScreenObstacleTransforms = new Transform[Constant.MAX_ON_SCREEN_OBSTACLES];
            for(int i = 0; i < Constant.MAX_ON_SCREEN_OBSTACLES; i++) {
                // Each pooled visual is created under skiGameProps and parked offscreen until
                // SpawnObstacle assigns it a course obstacle.
                GameObject structure = Instantiate(prefabStore.prefabs[PrefabStore.GO_SKI_OBSTACLE], skiGameProps);
                onScreenObstacleTransforms[i] = structure.transform;
                structure.transform.localPosition = OFFSCREEN_OBSTACLE;
                onScreenObstacleTextures[i] = structure.GetComponent<TextureShower>();
            }
        }
        // C# remainder keeps the sign of the dividend, so the barrier offset cycles inside one
        // repeat length; with cameraOffsetY 2 and repeat 5, skiY -13 gives 0 and skiY -14 gives 1.
        leftBarrier.localPosition = new Vector3(leftBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, leftBarrier.localPosition.z);
        rightBarrier.localPosition = new Vector3(rightBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, rightBarrier.localPosition.z);
        // Set again here because SetState below rotates these transforms and may run before Start
        // has cached them.
        normalSkiierTransform = normalSkiier.transform;
        invertedSkiierTransform = invertedSkiier.transform;
        // Set state (title screen)
        SetState(Constant.SKIING_STATE_MAIN);
    }
    /// <summary>
    /// The title and help states need no per-frame work, so only playing and the score screen are
    /// updated.
    /// </summary>
    private void Update() {
        switch(state) {
            case Constant.SKIING_STATE_PLAYING: // In game
                // Reaching finishY ends the run: motion stops, LandJump banks or forfeits any
                // pending jump points before the score screen reads the score, and the physics,
                // course and timer steps still run for this frame.
                if(skiY > finishY) {
                    HandleInput();
                } else {
                    skiVelocityX = 0;
                    skiVelocityY = 0;
                    skiierSplash.localScale = HIDDEN_SPRAY;
                    LandJump();
                    SetState(Constant.SKIING_STATE_SCORE);
                }
                HandlePhysics();
                HandleCourse();
                HandleTimers();
                break;
            case Constant.SKIING_STATE_SCORE: // Final screen
                HandlePhysics();
                HandleCourse();
                HandleTimers();
                break;
        }
    }
    /// <summary>
    /// Steering comes from device tilt plus the horizontal axis, clamped to plus or minus
    /// inputAcceleration; for example 0.5 tilt plus 1 from the keys with inputAcceleration 0.8
    /// gives 0.8.
    /// </summary>
    private void HandleInput() {
        // Update player velocity and position
        if (playerState != Constant.SKIING_PLAYER_STATE_CRASHED) {
            // Calculate the horizontal velocity of the player
            skiVelocityX = Input.acceleration.x + Input.GetAxis("Horizontal");
            // Clamp the horizontal velocity of the player
            if (skiVelocityX > inputAcceleration) {
                skiVelocityX = inputAcceleration;
            }
            if (skiVelocityX < -inputAcceleration) {
                skiVelocityX = -inputAcceleration;
            }
            // Slow (or speed up) the vertical velocity of the player
            if (skiVelocityY < Constant.MAX_SKI_SPEED) {
                skiVelocityY -= skiAcceleration * Time.deltaTime;
            } else {
                skiVelocityY += skiAcceleration * Time.deltaTime;
            }
        } else {
            // If the player has crashed, prevent movement
            skiVelocityX = skiVelocityY = 0;
        }
        // If the player is jumping, hide the skiing spray
        if (airTime > 0) {
            skiierSplash.localScale = HIDDEN_SPRAY;
        } else {
            // The x scale flips sign each time GameState.flash toggles, making the spray flicker,
            // and its length follows the current speed as a fraction of MAX_SKI_SPEED.
            skiierSplash.localScale = new Vector3(GameState.flash ? 1:-1, skiVelocityY / Constant.MAX_SKI_SPEED, 1);
        }
        // Calculate input status
        Touch[] touches = null;
        // Check to see if the screen is being touched
        if(GameState.android) {
            touches = Input.touches;
        } else if (Input.GetMouseButton(0)) {
            touches = new Touch[1];
            touches[0].position = Input.mousePosition;
        }
        // Determine input status
        bool newKeyStatus = false;
        // A touch counts only when it is not over a UI element, so tapping on-screen buttons does
        // not also trigger a flip.
        if(
            (
                touches != null && 
                touches.Length != 0 && 
                !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId) && 
                !EventSystem.current.IsPointerOverGameObject()
            ) || 
            Input.GetKeyDown(KeyCode.Space) ||
            Input.GetKeyDown(KeyCode.Return) || 
            Input.GetKeyDown(KeyCode.KeypadEnter)
        ) {
            newKeyStatus = true;
        }
        // Determine input toggle
        if(GameState.keyLock == false) {
            if(newKeyStatus) {
                Flip();
            }
        }
        //Update input status
        GameState.keyLock = newKeyStatus;
    }
    /// <summary>
    /// A tap in the air toggles the inverted pose, and returning to normal in the air earns flip
    /// points; a tap while crashed gets the skier up at minimum speed; a tap on the ground while
    /// upright does nothing.
    /// </summary>
    private void Flip() {
        if(playerState == Constant.SKIING_PLAYER_STATE_NORMAL && airTime > 0) {
            SetPlayerState(Constant.SKIING_PLAYER_STATE_FLIPPED);
        }
        else if(playerState == Constant.SKIING_PLAYER_STATE_FLIPPED && airTime > 0) {
            SetPlayerState(Constant.SKIING_PLAYER_STATE_NORMAL);
            points += Constant.SKIING_FLIP_POINTS;
        }
        else if(playerState == Constant.SKIING_PLAYER_STATE_CRASHED) {
            skiVelocityY = Constant.MIN_SKI_SPEED;
            SetPlayerState(Constant.SKIING_PLAYER_STATE_NORMAL);
        }
    }
    /// <summary>
    /// Exactly one of the three skier sprites is active for each player state; entering the crashed
    /// state also plays its sound.
    /// </summary>
    private void SetPlayerState(byte newState) {
        playerState = newState;
        switch(playerState) {
            case Constant.SKIING_PLAYER_STATE_NORMAL: // Skiing
                normalSkiier.SetActive(true);
                invertedSkiier.SetActive(false);
                crashedSkiier.SetActive(false);
                break;
            case Constant.SKIING_PLAYER_STATE_FLIPPED: // Inverted
                normalSkiier.SetActive(false);
                invertedSkiier.SetActive(true);
                crashedSkiier.SetActive(false);
                break;
            case Constant.SKIING_PLAYER_STATE_CRASHED: // Crashed
                normalSkiier.SetActive(false);
                invertedSkiier.SetActive(false);
                crashedSkiier.SetActive(true);
                PlaySound(PrefabStore.SND_OW);
                break;
        }
    }
    private void HandlePhysics() {
        // Horizontal position is clamped to minX..maxX, while vertical position is unclamped and
        // the finish check in Update ends the run.
        skiX += skiVelocityX * moveSpeed * Time.deltaTime;
        if(skiX < minX) {
            skiX = minX;
        }
        if(skiX > maxX) {
            skiX = maxX;
        }
        skiY += skiVelocityY * Time.deltaTime;
        // Both skier poses lean opposite to the steering; with skiVelocityX 0.5 and steerMagnitude
        // 20 the z rotation is -10 degrees.
        normalSkiierTransform.localEulerAngles = new Vector3(0, 0, -skiVelocityX * steerMagnitude);
        invertedSkiierTransform.localEulerAngles = new Vector3(0, 0, -skiVelocityX * steerMagnitude);
        skiierShadow.localPosition = SHADOW_START + (SHADOW_OFFSET * airTime);
        // This runs every frame, so LandJump is called throughout the time the skier is low or on
        // the ground, not just on the landing frame.
        if(airTime < Constant.SKI_MIN_FLIP_AIR) {
            LandJump();
        }
    }
    /// <summary>
    /// Being inverted at landing crashes the skier and wipes both the pending jump points and the
    /// pole streak; otherwise any pending points go to the score once and are cleared so later
    /// calls add nothing.
    /// </summary>
    private void LandJump() {
        // Landing while inverted makes the player crash
        if (playerState == Constant.SKIING_PLAYER_STATE_FLIPPED) {
            skiVelocityY = 0;
            points = 0;
            polePoints = 0;
            SetPlayerState(Constant.SKIING_PLAYER_STATE_CRASHED);
            PlaySound(PrefabStore.SND_HIT);
        }
        if(points > 0) {
            GivePoints(points);
            points = 0;
        }
    }
    /// <summary>
    /// obstacleIndex only counts non-null entries, so it matches lastTree and lastPole only while
    /// the obstacle array stays unchanged during a run.
    /// </summary>
    private void HandleCourse() {
        int obstacleIndex = 0;
        foreach(Obstacle obstacle in obstacles) {
            if(obstacle != null) {
                // The y window is shared by trees, solid obstacles, ramps and poles; the x window
                // differs per check below.
                if(flashingTime <= 0 && skiY > obstacle.y - Constant.SKI_COLLISION_RANGE_Y && skiY < obstacle.y + Constant.SKI_COLLISION_RANGE_Y) {
                    if(skiX > obstacle.x - Constant.SKI_COLLISION_RANGE_X && skiX < obstacle.x + Constant.SKI_COLLISION_RANGE_X) {
                        switch(obstacle.type) {
                            case Constant.SKI_OBSTACLE_TREE:
                                // The player crashes on this obstacle unless they are high in a jump
                                if(airTime > Constant.SKI_MIN_TREE_AIR) {
                                    // Scores only the first frame over this tree; lastTree is
                                    // updated on every airborne frame over it.
                                    if(lastTree != obstacleIndex) {
                                        // Increment score for jumping over the obstacle
                                        PlaySound(PrefabStore.SND_EXTRA_POINT);
                                        points += Constant.SKIING_TREE_POINTS;
                                    }
                                    lastTree = obstacleIndex;
                                } else {
                                    flashingTime = Constant.SKI_FLASH_TIME;
                                    skiVelocityY = Constant.MIN_SKI_SPEED;
                                    PlaySound(PrefabStore.SND_HIT);
                                    points = 0;
                                    airTime = 0;
                                    // LosePoints adds the amount to the score as given, so the
                                    // deduction comes from the sign of SKIING_CRASH_POINTS.
                                    LosePoints(Constant.SKIING_CRASH_POINTS);
                                }
                                break;
                            case Constant.SKI_OBSTACLE_SNOWMAN:
                            case Constant.SKI_OBSTACLE_BLUE_POLE:
                            case Constant.SKI_OBSTACLE_RED_POLE:
                                // The player crashes on these obstacles unless they are jumping
                                if(airTime <= 0) {
                                    flashingTime = Constant.SKI_FLASH_TIME;
                                    skiVelocityY = Constant.MIN_SKI_SPEED;
                                    PlaySound(PrefabStore.SND_HIT);
                                    points = 0;
                                    airTime = 0;
                                    LosePoints(Constant.SKIING_CRASH_POINTS);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // If the player passes over a ramp
                    if(skiX > obstacle.x - Constant.SKI_BUMP_COLLISION_RANGE_X && skiX < obstacle.x + Constant.SKI_BUMP_COLLISION_RANGE_X && obstacle.type == Constant.SKI_OBSTACLE_BUMP && airTime <= Constant.SKI_MIN_BUMP_AIR && skiVelocityY < Constant.SKI_JUMP_MIN_SPEED) {
                        airTime = Constant.SKI_AIR_TIME;
                        skiVelocityY = Constant.JUMP_SKI_SPEED;
                        PlaySound(PrefabStore.SND_HOP);
                    }
                    // If the player passes beside a slalom pole
                    if(lastPole != obstacleIndex) {
                        switch(obstacle.type) {
                            case Constant.SKI_OBSTACLE_BLUE_POLE:
                                if(skiX > obstacle.x) {
                                    polePoints += Constant.SKIING_POLE_POINTS;
                                    PlaySound(PrefabStore.SND_EXTRA_POINT);
                                    GivePoints(polePoints);
                                } else {
                                    polePoints = 0;
                                }
                                lastPole = obstacleIndex;
                                break;
                            case Constant.SKI_OBSTACLE_RED_POLE:
                                if(skiX < obstacle.x) {
                                    polePoints += Constant.SKIING_POLE_POINTS;
                                    PlaySound(PrefabStore.SND_EXTRA_POINT);
                                    GivePoints(polePoints);
                                } else {
                                    polePoints = 0;
                                }
                                lastPole = obstacleIndex;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Obstacles entering the band between the two extents ahead of the skier get a
                // pooled visual; SpawnObstacle ignores ones already shown.
                if(obstacle.y > skiY + Constant.SKI_MIN_OBSTACLE_EXTENT && obstacle.y < skiY + Constant.SKI_MAX_OBSTACLE_EXTENT) {
                    SpawnObstacle(obstacle);
                }
                obstacleIndex++;
            }
        }
        leftBarrier.localPosition = new Vector3(leftBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, leftBarrier.localPosition.z);
        rightBarrier.localPosition = new Vector3(rightBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, rightBarrier.localPosition.z);
        startLine.localPosition = new Vector3(startLine.localPosition.x, startY + cameraOffsetY - skiY, startLine.localPosition.z);
        finishLine.localPosition = new Vector3(finishLine.localPosition.x, finishY + cameraOffsetY - skiY, finishLine.localPosition.z);
        // Update onscreen obstacles
        for(int i = 0; i < Constant.MAX_ON_SCREEN_OBSTACLES; i++) {
            if(onScreenObstacleTransforms[i] != null && onScreenObstacleRefs[i] != null) {
                onScreenObstacleTransforms[i].localPosition = new Vector3(onScreenObstacleRefs[i].x, onScreenObstacleRefs[i].y + cameraOffsetY - skiY, onScreenObstacleTransforms[i].localPosition.z);
            }
        }
    }
    /// <summary>
    /// The label is reset to the origin each time so it drifts again from there in HandleTimers.
    /// </summary>
    private void GivePoints(int amount) {
        PlaySound(PrefabStore.SND_GAIN_POINT);
        SetScore(score + amount);
        gainedPointsLabel.text = "" + amount;
        gainedPointsLabel.rectTransform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Any point loss also breaks the slalom streak.
    /// </summary>
    private void LosePoints(int amount) {
        polePoints = 0;
        PlaySound(PrefabStore.SND_LOSE_POINT);
        SetScore(score + amount);
        lostPointsLabel.text = "" + amount;
        lostPointsLabel.rectTransform.localPosition = Vector3.zero;
    }
    private void SetScore(int amount) {
        score = amount;
        UpdateScore();
    }
    /// <summary>
    /// During invulnerability the skier alternates between its real position and offscreen as
    /// GameState.flash toggles, which makes it blink.
    /// </summary>
    private void HandleTimers() {
        if (flashingTime > 0) {
            flashingTime -= Time.deltaTime;
            skiier.localPosition = GameState.flash ? new Vector3(skiX, cameraOffsetY, skiier.localPosition.z) : OFFSCREEN_SKI;
        } else {
            skiier.localPosition = new Vector3(skiX, cameraOffsetY, skiier.localPosition.z);
        }
        // airTime can end slightly negative; every check treats zero or below as on the ground.
        if(airTime > 0) {
            airTime -= Time.deltaTime;
        }
        // Both labels drift by pointsMove per second whenever this runs, including on the score
        // screen.
        gainedPointsLabel.transform.Translate(pointsMove * Time.deltaTime);
        lostPointsLabel.transform.Translate(pointsMove * Time.deltaTime);
    }
    /// <summary>
    /// Visuals are recycled in a ring: once every slot is used the oldest one is reassigned, and
    /// its old obstacle keeps onScreen true so it is not spawned again.
    /// </summary>
    private void SpawnObstacle(Obstacle obstacle) {
        if(obstacle.onScreen == false) {
            // Mark the obstacle as on screen
            obstacle.onScreen = true;
            // Set up the on screen obstacle
            onScreenObstacleRefs[nextObstacle] = obstacle;
            onScreenObstacleTransforms[nextObstacle].localPosition = new Vector3(obstacle.x, obstacle.y + cameraOffsetY - skiY, onScreenObstacleTransforms[nextObstacle].localPosition.z);
            // Picks the atlas tile from the type, four tiles per row; type 5 gives column 1, row
            // 1.
            onScreenObstacleTextures[nextObstacle].SetUv(obstacle.type % 4, obstacle.type / 4);
            nextObstacle++;
            if (nextObstacle >= Constant.MAX_ON_SCREEN_OBSTACLES) {
                nextObstacle = 0;
            }
        }
    }
    private void UpdateScore() {
        scoreLabel.text = GameState.language.GetText("score") + score;
    }
    /// <summary>
    /// The high score is updated from the current score on every state change, before the run's
    /// values are reset below; the high score box is only ever switched on here.
    /// </summary>
    private void SetState(byte newState) {
        state = newState;
        if(score > GameState.highScoreSki) {
            GameState.highScoreSki = score;
        }
        highScoreLabel.text = GameState.language.GetText("highScore") + GameState.highScoreSki;
        if(GameState.highScoreSki > 0) {
            highScoreBox.gameObject.SetActive(true);
        }
        switch(state) {
            case Constant.SKIING_STATE_MAIN: // Title screen
                titleBox.SetActive(true);
                beginButton.SetActive(true);
                backButton.SetActive(true);
                returnButton.SetActive(false);
                menuButton.SetActive(false);
                scoreBox.SetActive(false);
                finalBox.SetActive(false);
                gainedPointsLabel.gameObject.SetActive(false);
                lostPointsLabel.gameObject.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(true);
                // Skier position, lines, barriers, timers and score are reset so the title screen
                // shows the course start; the map is cleared rather than generated.
                skiX = startX;
                skiY = 0;
                gainedPointsLabel.transform.localPosition = OFFSCREEN_SCORE;
                lostPointsLabel.transform.localPosition = OFFSCREEN_SCORE;
                normalSkiierTransform.localEulerAngles = Vector3.zero;
                invertedSkiierTransform.localEulerAngles = Vector3.zero;
                skiierSplash.localScale = HIDDEN_SPRAY;
                skiierShadow.localPosition = SHADOW_START;
                skiier.localPosition = new Vector3(skiX, cameraOffsetY, skiier.localPosition.z);
                leftBarrier.localPosition = new Vector3(leftBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, leftBarrier.localPosition.z);
                rightBarrier.localPosition = new Vector3(rightBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, rightBarrier.localPosition.z);
                startLine.localPosition = new Vector3(startLine.localPosition.x, startY + cameraOffsetY - skiY, startLine.localPosition.z);
                finishLine.localPosition = new Vector3(finishLine.localPosition.x, finishY + cameraOffsetY - skiY, finishLine.localPosition.z);
                lastTree = lastPole = -1;
                skiVelocityY = Constant.MIN_SKI_SPEED;
                points = 0;
                polePoints = 0;
                airTime = 0;
                SetScore(0);
                SetPlayerState(Constant.SKIING_PLAYER_STATE_NORMAL);
                ClearMap();
                break;
            case Constant.SKIING_STATE_PLAYING: // Game
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(true);
                menuButton.SetActive(false);
                scoreBox.SetActive(true);
                finalBox.SetActive(false);
                gainedPointsLabel.gameObject.SetActive(true);
                lostPointsLabel.gameObject.SetActive(true);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                // Same reset as the title screen, plus clearing the invulnerability timer, then a
                // fresh random course is built.
                skiX = startX;
                skiY = 0;
                gainedPointsLabel.transform.localPosition = OFFSCREEN_SCORE;
                lostPointsLabel.transform.localPosition = OFFSCREEN_SCORE;
                normalSkiierTransform.localEulerAngles = Vector3.zero;
                invertedSkiierTransform.localEulerAngles = Vector3.zero;
                skiierSplash.localScale = HIDDEN_SPRAY;
                skiierShadow.localPosition = SHADOW_START;
                skiier.localPosition = new Vector3(skiX, cameraOffsetY, skiier.localPosition.z);
                leftBarrier.localPosition = new Vector3(leftBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, leftBarrier.localPosition.z);
                rightBarrier.localPosition = new Vector3(rightBarrier.localPosition.x, (cameraOffsetY - skiY) % Constant.SKI_BARRIER_REPEAT, rightBarrier.localPosition.z);
                startLine.localPosition = new Vector3(startLine.localPosition.x, startY + cameraOffsetY - skiY, startLine.localPosition.z);
                finishLine.localPosition = new Vector3(finishLine.localPosition.x, finishY + cameraOffsetY - skiY, finishLine.localPosition.z);
                lastTree = lastPole = -1;
                skiVelocityY = Constant.MIN_SKI_SPEED;
                points = 0;
                polePoints = 0;
                airTime = 0;
                flashingTime = 0f;
                SetScore(0);
                SetPlayerState(Constant.SKIING_PLAYER_STATE_NORMAL);
                GenerateMap();
                break;
            case Constant.SKIING_STATE_SCORE: // Final screen
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(true);
                menuButton.SetActive(true);
                scoreBox.SetActive(true);
                finalBox.SetActive(true);
                gainedPointsLabel.gameObject.SetActive(false);
                lostPointsLabel.gameObject.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                // Final texts are built from the score before ClearMap removes the course, which
                // leaves HandleCourse with nothing to check on this screen.
                finalScoreLabel.text = GameState.language.GetText("youScored") + score + GameState.language.GetText("youScoredPoints");
                AppraiseScore();
                ClearMap();
                break;
            case Constant.SKIING_STATE_HELP: // Help
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                returnButton.SetActive(false);
                menuButton.SetActive(false);
                scoreBox.SetActive(false);
                finalBox.SetActive(false);
                helpBox.SetActive(true);
                helpButton.SetActive(false);
                gainedPointsLabel.gameObject.SetActive(false);
                lostPointsLabel.gameObject.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Thresholds are checked in ascending order, so the first one the score is below picks the
    /// message; tokens go 0, 0, 1, 2, 3 and 3 by band, and the trophy is judged separately.
    /// </summary>
    private void AppraiseScore() {
        if (score < Constant.SKIING_THRESHOLD_1) {
            appraisalLabel.text = GameState.language.GetText("appraisal1") + gameHandler.GetSmiley(Constant.SAD);
        }else if(score < Constant.SKIING_THRESHOLD_2) {
            appraisalLabel.text = GameState.language.GetText("appraisal2") + gameHandler.GetSmiley(Constant.SMILE);
        } else if (score < Constant.SKIING_THRESHOLD_3) {
            appraisalLabel.text = GameState.language.GetText("appraisal3") + gameHandler.GetSmiley(Constant.GRIN);
            gameHandler.IncreaseTokens(1);
        } else if (score < Constant.SKIING_THRESHOLD_4) {
            appraisalLabel.text = GameState.language.GetText("appraisal4") + gameHandler.GetSmiley(Constant.SURPRISE);
            gameHandler.IncreaseTokens(2);
        } else if (score < Constant.SKIING_THRESHOLD_5) {
            appraisalLabel.text = GameState.language.GetText("appraisal5") + gameHandler.GetSmiley(Constant.VERY_SURPRISE);
            gameHandler.IncreaseTokens(3);
        } else {
            appraisalLabel.text = GameState.language.GetText("appraisal6") + gameHandler.GetSmiley(Constant.QUESTION_SURPRISE);
            gameHandler.IncreaseTokens(3);
        }
        if(score >= Constant.SKIING_TROPHY_THRESHOLD) {
            gameHandler.GiveTrophy(Constant.TROPHY_SKI_1000);
        }
    }
    /// <summary>
    /// Fills every obstacle slot with a random position, then nulls overlapping ones, so the course
    /// has at most TOTAL_SKI_COURSE_OBSTACLES entries and usually fewer.
    /// </summary>
    private void GenerateMap() {
        int poleObstacles = 0;
        // Spawn obstacles
        for(int i = 0; i < Constant.TOTAL_SKI_COURSE_OBSTACLES; i++) {
            float x = Random.Range(minScreenX, maxScreenX);
            float y = Random.Range(Constant.MIN_SKI_OBSTACLE_Y, Constant.MAX_SKI_OBSTACLE_Y);
            // Chance for an obstacle along the course to be a ramp
            int type = (Random.Range(0, Constant.SKI_BUMP_CHANCE) == 0 && x > minX && x < maxX) ? Constant.SKI_OBSTACLE_BUMP : Constant.SKI_OBSTACLE_TREE;
            // Chance for an ad-hoc obstacle to change type
            if(type == Constant.SKI_OBSTACLE_TREE && x > minX && x < maxX) {
                if(Random.Range(0, Constant.SKI_SNOWMAN_CHANCE) == 0) {
                    type = Constant.SKI_OBSTACLE_SNOWMAN;
                }
                // Chance for an ad-hoc obstacle to be a slalom pole
                if(Random.Range(0, Constant.SKI_POLE_CHANCE) == 0) {
                    y = Constant.MIN_SKI_OBSTACLE_Y + (poleObstacles * Constant.SKIING_POLE_SEPARATION);
                    if(poleObstacles % 2 == 0) {
                        x = minScreenX / 3;
                        type = Constant.SKI_OBSTACLE_RED_POLE;
                    } else {
                        x = maxScreenX / 3;
                        type = Constant.SKI_OBSTACLE_BLUE_POLE;
                    }
                    poleObstacles++;
                }
            }
            obstacles[i] = new Obstacle((byte) type, x , y);
        }
        // Prevent overlaps (with after effects considered)
        for(int i = 0; i < Constant.TOTAL_SKI_COURSE_OBSTACLES; i++) {
            for(int j = 0; j < Constant.TOTAL_SKI_COURSE_OBSTACLES; j++) {
                if(
                    i != j && 
                    obstacles[i] != null && 
                    obstacles[j] != null && 
                    (
                        (
                            obstacles[i].x > obstacles[j].x - 0.25f && 
                            obstacles[i].x < obstacles[j].x + 0.25f && 
                            obstacles[i].y > obstacles[j].y - 0.75f && 
                            obstacles[i].y < obstacles[j].y + 0.75f
                        )
                    )
                ) {
                    obstacles[i] = null;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Needs the arrays from Initialise; visuals are only parked offscreen, and their textures and
    /// nextObstacle are left as they were.
    /// </summary>
    private void ClearMap(){
        // Clear explicit/logical obstacles
        for(int i = 0; i < Constant.TOTAL_SKI_COURSE_OBSTACLES; i++) {
            if(obstacles[i] != null) {
                obstacles[i] = null;
            }
        }
        // Clear implicit/visual obstacles
        for(int i = 0; i < Constant.MAX_ON_SCREEN_OBSTACLES; i++) {
            onScreenObstacleRefs[i] = null;
            onScreenObstacleTransforms[i].localPosition = OFFSCREEN_OBSTACLE;
        }
    }
    private void PlaySound(int index) {
        // The index selects an entry in the shared PrefabStore sound list.
        sounder.PlayOneShot(prefabStore.sounds[index]);
    }
    public void UpdateVolume() {
        // Levels other than the three listed leave the volume unchanged.
        switch(GameState.soundLevel) {
            case Constant.LEVEL_OFF:
                sounder.volume = 0;
                break;
            case Constant.LEVEL_LOW:
                sounder.volume = 0.25f;
                break;
            case Constant.LEVEL_HIGH:
                sounder.volume = 1;
                break;
        }
    }
    public void Begin() {
        SetState(Constant.SKIING_STATE_PLAYING);
    }
    public void GoToMain() {
        SetState(Constant.SKIING_STATE_MAIN);
    }
    /// <summary>
    /// Clears the run without a state change and hands control back to GameHandler to toggle the
    /// minigame.
    /// </summary>
    public void Back() {
        score = 0;
        ClearMap();
        gameHandler.ToggleSkiingGame();
    }
    public void Help() {
        SetState(Constant.SKIING_STATE_HELP);
    }
}
