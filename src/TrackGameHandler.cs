/*
 * Runs a side-scrolling hurdle race. The player stays at a fixed x while hurdles, trees, a line
 * and two shells move left by a per-frame vector based on forward speed. Initialise saves the
 * start position once, creates the prop pools and shows the title. Begin starts a three-second
 * countdown; after it, speed climbs toward maxVelocity, distance adds up and hitting a hurdle
 * stops the run. Props that leave on the left are parked at y -100 and reused on the right.
 * GameState.keyLock holds the previous frame's press, so a held input jumps only once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class TrackGameHandler : MonoBehaviour
{
	// initial config values
    public float jumpPower;
    public float gravity;
    public float velocityIncrease;
    public float distanceModifier;
    public float maxVelocity;
    public float sceneryVelocityModifier;
    public float playerX;
    public float initialVelocityX;
    public float hurdleY;
    public float treeY;
    public float lineY;
    public float shellY;
    public float minHurdleX;
    public float maxHurdleX;
    public float minSceneryX;
    public float maxSceneryX;
    public float minLineX;
    public float maxLineX;
    public float minShellX;
    public float maxShellX;
    public float runSpeed;
    // assigned references
    public Transform trackGameProps;
    public Transform player;
    public Transform playerShadow;
    public AudioSource sounder;
    public GameObject titleBox;
    public GameObject beginButton;
    public GameObject backButton;
    public GameObject returnButton;
    public GameObject menuButton;
    public GameObject distanceBox;
    public GameObject finalBox;
    public GameObject highScoreBox;
    public GameObject helpBox;
    public GameObject helpButton;
    public GameObject hurdleFlat;
    public Text distanceLabel;
    public Text finalDistanceLabel;
    public Text appraisalLabel;
    public Text countDownLabel;
    public Text highScoreLabel;
    /// <summary>
    /// Set by UpdateDistance when this run passes the stored high score and cleared when a run
    /// starts. AppraiseScore uses it to choose the high-score wording.
    /// </summary>
    private bool highScoreUpdated;
    // instantiated references
    private GameHandler gameHandler;
    private PrefabStore prefabStore;
    private PlayerAvatar playerAvatar;
    // states
    private const byte STATE_TITLE = 0;
    private const byte STATE_GAME = 1;
    private const byte STATE_STOPPED = 2;
    private const byte STATE_HELP = 3;
    // server generated values
    private bool hasInitialised;
    private bool playerOnFloor;
    private byte state;
    private byte countDown;
    /// <summary>
    /// Ring indices into the hurdle and tree pools, wrapping at Constant.MAX_HURDLES and
    /// Constant.MAX_TREES. When more props are placed than a pool holds, the earliest-placed one is
    /// moved again.
    /// </summary>
    private byte nextHurdle;
    private byte nextScenery;
    private float floorY;
    private float initialPlayerX;
    private float playerY;
    private float playerVelocityX;
    private float playerVelocityY;
    private float countDownTime;
    private float distance;
    /// <summary>
    /// Parked positions sit at y -100, below the -50 line that HandleHurdles and HandleScenery use
    /// to decide whether a prop is in play. Each kind keeps its own z depth.
    /// </summary>
    private static readonly Vector3 OFFSCREEN_HURDLE = new Vector3(0.0f, -100.0f, -0.5f);
    private static readonly Vector3 OFFSCREEN_TREE = new Vector3(0.0f, -100.0f, -0.4f);
    private static readonly Vector3 OFFSCREEN_SHELL = new Vector3(0.0f, -100.0f, -0.35f);
    private Vector3 startingPlayer;
    /// <summary>
    /// Recalculated in HandlePlayerPhysics every running frame. Every prop moves by this same
    /// vector, so physics must run before the props are moved.
    /// </summary>
    private Vector3 playerMoveVector;
    private Transform line;
    private Transform conch;
    private Transform scallop;
    private Transform[] hurdles;
    private Transform[] scenery;
    public void Initialise()
    {
    	if(!hasInitialised)
    	{
    		startingPlayer = player.localPosition;
    		initialPlayerX = startingPlayer.x;
    		floorY = startingPlayer.y;
    		hasInitialised = true;
    	}
    	gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
    	prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
    	playerAvatar = player.GetComponent<PlayerAvatar>();
		// create obstacles
    	if(hurdles == null)
    	{
    		hurdles = new Transform[Constant.MAX_HURDLES];
    		for(int i = 0; i < Constant.MAX_HURDLES; i++)
    		{
				hurdles[i] = Instantiate(prefabStore.prefabs[PrefabStore.GO_HURDLE], trackGameProps).transform;
    			hurdles[i].localPosition = OFFSCREEN_HURDLE;
    		}
    	}
    	if(scenery == null)
    	{
    		scenery = new Transform[Constant.MAX_TREES];
    		for(int i = 0; i < Constant.MAX_TREES; i++)
    		{
				scenery[i] = Instantiate(prefabStore.prefabs[PrefabStore.GO_TREE], trackGameProps).transform;
    			scenery[i].localPosition = OFFSCREEN_TREE;
    		}
    	}
    	// Unlike the pools, the line and shells are created once and only moved back to their
    	// parked spots on each Initialise.
    	if(line == null)
    	{
    		line = Instantiate(prefabStore.prefabs[PrefabStore.GO_LINE], trackGameProps).transform;
    	}
    	if(conch == null)
    	{
    		conch = Instantiate(prefabStore.prefabs[PrefabStore.GO_CONCH], trackGameProps).transform;
    	}
    	if(scallop == null)
    	{
    		scallop = Instantiate(prefabStore.prefabs[PrefabStore.GO_SCALLOP], trackGameProps).transform;
    	}
    	line.localPosition = OFFSCREEN_TREE;
    	conch.localPosition = OFFSCREEN_SHELL;
    	scallop.localPosition = OFFSCREEN_SHELL;

    	// finally
    	SetState(STATE_TITLE);
    }

    void Update()
    {
    	switch(state)
    	{
    		case STATE_TITLE:
    		break;
    		case STATE_GAME:
    		// On desktop, holding the left mouse button becomes a single made-up touch whose
    		// fingerId is the default 0.
    		Touch[] touches = null;
   			if(GameState.android)
    		{
    			touches = Input.touches;
    		}
    		else
    		{
    			if(Input.GetMouseButton(0))
    			{
    				touches = new Touch[1];
    				touches[0].position = Input.mousePosition;
    			}
    		}
    		bool pressed = false;
    		// A press counts only when the first touch is not over any UI element, or on key-down
    		// of Space, Return or keypad Enter. A held touch or mouse button reports every frame,
    		// so keyLock below stops it from repeating the jump.
    		if
			( (touches != null && touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId)
			&& !EventSystem.current.IsPointerOverGameObject())
			|| Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) )
    		{
    			pressed = true;
    		}
    		// Nothing moves until the countdown reaches zero; only HandleTimers runs before then.
    		if(countDown <= 0)
    		{
				// Animation frame time shrinks as speed nears the maximum. With runSpeed 0.2,
				// maxVelocity 10 and speed 5, it is 0.2 - 0.2 × (1/5) = 0.16. At speed 9.9 the
				// result is -1.8, which is raised to 0.05. At exactly maxVelocity the division
				// gives infinity, the result is negative infinity, and that also becomes 0.05.
				float runFrameTime = runSpeed - Mathf.Abs(runSpeed * (1.0f / (maxVelocity - playerVelocityX)));
				if(runFrameTime > runSpeed){runFrameTime = runSpeed;}
				if(runFrameTime < 0.0f){runFrameTime = 0.05f;}
				playerAvatar.running = true;
				playerAvatar.runFrameTime = runFrameTime;
	    		// A jump fires only when this frame is pressed and the previous frame was not.
	    		if(!GameState.keyLock)
	    		{
	    			if(pressed){JumpPlayer();}
	    		}
	    		// update player
	    		if(playerVelocityX < maxVelocity)
	    		{
 					playerVelocityX += velocityIncrease * Time.deltaTime;
 				}
 				if(playerVelocityX > maxVelocity)
	    		{
 					playerVelocityX = maxVelocity;
 				}
 				// Distance grows by distanceModifier × speed × frame time. For example, 0.5 × 8 ×
 				// 0.02 adds 0.08 in one frame.
 				distance += distanceModifier * playerVelocityX * Time.deltaTime;
 				UpdateDistance();
    			// Physics comes first so that playerMoveVector is current before the hurdles,
    			// trees, line and shells use it.
    			HandlePlayerPhysics();
    			// update world
    			HandleHurdles();
    			HandleScenery();
 				// rough country
				line.Translate(playerMoveVector);
    			// The line loops: once past minLineX it jumps back to maxLineX at lineY.
    			if(line.localPosition.x < minLineX)
    			{
    				line.localPosition = new Vector3(maxLineX, lineY, line.localPosition.z);
    			}
    			// shell
    			conch.Translate(playerMoveVector);
    			scallop.Translate(playerMoveVector);
    			// Shells come back only when both are past minShellX. Then only one of the two,
    			// chosen 50/50, moves back to maxShellX; the other keeps drifting left.
    			if(conch.localPosition.x < minShellX && scallop.localPosition.x < minShellX)
    			{
    				int id = UnityEngine.Random.Range(0, 2);
    				if(id == 0)
    				{
    					conch.localPosition = new Vector3(maxShellX, shellY, conch.localPosition.z);
    				}
    				else
    				{
    					scallop.localPosition = new Vector3(maxShellX, shellY, scallop.localPosition.z);
    				}
    			}
    		}
			// normal
			HandleTimers();
    		// Stored after all use this frame, so the next frame can tell a new press from a held
    		// one.
    		GameState.keyLock = pressed;
    		break;
    		case STATE_STOPPED:
    		break;
    		case STATE_HELP:
    		break;
    	}
    }

	// private
	
	private void HandlePlayerPhysics()
	{
    	// Props move left at the player's speed times sceneryVelocityModifier, scaled by frame
    	// time.
    	playerMoveVector = new Vector3(-playerVelocityX * sceneryVelocityModifier, 0.0f, 0.0f) * Time.deltaTime;
    	playerVelocityY += gravity * Time.deltaTime;
		playerY += playerVelocityY * Time.deltaTime;
		// Falling below the floor snaps the player back to it, clears vertical speed and marks
		// them grounded so JumpPlayer can fire again.
		if(playerY < floorY)
		{
			playerVelocityY = 0.0f;
			playerY = floorY;
			playerOnFloor = true;
		}
		player.localPosition = new Vector3(playerX, playerY, player.localPosition.z);
		playerShadow.localPosition = new Vector3(playerX, playerShadow.localPosition.y, playerShadow.localPosition.z);
		playerAvatar.jumping = !playerOnFloor;
	}

	private void HandleHurdles()
	{
		bool someOnScreen = false;
		foreach(Transform hurdle in hurdles)
		{
			// Only props above y -50 move; parked ones stay put until SetHurdle places them.
			if(hurdle.localPosition.y > -50.0)
			{
				hurdle.Translate(playerMoveVector);
 				// process
 				if(hurdle.localPosition.x < minHurdleX)
 				{
 					hurdle.localPosition = OFFSCREEN_HURDLE;
 				}
 				else
 				{
 					someOnScreen = true;
 				}
			}
			// collision
			if
			(hurdle.localPosition.x > playerX - 0.25f && hurdle.localPosition.x < playerX + 0.25f
			&& hurdle.localPosition.y > playerY - 0.5f && hurdle.localPosition.y < playerY + 0.5f)
			{
				hurdleFlat.transform.localPosition = hurdle.localPosition;
				hurdle.localPosition = OFFSCREEN_HURDLE;
				hurdleFlat.SetActive(true);
				SetState(STATE_STOPPED);
			}
		}
		// check if all hurdles are off screen
		if(!someOnScreen)
		{
			SetHurdle(maxHurdleX);
			int type = UnityEngine.Random.Range(0, 4);
			if(type == 0){SetHurdle(maxHurdleX + 2.0f);}
			type = UnityEngine.Random.Range(0, 4);
			if(type == 0){SetHurdle(maxHurdleX + 6.0f);}
			type = UnityEngine.Random.Range(0, 4);
			if(type == 0){SetHurdle(maxHurdleX + 10.0f);}
		}
	}
	
	private void HandleScenery()
	{
		bool someOnScreen = false;
		for(int i = 0; i < Constant.MAX_TREES; i++)
		{
			if(scenery[i].localPosition.y > -50.0)
			{
				scenery[i].Translate(playerMoveVector);
 				// process
 				if(scenery[i].localPosition.x < minSceneryX)
 				{
 					scenery[i].localPosition = OFFSCREEN_TREE;
 				}
 				else
 				{
 					someOnScreen = true;
 				}
			}
		}
		// check if all sceneries are off screen
		if(!someOnScreen)
		{
			// Same refill rule for trees: one at maxSceneryX, plus a 1 in 4 chance of a second
			// tree 4 units further on.
			SetTree(maxSceneryX);
			int type = UnityEngine.Random.Range(0, 4);
			if(type == 0){SetTree(maxSceneryX + 4.0f);}
		}
	}
	
	private void HandleTimers()
	{
		if(countDown > 0)
		{
			// Each step waits until more than one second has built up, then resets the timer to
			// zero. From 3 the count goes to 2 and 1, playing the countdown sound each time. At 0
			// it plays the go sound and hides the label.
			if(countDownTime > 1.0)
			{
				countDown--;
				countDownLabel.text = "" + countDown;
				countDownTime = 0.0f;
				if(countDown <= 0)
				{
					PlaySound(PrefabStore.SND_GO);
					countDownLabel.gameObject.SetActive(false);
				}
				else
				{
					PlaySound(PrefabStore.SND_COUNTDOWN);	
				}
			}
			else
			{
				countDownTime+= Time.deltaTime;
			}
		}
	}
	
	private void SetHurdle(float distance)
	{
		// The parameter is an x position; it shadows the run's distance field.
		hurdles[nextHurdle].localPosition = new Vector3(distance, hurdleY, hurdles[nextHurdle].localPosition.z);
		nextHurdle++;
		if(nextHurdle >= Constant.MAX_HURDLES)
		{
			nextHurdle = 0;
		}
	}

	private void SetTree(float distance)
	{
		scenery[nextScenery].localPosition = new Vector3(distance, treeY, scenery[nextScenery].localPosition.z);
		nextScenery++;
		if(nextScenery >= Constant.MAX_TREES)
		{
			nextScenery = 0;
		}
	}
	
	private void SetState(byte newState)
	{
		state = newState;
		// The high-score box is shown once any high score exists; nothing here hides it.
		if(GameState.highScoreTrack > 0)
		{
			highScoreBox.gameObject.SetActive(true);
		}
		switch(state)
		{
			case STATE_TITLE:
			default:
				titleBox.SetActive(true);
				beginButton.SetActive(true);
				backButton.SetActive(true);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				distanceBox.SetActive(false);
				finalBox.SetActive(false);
				countDownLabel.gameObject.SetActive(false);
				hurdleFlat.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(true);
				playerAvatar.running = false;
				// The title state puts the player back at the start and parks every prop, so a new
				// run starts on an empty track.
				player.localPosition = startingPlayer;
				playerShadow.localPosition = new Vector3(playerX, playerShadow.localPosition.y, playerShadow.localPosition.z);
				for(int i = 0; i < Constant.MAX_HURDLES; i++)
				{
					hurdles[i].localPosition = OFFSCREEN_HURDLE;
				}
				for(int i = 0; i < Constant.MAX_TREES; i++)
				{
					scenery[i].localPosition = OFFSCREEN_TREE;
				}
				line.localPosition = OFFSCREEN_TREE;
    			conch.localPosition = OFFSCREEN_SHELL;
    			scallop.localPosition = OFFSCREEN_SHELL;
				distance = 0.0f;
 				UpdateDistance();
			break;
			case STATE_GAME:
				highScoreUpdated = false;
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(true);
				menuButton.SetActive(false);
				distanceBox.SetActive(true);
				finalBox.SetActive(false);
				hurdleFlat.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(false);
				playerAvatar.running = false;
				playerY = floorY;
    			playerOnFloor = true;
    			playerVelocityY = 0.0f;
				countDown = 3;
				countDownLabel.text = "" + countDown;
				// A run opens with one hurdle and one tree, so HandleHurdles sees a hurdle in play
				// on the first running frame. The tree is placed relative to maxHurdleX, not
				// maxSceneryX.
				SetHurdle(maxHurdleX);
				SetTree(maxHurdleX + 4.0f);
				countDownLabel.gameObject.SetActive(true);
				playerVelocityX = initialVelocityX;
 				distance = 0.0f;
 				UpdateDistance();
			break;
			case STATE_STOPPED:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(false);
				menuButton.SetActive(true);
				distanceBox.SetActive(false);
				finalBox.SetActive(true);
				helpBox.SetActive(false);
				helpButton.SetActive(false);
				countDownLabel.gameObject.SetActive(false);
				playerAvatar.running = false;
				// Stopping appraises the run, which can award tokens.
				AppraiseScore();
			break;
			case STATE_HELP:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				distanceBox.SetActive(false);
				finalBox.SetActive(false);
				countDownLabel.gameObject.SetActive(false);
				hurdleFlat.SetActive(false);
				helpBox.SetActive(true);
				helpButton.SetActive(false);
			break;
		}
	}

	private void AppraiseScore()
	{
		// The high-score wording is used only when this run itself raised the stored high score.
		if(distance >= GameState.highScoreTrack && highScoreUpdated)
		{
 			finalDistanceLabel.text = "" + GameState.language.GetText("highScoreYouRan") + "" + ((int) distance) + "m";
 		}
 		else
 		{
 			finalDistanceLabel.text = "" + GameState.language.GetText("youRan") + "" + ((int) distance) + "m";
 		}
		// Bands: under 15 and under 50 give no tokens. Under 100 gives 1 token, under 250 gives 2,
		// and under 1000 or beyond gives 3. For example, 120 m falls in the fourth band and awards
		// 2 tokens.
		if(distance < 15.0f)
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal1") + gameHandler.GetSmiley(Constant.SAD);
		}
		else if(distance < 50.0f)
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal2") + gameHandler.GetSmiley(Constant.SMILE);
		}
		else if(distance < 100.0f)
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal3") + gameHandler.GetSmiley(Constant.GRIN);
			gameHandler.IncreaseTokens(1);
		}
		else if(distance < 250.0f)
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal4") + gameHandler.GetSmiley(Constant.SURPRISE);
			gameHandler.IncreaseTokens(2);
		}
		else if(distance < 1000.0f)
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal5") + gameHandler.GetSmiley(Constant.VERY_SURPRISE);
			gameHandler.IncreaseTokens(3);
		}
		else
		{
			appraisalLabel.text = "" + GameState.language.GetText("appraisal6") + gameHandler.GetSmiley(Constant.QUESTION_SURPRISE);
			gameHandler.IncreaseTokens(3);
		}
	}
	
	private void UpdateDistance()
	{
		int distance = (int)this.distance;
		distanceLabel.text = distance + "m";
		// Uses a window of 250 to 254 rather than exactly 250, so a frame that skips past 250
		// still reaches the call. GiveTrophy is called on every frame inside that window.
		if(distance > 249 && distance < 255)
		{
			gameHandler.GiveTrophy(Constant.TROPHY_TRACK_250);
		}
		// The stored high score is raised live during the run, so the label below follows the
		// current distance once it is passed.
		if(distance > GameState.highScoreTrack)
		{
			GameState.highScoreTrack = distance;
			highScoreUpdated = true;
		}
		highScoreLabel.text = "" + GameState.language.GetText("highScore") + GameState.highScoreTrack + "m";
	}
	
	// public
	
	public void JumpPlayer()
	{
		// A jump only works from the floor: it sets vertical speed to jumpPower and plays the hop
		// sound.
		if(playerOnFloor)
		{
			playerVelocityY = jumpPower;
			PlaySound(PrefabStore.SND_HOP);
			playerY = floorY;
			playerOnFloor = false;
		}
	}
	
	public void UpdateVolume()
	{
		switch(GameState.soundLevel)
		{
			case Constant.LEVEL_OFF:
			default:
			sounder.volume = 0.0f;
			break;
			case Constant.LEVEL_LOW:
			sounder.volume = 0.25f;
			break;
			case Constant.LEVEL_HIGH:
			sounder.volume = 1.0f;
			break;
		}
	}
	
	/// <summary>
	/// Setting keyLock stops the press that started the run from also counting as a jump.
	/// </summary>
	public void Begin()
	{
		SetState(STATE_GAME);
		GameState.keyLock = true;
	}
	
	public void GoToMain()
	{
		SetState(STATE_TITLE);
		GameState.keyLock = true;
	}
	
	/// <summary>
	/// Destroys only the hurdle and tree pools; the line and shells stay for the next Initialise to
	/// reuse.
	/// </summary>
	private void Uninitialise()
	{
		for(int i = 0; i < Constant.MAX_HURDLES; i++)
    	{
    		Destroy(hurdles[i].gameObject);
    	}
    	hurdles = null;
    	for(int i = 0; i < Constant.MAX_TREES; i++)
    	{
    		Destroy(scenery[i].gameObject);
    	}
    	scenery = null;
	}
	
	public void Back()
	{
		// Appraises the current distance first, which can award tokens, then removes the pools and
		// asks the game handler to toggle the track game.
		AppraiseScore();
		Uninitialise();
    	gameHandler.ToggleTrackGame();
	}
	
	public void Help()
	{
		SetState(STATE_HELP);
		GameState.keyLock = true;
	}
    
   	// helper
   	
   	private void PlaySound(int index)
    {
    	// The index selects a clip from the prefab store's sounds array; volume comes from the
    	// sounder as set by UpdateVolume.
    	sounder.PlayOneShot(prefabStore.sounds[index]);
    }
}
