/*
 * Runs a vertically scrolling boat race in which the player's boat (index 0) races two
 * computer-steered boats (1 and 2) through a randomly generated field of obstacles. Initialise
 * builds a pool of obstacle sprites and shows the title panel. Start allocates the per-boat
 * velocity and timer arrays. SetState switches the panels and resets the race. In the playing and
 * score states, Update runs each frame through the computer boats, movement and collisions,
 * obstacle hits and scrolling, then the countdown; the player's input also runs while playing.
 * Every drawn y is world y minus the player's y plus cameraOffsetY, so the player stays fixed on
 * screen and the course moves past, and boats 0, 1 and 2 are read by index, so the boat arrays
 * need at least three entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatGameHandler : MonoBehaviour
{
	/// <summary>
	/// The offscreen positions park a hidden boat or pooled obstacle sprite far below view.
	/// HIDDEN_SPRAY has zero height, which flattens a splash away without disabling it.
	/// </summary>
	public static readonly Vector3 OFFSCREEN_BOAT = new Vector3(0f, -100f, -0.6f);
	public static readonly Vector3 OFFSCREEN_OBSTACLE = new Vector3(0f, -100f, -0.4f);
	/// <summary>
	/// An airborne boat's shadow sits at SHADOW_START plus SHADOW_OFFSET times the remaining air
	/// time. With 2 seconds left it is at (0.25, -0.25, 0.3), and it slides back toward the start
	/// as the jump ends.
	/// </summary>
	public static readonly Vector3 SHADOW_START = new Vector3(0f, 0f, 0.1f);
	public static readonly Vector3 SHADOW_OFFSET = new Vector3(0.125f, -0.125f, 0.1f);
	public static readonly Vector3 HIDDEN_SPRAY = new Vector3(1f, 0f, 1f);

	/// <summary>
	/// These cap sideways velocity: the first for the player's combined tilt and axis input, the
	/// second for the computer boats' steering.
	/// </summary>
	public float inputAcceleration;
	public float otherPlayerInputAcceleration;
	/// <summary>
	/// minX and maxX clamp boat x and bound the in-track area where ramps, islands and kelp may be
	/// placed. minScreenX and maxScreenX give the wider range that obstacle x is drawn from.
	/// </summary>
	public float minX;
	public float maxX;
	public float minScreenX;
	public float maxScreenX;
	public float moveSpeed;
	public float boatAcceleration;
	public float steerMagnitude;
	/// <summary>
	/// cameraOffsetY is the fixed screen y of the player's boat. startY and finishY are world y
	/// values, and a boat has finished once its y reaches finishY.
	/// </summary>
	public float cameraOffsetY;
	public float startY;
	public float finishY;
	public Transform boatGameProps;
	public Transform leftBarrier;
	public Transform rightBarrier;
	public Transform startLine;
	public Transform finishLine;
	public Transform needle;
	public Transform[] boats;
	public Transform[] boatGeometries;
	public Transform[] boatSplashs;
	public Transform[] boatShadows;
	public Transform[] avatars;
	public AudioSource sounder;
	public GameObject titleBox;
	public GameObject beginButton;
	public GameObject backButton;
	public GameObject returnButton;
	public GameObject menuButton;
	public GameObject finalBox;
	public GameObject helpBox;
	public GameObject helpButton;
	public GameObject progressBar;
	public GameObject speedo;
	public Text countDownLabel;
	public Text appraisalLabel;

	/// <summary>
	/// state decides what Update runs; only the playing and score states advance the race.
	/// </summary>
	private byte state;
	/// <summary>
	/// countDown runs from 3 to 0 at the start of a race, and countDownTime collects seconds toward
	/// the next tick.
	/// </summary>
	private byte countDown;
	private byte place;
	private int playerCount;
	/// <summary>
	/// nextObstacle is the next pooled sprite slot to fill, and it wraps at
	/// MAX_ON_SCREEN_OBSTACLES.
	/// </summary>
	private int nextObstacle;
	private float countDownTime;
	/// <summary>
	/// These are per-boat arrays, where index 0 is the player. flashingTime is the remaining
	/// hit-blink time in seconds, and airTime is the remaining jump time.
	/// </summary>
	private float[] boatVelocityX;
	private float[] boatVelocityY;
	private float[] boatX;
	private float[] boatY;
	private float[] startX;
	private float[] flashingTime;
	private float[] airTime;
	private Transform[] onScreenObstacleTransforms;
	private GameHandler gameHandler;
	private PrefabStore prefabStore;
	/// <summary>
	/// obstacles holds the whole course, with null in slots that were removed. onScreenObstacleRefs
	/// maps each pooled sprite slot to the obstacle it currently shows.
	/// </summary>
	private Obstacle[] obstacles;
	private Obstacle[] onScreenObstacleRefs;
	private TextureShower[] onScreenObstacleTextures;

	/// <summary>
	/// Allocates the velocity and timer arrays and records each boat's scene x as its race start
	/// position. It reads boatY[0], which Initialise allocates, so Initialise has to have run
	/// before Start.
	/// </summary>
	private void Start()
	{
		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
		playerCount = boats.Length;
		boatVelocityX = new float[playerCount];
		boatVelocityY = new float[playerCount];
		startX = new float[playerCount];
		flashingTime = new float[playerCount];
		airTime = new float[playerCount];

		for (int index = 0; index < playerCount; index++)
		{
			startX[index] = boats[index].localPosition.x;
		}

		startLine.localPosition = new Vector3(
			startLine.localPosition.x,
			startY + cameraOffsetY - boatY[0],
			startLine.localPosition.z);
		finishLine.localPosition = new Vector3(
			finishLine.localPosition.x,
			finishY + cameraOffsetY - boatY[0],
			finishLine.localPosition.z);
	}

	/// <summary>
	/// Each array is allocated only when it is null, so a repeat call keeps the existing arrays.
	/// The sprite pool is rebuilt only after Uninitialise has nulled onScreenObstacleTransforms.
	/// The method ends in the title state, which also resets positions and clears the course.
	/// </summary>
	public void Initialise()
	{
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
		playerCount = boats.Length;

		if (obstacles == null)
		{
			obstacles = new Obstacle[Constant.TOTAL_BOAT_COURSE_OBSTACLES];
		}

		if (boatX == null)
		{
			boatX = new float[playerCount];
		}

		if (boatY == null)
		{
			boatY = new float[playerCount];
		}

		if (onScreenObstacleTextures == null)
		{
			onScreenObstacleTextures = new TextureShower[Constant.MAX_ON_SCREEN_OBSTACLES];
		}

		if (onScreenObstacleRefs == null)
		{
			onScreenObstacleRefs = new Obstacle[Constant.MAX_ON_SCREEN_OBSTACLES];
		}

		if (onScreenObstacleTransforms == null)
		{
			onScreenObstacleTransforms = new Transform[Constant.MAX_ON_SCREEN_OBSTACLES];

			// Each pooled sprite starts parked offscreen under boatGameProps and is reused later
			// by SpawnObstacle.
			for (int index = 0; index < Constant.MAX_ON_SCREEN_OBSTACLES; index++)
			{
				GameObject instance = Instantiate(prefabStore.prefabs[PrefabStore.GO_BOAT_OBSTACLE], boatGameProps);
				onScreenObstacleTransforms[index] = instance.transform;
				instance.transform.localPosition = OFFSCREEN_OBSTACLE;
				onScreenObstacleTextures[index] = instance.GetComponent<TextureShower>();
			}
		}

		// The barrier y is taken as a remainder by BOAT_BARRIER_REPEAT, so the repeating graphic
		// wraps instead of scrolling away. The C# remainder keeps the sign: with cameraOffsetY 2,
		// boatY 13 and a repeat of 5, the result is -11 % 5 = -1.
		leftBarrier.localPosition = new Vector3(
			leftBarrier.localPosition.x,
			(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
			leftBarrier.localPosition.z);
		rightBarrier.localPosition = new Vector3(
			rightBarrier.localPosition.x,
			(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
			rightBarrier.localPosition.z);

		SetState(Constant.BOAT_STATE_MAIN);
	}

	/// <summary>
	/// During the countdown only course drawing and timers run, so the boats hold still. In the
	/// score state the player no longer steers, but the computer boats keep racing.
	/// </summary>
	private void Update()
	{
		switch (state)
		{
			case Constant.BOAT_STATE_PLAYING:
				if (countDown <= 0)
				{
					if (boatY[0] < finishY)
					{
						HandleInput();
					}
					else
					{
						// Crossing finishY stops the player and enters the score state. The
						// rewards there depend on the place set by the last HandleCollisions.
						boatVelocityX[0] = 0f;
						boatVelocityY[0] = 0f;
						boatSplashs[0].localScale = HIDDEN_SPRAY;
						SetState(Constant.BOAT_STATE_SCORE);
					}

					// HandleOtherPlayers sets velocities before HandleCollisions applies them, so
					// the computer boats respond in the same frame.
					HandleOtherPlayers();
					HandleCollisions();
				}

				HandleCourse();
				HandleTimers();
				break;

			case Constant.BOAT_STATE_SCORE:
				HandleOtherPlayers();
				HandleCollisions();
				HandleCourse();
				HandleTimers();
				break;
		}
	}

	/// <summary>
	/// Sideways velocity is the sum of device tilt and the Horizontal axis, clamped to plus or
	/// minus inputAcceleration. For example, tilt 0.4 plus axis 1 with a cap of 1 gives 1.
	/// </summary>
	private void HandleInput()
	{
		boatVelocityX[0] = Input.acceleration.x + Input.GetAxis("Horizontal");

		if (boatVelocityX[0] > inputAcceleration)
		{
			boatVelocityX[0] = inputAcceleration;
		}

		if (boatVelocityX[0] < -inputAcceleration)
		{
			boatVelocityX[0] = -inputAcceleration;
		}

		// Forward speed is pulled toward MAX_BOAT_SPEED by boatAcceleration per second, rising
		// when below the cap and falling when above it. Because of this it hovers around the cap.
		if (boatVelocityY[0] > Constant.MAX_BOAT_SPEED)
		{
			boatVelocityY[0] -= boatAcceleration * Time.deltaTime;
		}
		else
		{
			boatVelocityY[0] += boatAcceleration * Time.deltaTime;
		}

		if (airTime[0] > 0f)
		{
			boatSplashs[0].localScale = HIDDEN_SPRAY;
		}
		else
		{
			// The spray's x flips sign with GameState.flash to make it flicker. Its height is the
			// speed as a fraction of MAX_BOAT_SPEED, so half the top speed gives a spray of height
			// 0.5.
			boatSplashs[0].localScale = new Vector3(GameState.flash ? 1 : -1, boatVelocityY[0] / Constant.MAX_BOAT_SPEED, 1f);
		}

		// The needle points at 90 degrees at rest and turns 170 degrees by JUMP_BOAT_SPEED, where
		// it reaches -80.
		needle.localEulerAngles = new Vector3(0f, 0f, 90f - (boatVelocityY[0] / Constant.JUMP_BOAT_SPEED * 170f));
	}

	/// <summary>
	/// Boat 1 mirrors the player's x, and boat 2 dodges hazards and seeks ramps. Both use the same
	/// forward speed rule as the player.
	/// </summary>
	private void HandleOtherPlayers()
	{
		if (boatY[1] < finishY)
		{
			if (boatVelocityY[1] > Constant.MAX_BOAT_SPEED)
			{
				boatVelocityY[1] -= boatAcceleration * Time.deltaTime;
			}
			else
			{
				boatVelocityY[1] += boatAcceleration * Time.deltaTime;
			}

			// Boat 1 steers toward the mirror of the player's x, but only while the player is more
			// than BOAT_CENTRE_BLEED off centre; otherwise it keeps last frame's velocity. It
			// stops within BOAT_FOLLOW_BLEED of the target. For example, a player at 2 gives a
			// target of -2, so boat 1 at 0 moves left if 0 is beyond -2 plus the bleed.
			float targetX = -boatX[0];

			if (boatX[0] < -Constant.BOAT_CENTRE_BLEED || boatX[0] > Constant.BOAT_CENTRE_BLEED)
			{
				if (boatX[1] < targetX - Constant.BOAT_FOLLOW_BLEED)
				{
					boatVelocityX[1] = otherPlayerInputAcceleration;
				}
				else if (boatX[1] > targetX + Constant.BOAT_FOLLOW_BLEED)
				{
					boatVelocityX[1] = -otherPlayerInputAcceleration;
				}
				else
				{
					boatVelocityX[1] = 0f;
				}
			}

			if (airTime[1] > 0f)
			{
				boatSplashs[1].localScale = HIDDEN_SPRAY;
			}
			else
			{
				boatSplashs[1].localScale = new Vector3(GameState.flash ? 1 : -1, boatVelocityY[1] / Constant.MAX_BOAT_SPEED, 1f);
			}
		}
		else
		{
			boatVelocityX[1] = 0f;
			// A finished computer boat keeps creeping forward at 0.1 with no steering, whereas the
			// player stops at zero.
			boatVelocityY[1] = 0.1f;
			boatSplashs[1].localScale = HIDDEN_SPRAY;
		}

		if (boatY[2] < finishY)
		{
			if (boatVelocityY[2] > Constant.MAX_BOAT_SPEED)
			{
				boatVelocityY[2] -= boatAcceleration * Time.deltaTime;
			}
			else
			{
				boatVelocityY[2] += boatAcceleration * Time.deltaTime;
			}

			// Boat 2's sideways velocity is reset every frame and then set by the obstacles in
			// range. When several obstacles match, the last one in array order decides.
			boatVelocityX[2] = 0f;

			foreach (Obstacle obstacle in obstacles)
			{
				if (obstacle != null)
				{
					// Types 0, 2 and 3 are hazards, so the right-hand boat steers away from any
					// within 5 units ahead and 1 sideways. An obstacle exactly at the boat's x leaves
					// its velocity at zero.
					if (obstacle.type == Constant.BOAT_OBSTACLE_ROCK || obstacle.type == Constant.BOAT_OBSTACLE_ISLAND || obstacle.type == Constant.BOAT_OBSTACLE_KELP)
					{
						if (obstacle.y > boatY[2] && obstacle.y < boatY[2] + Constant.BOAT_AVOID_RANGE_Y
							&& obstacle.x > boatX[2] - Constant.BOAT_AVOID_RANGE_X && obstacle.x < boatX[2] + Constant.BOAT_AVOID_RANGE_X)
						{
							if (obstacle.x > boatX[2])
							{
								boatVelocityX[2] = -otherPlayerInputAcceleration;
							}
							else if (obstacle.x < boatX[2])
							{
								boatVelocityX[2] = otherPlayerInputAcceleration;
							}
						}
					}

					// Ramps within range ahead are steered toward at any sideways distance, unlike
					// hazards, which must also be within BOAT_AVOID_RANGE_X.
					if (obstacle.type == Constant.BOAT_OBSTACLE_RAMP && obstacle.y > boatY[2] && obstacle.y < boatY[2] + Constant.BOAT_AVOID_RANGE_Y)
					{
						if (obstacle.x < boatX[2])
						{
							boatVelocityX[2] = -otherPlayerInputAcceleration;
						}
						else if (obstacle.x > boatX[2])
						{
							boatVelocityX[2] = otherPlayerInputAcceleration;
						}
					}
				}
			}

			if (airTime[2] > 0f)
			{
				boatSplashs[2].localScale = HIDDEN_SPRAY;
			}
			else
			{
				boatSplashs[2].localScale = new Vector3(GameState.flash ? 1 : -1, boatVelocityY[2] / Constant.MAX_BOAT_SPEED, 1f);
			}
		}
		else
		{
			boatVelocityX[2] = 0f;
			boatVelocityY[2] = 0.1f;
			boatSplashs[2].localScale = HIDDEN_SPRAY;
		}
	}

	/// <summary>
	/// Also moves every boat. x advances by velocity times moveSpeed and is clamped to [minX,
	/// maxX], while y advances by velocity alone. It then draws the boats, resolves boat-to-boat
	/// hits and ranks the player.
	/// </summary>
	private void HandleCollisions()
	{
		Transform player = boats[0];

		for (int index = 0; index < playerCount; index++)
		{
			boatX[index] += boatVelocityX[index] * moveSpeed * Time.deltaTime;

			if (boatX[index] < minX)
			{
				boatX[index] = minX;
			}

			if (boatX[index] > maxX)
			{
				boatX[index] = maxX;
			}

			boatY[index] += boatVelocityY[index] * Time.deltaTime;
			boatGeometries[index].localEulerAngles = new Vector3(0f, 0f, boatVelocityX[index] * steerMagnitude);

			// A hit boat, the player included, blinks between its track position and
			// OFFSCREEN_BOAT in step with GameState.flash until flashingTime runs out.
			if (flashingTime[index] > 0f)
			{
				flashingTime[index] -= Time.deltaTime;

				if (GameState.flash)
				{
					if (index == 0)
					{
						player.localPosition = new Vector3(
							boatX[index],
							cameraOffsetY,
							player.localPosition.z);
					}
					else
					{
						boats[index].localPosition = new Vector3(
							boatX[index],
							boatY[index] + cameraOffsetY - boatY[0],
							boats[index].localPosition.z);
					}
				}
				else
				{
					boats[index].localPosition = OFFSCREEN_BOAT;
				}
			}
			else
			{
				if (index == 0)
				{
					player.localPosition = new Vector3(
						boatX[index],
						cameraOffsetY,
						player.localPosition.z);
				}
				else
				{
					boats[index].localPosition = new Vector3(
						boatX[index],
						boatY[index] + cameraOffsetY - boatY[0],
						boats[index].localPosition.z);
				}
			}

			if (airTime[index] > 0f)
			{
				airTime[index] -= Time.deltaTime;
			}

			// The progress marker moves from -0.5 at the start to 0.5 at finishY, so halfway gives
			// 0.
			avatars[index].localPosition = new Vector3(-0.5f + (boatY[index] / finishY), 0f, avatars[index].localPosition.z);
		}

		for (int index = 0; index < playerCount; index++)
		{
			// Airborne boats and blinking boats skip boat-to-boat hits. Each boat is checked in
			// its own pass, so every grounded, non-blinking boat in an overlapping pair is slowed
			// to MIN_BOAT_SPEED and starts blinking.
			if (airTime[index] > 0f)
			{
				boatShadows[index].localPosition = SHADOW_START + (SHADOW_OFFSET * airTime[index]);
			}
			else if (flashingTime[index] <= 0f)
			{
				for (int other = 0; other < playerCount; other++)
				{
					if (index != other && boatX[index] > boatX[other] - Constant.BOAT_COLLISION_RANGE_X && boatX[index] < boatX[other] + Constant.BOAT_COLLISION_RANGE_X
						&& boatY[index] > boatY[other] - Constant.BOAT_COLLISION_RANGE_Y && boatY[index] < boatY[other] + Constant.BOAT_COLLISION_RANGE_Y)
					{
						flashingTime[index] = Constant.BOAT_FLASH_TIME;
						boatVelocityY[index] = Constant.MIN_BOAT_SPEED;

						// The hit sound plays when the player is the one hit, or when the boat
						// touched is ahead of the player.
						if (boatY[other] > boatY[0] || index == 0)
						{
							PlaySound(PrefabStore.SND_HIT);
						}
					}
				}
			}
		}

		// Place depends on how many computer boats the player is strictly ahead of, and a tie
		// counts as behind. For example, equal y with boat 1 while ahead of boat 2 gives second
		// place.
		if (boatY[0] > boatY[1])
		{
			if (boatY[0] > boatY[2])
			{
				place = Constant.BOAT_FIRST_PLACE;
			}
			else
			{
				place = Constant.BOAT_SECOND_PLACE;
			}
		}
		else
		{
			if (boatY[0] > boatY[2])
			{
				place = Constant.BOAT_SECOND_PLACE;
			}
			else
			{
				place = Constant.BOAT_THIRD_PLACE;
			}
		}
	}

	/// <summary>
	/// For each remaining obstacle, it tests every non-blinking boat for overlap and shows
	/// obstacles entering a window ahead of the player. It then scrolls the barriers, the start and
	/// finish lines and the pooled sprites to the player's y.
	/// </summary>
	private void HandleCourse()
	{
		foreach (Obstacle obstacle in obstacles)
		{
			if (obstacle != null)
			{
				for (int index = 0; index < playerCount; index++)
				{
					if (flashingTime[index] <= 0f && boatX[index] > obstacle.x - Constant.BOAT_COLLISION_RANGE_X && boatX[index] < obstacle.x + Constant.BOAT_COLLISION_RANGE_X
						&& boatY[index] > obstacle.y - Constant.BOAT_COLLISION_RANGE_Y && boatY[index] < obstacle.y + Constant.BOAT_COLLISION_RANGE_Y)
					{
						switch (obstacle.type)
						{
							// Rocks and kelp are passed over while a boat is airborne, but islands
							// hit even in the air.
							case Constant.BOAT_OBSTACLE_ROCK:
							case Constant.BOAT_OBSTACLE_KELP:
								if (airTime[index] <= 0f)
								{
									flashingTime[index] = Constant.BOAT_FLASH_TIME;
									boatVelocityY[index] = Constant.MIN_BOAT_SPEED;

									if (boatY[index] > boatY[0] || index == 0)
									{
										PlaySound(PrefabStore.SND_HIT);
									}
								}

								break;

							case Constant.BOAT_OBSTACLE_ISLAND:
								flashingTime[index] = Constant.BOAT_FLASH_TIME;
								boatVelocityY[index] = Constant.MIN_BOAT_SPEED;

								if (boatY[index] > boatY[0] || index == 0)
								{
									PlaySound(PrefabStore.SND_HIT);
								}

								break;

							// A ramp sets speed to JUMP_BOAT_SPEED and starts a jump only when
							// airTime is at most BOAT_MIN_RAMP_AIR. A boat therefore relaunches
							// only once its remaining air time has fallen that far.
							case Constant.BOAT_OBSTACLE_RAMP:
								if (airTime[index] <= Constant.BOAT_MIN_RAMP_AIR)
								{
									airTime[index] = Constant.BOAT_AIR_TIME;
									boatVelocityY[index] = Constant.JUMP_BOAT_SPEED;

									if (boatY[index] > boatY[0] || index == 0)
									{
										PlaySound(PrefabStore.SND_HOP);
									}
								}

								break;
						}
					}
				}

				// Obstacles lying between BOAT_MIN_OBSTACLE_EXTENT and BOAT_MAX_OBSTACLE_EXTENT
				// ahead of the player get a pooled sprite. SpawnObstacle ignores any that are
				// already shown.
				if (obstacle.y > (boatY[0] + Constant.BOAT_MIN_OBSTACLE_EXTENT) && obstacle.y < boatY[0] + Constant.BOAT_MAX_OBSTACLE_EXTENT)
				{
					SpawnObstacle(obstacle);
				}
			}
		}

		leftBarrier.localPosition = new Vector3(
			leftBarrier.localPosition.x,
			(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
			leftBarrier.localPosition.z);
		rightBarrier.localPosition = new Vector3(
			rightBarrier.localPosition.x,
			(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
			rightBarrier.localPosition.z);
		startLine.localPosition = new Vector3(
			startLine.localPosition.x,
			startY + cameraOffsetY - boatY[0],
			startLine.localPosition.z);
		finishLine.localPosition = new Vector3(
			finishLine.localPosition.x,
			finishY + cameraOffsetY - boatY[0],
			finishLine.localPosition.z);

		// Every pooled sprite that holds an obstacle is redrawn at that obstacle's world y
		// relative to the player.
		for (int index = 0; index < Constant.MAX_ON_SCREEN_OBSTACLES; index++)
		{
			if (onScreenObstacleTransforms[index] != null && onScreenObstacleRefs[index] != null)
			{
				onScreenObstacleTransforms[index].localPosition = new Vector3(
					onScreenObstacleRefs[index].x,
					onScreenObstacleRefs[index].y + cameraOffsetY - boatY[0],
					onScreenObstacleTransforms[index].localPosition.z);
			}
		}
	}

	/// <summary>
	/// Fills the next slot of a ring of pooled sprites. Once all MAX_ON_SCREEN_OBSTACLES slots are
	/// used, the oldest slot is taken over, and its previous obstacle keeps its onScreen flag, so
	/// it is not shown again.
	/// </summary>
	private void SpawnObstacle(Obstacle obstacle)
	{
		if (!obstacle.onScreen)
		{
			obstacle.onScreen = true;
			onScreenObstacleRefs[nextObstacle] = obstacle;
			onScreenObstacleTransforms[nextObstacle].localPosition = new Vector3(
				obstacle.x,
				obstacle.y + cameraOffsetY - boatY[0],
				onScreenObstacleTransforms[nextObstacle].localPosition.z);
			// The type picks a cell in a two-column sprite sheet: column type % 2 and row type /
			// 2. Type 3 maps to (1, 1) and type 2 to (0, 1).
			onScreenObstacleTextures[nextObstacle].SetUv(obstacle.type % 2, obstacle.type / 2);
			nextObstacle++;

			if (nextObstacle >= Constant.MAX_ON_SCREEN_OBSTACLES)
			{
				nextObstacle = 0;
			}
		}
	}

	/// <summary>
	/// Each time more than one second has built up, the countdown drops by one and the timer
	/// resets, discarding the excess. From 3 it shows 2 and 1 with the countdown sound, then plays
	/// the go sound and hides the label at 0.
	/// </summary>
	private void HandleTimers()
	{
		if (countDown > 0)
		{
			if (countDownTime > 1f)
			{
				countDown--;
				countDownLabel.text = "" + countDown;
				countDownTime = 0f;

				if (countDown <= 0)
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
				countDownTime += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Sets which panels show for the new state and performs that state's resets. Unknown values
	/// fall through to the main state.
	/// </summary>
	private void SetState(byte newState)
	{
		state = newState;

		switch (state)
		{
			case Constant.BOAT_STATE_MAIN:
			default:
				titleBox.SetActive(true);
				beginButton.SetActive(true);
				backButton.SetActive(true);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				finalBox.SetActive(false);
				countDownLabel.gameObject.SetActive(false);
				progressBar.SetActive(false);
				speedo.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(true);

				// The title screen places the boats at x 0, -3 and 3 on the start line. The race
				// itself starts from the scene positions saved in startX.
				boatX[0] = 0f;
				boatX[1] = -3f;
				boatX[2] = 3f;

				for (int index = 0; index < playerCount; index++)
				{
					boatY[index] = 0f;
					boatGeometries[index].localEulerAngles = new Vector3(0f, 0f, 0f);
					boatSplashs[index].localScale = HIDDEN_SPRAY;
					avatars[index].localPosition = new Vector3(-0.5f, 0f, avatars[index].localPosition.z);
				}

				boats[0].localPosition = new Vector3(
					boatX[0],
					cameraOffsetY,
					boats[0].localPosition.z);
				boats[1].localPosition = new Vector3(
					boatX[1],
					boatY[1] + cameraOffsetY - boatY[0],
					boats[1].localPosition.z);
				boats[2].localPosition = new Vector3(
					boatX[2],
					boatY[2] + cameraOffsetY - boatY[0],
					boats[2].localPosition.z);

				leftBarrier.localPosition = new Vector3(
					leftBarrier.localPosition.x,
					(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
					leftBarrier.localPosition.z);
				rightBarrier.localPosition = new Vector3(
					rightBarrier.localPosition.x,
					(cameraOffsetY - boatY[0]) % Constant.BOAT_BARRIER_REPEAT,
					rightBarrier.localPosition.z);
				startLine.localPosition = new Vector3(
					startLine.localPosition.x,
					startY + cameraOffsetY - boatY[0],
					startLine.localPosition.z);
				finishLine.localPosition = new Vector3(
					finishLine.localPosition.x,
					finishY + cameraOffsetY - boatY[0],
					finishLine.localPosition.z);

				ClearMap();
				break;

			case Constant.BOAT_STATE_PLAYING:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(true);
				menuButton.SetActive(false);
				finalBox.SetActive(false);
				countDownLabel.gameObject.SetActive(true);
				progressBar.SetActive(true);
				speedo.SetActive(true);
				helpBox.SetActive(false);
				helpButton.SetActive(false);

				needle.localEulerAngles = new Vector3(0f, 0f, 90f);

				for (int index = 0; index < playerCount; index++)
				{
					boatX[index] = startX[index];
					boatY[index] = 0f;
					boatVelocityY[index] = Constant.MIN_BOAT_SPEED;
					boatVelocityX[index] = 0f;
					flashingTime[index] = 0f;
					airTime[index] = 0f;
				}

				// A new course is generated for every race, and the countdown starts at 3.
				GenerateMap();
				place = Constant.BOAT_FIRST_PLACE;
				countDown = 3;
				countDownLabel.text = "" + countDown;
				break;

			case Constant.BOAT_STATE_SCORE:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(true);
				menuButton.SetActive(true);
				finalBox.SetActive(true);
				countDownLabel.gameObject.SetActive(false);
				progressBar.SetActive(true);
				speedo.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(false);

				// Rewards are granted once, on entering the score state, from the place set during
				// the race, and third place earns nothing. The course is then cleared, so boats
				// still racing meet no more obstacles.
				switch (place)
				{
					case Constant.BOAT_FIRST_PLACE:
					default:
						appraisalLabel.text = GameState.language.GetText("firstPlace") + gameHandler.GetSmiley(Constant.SURPRISE);
						gameHandler.IncreaseTokens(Constant.BOAT_FIRST_PLACE_TOKENS);
						gameHandler.GiveTrophy(Constant.TROPHY_WIN_BOAT);
						break;

					case Constant.BOAT_SECOND_PLACE:
						appraisalLabel.text = GameState.language.GetText("secondPlace") + gameHandler.GetSmiley(Constant.GRIN);
						gameHandler.IncreaseTokens(Constant.BOAT_SECOND_PLACE_TOKENS);
						break;

					case Constant.BOAT_THIRD_PLACE:
						appraisalLabel.text = GameState.language.GetText("thirdPlace") + gameHandler.GetSmiley(Constant.SAD);
						break;
				}

				ClearMap();
				break;

			// Help only swaps panels. Update does nothing in this state, and Help also sets
			// GameState.keyLock.
			case Constant.BOAT_STATE_HELP:
				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				finalBox.SetActive(false);
				countDownLabel.gameObject.SetActive(false);
				progressBar.SetActive(false);
				speedo.SetActive(false);
				helpBox.SetActive(true);
				helpButton.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Fills every course slot with a random obstacle, then removes obstacles that sit too close
	/// together.
	/// </summary>
	private void GenerateMap()
	{
		for (int index = 0; index < Constant.TOTAL_BOAT_COURSE_OBSTACLES; index++)
		{
			float obstacleX = Random.Range(minScreenX, maxScreenX);
			// Random.Range with ints excludes the upper bound, so each roll equal to 0 is a 1 in N
			// chance. Obstacles outside [minX, maxX] are always rocks. Inside, a ramp roll comes
			// first, then an island roll and a kelp roll, and kelp wins when both of those hit.
			int type = Random.Range(0, Constant.BOAT_RAMP_CHANCE) == 0 && obstacleX > minX && obstacleX < maxX ? Constant.BOAT_OBSTACLE_RAMP : Constant.BOAT_OBSTACLE_ROCK;

			if (type == Constant.BOAT_OBSTACLE_ROCK)
			{
				if (obstacleX > minX && obstacleX < maxX)
				{
					if (Random.Range(0, Constant.BOAT_ISLAND_CHANCE) == 0)
					{
						type = Constant.BOAT_OBSTACLE_ISLAND;
					}

					if (Random.Range(0, Constant.BOAT_KELP_CHANCE) == 0)
					{
						type = Constant.BOAT_OBSTACLE_KELP;
					}
				}
			}

			obstacles[index] = new Obstacle((byte) type, obstacleX, Random.Range(Constant.MIN_BOAT_OBSTACLE_Y, Constant.MAX_BOAT_OBSTACLE_Y));
		}

		// An obstacle is dropped when another lies within 0.75 in both x and y. The earlier index
		// is nulled first, and nulls are skipped after that, so of a close pair the earlier one
		// goes and the later one stays.
		for (int indexA = 0; indexA < Constant.TOTAL_BOAT_COURSE_OBSTACLES; indexA++)
		{
			for (int indexB = 0; indexB < Constant.TOTAL_BOAT_COURSE_OBSTACLES; indexB++)
			{
				if (indexA != indexB && obstacles[indexA] != null && obstacles[indexB] != null
					&& obstacles[indexA].x > obstacles[indexB].x - 0.75f && obstacles[indexA].x < obstacles[indexB].x + 0.75f
					&& obstacles[indexA].y > obstacles[indexB].y - 0.75f && obstacles[indexA].y < obstacles[indexB].y + 0.75f)
				{
					obstacles[indexA] = null;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Nulls the whole course. It uses onScreenObstacleTransforms, so it has to run before
	/// Uninitialise destroys them.
	/// </summary>
	private void ClearMap()
	{
		for (int index = 0; index < Constant.TOTAL_BOAT_COURSE_OBSTACLES; index++)
		{
			if (obstacles[index] != null)
			{
				obstacles[index] = null;
			}
		}

		// The pooled sprites let go of the cleared obstacles and leave the screen.
		for (int index = 0; index < Constant.MAX_ON_SCREEN_OBSTACLES; index++)
		{
			onScreenObstacleRefs[index] = null;
			onScreenObstacleTransforms[index].localPosition = OFFSCREEN_OBSTACLE;
		}
	}

	/// <summary>
	/// Plays a clip from the prefab store's sound list as a one-shot on sounder, so clips can
	/// overlap.
	/// </summary>
	private void PlaySound(int index)
	{
		sounder.PlayOneShot(prefabStore.sounds[index]);
	}

	/// <summary>
	/// Maps the global sound level to the audio source volume: low is 0.25, high is 1, and off or
	/// any other value is 0.
	/// </summary>
	public void UpdateVolume()
	{
		switch (GameState.soundLevel)
		{
			case Constant.LEVEL_OFF:
			default:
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

	public void Begin()
	{
		SetState(Constant.BOAT_STATE_PLAYING);
	}

	public void GoToMain()
	{
		SetState(Constant.BOAT_STATE_MAIN);
	}

	/// <summary>
	/// Destroys the pooled obstacle sprites and nulls the array, so the next Initialise builds a
	/// new pool. The texture and slot arrays are kept and refilled at that point.
	/// </summary>
	private void Uninitialise()
	{
		for (int index = 0; index < Constant.MAX_ON_SCREEN_OBSTACLES; index++)
		{
			Destroy(onScreenObstacleTransforms[index].gameObject);
		}

		onScreenObstacleTransforms = null;
	}

	/// <summary>
	/// Clears the course while the sprites still exist, destroys the pool, then hands control back
	/// through the game handler's boat toggle.
	/// </summary>
	public void Back()
	{
		ClearMap();
		Uninitialise();
		gameHandler.ToggleBoatGame();
	}

	public void Help()
	{
		SetState(Constant.BOAT_STATE_HELP);
		GameState.keyLock = true;
	}
}
