/*
 * Runs a coin-pusher minigame: tapping one of three slots spends a player token to drop a coin,
 * coins on the upper shelf move with a pusher until they drop to the lower area, and coins pushed
 * off the bottom edge fall and pay out a token. A fixed pool of 64 coin transforms pairs with Coin
 * records holding their flags. Update handles input, then coin motion, then slot cooldowns. Start
 * caches the camera, GameHandler and pusher motion that Update and DropToken use, and Initialise
 * builds the pool once. Sounds and payouts are held back while GameState.coinGameWarmingTime is
 * above zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoinGameHandler : MonoBehaviour
{
	private const byte STATE_MAIN = 0;
	private const byte STATE_HELP = 1;
	/// <summary>
	/// Pool size; the first MAX_INITIAL_COINS start on the board, and the rest are spare slots for
	/// dropped tokens.
	/// </summary>
	private const int MAX_COINS = 64;
	private const int MAX_INITIAL_COINS = 48;
	private const float COIN_MOVE_SPEED = 2;
	/// <summary>
	/// Offset from the pusher's y that marks its front edge; top coins below it drop to the lower
	/// area, and lower coins above it (less a further 1.53) are pushed down.
	/// </summary>
	private const float PUSHER_MIN = -1.44f;
	public static Vector3 COIN_MOVE_UP = new Vector3(0, COIN_MOVE_SPEED, 0);
	public static Vector3 COIN_MOVE_DOWN = new Vector3(0, -COIN_MOVE_SPEED, 0);
	public static Vector3 COIN_MOVE_LEFT = new Vector3(-COIN_MOVE_SPEED, 0, 0);
	public static Vector3 COIN_MOVE_RIGHT = new Vector3(COIN_MOVE_SPEED, 0, 0);
	public static Vector3 COIN_DROP = new Vector3(0, -0.5f, 0);
	public static Vector3 SLOT_LEFT = new Vector3(-3, 5, Constant.COIN_Z);
	public static Vector3 SLOT_MIDDLE = new Vector3(0, 5, Constant.COIN_Z);
	public static Vector3 SLOT_RIGHT = new Vector3(3, 5, Constant.COIN_Z);
	/// <summary>
	/// Parking spot for coins off the board; its y of 100 keeps them out of the y &lt; minY falling
	/// branch in HandleCoins.
	/// </summary>
	public static Vector3 OFF_SCREEN = new Vector3(100, 100, 100);
	public static Vector3 FALLING = new Vector3(0, -Constant.COIN_FALL_SPEED, 0);
	public float topMinX;
    public float topMaxX;
	public float bottomMinX;
	public float bottomMaxX;
	public float minY;
	public float maxY;
	public GameObject helpBox;
	public GameObject helpButton;
	public Transform coinGameProps;
	public Transform pusher;
	public AudioSource sounder;
	public Text tokenLabel;
	private byte state;
	private float leftTime;
	private float middleTime;
	private float rightTime;
	private Transform[] coinTransforms;
	private Camera mainCamera;
	/// <summary>
	/// One emulated Touch reused across frames, so a mouse press passes through the same phase
	/// handling as a real touch.
	/// </summary>
	private Touch mouseTouch;
	private GameHandler gameHandler;
	private PrefabStore prefabStore;
	private PlayerHandler playerHandler;
	private SinPos pusherSinPos;
	private Coin[] coins;

	private void Start()
    {
		mainCamera = Camera.main;
		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
		playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
		pusherSinPos = pusher.gameObject.GetComponent<SinPos>();
    }

    /// <summary>
    /// Looks up PrefabStore and PlayerHandler again, so it works even if called before Start. The
    /// pool is built only on the first call: of 48 starting coins, the first 10 are scattered on
    /// the top shelf between the pusher and maxY, and 38 in the lower area.
    /// </summary>
    public void Initialise()
    {
	    prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
	    playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
        if (coins == null)
		{
            coins = new Coin[MAX_COINS];
        }
		if (coinTransforms == null)
        {
            coinTransforms = new Transform[MAX_COINS];

            for (int i = 0; i < MAX_COINS; i++)
            {
				coins[i] = new Coin();
                coinTransforms[i] = Instantiate(prefabStore.prefabs[PrefabStore.GO_COIN], coinGameProps).transform;
				coinTransforms[i].localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
				if (i < MAX_INITIAL_COINS)
				{
					coins[i].active = true;
					if (i < 10)
					{
						coinTransforms[i].localPosition = new Vector3(Random.Range(topMinX, topMaxX), Random.Range(pusher.localPosition.y, maxY), Constant.COIN_Z);
					}
					else
					{
						coinTransforms[i].localPosition = new Vector3(Random.Range(bottomMinX, bottomMaxX), Random.Range(minY, pusher.localPosition.y + 1.5f), Constant.COIN_Z);
						coins[i].bottom = true;
					}
				}
				else
				{
                    coinTransforms[i].localPosition = OFF_SCREEN;
				}
            }
        }

        UpdateUi();
		SetState(STATE_MAIN);
	}

	public void Activate()
	{
		UpdateUi();
	}

	private void Update()
	{
		HandleInput();
        HandleCoins();
		HandleTimers();
	}

	private void HandleInput()
	{
		// Real touches and the mouse are merged into one list, but only Began presses on a
		// collider named LeftSlot, MiddleSlot or RightSlot act, each slot then being locked for
		// COIN_SLOT_TIME.
		List<Touch> touches = new List<Touch>();
		foreach (Touch touch in Input.touches)
		{
			touches.Add(touch);
		}

		if (Input.GetMouseButtonDown(0))
		{
			mouseTouch.phase = TouchPhase.Began;
			mouseTouch.position = Input.mousePosition;
			touches.Add(mouseTouch);
		}
		else if (Input.GetMouseButton(0))
		{
			mouseTouch.phase = TouchPhase.Moved;
			mouseTouch.position = Input.mousePosition;
			touches.Add(mouseTouch);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			mouseTouch.phase = TouchPhase.Ended;
            mouseTouch.position = Input.mousePosition;
			touches.Add(mouseTouch);
		}

		if (state == STATE_MAIN && touches.Count > 0)
		{
            foreach (Touch touch in touches)
            {
				if (Physics.Raycast(mainCamera.ScreenPointToRay(touch.position), out RaycastHit rayHit, 100f))
				{
					Collider collider = rayHit.collider;
					if (collider != null)
					{
                        switch (touch.phase)
                        {
							case TouchPhase.Began:
								switch (collider.gameObject.name)
								{
									case "LeftSlot":
										if (leftTime <= 0)
										{
											DropToken(SLOT_LEFT);
											leftTime = Constant.COIN_SLOT_TIME;
										}
										break;
									case "MiddleSlot":
										if (middleTime <= 0)
										{
											DropToken(SLOT_MIDDLE);
											middleTime = Constant.COIN_SLOT_TIME;
										}
										break;
									case "RightSlot":
										if (rightTime <= 0)
										{
											DropToken(SLOT_RIGHT);
											rightTime = Constant.COIN_SLOT_TIME;
										}
										break;
								}
								break;
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Moves each active coin by a summed velocity for this frame. Off-board coins below minY play
    /// a short fall and then pay out.
    /// </summary>
    private void HandleCoins()
    {
		Vector3 pusherMove = new Vector3(0, pusherSinPos.speed, 0);
        for (int i = 0; i < MAX_COINS; i++)
        {
			if (coins[i].active)
			{
				Transform cointransform = coinTransforms[i];
				bool ignoreMove = false;
				Vector3 move = Vector3.zero;
				float x = cointransform.localPosition.x;
				float y = cointransform.localPosition.y;

				// A lower coin past either side edge is removed and parked at once, so it never
				// reaches the falling branch and pays nothing; only a coin past minY starts the
				// fall that awards a token.
				if (coins[i].bottom)
				{
					if (x < bottomMinX)
					{
                        RemoveCoin(i);
						coinTransforms[i].localPosition = OFF_SCREEN;
						PlaySound(PrefabStore.SND_COIN_FALL);
						ignoreMove = true;
					}
					if (x > bottomMaxX)
					{
						RemoveCoin(i);
						coinTransforms[i].localPosition = OFF_SCREEN;
						PlaySound(PrefabStore.SND_COIN_FALL);
						ignoreMove = true;
					}
					if (y < minY)
					{
						RemoveCoin(i);
						UpdateUi();
						ignoreMove = true;
					}
					// Bottom coins still in play further up than just below the pusher's face are
					// pushed down (toward the player) and skip the spreading step.
					if (coins[i].active && y > pusher.localPosition.y + (PUSHER_MIN - 1.53f))
					{
						move += COIN_MOVE_DOWN;
						ignoreMove = true;
					}
				}
				else
				{
					if (x < topMinX)
					{
						move += COIN_MOVE_RIGHT;
						ignoreMove = true;
					}
					if (x > topMaxX)
					{
						move += COIN_MOVE_LEFT;
						ignoreMove = true;
					}
					// Top coins move with the pusher's speed, on top of the sideways corrections above.
					move += pusherMove;
					// Falling behind the pusher's edge marks a top coin as lower and nudges it
					// down by 0.5, so it leaves this branch from the next frame on.
					if (y < pusher.localPosition.y + (PUSHER_MIN - 0.03f))
					{
						coins[i].bottom = true;
						cointransform.localPosition += COIN_DROP;
					}
					if (y > maxY)
					{
						move += COIN_MOVE_DOWN;
						ignoreMove = true;
					}
				}

				// Coins that were not already corrected spread apart: each other coin closer than
				// the collide range, but not within COIN_RADIUS, adds a push of speed
				// COIN_MOVE_SPEED at an angle from ATanFull plus GameState.coinGameBias. Parked
				// coins are included in the scan but lie far outside the range.
				if (!ignoreMove)
				{
                    for (int j = 0; j < MAX_COINS; j++)
                    {
                        Transform jCoinTransform = coinTransforms[j];
                        if (jCoinTransform != null && i != j)
                        {
	                        float jx = jCoinTransform.localPosition.x;
	                        float jy = jCoinTransform.localPosition.y;
	                        float dx = x - jx;
	                        float dy = y - jy;
	                        float distSqu = (dx * dx) + (dy * dy);
	                        if (distSqu > Constant.COIN_RADIUS_SQUARED && distSqu < Constant.COIN_COLLIDE_RANGE_SQUARED)
	                        {
		                        float angleToJ = ATanFull(dx, dy) + GameState.coinGameBias;
		                        move += new Vector3(Mathf.Cos(angleToJ) * COIN_MOVE_SPEED, (-Mathf.Sin(angleToJ)) * COIN_MOVE_SPEED, 0);
	                        }
                        }
                    }
				}
				cointransform.localPosition += move * Time.deltaTime;
				
				if (Mathf.Abs(move.y) > 0 && coins[i].bottom)
				{
					cointransform.Rotate(0, 0, Constant.COIN_MOVE_ROTATE_SPEED * Time.deltaTime);
				}
			} else if (coinTransforms[i].localPosition.y < minY) {
				// fallTime, set by RemoveCoin, drives the drop-and-tumble; when it runs out the
				// coin is parked (so this branch stops) and one token is given, unless the game is
				// still warming up.
				if (coins[i].fallTime > 0)
				{
					coins[i].fallTime -= Time.deltaTime;
                    coinTransforms[i].localPosition += FALLING * Time.deltaTime;
					coinTransforms[i].Rotate(Constant.COIN_FALL_ROTATE_SPEED * Time.deltaTime, 0, 0);
				}
				else
				{
                    coinTransforms[i].localPosition = OFF_SCREEN;
					if (GameState.coinGameWarmingTime <= 0)
					{
						playerHandler.GiveItem(Constant.ITEM_TOKEN, 1);
					}
					UpdateUi();
					PlaySound(PrefabStore.SND_COIN_FALL);
				}
			}
		}
	}

	private void HandleTimers()
	{
		if (leftTime > 0)
		{
			leftTime -= Time.deltaTime;
		}
		if (middleTime > 0)
		{
			middleTime -= Time.deltaTime;
		}
		if (rightTime > 0)
		{
			rightTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Takes the first inactive pool slot and places the coin at the slot with a random x jitter of
	/// up to COIN_VARIATION_X and a random spin; without a token it shows the out-of-tokens message
	/// instead.
	/// </summary>
	private void DropToken(Vector3 position)
	{
        int index = 0;
        for (int i = 0; i < MAX_COINS; i++)
        {
	        if (!coins[i].active)
	        {
                index = i;
		        break;
	        }
		}
        if (playerHandler.CountItem(Constant.ITEM_TOKEN) > 0)
		{
			coins[index].active = true;
			coins[index].fallTime = 0;
			coinTransforms[index].localPosition = position + new Vector3(Random.Range(-Constant.COIN_VARIATION_X, Constant.COIN_VARIATION_X), 0, 0);
			coinTransforms[index].localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
			gameHandler.DecreaseTokens(1);
			UpdateUi();
			PlaySound(PrefabStore.SND_COIN_IN);
		}
		else
		{
			gameHandler.Message(GameState.language.GetText("outOfTokens"));
		}
	}

	private void UpdateUi()
	{
		tokenLabel.text = GameState.language.GetText("tokens") + playerHandler.CountItem(Constant.ITEM_TOKEN);
    }

	/// <summary>
	/// Clearing bottom here lets a reused slot start on the top shelf when DropToken next fills it.
	/// </summary>
	private void RemoveCoin(int index)
	{
		coins[index].fallTime = Constant.COIN_FALL_TIME;
		coins[index].active = false;
		coins[index].bottom = false;
	}

	/// <summary>
	/// The result is combined with coinGameBias and passed straight to Mathf.Cos and Mathf.Sin in
	/// HandleCoins.
	/// </summary>
	private static float ATanFull(float adjacent, float opposite)
	{
		return 180 + Mathf.Atan2(adjacent, opposite);
	}

	private void SetState(byte newState)
	{
        state = newState;
        switch (state)
        {
            case STATE_MAIN:
				helpBox.SetActive(false);
                helpButton.SetActive(true);
                break;
            case STATE_HELP:
				helpBox.SetActive(true);
                helpButton.SetActive(false);
                break;
        }
	}

    /// <summary>
    /// Keeps quiet during the warm-up time, matching the payout hold in HandleCoins.
    /// </summary>
    private void PlaySound(int index)
    {
		if (GameState.coinGameWarmingTime <= 0)
		{
			sounder.PlayOneShot(prefabStore.sounds[index]);
		}
    }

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

    public void GoToMain()
    {
	    SetState(STATE_MAIN);
    }

    public void Back()
	{
		gameHandler.ToggleCoinGame();
	}
	
	/// <summary>
	/// Setting the key lock keeps the press that opened help from also counting as input.
	/// </summary>
	public void Help()
	{
		SetState(STATE_HELP);
		GameState.keyLock = true;
	}
}
