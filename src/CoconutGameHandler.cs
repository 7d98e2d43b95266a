/*
 * Runs a catching minigame: the player moves sideways by tilt or the horizontal axis, jumps on
 * touch, click or Enter/Space, and catches coconuts dropping from a fixed pool of pooled objects,
 * while a snake sometimes falls, lies stunned and slithers away. Update calls input, physics,
 * drops and timers, in that order, and only while playing. SetState switches the UI panels and
 * resets the player, pooled coconuts and snake. UpdateScore keeps the shared high score in
 * GameState current. On game over, AppraiseScore sets the final text and awards tokens through
 * GameHandler. Initialise must run before Update, because it builds the pool and caches the
 * avatars.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CoconutGameHandler : MonoBehaviour
{
	private const byte STATE_MAIN = 0;
	private const byte STATE_PLAYING = 1;
	private const byte STATE_GAME_OVER = 2;
	private const byte STATE_HELP = 3;
	private const byte SNAKE_STATE_FALLING = 0;
	private const byte SNAKE_STATE_STUNNED = 1;
	private const byte SNAKE_STATE_SLITHERING = 2;
	/// <summary>
	/// Time in seconds that the running animation keeps going after the tilt or axis drops into the
	/// dead zone; HandleInput sets it and HandleTimers counts it down.
	/// </summary>
	private const float GRACE_TIME = 0.125f;
	/// <summary>
	/// Parking spot for unused coconuts and the snake; its y of -100 sits below the -50 line that
	/// HandleDrops and CoconutsAreOnScreen use to tell "in play" from "parked".
	/// </summary>
	private static readonly Vector3 OFFSCREEN = new Vector3(0, -100, 0);
	/// <summary>
	/// Scale that mirrors a coconut sprite on x, given at random to vary how the pooled coconuts
	/// look.
	/// </summary>
	private static readonly Vector3 INVERT = new Vector3(-1, 1, 1);
    /// <summary>
    /// Hides the catch effect and keeps its own z of -0.6 instead of the 0 in OFFSCREEN.
    /// </summary>
    private static readonly Vector3 SLAPPY_OFFSCREEN = new Vector3(0, -100, -0.6f);
	public float minX;
	public float maxX;
	public float coconutSpawnY;
	public float coconutSpawnZ;
	public float fallSpeed;
	public float moveSpeed;
	public float floorHeight;
	public float jumpPower;
	public float gravity;
	public float inputAcceleration;
	public float rotateSpeed;
	public float slithSpeed;
	public float runSpeed;
	public Transform player;
	public Transform coconutGameProps;
	public Transform playerShadow;
	public Transform snake;
	public Transform slappy;
	public GameObject titleBox;
	public GameObject beginButton;
	public GameObject backButton;
	public GameObject menuButton;
	public GameObject returnButton;
	public GameObject leftPlayer;
	public GameObject rightPlayer;
	public GameObject scoreBox;
	public GameObject highScoreBox;
	public GameObject finalBox;
	public GameObject helpButton;
	public GameObject helpBox;
	public GameObject fallingSnake;
	public GameObject stunnedSnake;
	public GameObject leftSlithingSnake;
	public GameObject rightSlithingSnake;
	public AudioSource sounder;
	public Text scoreLabel;
	public Text finalScoreLabel;
	public Text appraisalLabel;
	public Text highScoreLabel;
	/// <summary>
	/// True once this round has raised GameState.highScoreCoconuts; AppraiseScore needs it to tell
	/// a new record from merely equalling an old one.
	/// </summary>
	private bool highScoreUpdated;
	private bool playerOnFloor;
    private byte state;
    /// <summary>
    /// Index of the next pool slot that SpawnCoconut reuses, cycling through 0..MAX_COCONUTS-1.
    /// </summary>
    private byte lastCoconut;
	private byte snakeState;
	private int score;
	private float nextUpdate;
	private float initialPlayerX;
	private float floorY;
	private float playerX;
	private float playerY;
	private float playerVelocityX;
	private float playerVelocityY;
	private float snakeStunnedTime;
    private float slappyTime;
	private float moveTimeout;
	private Vector3 fallVector;
	private Vector3 leftSlithVector;
	private Vector3 rightSlithVector;
    private Transform[] coconuts;
	private Transform[] coconutGeometries;
	private GameHandler gameHandler;
	private PrefabStore prefabStore;
	private PlayerAvatar leftPlayerAvatar;
	private PlayerAvatar rightPlayerAvatar;

	/// <summary>
	/// Reads the player's scene position once, so each later reset can return to the same spot and
	/// floor.
	/// </summary>
	private void Start()
	{
		Vector3 playerPosition = player.localPosition;
		initialPlayerX = playerPosition.x;
		floorY = playerPosition.y;
	}

	/// <summary>
	/// Rebuilds the speed vectors from the inspector values on every call, but builds the coconut
	/// pool only on the first call, so calling it again won't duplicate objects; it ends on the
	/// main menu.
	/// </summary>
	public void Initialise()
	{
	    gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
	    prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
		leftPlayerAvatar = leftPlayer.GetComponent<PlayerAvatar>();
		rightPlayerAvatar = rightPlayer.GetComponent<PlayerAvatar>();
		leftPlayerAvatar.runFrameTime = runSpeed;
		rightPlayerAvatar.runFrameTime = runSpeed;
		fallVector = new Vector3(0, fallSpeed, 0);
		leftSlithVector = new Vector3(-slithSpeed, 0, 0);
		rightSlithVector = new Vector3(slithSpeed, 0, 0);
        if (coconuts == null)
        {
            coconuts = new Transform[Constant.MAX_COCONUTS];
			coconutGeometries = new Transform[Constant.MAX_COCONUTS];

            for (int i = 0; i < Constant.MAX_COCONUTS; i++)
            {
                GameObject coconut = Instantiate(prefabStore.prefabs[PrefabStore.GO_COCONUT], coconutGameProps);
                coconut.transform.localPosition = OFFSCREEN;
                coconuts[i] = coconut.transform;
				Transform[] pieces = coconut.GetComponentsInChildren<Transform>();
				// GetComponentsInChildren puts the root first, so index 1 is the first child: the
				// geometry that gets spun and mirrored while the root Transform carries the
				// position.
				coconutGeometries[i] = pieces[1];

				if (Random.Range(0, 2) == 0)
				{
					coconutGeometries[i].localScale = INVERT;
				}
            }
        }

        // A parked snake sits at x 0, so the slithering step (which tests x < 0) sends it right
        // until HandleTimers sees it past maxX * 2 and may drop it again.
        snake.localPosition = OFFSCREEN;
		SetSnakeState(SNAKE_STATE_SLITHERING);
		UpdateScore();
	    SetState(STATE_MAIN);
    }

    private void Update()
	{
		if (state == STATE_PLAYING)
		{
			HandleInput();
			HandlePhysics();
			HandleDrops();
			// HandleDrops may have ended the game this frame; skipping the timers then keeps a
			// coconut or snake from spawning into the scene that SetState just cleared.
			if (state == STATE_PLAYING)
			{
				HandleTimers();
			}
		}
	}

	private void HandleInput()
	{
		// Adds the device tilt to the axis scaled by inputAcceleration, then clamps to
		// ±inputAcceleration; with inputAcceleration 2 and the axis held right, 0 + 1 * 2 = 2
		// stays 2, and a 0.3 tilt on top gives 2.3, which is cut back to 2.
		playerVelocityX = Input.acceleration.x + Input.GetAxis("Horizontal") * inputAcceleration;
		if (playerVelocityX > inputAcceleration)
		{
			playerVelocityX = inputAcceleration;
		}
		if (playerVelocityX < -inputAcceleration)
		{
			playerVelocityX = -inputAcceleration;
		}
		// The ±0.025 dead zone picks which facing avatar shows; inside it the last facing stays
		// and running only stops once moveTimeout has run out.
		if (playerVelocityX < -0.025f)
		{
			leftPlayer.SetActive(true);
			rightPlayer.SetActive(false);
			leftPlayerAvatar.running = true;
			rightPlayerAvatar.running = false;
			moveTimeout = GRACE_TIME;
		}
		else if (playerVelocityX > 0.025f)
		{
			leftPlayer.SetActive(false);
			rightPlayer.SetActive(true);
			leftPlayerAvatar.running = false;
			rightPlayerAvatar.running = true;
			moveTimeout = GRACE_TIME;
		}
		else if (moveTimeout <= 0)
		{
			leftPlayerAvatar.running = false;
			rightPlayerAvatar.running = false;
		}

        // On desktop a held left mouse button is turned into a one-element touch array, so both
        // platforms share the jump test below.
        Touch[] touches = null;
        if (GameState.android)
        {
            touches = Input.touches;
        }
        else if (Input.GetMouseButton(0))
        {
            touches = new Touch[1];
            touches[0].position = Input.mousePosition;
        }

        bool jump = false;
        
        // A touch counts only when it isn't over a UI element, so pressing on-screen buttons
        // doesn't also jump.
        if ((touches != null && touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId) && !EventSystem.current.IsPointerOverGameObject()) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            jump = true;
        }
        
        if (jump && !GameState.keyLock)
        {
            JumpPlayer();
        }

		// Stores this frame's press, so a held touch or key jumps once on its first frame; Begin,
		// GoToMain and Help set the lock so the press that hit the button can't jump straight
		// away.
		GameState.keyLock = jump;
	}

	/// <summary>
	/// Integrates x from the clamped input velocity and y from gravity, snapping to floorY and
	/// setting playerOnFloor on landing; JumpPlayer relies on that flag, and the shadow follows
	/// only on x.
	/// </summary>
	private void HandlePhysics()
	{
		playerX += playerVelocityX * moveSpeed * Time.deltaTime;
		if (playerX < minX)
		{
			playerX = minX;
		}
		else if (playerX > maxX)
		{
			playerX = maxX;
		}
		playerVelocityY += gravity * Time.deltaTime;
		playerY += playerVelocityY * Time.deltaTime;
		if (playerY < floorY)
		{
			playerVelocityY = 0;
			playerY = floorY;
			playerOnFloor = true;
		}

		player.localPosition = new Vector3(playerX, playerY, player.localPosition.z);
		playerShadow.localPosition = new Vector3(playerX, playerShadow.localPosition.y, playerShadow.localPosition.z);
		leftPlayerAvatar.jumping = !playerOnFloor;
		rightPlayerAvatar.jumping = !playerOnFloor;
	}

    /// <summary>
    /// Per coconut, in this order: move it, spin it while in play, test for a catch, then test for
    /// a miss; a caught coconut is parked before the miss test, so it can't also end the game.
    /// </summary>
    private void HandleDrops()
	{
		for (int i = 0; i < Constant.MAX_COCONUTS; i++)
		{
			Transform coconut = coconuts[i];
			coconut.Translate(fallVector * Time.deltaTime);
			if (coconut.localPosition.y > -50)
			{
				coconutGeometries[i].Rotate(0, 0, rotateSpeed * Time.deltaTime);
			}

			if (PlayerIsCatching(coconut.localPosition))
			{
                Catch(coconut);
			}

			// A miss is a coconut that has passed below floorHeight but is still above the -50
			// parking line.
			if (coconut.localPosition.y < floorHeight && coconut.localPosition.y > -50)
			{
				SetState(STATE_GAME_OVER);
			}

			// A falling snake within 1.5 units of a coconut on both axes is parked off screen, so
			// the two never overlap in play.
			if (snakeState == SNAKE_STATE_FALLING && snake.localPosition.x > coconut.localPosition.x - 0.75f - 0.75f && snake.localPosition.x < coconut.localPosition.x + 0.75f + 0.75f && snake.localPosition.y > coconut.localPosition.y - 0.75f - 0.75f && snake.localPosition.y < coconut.localPosition.y + 0.75f + 0.75f)
			{
				snake.localPosition = OFFSCREEN;
			}
		}

		switch (snakeState)
		{
			// The falling snake lands at floorHeight, is stunned for the 3 seconds SetSnakeState
			// gives it, then slithers toward whichever side of x 0 it is on.
			case SNAKE_STATE_FALLING:
				snake.Translate(fallVector * Time.deltaTime);
				if (snake.localPosition.y <= floorHeight)
				{
					SetSnakeState(SNAKE_STATE_STUNNED);
				}
				break;
			case SNAKE_STATE_STUNNED:
				if (snakeStunnedTime > 0)
				{
					snakeStunnedTime -= Time.deltaTime;
				}
				else
				{
					SetSnakeState(SNAKE_STATE_SLITHERING);
				}
				break;
			case SNAKE_STATE_SLITHERING:
				if (snake.localPosition.x < 0)
				{
					snake.Translate(leftSlithVector * Time.deltaTime);
				}
				else
				{
					snake.Translate(rightSlithVector * Time.deltaTime);
				}
				break;
		}

		// Touching the snake in any of its states ends the round with the "ow" sound.
		if (PlayerIsCatching(snake.localPosition))
		{
			PlaySound(PrefabStore.SND_OW);
			SetState(STATE_GAME_OVER);
		}
	}

	/// <summary>
	/// Shows exactly one of the four snake sprites; entering the falling state also places the
	/// snake at a random x on the coconut spawn line, and entering the stunned state resets its
	/// 3-second timer.
	/// </summary>
	private void SetSnakeState(byte newState)
	{
		snakeState = newState;
		fallingSnake.SetActive(false);
		stunnedSnake.SetActive(false);
		leftSlithingSnake.SetActive(false);
		rightSlithingSnake.SetActive(false);
		switch (snakeState)
		{
			case SNAKE_STATE_FALLING:
				fallingSnake.SetActive(true);
				snake.localPosition = new Vector3(Random.Range(minX, maxX), coconutSpawnY, coconutSpawnZ);
				break;
			case SNAKE_STATE_STUNNED:
				stunnedSnake.SetActive(true);
				snakeStunnedTime = 3;
				break;
			case SNAKE_STATE_SLITHERING:
				if (snake.localPosition.x < 0)
				{
					leftSlithingSnake.SetActive(true);
				}
				else
				{
					rightSlithingSnake.SetActive(true);
				}
				break;
		}
	}

	/// <summary>
	/// Every COCONUT_TICK seconds this may spawn a coconut (1 in COCONUT_DROP_RATE, or always when
	/// none are in play), and, if the snake has slithered past twice the play bounds, may drop it
	/// again with odds of 1 in SNAKE_DROP_RATE.
	/// </summary>
	private void HandleTimers()
	{
		if (nextUpdate < 0)
		{
            if (Random.Range(0, Constant.COCONUT_DROP_RATE) == 0 || !CoconutsAreOnScreen())
            {
                SpawnCoconut();
            }

			if (snake.localPosition.x < minX * 2 || snake.localPosition.x > maxX * 2)
			{
				if (Random.Range(0, Constant.SNAKE_DROP_RATE) == 0)
				{
					SetSnakeState(SNAKE_STATE_FALLING);
				}
			}

			nextUpdate = Constant.COCONUT_TICK;
		}
		else
		{
			nextUpdate -= Time.deltaTime;
		}

		if (slappyTime > 0)
		{
			slappyTime -= Time.deltaTime;
		}
		else
		{
			slappy.localPosition = SLAPPY_OFFSCREEN;
		}

		if (moveTimeout > 0)
		{
			moveTimeout -= Time.deltaTime;
		}
	}

	private void SpawnCoconut()
	{
		// Reuses slots in a ring; with 4 slots the order runs 0, 1, 2, 3, 0, so a new drop takes
		// over the oldest coconut wherever it is.
		coconuts[lastCoconut].localPosition = new Vector3(Random.Range(minX, maxX), coconutSpawnY, coconutSpawnZ);
        lastCoconut++;
        if (lastCoconut >= Constant.MAX_COCONUTS)
        {
            lastCoconut = 0;
        }
    }

    private void Catch(Transform coconut)
    {
        // Moves the catch effect to the coconut for 0.15 seconds; HandleTimers parks it again once
        // slappyTime runs out.
        slappy.localPosition = new Vector3(coconut.localPosition.x, coconut.localPosition.y, slappy.localPosition.z);
        slappyTime = 0.15f;
        coconut.localPosition = OFFSCREEN;
        score++;
        // Uses equality, so the trophy call happens once per round, at the catch that reaches 100.
        if (score == 100)
        {
            gameHandler.GiveTrophy(Constant.TROPHY_COCONUT_100);
        }
        PlaySound(PrefabStore.SND_CATCH);
        UpdateScore();
    }

    /// <summary>
    /// Public so UI can trigger it too; it only jumps from the floor, and HandlePhysics clears the
    /// airborne state on landing.
    /// </summary>
    public void JumpPlayer()
	{
		if (playerOnFloor)
		{
			playerVelocityY = jumpPower;
			PlaySound(PrefabStore.SND_HOP);
			playerOnFloor = false;
		}
	}

	/// <summary>
	/// Treats any coconut above y -50 as in play; parked ones at -100 are not.
	/// </summary>
	private bool CoconutsAreOnScreen()
	{
	    foreach (Transform c in coconuts)
	    {
	        if (c.localPosition.y > -50)
	        {
	            return true;
            }
	    }

	    return false;
	}

	/// <summary>
	/// Square box test with a half-size of 0.75 around the player; with the player at (2, 1), a
	/// point at (2.5, 1.6) is caught and one at (2.8, 1) is not.
	/// </summary>
	private bool PlayerIsCatching(Vector3 position)
	{
		return position.x > playerX - 0.75f && position.x < playerX + 0.75f && position.y > playerY - 0.75f && position.y < playerY + 0.75f;
	}

	/// <summary>
	/// Raises the shared high score as soon as the live score passes it, so the high score label
	/// climbs during play.
	/// </summary>
	private void UpdateScore()
	{
		scoreLabel.text = GameState.language.GetText("coconuts") + score;
		if (score > GameState.highScoreCoconuts)
		{
			GameState.highScoreCoconuts = score;
			highScoreUpdated = true;
		}
		highScoreLabel.text = GameState.language.GetText("highScore") + GameState.highScoreCoconuts;
	}

	private void SetState(byte newState)
	{
		state = newState;
		// Shows the high score box once a high score exists; no state here hides it again.
		if (GameState.highScoreCoconuts > 0)
		{
			highScoreBox.gameObject.SetActive(true);
		}
		// The menu, playing and game-over states each reset the player position and park all
		// coconuts and the snake; help only swaps panels and leaves the scene as it is.
		switch (state)
		{
			case STATE_MAIN:
				titleBox.SetActive(true);
				beginButton.SetActive(true);
				backButton.SetActive(true);
				menuButton.SetActive(false);
				returnButton.SetActive(false);
				scoreBox.SetActive(false);
				finalBox.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(true);
				leftPlayerAvatar.running = false;
				rightPlayerAvatar.running = false;
				playerX = initialPlayerX;
				playerY = floorY;
                for (int j = 0; j < Constant.MAX_COCONUTS; j++)
                {
                    coconuts[j].localPosition = OFFSCREEN;
                }
                snake.localPosition = OFFSCREEN;
				score = 0;
				UpdateScore();
				break;
			case STATE_PLAYING:
				// Cleared at round start, so the high-score wording in AppraiseScore reflects only
				// this round.
				highScoreUpdated = false;
				nextUpdate = Constant.COCONUT_TICK;

				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				menuButton.SetActive(false);
				returnButton.SetActive(true);
				scoreBox.SetActive(true);
				finalBox.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(false);
				leftPlayer.SetActive(true);
				rightPlayer.SetActive(false);
				leftPlayerAvatar.running = false;
				rightPlayerAvatar.running = false;
				playerX = initialPlayerX;
				playerY = floorY;
				playerVelocityY = 0;
				score = 0;
				UpdateScore();

                for (int i = 0; i < Constant.MAX_COCONUTS; i++)
                {
                    coconuts[i].localPosition = OFFSCREEN;
                }
                snake.localPosition = OFFSCREEN;
                break;
            case STATE_GAME_OVER:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				menuButton.SetActive(true);
				returnButton.SetActive(false);
				scoreBox.SetActive(false);
				finalBox.SetActive(true);
				helpBox.SetActive(false);
				helpButton.SetActive(false);
				leftPlayerAvatar.running = false;
				rightPlayerAvatar.running = false;
				playerX = initialPlayerX;
				playerY = floorY;
                for (int j = 0; j < Constant.MAX_COCONUTS; j++)
                {
                    coconuts[j].localPosition = OFFSCREEN;
                }
                snake.localPosition = OFFSCREEN;
                AppraiseScore();
				break;
			case STATE_HELP:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				menuButton.SetActive(false);
				returnButton.SetActive(false);
				scoreBox.SetActive(false);
				finalBox.SetActive(false);
				helpBox.SetActive(true);
				helpButton.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// The high-score text needs both a score that reached the stored high and a raise during this
	/// round. Tokens by score: under 10 gives none, 10-19 one, 20-49 two, 50 and above three; a
	/// score of 25 gets "appraisal4" and 2 tokens.
	/// </summary>
	private void AppraiseScore()
	{
		if (score >= GameState.highScoreCoconuts && highScoreUpdated)
		{
			finalScoreLabel.text = GameState.language.GetText("highScoreYouCaught") + score + GameState.language.GetText("youCaughtCoconuts");
		}
		else
		{
			finalScoreLabel.text = GameState.language.GetText("youCaught") +  score + GameState.language.GetText("youCaughtCoconuts");
		}
		if (score < 5)
		{
			appraisalLabel.text = GameState.language.GetText("appraisal1") + gameHandler.GetSmiley(Constant.SAD);
		}
		else if (score < 10)
		{
			appraisalLabel.text = GameState.language.GetText("appraisal2") + gameHandler.GetSmiley(Constant.SMILE);
		}
		else if (score < 20)
		{
			appraisalLabel.text = GameState.language.GetText("appraisal3") + gameHandler.GetSmiley(Constant.GRIN);
			gameHandler.IncreaseTokens(1);
		}
		else if (score < 50)
		{
			appraisalLabel.text = GameState.language.GetText("appraisal4") + gameHandler.GetSmiley(Constant.SURPRISE);
			gameHandler.IncreaseTokens(2);
		}
		else if (score < 100)
		{
			appraisalLabel.text = GameState.language.GetText("appraisal5") + gameHandler.GetSmiley(Constant.VERY_SURPRISE);
			gameHandler.IncreaseTokens(3);
		}
		else
		{
            appraisalLabel.text = GameState.language.GetText("appraisal6") + gameHandler.GetSmiley(Constant.QUESTION_SURPRISE);
			gameHandler.IncreaseTokens(3);
		}
	}

    private void PlaySound(int index)
    {
        sounder.PlayOneShot(prefabStore.sounds[index]);
    }

    /// <summary>
    /// Maps the shared sound level to the source volume; any other level leaves the volume as it
    /// was.
    /// </summary>
    public void UpdateVolume()
    {
        switch (GameState.soundLevel)
        {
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

    public void Begin()
	{
		SetState(STATE_PLAYING);
		GameState.keyLock = true;
	}

    public void GoToMain()
    {
        SetState(STATE_MAIN);
        GameState.keyLock = true;
    }

    /// <summary>
    /// Appraises the current score (so its labels and any token award apply) before handing control
    /// back through ToggleCoconutGame.
    /// </summary>
    public void Back()
	{
		AppraiseScore();
		gameHandler.ToggleCoconutGame();
	}

	public void Help()
	{
		SetState(STATE_HELP);
		GameState.keyLock = true;
	}
}
