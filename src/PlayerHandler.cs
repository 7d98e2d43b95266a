/*
 * Drives the grid-based player character. Each frame Update turns keyboard axes or a floating
 * touch d-pad into a wanted direction and starts a tile move when the player is idle.
 * CompleteMovement then advances that move in timed sub-steps until GameState.playerX and playerZ
 * are committed. On arrival the player reacts to the object and tile underfoot, to other players,
 * and to nearby entrances; the action key instead reacts to the object ahead. Position, bag and
 * counters live in the static GameState, which the inventory helpers read and change, and Start
 * must run first because it finds the handlers the rest uses.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour on the player object; Start fetches an AudioSource from the same object and a
/// TextureShower from its children.
/// </summary>
public class PlayerHandler : MonoBehaviour
{

  /*************/
  /* Variables */
  /*************/
  private bool isEnabled;
  /// <summary>
  /// True while a walk is under way or input keeps asking to walk; UpdateSprite picks walking
  /// frames from it, and only idle input or the start of a hop clears it.
  /// </summary>
  private bool walking;
  /// <summary>
  /// True during a two-tile southward hop; CompleteMovement uses it to choose hopStepTime and
  /// clears it when the hop lands.
  /// </summary>
  private bool hopping;
  /// <summary>
  /// Stops a direction held against a blocked tile from adding to wallsBopped, and from re-running
  /// the front-object reaction, on every frame; it is released when a move starts or input goes
  /// idle.
  /// </summary>
  private bool nudgeLock;
  /// <summary>
  /// Once set by an other-player message, it blocks further such messages until HandleDpadInput
  /// sees walking false.
  /// </summary>
  private bool otherPlayerCollisionLock;
  /// <summary>
  /// Facing as the switches read it: 0 is north (z + 1), 1 east (x + 1), 2 south (z - 1) and 3 west
  /// (x - 1).
  /// </summary>
  private byte direction;
  /// <summary>
  /// Sub-steps left in the current move; zero or less means idle, which lets HandleDpadInput choose
  /// a new move.
  /// </summary>
  private byte steps;
  /// <summary>
  /// Direction asked for by this frame's input, switched on with the same numeric cases as
  /// direction; any other value is treated as no input.
  /// </summary>
  private byte tryingToMove;

  /// <summary>
  /// Tile to restore after a trigger fires, plus the tile type to restore; -1 coordinates mean no
  /// restore is pending.
  /// </summary>
  private int triggerResetX = -1;
  private int triggerResetZ = -1;
  private int triggerResetType;

  /// <summary>
  /// Seconds gathered since the last sub-step, compared against walkStepTime or hopStepTime.
  /// </summary>
  private float stepTick;
  /// <summary>
  /// Screen point where the current touch began; drag angle and drag distance are both measured
  /// from here.
  /// </summary>
  private float initialDpadX;
  private float initialDpadY;
  /// <summary>
  /// Seconds a touch has been held without moving; once it passes Constant.DPAD_TIMEOUT the d-pad
  /// graphic is hidden.
  /// </summary>
  private float dpadTimeout;
  /// <summary>
  /// Seconds left before the pending trigger tile is restored.
  /// </summary>
  private float triggerResetTime;

  [Header("UI Fields")]
  public int verticalDpadOffset;
  /// <summary>
  /// Seconds between sub-steps of a walk; hopStepTime plays the same role for a hop.
  /// </summary>
  public float walkStepTime;
  public float hopStepTime;
  public GameObject swirl;
  public GameObject arrow;
  public GameObject upButton;
  public GameObject downButton;
  public GameObject leftButton;
  public GameObject rightButton;
  public GameObject glowy;
  public GameObject menuButton;
  public GameObject bagButton;
  public RectTransform dpad;
  public RectTransform actionButton;

  /// <summary>
  /// Action button position saved in Start, restored whenever a touch begins on the left half of
  /// the screen.
  /// </summary>
  private Vector3 startActionButtonPosition;

  private Touch mouseTouch;

  private AudioSource sounder;
  private TextureShower textureShower;

  private GameHandler gameHandler;
  private MapHandler mapHandler;
  private PrefabStore prefabStore;



  /********************/
  /* Lifecycle Events */
  /********************/
  void Start()
  {
    mouseTouch = new Touch();
    textureShower = GetComponentInChildren<TextureShower>();
    sounder = GetComponent<AudioSource>();

    // The handlers are looked up by scene object name; if any of the three objects is missing,
    // GetComponent is called on null and throws.
    gameHandler = GameObject.Find( "GameHandler" ).GetComponent<GameHandler>();
    mapHandler = GameObject.Find( "MapHandler" ).GetComponent<MapHandler>();
    prefabStore = GameObject.Find( "PrefabStore" ).GetComponent<PrefabStore>();

    // The player starts facing south, and the action button's layout position is saved before any
    // touch can move it.
    direction = Constant.SOUTH;
    startActionButtonPosition = actionButton.position;
    SetEnabled( true );
  }



  /************** 
   * Public API *
   **************/
  public void Initialise()
  {
    // Refreshes the sprite and the entrance swirl from the current GameState position, using
    // references set up in Start.
    UpdateSprite();
    UpdateSwirl();
  }



  /***********
   * Updates *
   ***********/
  private void Update()
  {
    // Input is skipped while disabled, but timers still run, so pending trigger tiles are restored
    // either way.
    if ( isEnabled )
    {
      // Handle movement input
      HandleDpadInput();
    }

    // Handle counters
    HandleTimers();
  }



  /************************
   * Handle Input Methods *
   ************************/
  private void HandleDpadInput()
  {
    // Keyboard or joystick axes are the default input; any active touch replaces them further
    // down.
    float horizontal = Input.GetAxis( "Horizontal" );
    float vertical = Input.GetAxis( "Vertical" );

    // Integer half of the screen width; a touch that starts to its right moves the action button
    // to the other corner.
    float screenMidPointX = Screen.width / 2;
    float inputX = 0f;
    float inputY = 0f;
    bool somethingDown = false;

    // Touches are copied into a list and handled in order; with several fingers their directions
    // add into inputX and inputY, and the vertical-first priority below settles any conflict.
    List<Touch> touches = new List<Touch>();

    foreach ( Touch touch in Input.touches )
    {
      touches.Add( touch );
    }

    foreach ( Touch touch in touches )
    {
      switch ( touch.phase )
      {
        // A new touch that is off UI elements, and not made while a dialog is being skipped,
        // places the d-pad under the finger, clears all four arrow highlights and records the
        // start point.
        case TouchPhase.Began:
          if ( !GameState.skippingDialog &&
            !EventSystem.current.IsPointerOverGameObject( touch.fingerId ) &&
            !EventSystem.current.IsPointerOverGameObject() )
          {
            dpad.gameObject.SetActive( true );

            upButton.SetActive( false );
            downButton.SetActive( false );
            leftButton.SetActive( false );
            rightButton.SetActive( false );

            dpad.position = new Vector3( touch.position.x, touch.position.y, transform.position.z );

            // On the right half the action button moves to the screen origin, pivoted on its left
            // edge; on the left half it returns to its saved position, pivoted on its right edge.
            if ( dpad.position.x > screenMidPointX )
            {
              actionButton.position = new Vector3( 0f, 0f );
              actionButton.pivot = new Vector2( 0f, 0.0f );
            }
            else
            {
              actionButton.position = startActionButtonPosition;
              actionButton.pivot = new Vector2( 1f, 0.0f );
            }

            initialDpadX = touch.position.x;
            initialDpadY = touch.position.y;
          }

          // Any began, held or moving touch counts as input even over UI, so keyboard axes are
          // ignored and keyLock stays raised while a finger is down.
          somethingDown = true;
          break;

        case TouchPhase.Stationary:
        case TouchPhase.Moved:
          if ( !GameState.skippingDialog &&
            !EventSystem.current.IsPointerOverGameObject( touch.fingerId ) &&
            !EventSystem.current.IsPointerOverGameObject() )
          {
            dpad.gameObject.SetActive( true );

            // ATanFull returns degrees in (0, 360]. Dragging straight up gives Atan2(0, negative)
            // = 180, plus 180 = 360, the up band; dragging right gives -90 + 180 = 90.
            float dragAngle = ATanFull( initialDpadX - touch.position.x, initialDpadY - touch.position.y );

            // SqrMagnitude is in squared pixels, so dpadDistance is a squared threshold; a value
            // of 400 would need a 20-pixel drag before any direction registers.
            if ( Vector2.SqrMagnitude( new Vector2( initialDpadX, initialDpadY ) - new Vector2( touch.position.x, touch.position.y ) ) > GameState.dpadDistance )
            {
              // Four 90-degree bands: up is centred on 360/0, right on 90, down on 180 and left on
              // 270. Only the matching arrow is highlighted.
              if ( dragAngle >= 315f || dragAngle < 45f )
              {
                inputY = 1f;

                upButton.SetActive( true );
                downButton.SetActive( false );
                leftButton.SetActive( false );
                rightButton.SetActive( false );
              }
              else if ( dragAngle >= 45f && dragAngle < 135f )
              {
                inputX = 1f;

                upButton.SetActive( false );
                downButton.SetActive( false );
                leftButton.SetActive( false );
                rightButton.SetActive( true );
              }
              else if ( dragAngle >= 135f && dragAngle < 225f )
              {
                inputY = -1f;

                upButton.SetActive( false );
                downButton.SetActive( true );
                leftButton.SetActive( false );
                rightButton.SetActive( false );
              }
              else if ( dragAngle >= 225f && dragAngle < 315f )
              {
                inputX = -1f;

                upButton.SetActive( false );
                downButton.SetActive( false );
                leftButton.SetActive( true );
                rightButton.SetActive( false );
              }
            }
            else
            {
              // Inside the dead zone no direction is set, so this touch asks for no move.
              upButton.SetActive( false );
              downButton.SetActive( false );
              leftButton.SetActive( false );
              rightButton.SetActive( false );
            }
          }

          somethingDown = true;
          break;

        // Lifting or cancelling a touch hides the d-pad but does not set somethingDown, so if it
        // was the only touch, the keyboard axes apply this frame.
        case TouchPhase.Ended:
        case TouchPhase.Canceled:
          dpad.gameObject.SetActive( false );

          upButton.SetActive( false );
          downButton.SetActive( false );
          leftButton.SetActive( false );
          rightButton.SetActive( false );
          break;
      }

      // The timeout hides only the graphics; the direction chosen in the switch above still drives
      // movement. On later held frames the switch turns the d-pad back on and this block hides it
      // again.
      if ( touch.phase == TouchPhase.Stationary )
      {
        dpadTimeout += Time.deltaTime;

        if ( dpadTimeout > Constant.DPAD_TIMEOUT )
        {
          dpad.gameObject.SetActive( false );

          upButton.SetActive( false );
          downButton.SetActive( false );
          leftButton.SetActive( false );
          rightButton.SetActive( false );
        }
      }
      else
      {
        // Any touch that is not stationary resets the hold timer, so the timer measures only the
        // latest unbroken stillness.
        dpadTimeout = 0f;
      }
    }

    // With a finger down, touch input replaces the axes even when it is zero, so a finger resting
    // in the dead zone asks for no move.
    if ( somethingDown )
    {
      horizontal = inputX;
      vertical = inputY;
    }
    else
    {
      // With no touch at all, the d-pad and arrows are hidden.
      dpad.gameObject.SetActive( false );

      upButton.SetActive( false );
      downButton.SetActive( false );
      leftButton.SetActive( false );
      rightButton.SetActive( false );
    }

    // Vertical input wins over horizontal, and the 0.01 band filters analogue noise. For example,
    // axes (0.7, -0.7) ask for south, and (0.005, 0) ask for nothing.
    if ( vertical < -0.01f )
    {
      tryingToMove = Constant.SOUTH;
    }
    else if ( vertical > 0.01f )
    {
      tryingToMove = Constant.NORTH;
    }
    else if ( horizontal < -0.01f )
    {
      tryingToMove = Constant.WEST;
    }
    else if ( horizontal > 0.01f )
    {
      tryingToMove = Constant.EAST;
    }
    else
    {
      tryingToMove = Constant.NOWHERE;
    }

    // A new move is chosen only between tiles; while sub-steps remain, the current move finishes
    // whatever the input says.
    if ( steps <= 0 )
    {
      switch ( tryingToMove )
      {
        // Case 0 faces north and tries z + 1. A blocked tile counts one wall bump and triggers any
        // object there once; nudgeLock then suppresses repeats until the player moves or lets go.
        case 0:
          direction = Constant.NORTH;
          arrow.SetActive( false );

          if ( mapHandler.TileIsWalkable( GameState.playerX, GameState.playerZ + 1 ) )
          {
            walking = true;
            nudgeLock = false;
            steps = Constant.STEPS;
          }
          else
          {
            if ( !nudgeLock )
            {
              GameState.wallsBopped++;
              CheckForObjectCollision( GameState.playerX, GameState.playerZ + 1, false );
            }
            nudgeLock = true;
          }
          break;

        // South is the only direction that can hop. A hoppable tile below is checked before
        // ordinary walking, and it starts a HOP_STEPS move that lands two tiles down.
        case 2:
          direction = Constant.SOUTH;
          arrow.SetActive( false );

          if ( mapHandler.TileIsHoppable( GameState.playerX, GameState.playerZ - 1 ) )
          {
            hopping = true;
            walking = false;
            PlaySound( PrefabStore.SND_HOP );
            steps = Constant.HOP_STEPS;
          }
          else if ( mapHandler.TileIsWalkable( GameState.playerX, GameState.playerZ - 1 ) )
          {
            walking = true;
            nudgeLock = false;
            steps = Constant.STEPS;
          }
          else
          {
            if ( !nudgeLock )
            {
              GameState.wallsBopped++;
              CheckForObjectCollision( GameState.playerX, GameState.playerZ - 1, false );
            }
            nudgeLock = true;
          }
          break;

        // East and west mirror the north case, using x + 1 and x - 1.
        case 1:
          direction = Constant.EAST;
          arrow.SetActive( false );

          if ( mapHandler.TileIsWalkable( GameState.playerX + 1, GameState.playerZ ) )
          {
            walking = true;
            nudgeLock = false;
            steps = Constant.STEPS;
          }
          else
          {
            if ( !nudgeLock )
            {
              GameState.wallsBopped++;
              CheckForObjectCollision( GameState.playerX + 1, GameState.playerZ, false );
            }
            nudgeLock = true;
          }
          break;

        case 3:
          direction = Constant.WEST;
          arrow.SetActive( false );

          if ( mapHandler.TileIsWalkable( GameState.playerX - 1, GameState.playerZ ) )
          {
            walking = true;
            nudgeLock = false;
            steps = Constant.STEPS;
          }
          else
          {
            if ( !nudgeLock )
            {
              GameState.wallsBopped++;
              CheckForObjectCollision( GameState.playerX - 1, GameState.playerZ, false );
            }
            nudgeLock = true;
          }
          break;

        // With no input, the movement flags are cleared so the sprite shows standing, and
        // nudgeLock is released so the next bump counts again.
        default:
          walking = false;
          hopping = false;
          nudgeLock = false;
          break;
      }
    }
    else
    {
      // A move is in progress, so its timed sub-steps are advanced instead.
      CompleteMovement();
    }

    // The sprite is refreshed every enabled frame so that walking frames follow GameState.flash.
    UpdateSprite();

    // GetKeyDown is true only on the frame the key is pressed, so holding the key gives one
    // interaction.
    bool key_space = Input.GetKeyDown( KeyCode.Space );
    bool key_enter = Input.GetKeyDown( KeyCode.Return );
    bool key_numpad_enter = Input.GetKeyDown( KeyCode.KeypadEnter );

    if ( key_space || key_enter || key_numpad_enter )
    {
      // keyLock is raised first, which also stops skippingDialog from being cleared further down
      // in this frame.
      GameState.keyLock = true;

      // The positive sound plays when something ahead responded. Otherwise the negative sound
      // plays, and facing an unwalkable tile also counts as a wall bump.
      if ( CheckForObjectInFront() )
      {
        PlaySound( PrefabStore.SND_POSITIVE );
      }
      else
      {
        PlaySound( PrefabStore.SND_NEGATIVE );

        switch ( direction )
        {
          case 0:
            if ( !mapHandler.TileIsWalkable( GameState.playerX, GameState.playerZ + 1 ) )
            {
              GameState.wallsBopped++;
            }
            break;

          case 1:
            if ( !mapHandler.TileIsWalkable( GameState.playerX + 1, GameState.playerZ ) )
            {
              GameState.wallsBopped++;
            }
            break;

          case 2:
            if ( !mapHandler.TileIsWalkable( GameState.playerX, GameState.playerZ - 1 ) )
            {
              GameState.wallsBopped++;
            }
            break;

          case 3:
            if ( !mapHandler.TileIsWalkable( GameState.playerX - 1, GameState.playerZ ) )
            {
              GameState.wallsBopped++;
            }
            break;
        }
      }
    }

    // Unless a key was just pressed, keyLock here still holds last frame's value, so
    // skippingDialog clears only after a frame with no touch and no key.
    if ( !GameState.keyLock )
    {
      GameState.skippingDialog = false;
    }

    // Stopping re-arms other-player messages.
    if ( !walking )
    {
      otherPlayerCollisionLock = false;
    }

    // Records whether input is held this frame, for the next frame's skippingDialog check.
    GameState.keyLock = somethingDown || key_space || key_enter || key_numpad_enter;
  }



  /************************
   * Step Taking Methods  *
   ************************/
  private void CompleteMovement()
  {
    // Each sub-step waits for stepTick to reach the walk or hop time. For example, with
    // walkStepTime 0.05 and STEPS 4, a walk takes about 0.2 seconds, one translate per threshold
    // crossing.
    if ( stepTick >= ( hopping ? hopStepTime : walkStepTime ) )
    {
      // Each sub-step moves by a fixed Constant step vector; hops reuse the south vector, and the
      // snap below puts the player on the committed tile.
      switch ( direction )
      {
        case 0:
          transform.Translate( Constant.STEP_NORTH );
          break;

        case 1:
          transform.Translate( Constant.STEP_EAST );
          break;

        case 2:
          transform.Translate( Constant.STEP_SOUTH );
          break;

        case 3:
          transform.Translate( Constant.STEP_WEST );
          break;
      }

      steps--;

      // The logical tile coordinates change only once the last sub-step is done, so GameState
      // keeps the starting tile for the whole move.
      if ( steps <= 0 )
      {
        switch ( direction )
        {
          case 0:
            GameState.playerZ++;
            GameState.tilesWalked++;
            break;

          case 1:
            GameState.playerX++;
            GameState.tilesWalked++;
            break;

          case 2:
            GameState.playerZ--;
            GameState.tilesWalked++;
            // A hop moves the logical position two tiles south and counts both tiles in
            // tilesWalked.
            if ( hopping )
            {
              GameState.playerZ--;
              GameState.tilesWalked++;
              hopping = false;
            }
            break;

          case 3:
            GameState.playerX--;
            GameState.tilesWalked++;
            break;
        }

        // Arrival checks run in this order: first the object underfoot, which can teleport by
        // rewriting playerX/playerZ, then the tile, other players and swirl at the resulting
        // position.
        arrow.SetActive( false );

        CheckForObjectCollision( GameState.playerX, GameState.playerZ, true );
        CheckForTileCollision( GameState.playerX, GameState.playerZ );
        CheckForOtherPlayers( GameState.playerX, GameState.playerZ );

        UpdateSwirl();

        // Snapping to the whole tile removes drift from the sub-step translations and shows a
        // teleport's destination.
        transform.position = new Vector3( GameState.playerX, 0, GameState.playerZ );
      }

      // stepTick restarts at 0 and then gets this frame's delta, so the next sub-step is timed
      // from now.
      stepTick = 0f;
    }

    stepTick += Time.deltaTime;
  }



  /************************
   * Update Logic Methods *
   ************************/
  private void UpdateSprite()
  {
    // The frame index is split into column index % 8 and row index / 8. Walking adds direction * 3
    // plus 1 or 2 depending on GameState.flash, standing adds only direction * 3, and hopping adds
    // 12. For example, base 16, direction 2 and flash on give 16 + 6 + 1 = 23, which is cell (7,
    // 2).
    int characterFrame;

    if ( walking )
    {
      characterFrame = GameState.characterFrame + ( direction * 3 ) + ( GameState.flash ? 1 : 2 );
      textureShower.SetUv( characterFrame % 8, characterFrame / 8 );
    }
    else if ( hopping )
    {
      characterFrame = GameState.characterFrame + 12;
      textureShower.SetUv( characterFrame % 8, characterFrame / 8 );
    }
    else
    {
      characterFrame = GameState.characterFrame + ( direction * 3 );
      textureShower.SetUv( characterFrame % 8, characterFrame / 8 );
    }
  }



  /************************
   * Trigger Methods      *
   ************************/
  private void CheckForObjectCollision( int x, int z, bool onTile )
  {
    // When onTile is true, the player has arrived on (x, z) and the underfoot reactions run. When
    // it is false, (x, z) is the blocked tile ahead, which gets the facing reactions plus the
    // statue dialog.
    ObjectHandler objectHandler = mapHandler.GetObject( x, z );

    if ( onTile )
    {
      ReactToObjectOn( objectHandler );
    }
    else
    {
      ReactToObjectInFront( objectHandler );

      if ( mapHandler.GetTile( x, z ) == Constant.TILE_STATUE_BOTTOM )
      {
        // The statue text puts two localised parts around the player name, followed by
        // GameState.statueSeconds as formatted by CharacterHandler.
        gameHandler.Dialog( Constant.DIALOG_PORTRAIT_STATUE, GameState.language.GetText( "statue1" ) + GameState.playerName + GameState.language.GetText( "statue2" ) + CharacterHandler.StringifyTimePlayed( GameState.statueSeconds ), false );
      }
    }
  }

  /// <summary>
  /// Looks up the object on the tile the player faces and returns whether it responded; a direction
  /// outside 0–3 yields null and false.
  /// </summary>
  public bool CheckForObjectInFront()
  {
    ObjectHandler objectHandler;

    switch ( direction )
    {
      case 0:
        objectHandler = mapHandler.GetObject( GameState.playerX, GameState.playerZ + 1 );
        break;

      case 1:
        objectHandler = mapHandler.GetObject( GameState.playerX + 1, GameState.playerZ );
        break;

      case 2:
        objectHandler = mapHandler.GetObject( GameState.playerX, GameState.playerZ - 1 );
        break;

      case 3:
        objectHandler = mapHandler.GetObject( GameState.playerX - 1, GameState.playerZ );
        break;

      default:
        objectHandler = null;
        break;
    }

    return ReactToObjectInFront( objectHandler );
  }

  /// <summary>
  /// Handles objects the player is standing on; a null handler or an unlisted type does nothing.
  /// </summary>
  private void ReactToObjectOn( ObjectHandler objectHandler )
  {
    if ( objectHandler != null )
    {
      switch ( objectHandler.GetObjectType() )
      {
        // INVALID
        case Constant.INVALID:
          gameHandler.Message( GameState.language.GetText( "invalidObject" ) );
          break;

        // ON Entrance
        case Constant.OBJ_TELEPORTER_IN:
          // Entrances find their destination with offset 1 and exits with offset -1. Only the
          // stored position changes here, because CompleteMovement snaps the transform afterwards.
          ObjectHandler entranceDestination = mapHandler.GetObjectWithOffsetIndex( objectHandler.GetX(), objectHandler.GetZ(), 1 );
          GameState.playerX = entranceDestination.GetX();
          GameState.playerZ = entranceDestination.GetZ();
          // indoors is set only when the destination is an indoor exit; other entrances leave it
          // unchanged.
          if ( entranceDestination.GetObjectType() == Constant.OBJ_TELEPORTER_OUT )
          {
            GameState.indoors = true;
          }
          PlaySound( PrefabStore.SND_STEP );
          // An empty message string skips the popup.
          if ( objectHandler.GetMessage().Length > 0 )
          {
            gameHandler.Message( objectHandler.GetMessage() );
          }

          GameState.teleportCount++;
          break;

        // ON Exit
        case Constant.OBJ_TELEPORTER_OUT:
        case Constant.OBJ_TELEPORTER_OUTSIDE:
          ObjectHandler exitDestination = mapHandler.GetObjectWithOffsetIndex( objectHandler.GetX(), objectHandler.GetZ(), -1 );
          GameState.playerX = exitDestination.GetX();
          GameState.playerZ = exitDestination.GetZ();
          GameState.indoors = false;
          PlaySound( PrefabStore.SND_STEP );
          if ( objectHandler.GetMessage().Length > 0 )
          {
            gameHandler.Message( objectHandler.GetMessage() );
          }

          GameState.teleportCount++;
          break;

        // MINIGAMES
        case Constant.OBJ_GAME_COCONUT:
          // Stepping on a minigame object toggles that game and adds one to minigameCount.
          gameHandler.ToggleCoconutGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_BOAT:
          gameHandler.ToggleBoatGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_FISH:
          gameHandler.ToggleFishingGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_PYRAMID:
          gameHandler.TogglePyramidGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_TRACK:
          gameHandler.ToggleTrackGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_BALL:
          gameHandler.ToggleBallGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_SKI:
          gameHandler.ToggleSkiingGame();
          GameState.minigameCount++;
          break;

        case Constant.OBJ_GAME_DIVING:
          gameHandler.ToggleDivingGame();
          GameState.minigameCount++;
          break;

        // SNAKE DIALOG
        case Constant.OBJ_SNAKE:
          // Snake messages cycle: the index moves on after each message and wraps to 0 past the
          // end, so three messages show in the order 0, 1, 2, 0.
          gameHandler.Message( Constant.ITEM_SNAKE, Constant.SNAKE_MESSAGES[GameState.snakeMessage] );
          GameState.snakeMessage++;
          GameState.snakeSteps++;
          if ( GameState.snakeMessage >= Constant.SNAKE_MESSAGES.Length )
          {
            GameState.snakeMessage = 0;
          }
          break;
      }
    }
  }

  /// <summary>
  /// Returns true when the object ahead responded, which selects the positive sound. INVALID shows
  /// an error and returns false, as do null, unlisted types and a bed approached while not facing
  /// south.
  /// </summary>
  private bool ReactToObjectInFront( ObjectHandler objectHandler )
  {
    if ( objectHandler != null )
    {
      int objectType = objectHandler.GetObjectType();

      switch ( objectType )
      {
        // INVALID
        case Constant.INVALID:
          gameHandler.Message( GameState.language.GetText( "invalidObject" ) );
          return false;

        case Constant.OBJ_SIGN:
          gameHandler.Message( Constant.ICON_SIGN, objectHandler.GetMessage() );
          return true;

        // NPCs
        case Constant.OBJ_NPC1:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_PROFESSOR );
          return true;

        case Constant.OBJ_NPC2:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_SURFER );
          return true;

        case Constant.OBJ_NPC3:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_MADAM );
          return true;

        case Constant.OBJ_NPC4:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_GRAMPS );
          return true;

        case Constant.OBJ_NPC5:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_GRU );
          return true;

        case Constant.OBJ_NPC6:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_CARL );
          return true;

        // TROPHY COLLECTOR
        case Constant.OBJ_TROPHY:
          // The trophy object's message holds its numeric id. int.Parse throws on text that is not
          // a number, and an unknown id shows the invalidTrophy text.
          gameHandler.Dialog( Constant.DIALOG_PORTRAIT_TROPHY, GetTrophyMessage( int.Parse( objectHandler.GetMessage() ) ), false );
          return true;

        case Constant.OBJ_MACHINE:
          gameHandler.Dialog( Constant.DIALOG_PORTRAIT_PROFESSOR, objectHandler.GetMessage() );
          return true;

        case Constant.OBJ_KIOSK:
          // The kiosk gives a map only when the bag holds none, but it returns true either way.
          if ( CountItem( Constant.ITEM_MAP ) <= 0 )
          {
            gameHandler.Message( Constant.ITEM_MAP, GameState.language.GetText( "getMap" ) );
            GiveItem( Constant.ITEM_MAP, 1 );
          }
          return true;

        case Constant.OBJ_NPC7:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_NERD );
          return true;

        case Constant.OBJ_NPC8:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_ATHLETE );
          return true;

        case Constant.OBJ_NPC9:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_DIVER );
          return true;

        case Constant.OBJ_NPC10:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_SKIIER );
          return true;

        case Constant.OBJ_BED:
          if ( direction == Constant.SOUTH )
          {
            HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_PROFESSOR );
            return true;
          }
          return false;

        // TRIGGER
        case Constant.OBJ_TRIGGER:
          // The trigger message is five comma-separated integers: x, z, new tile, seconds until
          // reset, and tile to reset to. For example, "5,7,12,3,4" sets tile (5,7) to 12 now, and
          // HandleTimers sets it to 4 about three seconds later. Only one reset is tracked, so a
          // second trigger replaces the pending one.
          string[] triggerData = objectHandler.GetMessage().Split( new char[] { ',' } );

          mapHandler.UpdateTile( int.Parse( triggerData[0] ), int.Parse( triggerData[1] ), int.Parse( triggerData[2] ) );
          triggerResetX = int.Parse( triggerData[0] );
          triggerResetZ = int.Parse( triggerData[1] );
          triggerResetTime = int.Parse( triggerData[3] );
          triggerResetType = int.Parse( triggerData[4] );
          // The swirl is refreshed because the changed tile can alter which neighbour is
          // swirlable.
          UpdateSwirl();

          return true;

        // SOLITAIRE
        case Constant.OBJ_GAME_SOLITAIRE:
          gameHandler.ToggleSolitaireGame();
          GameState.minigameCount++;
          return true;

        // COIN MACHINE
        case Constant.OBJ_GAME_COIN:
          gameHandler.ToggleCoinGame();
          // The coin game gets the parity of the object's transientId: 0 for even ids and 1 for
          // odd positive ones.
          GameState.coinGameBias = objectHandler.transientId % 2;
          GameState.minigameCount++;
          return true;

        case Constant.OBJ_NPC11:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_PRIZER );
          return true;

        case Constant.OBJ_INVISIBLE_NPC11:
          HandleNpc( objectHandler, Constant.DIALOG_PORTRAIT_PRIZER );
          return true;

        // PRIZES
        case Constant.OBJ_PRIZE_BALLOON:
        case Constant.OBJ_PRIZE_LAVA_LAMP:
        case Constant.OBJ_PRIZE_TEDDY:
        case Constant.OBJ_PRIZE_SNAKE:
        case Constant.OBJ_PRIZE_STOOL:
        case Constant.OBJ_PRIZE_SCALLOP:
        case Constant.OBJ_PRIZE_CONCH:
        case Constant.OBJ_PRIZE_CUSHION:
        case Constant.OBJ_PRIZE_SEASON_ORB:
        case Constant.OBJ_PRIZE_SHRUB:
          // Every listed prize object takes one path, passing the object's message to OfferPrize.
          gameHandler.OfferPrize( objectHandler.GetMessage() );
          return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Opens the dialog, then turns the NPC's model toward the player by mirroring its x scale: -1
  /// when the player stands at a lower x, 1 at a higher x, and unchanged in the same column. Models
  /// with no geometry, or with a y scale of 1.1 or more, are neither turned nor counted in
  /// npcChats.
  /// </summary>
  private void HandleNpc( ObjectHandler objectHandler, byte portrait )
  {
    gameHandler.Dialog( portrait, objectHandler.GetMessage() );

    if ( objectHandler.geometry != null && objectHandler.geometry.transform.localScale.y < 1.1f )
    {
      if ( GameState.playerX < objectHandler.GetX() )
      {
        objectHandler.geometry.transform.localScale = new Vector3( -1, 1, 1 );
      }
      else if ( GameState.playerX > objectHandler.GetX() )
      {
        objectHandler.geometry.transform.localScale = new Vector3( 1, 1, 1 );
      }

      GameState.npcChats++;
    }
  }

  /// <summary>
  /// Maps the id through Constant.TROPHY_CONVERSIONS to a language key. The result is the trophy
  /// text, a literal &lt;end/&gt; marker, then the awardedTo text followed by the player name.
  /// </summary>
  private string GetTrophyMessage( int trophyId )
  {
    string trophyKey;

    if ( Constant.TROPHY_CONVERSIONS.TryGetValue( trophyId, out trophyKey ) )
    {
      return GameState.language.GetText( trophyKey ) + "<end/>" + GameState.language.GetText( "awardedTo" ) + GameState.playerName;
    }

    return GameState.language.GetText( "invalidTrophy" );
  }

  /// <summary>
  /// Reacts to the tile just arrived on. Trash tiles are swept, and each pickup tile gives one item
  /// and is replaced through gameHandler.Tweak so it cannot be collected twice. Prize pickups leave
  /// TILE_PRIZE_CARPET, which PlacePrize later accepts; the bucket leaves TILE_TILES and the
  /// detector leaves gravel.
  /// </summary>
  private void CheckForTileCollision( int x, int z )
  {
    int tile = mapHandler.GetTile( x, z );

    if ( tile == Constant.TILE_BOARDS_TRASH || tile == Constant.TILE_SAND_TRASH || tile == Constant.TILE_GRASS_TRASH || tile == Constant.TILE_TILES_TRASH || tile == Constant.TILE_CONCRETE_TRASH || tile == Constant.TILE_GRAVEL_TRASH || tile == Constant.TILE_CARPET_TRASH )
    {
      CollectTrash( x, z );
    }
    else if ( tile == Constant.TILE_BUCKET_AND_SPADE )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_BUCKET_AND_SPADE, GameState.language.GetText( "getBucketAndSpade" ) );
      GiveItem( Constant.ITEM_BUCKET_AND_SPADE, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_TILES );
    }
    else if ( tile == Constant.TILE_DETECTOR )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_DETECTOR, GameState.language.GetText( "getMetalDetector" ) );
      GiveItem( Constant.ITEM_DETECTOR, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_GRAVEL );
    }
    else if ( tile == Constant.TILE_LAVA_LAMP )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_LAVA_LAMP, GameState.language.GetText( "getLavaLamp" ) );
      GiveItem( Constant.ITEM_LAVA_LAMP, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_TEDDY )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_TEDDY, GameState.language.GetText( "getTeddy" ) );
      GiveItem( Constant.ITEM_TEDDY, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_SNAKE )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_SNAKE, GameState.language.GetText( "getSnake" ) );
      GiveItem( Constant.ITEM_SNAKE, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_BALLOON )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_BALLOON, GameState.language.GetText( "getBalloon" ) );
      GiveItem( Constant.ITEM_BALLOON, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_TREASURE )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_TREASURE, GameState.language.GetText( "getTreasure" ) );
      GiveItem( Constant.ITEM_TREASURE, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_PEARL )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_PEARL, GameState.language.GetText( "getPearl" ) );
      GiveItem( Constant.ITEM_PEARL, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_STOOL )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_STOOL, GameState.language.GetText( "getStool" ) );
      GiveItem( Constant.ITEM_STOOL, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_PRIZE_SCALLOP )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_SCALLOP, GameState.language.GetText( "getScallop" ) );
      GiveItem( Constant.ITEM_SCALLOP, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_PRIZE_CONCH )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_CONCH, GameState.language.GetText( "getConch" ) );
      GiveItem( Constant.ITEM_CONCH, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_CUSHION )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_CUSHION, GameState.language.GetText( "getCushion" ) );
      GiveItem( Constant.ITEM_CUSHION, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_SEASON_ORB )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_SEASON_ORB, GameState.language.GetText( "getSeasonOrb" ) );
      GiveItem( Constant.ITEM_SEASON_ORB, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
    else if ( tile == Constant.TILE_SHRUB )
    {
      PlaySound( PrefabStore.SND_PICKUP );
      gameHandler.Message( Constant.ITEM_SHRUB, GameState.language.GetText( "getShrub" ) );
      GiveItem( Constant.ITEM_SHRUB, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_PRIZE_CARPET );
    }
  }

  /// <summary>
  /// Gives one trash item (or shows the bag-full message), then swaps the tile for its clean
  /// counterpart from TRASH_CONVERSIONS; a tile with no entry stays as it is.
  /// </summary>
  private void CollectTrash( int x, int z )
  {
    gameHandler.Message( Constant.ITEM_TRASH, GameState.language.GetText( "getTrash" ) );
    GiveItem( Constant.ITEM_TRASH, 1 );
    PlaySound( PrefabStore.SND_SWEEP );
    int tile;

    if ( Constant.TRASH_CONVERSIONS.TryGetValue( mapHandler.GetTile( x, z ), out tile ) )
    {
      gameHandler.Tweak( x, z, tile );
    }
  }

  /// <summary>
  /// Compares the player's tile with each of the three other-player handlers. Each match gives a
  /// message, so two players on one tile give two messages, and the lock then blocks more until the
  /// player stops walking.
  /// </summary>
  private void CheckForOtherPlayers( int x, int z )
  {
    if ( !otherPlayerCollisionLock )
    {
      if ( GameState.playerX == GameState.otherPlayerHandler1.GetX() && GameState.playerZ == GameState.otherPlayerHandler1.GetZ() )
      {
        CollideWithOtherPlayer( GameState.otherPlayerHandler1 );
      }

      if ( GameState.playerX == GameState.otherPlayerHandler2.GetX() && GameState.playerZ == GameState.otherPlayerHandler2.GetZ() )
      {
        CollideWithOtherPlayer( GameState.otherPlayerHandler2 );
      }

      if ( GameState.playerX == GameState.otherPlayerHandler3.GetX() && GameState.playerZ == GameState.otherPlayerHandler3.GetZ() )
      {
        CollideWithOtherPlayer( GameState.otherPlayerHandler3 );
      }
    }
  }

  private void CollideWithOtherPlayer( OtherPlayerHandler otherPlayer )
  {
    otherPlayerCollisionLock = true;

    // Known character frames get their own icon and name prefix, and any other frame gets a
    // generic prefix. The shared message index then moves on and wraps to 0 after the last entry.
    switch ( otherPlayer.GetCharacterFrame() )
    {
      case Constant.CHARACTER_FRAME_MUSH:
        gameHandler.Message( Constant.ICON_MUSH, "Mushroom Boy: " + Constant.OTHER_PLAYER_MESSAGES[GameState.otherPlayerMessage] );
        break;

      case Constant.CHARACTER_FRAME_MOON:
        gameHandler.Message( Constant.ICON_MOON, "Moon Girl: " + Constant.OTHER_PLAYER_MESSAGES[GameState.otherPlayerMessage] );
        break;

      case Constant.CHARACTER_FRAME_DAN:
        gameHandler.Message( Constant.ICON_DAN, "Dan Bro: " + Constant.OTHER_PLAYER_MESSAGES[GameState.otherPlayerMessage] );
        break;

      case Constant.CHARACTER_FRAME_ROB:
        gameHandler.Message( Constant.ICON_ROB, "Rob Friend: " + Constant.OTHER_PLAYER_MESSAGES[GameState.otherPlayerMessage] );
        break;

      default:
        gameHandler.Message( "Player: " + Constant.OTHER_PLAYER_MESSAGES[GameState.otherPlayerMessage] );
        break;
    }

    GameState.otherPlayerMessage++;
    GameState.otherPlayerSteps++;
    if ( GameState.otherPlayerMessage >= Constant.OTHER_PLAYER_MESSAGES.Length )
    {
      GameState.otherPlayerMessage = 0;
    }
  }

  /// <summary>
  /// Shows the swirl on the first swirlable tile that has an entrance object, checking west, east,
  /// south, north and then the player's own tile. It sits at the tile centre (+0.5), just above the
  /// ground at y 0.1; for example, a player at (4, 9) with an entrance to the east puts it at (5.5,
  /// 0.1, 9.5).
  /// </summary>
  private void UpdateSwirl()
  {
    if ( mapHandler.TileIsSwirlable( GameState.playerX - 1, GameState.playerZ ) && mapHandler.GetEntranceObject( GameState.playerX - 1, GameState.playerZ ) != null )
    {
      swirl.transform.position = new Vector3( GameState.playerX + 0.5f - 1, 0.1f, GameState.playerZ + 0.5f );
      swirl.SetActive( true );
    }
    else if ( mapHandler.TileIsSwirlable( GameState.playerX + 1, GameState.playerZ ) && mapHandler.GetEntranceObject( GameState.playerX + 1, GameState.playerZ ) != null )
    {
      swirl.transform.position = new Vector3( GameState.playerX + 0.5f + 1, 0.1f, GameState.playerZ + 0.5f );
      swirl.SetActive( true );
    }
    else if ( mapHandler.TileIsSwirlable( GameState.playerX, GameState.playerZ - 1 ) && mapHandler.GetEntranceObject( GameState.playerX, GameState.playerZ - 1 ) != null )
    {
      swirl.transform.position = new Vector3( GameState.playerX + 0.5f, 0.1f, GameState.playerZ + 0.5f - 1 );
      swirl.SetActive( true );
    }
    else if ( mapHandler.TileIsSwirlable( GameState.playerX, GameState.playerZ + 1 ) && mapHandler.GetEntranceObject( GameState.playerX, GameState.playerZ + 1 ) != null )
    {
      swirl.transform.position = new Vector3( GameState.playerX + 0.5f, 0.1f, GameState.playerZ + 0.5f + 1 );
      swirl.SetActive( true );
    }
    else if ( mapHandler.TileIsSwirlable( GameState.playerX, GameState.playerZ ) && mapHandler.GetEntranceObject( GameState.playerX, GameState.playerZ ) != null )
    {
      swirl.transform.position = new Vector3( GameState.playerX + 0.5f, 0.1f, GameState.playerZ + 0.5f );
      swirl.SetActive( true );
    }
    else
    {
      swirl.SetActive( false );
    }
  }

  private void HandleTimers()
  {
    // When the countdown reaches 0, the recorded tile is restored once. The coordinates are then
    // set to -1, off the map, where UpdateTile changes nothing; they start there too.
    if ( triggerResetTime > 0f )
    {
      // The trigger delay counts down in real seconds.
      triggerResetTime -= Time.deltaTime;
    }
    else
    {
      if ( mapHandler.GetTile( triggerResetX, triggerResetZ ) != triggerResetType )
      {
        mapHandler.UpdateTile( triggerResetX, triggerResetZ, triggerResetType );
        triggerResetX = -1;
        triggerResetZ = -1;
        triggerResetType = -1;
        // Restoring the tile can change the swirl, as in the trigger case.
        UpdateSwirl();
      }
    }
  }



  /// <summary>
  /// Turns movement and action input on or off; Update keeps running the timers either way.
  /// </summary>
  public void SetEnabled( bool enable )
  {
    isEnabled = enable;
  }

  /// <summary>
  /// PlayOneShot lets sounds overlap instead of cutting each other off. index selects from
  /// prefabStore.sounds, and the volume follows UpdateVolume.
  /// </summary>
  public void PlaySound( int index )
  {
    sounder.PlayOneShot( prefabStore.sounds[index] );
  }

  /// <summary>
  /// Adds amount of type to the bag, which is stored as rows of [type, count]. The first row
  /// already holding the type is topped up and the method returns; otherwise the first row with
  /// type 0 and no count is filled. A type or amount of zero or less does nothing.
  /// </summary>
  public void GiveItem( short type, short amount )
  {
    if ( type > 0 && amount > 0 )
    {
      int freeSlot = -1;

      for ( int i = 0; i < Constant.BAG_SIZE; i++ )
      {
        if ( freeSlot == -1 && GameState.bag[i, 0] == 0 && GameState.bag[i, 1] <= 0 )
        {
          freeSlot = i;
        }

        if ( GameState.bag[i, 0] == type )
        {
          // The sum is computed as an int, so the cap compares correctly: 32760 + 10 = 32770 is
          // clamped to 32767, the largest short.
          if ( GameState.bag[i, 1] + amount > 32767 )
          {
            GameState.bag[i, 1] = 32767;
            return;
          }
          else
          {
            GameState.bag[i, 1] += amount;
            return;
          }
        }
      }

      // Could not find the added item, add to bag if there is space

      // If bag has space
      if ( freeSlot > -1 )
      {
        GameState.bag[freeSlot, 0] = type;
        GameState.bag[freeSlot, 1] = amount;

        // A newly filled row lights the glowy indicator, and it shows the bag button when the menu
        // button is visible.
        glowy.SetActive( true );
        if ( menuButton.activeInHierarchy )
        {
          bagButton.SetActive( true );
        }
      }
      else
      {
        // With no matching row and no free row, the item is not added and a bag-full message is
        // shown.
        gameHandler.Message( GameState.language.GetText( "bagFull" ), Constant.SAD );
      }
    }
  }

  /// <summary>
  /// Removes one unit of type. Each matching row with a positive count loses one. Any row then at
  /// zero is closed up by shifting rows i+1 to 15 down one and clearing row 15.
  /// </summary>
  private void RemoveItem( short type )
  {
    for ( int i = 0; i < Constant.BAG_SIZE; i++ )
    {
      if ( GameState.bag[i, 0] == type && GameState.bag[i, 1] > 0 )
      {
        GameState.bag[i, 1]--;
      }

      // If item would be empty, do some compacting
      if ( GameState.bag[i, 1] == 0 )
      {
        for ( int c = i; c < 15; c++ )
        {
          GameState.bag[c, 0] = GameState.bag[c + 1, 0];
          GameState.bag[c, 1] = GameState.bag[c + 1, 1];
        }

        GameState.bag[15, 0] = 0;
        GameState.bag[15, 1] = 0;
        // Stepping i back makes the next pass revisit row i, which now holds the row shifted in.
        if ( GameState.bag[i, 1] > 0 )
        {
          i--;
        }
      }
    }

    // If bag is now empty, hide the bag button
    if ( !BagContainsItems() )
    {
      bagButton.SetActive( false );
    }
  }

  /// <summary>
  /// Subtracts amount from each row of the type that holds at least that many; a row holding fewer
  /// is left unchanged. Any row at zero has its type reset to 0 without compacting, and the bag
  /// button hides once nothing is left.
  /// </summary>
  public void RemoveItem( short type, short amount )
  {
    for ( int i = 0; i < Constant.BAG_SIZE; i++ )
    {
      if ( GameState.bag[i, 0] == type && GameState.bag[i, 1] >= amount )
      {
        GameState.bag[i, 1] -= amount;
      }

      // If item is empty, set this to 0
      if ( GameState.bag[i, 1] == 0 )
      {
        GameState.bag[i, 0] = 0;
      }
    }

    // If bag is now empty, hide the bag button
    if ( !BagContainsItems() )
    {
      bagButton.SetActive( false );
    }
  }

  /// <summary>
  /// Returns the count of the first row holding type, or 0. While scanning, it also resets the type
  /// of zero-count rows before the match to 0, so it changes the bag as well as reading it.
  /// </summary>
  public short CountItem( short type )
  {
    for ( int i = 0; i < Constant.BAG_SIZE; i++ )
    {
      if ( GameState.bag[i, 0] == type )
      {
        return GameState.bag[i, 1];
      }
      else if ( GameState.bag[i, 1] == 0 )
      {
        GameState.bag[i, 0] = 0;
      }
    }

    return 0;
  }

  /// <summary>
  /// True when any row has a positive count and a type above -1.
  /// </summary>
  public bool BagContainsItems()
  {
    for ( int i = 0; i < Constant.BAG_SIZE; i++ )
    {
      if ( GameState.bag[i, 0] > -1 && GameState.bag[i, 1] > 0 )
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Acts on the first row holding type with a positive count and returns whether the use went
  /// through; an item not in the bag returns false with no message. Placeable prizes return true
  /// even when PlacePrize refuses (which shows its own message), and they lose one unit only when
  /// placed.
  /// </summary>
  public bool UseItem( short type )
  {
    for ( int i = 0; i < Constant.BAG_SIZE; i++ )
    {
      if ( GameState.bag[i, 0] == type && GameState.bag[i, 1] > 0 )
      {
        switch ( GameState.bag[i, 0] )
        {
          case Constant.ITEM_TRASH:
            // TRASH
            return UseTrash( GameState.playerX, GameState.playerZ );

          case Constant.ITEM_BUCKET_AND_SPADE:
            // BUCKET AND SPADE
            DigTile( GameState.playerX, GameState.playerZ );
            return true;

          case Constant.ITEM_DETECTOR:
            // METAL DETECTOR
            DetectTreasure( GameState.playerX, GameState.playerZ );
            return true;

          case Constant.ITEM_TREASURE:
            // TREASURE
            return UseTreasure( GameState.playerX, GameState.playerZ );

          case Constant.ITEM_BALLOON:
            // BALLOON
            if ( PlacePrize( Constant.TILE_BALLOON ) )
            {
              RemoveItem( Constant.ITEM_BALLOON );
            }
            return true;

          case Constant.ITEM_MAP:
            // MAP
            gameHandler.ToggleMapScreen();
            return true;

          case Constant.ITEM_TOKEN:
            // TOKEN
            gameHandler.Message( Constant.ITEM_TOKEN, GameState.language.GetText( "useToken" ) );
            return false;

          case Constant.ITEM_TROPHY:
            gameHandler.Message( GameState.language.GetText( "notImplemented" ) );
            return false;

          case Constant.ITEM_LAVA_LAMP:
            // LAVA LAMP
            if ( PlacePrize( Constant.TILE_LAVA_LAMP ) )
            {
              RemoveItem( Constant.ITEM_LAVA_LAMP );
            }
            return true;

          case Constant.ITEM_TEDDY:
            // TEDDY
            if ( PlacePrize( Constant.TILE_TEDDY ) )
            {
              RemoveItem( Constant.ITEM_TEDDY );
            }
            return true;

          case Constant.ITEM_SNAKE:
            // SNAKE
            if ( PlacePrize( Constant.TILE_SNAKE ) )
            {
              RemoveItem( Constant.ITEM_SNAKE );
            }
            return true;

          case Constant.ITEM_PEARL:
            // PEARL
            return UsePearl( GameState.playerX, GameState.playerZ );

          case Constant.ITEM_STOOL:
            // STOOL
            if ( PlacePrize( Constant.TILE_STOOL ) )
            {
              RemoveItem( Constant.ITEM_STOOL );
            }
            return true;

          case Constant.ITEM_SCALLOP:
            // SCALLOP
            if ( PlacePrize( Constant.TILE_PRIZE_SCALLOP ) )
            {
              RemoveItem( Constant.ITEM_SCALLOP );
            }
            return true;

          case Constant.ITEM_CONCH:
            // CONCH
            if ( PlacePrize( Constant.TILE_PRIZE_CONCH ) )
            {
              RemoveItem( Constant.ITEM_CONCH );
            }
            return true;

          case Constant.ITEM_CUSHION:
            // CUSHION
            if ( PlacePrize( Constant.TILE_CUSHION ) )
            {
              RemoveItem( Constant.ITEM_CUSHION );
            }
            return true;

          case Constant.ITEM_SEASON_ORB:
            // SEASON ORB
            if ( PlacePrize( Constant.TILE_SEASON_ORB ) )
            {
              RemoveItem( Constant.ITEM_SEASON_ORB );
            }
            return true;

          case Constant.ITEM_SHRUB:
            // SHRUB
            if ( PlacePrize( Constant.TILE_SHRUB ) )
            {
              RemoveItem( Constant.ITEM_SHRUB );
            }
            return true;

          default:
            gameHandler.Message( GameState.language.GetText( "noItemUse" ) );
            return false;
        }
      }
    }

    return false;
  }



  /// <summary>
  /// Next to a bin, plain or carpet, all trash is emptied one unit per RemoveItem call, and the
  /// all-trash trophy is given once the map holds none. Next to a machine only a message is shown
  /// and true is returned; anywhere else the result is false.
  /// </summary>
  private bool UseTrash( int x, int z )
  {
    if ( mapHandler.GetTile( x - 1, z ) == Constant.TILE_BIN || mapHandler.GetTile( x + 1, z ) == Constant.TILE_BIN ||
      mapHandler.GetTile( x, z - 1 ) == Constant.TILE_BIN || mapHandler.GetTile( x, z + 1 ) == Constant.TILE_BIN ||
      mapHandler.GetTile( x - 1, z ) == Constant.TILE_BIN_CARPET || mapHandler.GetTile( x + 1, z ) == Constant.TILE_BIN_CARPET ||
      mapHandler.GetTile( x, z - 1 ) == Constant.TILE_BIN_CARPET || mapHandler.GetTile( x, z + 1 ) == Constant.TILE_BIN_CARPET )
    {
      gameHandler.Message( Constant.ITEM_TRASH, GameState.language.GetText( "throwTrash" ), Constant.SMILE );
      while ( CountItem( Constant.ITEM_TRASH ) > 0 )
      {
        RemoveItem( Constant.ITEM_TRASH );
      }

      if ( !mapHandler.ContainsTrash() )
      {
        gameHandler.GiveTrophy( Constant.TROPHY_ALL_TRASH );
      }

      return true;
    }
    else if ( mapHandler.GetTile( x - 1, z ) == Constant.TILE_MACHINE || mapHandler.GetTile( x + 1, z ) == Constant.TILE_MACHINE ||
      mapHandler.GetTile( x, z - 1 ) == Constant.TILE_MACHINE || mapHandler.GetTile( x, z + 1 ) == Constant.TILE_MACHINE )
    {
      gameHandler.Message( Constant.ITEM_TRASH, GameState.language.GetText( "machineTrash" ), Constant.SMILE );
      return true;
    }
    else
    {
      gameHandler.Message( Constant.ITEM_TRASH, GameState.language.GetText( "useTrash" ) );
      return false;
    }
  }

  /// <summary>
  /// Scans the square of side 2 * DETECTOR_RANGE + 1 around the player for treasure sand and keeps
  /// the nearest by squared distance. The strict &lt; keeps the first one found among equals,
  /// scanning x and then z from low to high.
  /// </summary>
  private void DetectTreasure( int x, int z )
  {
    int targetX = -1;
    int targetZ = -1;

    int nearestDistanceSquared = int.MaxValue;

    for ( int xScan = x - Constant.DETECTOR_RANGE; xScan <= x + Constant.DETECTOR_RANGE; xScan++ )
    {
      for ( int zScan = z - Constant.DETECTOR_RANGE; zScan <= z + Constant.DETECTOR_RANGE; zScan++ )
      {
        int distanceSquared = ( ( xScan - x ) * ( xScan - x ) ) + ( ( zScan - z ) * ( zScan - z ) );

        if ( mapHandler.GetTile( xScan, zScan ) == Constant.TILE_TREASURE_SAND && distanceSquared < nearestDistanceSquared )
        {
          targetX = xScan;
          targetZ = zScan;

          nearestDistanceSquared = distanceSquared;
        }
      }
    }

    // The arrow follows z first. For example, player (10, 10) and treasure (13, 9) give a south
    // arrow even though the x gap is larger. Only when z matches does x decide, and standing on
    // the treasure shows the onSignal message.
    if ( targetX > -1 && targetZ > -1 )
    {
      if ( targetZ < z )
      {
        arrow.transform.position = new Vector3( x + 0.5f, 0.1f, z + 0.5f - 1 );
        arrow.transform.localEulerAngles = Constant.ANGLE_SOUTH;
        arrow.SetActive( true );
      }
      else if ( targetZ > z )
      {
        arrow.transform.position = new Vector3( x + 0.5f, 0.1f, z + 0.5f + 1 );
        arrow.transform.localEulerAngles = Constant.ANGLE_NORTH;
        arrow.SetActive( true );
      }
      else if ( targetX < x )
      {
        arrow.transform.position = new Vector3( x + 0.5f - 1, 0.1f, z + 0.5f );
        arrow.transform.localEulerAngles = Constant.ANGLE_WEST;
        arrow.SetActive( true );
      }
      else if ( targetX > x )
      {
        arrow.transform.position = new Vector3( x + 0.5f + 1, 0.1f, z + 0.5f );
        arrow.transform.localEulerAngles = Constant.ANGLE_EAST;
        arrow.SetActive( true );
      }
      else
      {
        gameHandler.Message( Constant.ITEM_DETECTOR, GameState.language.GetText( "onSignal" ), Constant.SURPRISE );
      }
    }
    else
    {
      gameHandler.Message( Constant.ITEM_DETECTOR, GameState.language.GetText( "noSignal" ), Constant.SAD );
    }
  }

  /// <summary>
  /// Sand-like tiles give a token with a chance of 1 in SAND_TOKEN_CHANCE, since integer
  /// Random.Range excludes its upper bound; with 10, a 0 must be drawn from 0–9. Treasure sand
  /// gives treasure, turns into dug sand, and awards the trophy once no treasure sand remains. Snow
  /// and all other tiles only show messages.
  /// </summary>
  private void DigTile( int x, int z )
  {
    int tile = mapHandler.GetTile( x, z );

    if ( tile == Constant.TILE_SAND || tile == Constant.TILE_SCRUB || tile == Constant.TILE_TREE_BOTTOM_LEFT || tile == Constant.TILE_TREE_BOTTOM_RIGHT ||
      tile == Constant.TILE_CONCH || tile == Constant.TILE_SCALLOP || tile == Constant.TILE_DUG_SAND )
    {
      if ( UnityEngine.Random.Range( 0, Constant.SAND_TOKEN_CHANCE ) == 0 )
      {
        gameHandler.Message( Constant.ITEM_TOKEN, GameState.language.GetText( "foundToken" ) );
        GiveItem( Constant.ITEM_TOKEN, 1 );
      }
      else
      {
        gameHandler.Message( Constant.ITEM_BUCKET_AND_SPADE, GameState.language.GetText( "getSand" ), Constant.SMILE );
      }
    }
    else if ( tile == Constant.TILE_SNOW )
    {
      gameHandler.Message( Constant.ITEM_BUCKET_AND_SPADE, GameState.language.GetText( "getSnow" ), Constant.SMILE );
    }
    else if ( tile == Constant.TILE_TREASURE_SAND )
    {
      gameHandler.Message( Constant.ITEM_TREASURE, GameState.language.GetText( "getTreasure" ), Constant.VERY_SURPRISE );
      GiveItem( Constant.ITEM_TREASURE, 1 );
      gameHandler.Tweak( x, z, Constant.TILE_DUG_SAND );

      if ( !mapHandler.ContainsTreasure() )
      {
        gameHandler.GiveTrophy( Constant.TROPHY_ALL_TREASURE );
      }
    }
    else
    {
      gameHandler.Message( Constant.ITEM_BUCKET_AND_SPADE, GameState.language.GetText( "noDig" ), Constant.SAD );
    }
  }

  /// <summary>
  /// Next to a machine, one treasure becomes TREASURE_TOKEN_AMOUNT tokens. Otherwise it is placed
  /// if the player stands on prize carpet, and when both fail PlacePrize's message is followed by
  /// the useTreasure message.
  /// </summary>
  private bool UseTreasure( int x, int z )
  {
    if ( mapHandler.GetTile( x - 1, z ) == Constant.TILE_MACHINE || mapHandler.GetTile( x + 1, z ) == Constant.TILE_MACHINE ||
      mapHandler.GetTile( x, z - 1 ) == Constant.TILE_MACHINE || mapHandler.GetTile( x, z + 1 ) == Constant.TILE_MACHINE )
    {
      if ( CountItem( Constant.ITEM_TREASURE ) > 0 )
      {
        RemoveItem( Constant.ITEM_TREASURE );
        gameHandler.IncreaseTokens( Constant.TREASURE_TOKEN_AMOUNT );
      }
      return true;
    }
    else if ( PlacePrize( Constant.TILE_TREASURE ) )
    {
      RemoveItem( Constant.ITEM_TREASURE );
      return true;
    }
    else
    {
      gameHandler.Message( Constant.ITEM_TREASURE, GameState.language.GetText( "useTreasure" ), Constant.VERY_GRIN );
      return false;
    }
  }

  /// <summary>
  /// Follows the same order as UseTreasure, using PEARL_TOKEN_AMOUNT and the pearl tile.
  /// </summary>
  private bool UsePearl( int x, int z )
  {
    if ( mapHandler.GetTile( x - 1, z ) == Constant.TILE_MACHINE || mapHandler.GetTile( x + 1, z ) == Constant.TILE_MACHINE ||
      mapHandler.GetTile( x, z - 1 ) == Constant.TILE_MACHINE || mapHandler.GetTile( x, z + 1 ) == Constant.TILE_MACHINE )
    {
      if ( CountItem( Constant.ITEM_PEARL ) > 0 )
      {
        RemoveItem( Constant.ITEM_PEARL );
        gameHandler.IncreaseTokens( Constant.PEARL_TOKEN_AMOUNT );
      }

      return true;
    }
    else if ( PlacePrize( Constant.TILE_PEARL ) )
    {
      RemoveItem( Constant.ITEM_PEARL );
      return true;
    }
    else
    {
      gameHandler.Message( Constant.ITEM_PEARL, GameState.language.GetText( "usePearl" ), Constant.GRIN );
      return false;
    }
  }

  /// <summary>
  /// Succeeds only on TILE_PRIZE_CARPET, replacing it with the prize tile; room tiles get a failure
  /// message of their own. Callers remove the item only when this returns true.
  /// </summary>
  private bool PlacePrize( int tile )
  {
    if ( mapHandler.GetTile( GameState.playerX, GameState.playerZ ) == Constant.TILE_PRIZE_CARPET )
    {
      gameHandler.Tweak( GameState.playerX, GameState.playerZ, tile );
      return true;
    }
    else if ( mapHandler.GetTile( GameState.playerX, GameState.playerZ ) == Constant.TILE_ROOM_TILES )
    {
      gameHandler.Message( GameState.language.GetText( "prizePlaceFailTiles" ), Constant.SMILE );
      return false;
    }
    else
    {
      gameHandler.Message( GameState.language.GetText( "prizePlaceFail" ) );
      return false;
    }
  }



  /***************
   * Gui Methods *
   ***************/
  public void UpdateVolume()
  {
    // Off, low and high map to volumes 0, 0.25 and 1; any other level leaves the volume unchanged.
    switch ( GameState.soundLevel )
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



  /**********************
   * Convenience Methods *
   **********************/
  public static float ATanFull( float adjacent, float opposite )
  {
    // Atan2 gives radians in (-π, π]; dividing by Deg2Rad turns them into degrees, and adding 180
    // shifts the range to (0, 360]. With adjacent = start x - touch x and opposite = start y -
    // touch y, 360 means up, 90 right, 180 down and 270 left.
    return 180f + Mathf.Atan2( adjacent, opposite ) / Mathf.Deg2Rad;
  }
}
