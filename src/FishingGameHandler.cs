using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Runs one round of the fishing mini-game as a state machine (0 start, 1 play, 2 final score, 3
/// help). It pools the props, moves them, handles catching and scoring, and pays out tokens.
/// </summary>
public class FishingGameHandler : MonoBehaviour {

	public float inputAcceleration;

	public float minHookY;
	public float maxHookY;
	public float collectHookY;

	public float minFishX;
	public float maxFishX;
	public float minFishY;
	public float maxFishY;

	public float fishZ;
	public float jellyZ;
	public float eelZ;
	public float bigFishZ;
	public float kelpZ;

	public float moveSpeed;
	public float swimSpeed;

	public float playTime;

	public float zappyFrameTime;
	public float zapTime;

	public Transform fishingGameProps;
	public Transform hook;
	public AudioSource sounder;

	public GameObject titleBox;
	public GameObject beginButton;
	public GameObject backButton;
	public GameObject returnButton;
	public GameObject menuButton;
	public GameObject scoreBox;
	public GameObject finalBox;
	public GameObject helpBox;
	public GameObject helpButton;
	public GameObject stopwatch;
	public GameObject hookFish;
	public GameObject hookJelly;
	public GameObject hookBigFish;
	public GameObject hookKelp;
	public GameObject zappy;
	public GameObject zappyLine;
	public GameObject highScoreBox;

	public Text scoreLabel;
	public Text finalScoreLabel;
	public Text appraisalLabel;
	public Text timerLabel;
	public Text highScoreLabel;

	private bool hasInitialised = false;
	private bool zappyFrame = false;
	private bool highScoreUpdated = false;

	/// <summary>
	/// Parking spot for pooled props. Every loop treats localPosition.y &gt; -50 as "in play", so
	/// any new active area must stay above -50.
	/// </summary>
	public static readonly Vector3 OFFSCREEN = new Vector3(0f, -100f, 0f);

	private byte state = 0;
	private byte onHook = 0;

	private int fishedFish = 0;

	private int lastFish = 0;
	private int lastJelly = 0;
	private int lastEel = 0;
	private int lastKelp = 0;
	private int zappingEel;

	private int lastTimeLeft = 0;

	private float lastUpdate = 0;

	private float hookY;
	private float accelerationY;
	private float fishScaleX;
	private float jellyScaleX;
	private float eelScaleX;
	private float bigFishScaleX;
	private float kelpScaleX;
	private float timeLeft;
	private float zappyFrameTick = 0;
	private float zapTick = 0;
	private float initialAccelerationY;

	private Vector3 swimVector;

	private Transform bigFish;

	private Transform[] fishs;
	private Transform[] jellies;
	private Transform[] eels;
	private Transform[] kelps;

	private GameHandler gameHandler;
	private PrefabStore prefabStore;

	/// <summary>
	/// Pools are built only when their arrays are null, so calling again reuses them. Base x scales
	/// are read once from the first copy for later flipping.
	/// </summary>
	public void Initialise() {

		if (!hasInitialised) {

			hasInitialised = true;

		}

		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();

		swimVector = new Vector3(swimSpeed, 0f, 0f);

		zappy.SetActive(false);
		zappyLine.SetActive(false);

		if (fishs == null) {

			fishs = new Transform[8];
			for (int a = 0; a < 8; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[28], fishingGameProps);

				fishs[a] = copy.transform;
				fishs[a].localPosition = OFFSCREEN;

			}
			// Unflipped prefab scale. Spawns multiply it by ±1 for direction.
			fishScaleX = fishs[0].localScale.x;

		}

		if (jellies == null) {

			jellies = new Transform[8];
			for (int a = 0; a < 8; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[29], fishingGameProps);

				jellies[a] = copy.transform;
				jellies[a].localPosition = OFFSCREEN;

			}
			jellyScaleX = jellies[0].localScale.x;

		}

		if (eels == null) {

			eels = new Transform[8];
			for (int a = 0; a < 8; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[30], fishingGameProps);

				eels[a] = copy.transform;
				eels[a].localPosition = OFFSCREEN;

			}
			eelScaleX = eels[0].localScale.x;

		}

		if (kelps == null) {

			kelps = new Transform[8];
			for (int a = 0; a < 8; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[32], fishingGameProps);

				kelps[a] = copy.transform;
				kelps[a].localPosition = OFFSCREEN;

			}
			kelpScaleX = kelps[0].localScale.x;

		}

		if (bigFish == null) {

			GameObject copy = Instantiate(prefabStore.prefabs[31], fishingGameProps);

			bigFish = copy.transform;
			bigFish.localPosition = OFFSCREEN;
			bigFishScaleX = bigFish.localScale.x;

		}

		SetState(0);

	}

	void Update () {

		switch (state) {

			case 0: {

			} break;

			case 1: {

				// During a zap the hook is frozen and input is ignored until zapTick runs out.
				// Only then is the zapping eel removed and control returned.
				if (zapTick > 0) {

					accelerationY = 0f;

					zappy.SetActive(zappyFrame);
					zappyLine.SetActive(zappyFrame);

					zapTick -= Time.deltaTime;

				} else {

					if (zappingEel > -1) {

						eels[zappingEel].localPosition = OFFSCREEN;

						zappingEel = -1;

					}

					// Input must run before HandlePhysics so this frame's accelerationY moves the
					// hook.
					HandleInput();

					zappy.SetActive(false);
					zappyLine.SetActive(false);

				}

				HandlePhysics();

				HandleFish();
				HandleJellies();
				HandleEels();
				HandleKelps();

				HandleTimers();

			} break;

			case 2: {

			} break;

		}

	}

	private void HandleInput() {

		float iPadAccel = 0f;

		if (initialAccelerationY > 0f) {

			// Tilt is measured against the device angle captured at Begin. Example: with
			// initialAccelerationY = 0.5, a reading of -0.5 gives 0 and a reading of -0.25 gives
			// +0.5. A value of 0 disables tilt.
			iPadAccel = (Input.acceleration.y + initialAccelerationY) * (1f / initialAccelerationY);

		}

		accelerationY = (iPadAccel) + Input.GetAxis("Vertical") * inputAcceleration;
		// Tilt and axis input are summed, then clamped to ±inputAcceleration.
		if (accelerationY > inputAcceleration) accelerationY = inputAcceleration;
		if (accelerationY < -inputAcceleration) accelerationY = -inputAcceleration;

		Touch[] touches = null;
		if (GameState.android) {

			touches = Input.touches;

		} else {

			if (Input.GetMouseButton(0)) {

				// Off Android a held mouse button is dressed as a single touch so one test covers
				// both. Its fingerId stays 0.
				touches = new Touch[1];
				touches[0].position = Input.mousePosition;

			}

		}

		bool anyPress = false;

		// Presses over UI elements are ignored so buttons don't also kick the catch.
		if ((touches != null && touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId) && !EventSystem.current.IsPointerOverGameObject()) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {

			anyPress = true;

		}

		if (!GameState.keyLock) {

			if (anyPress) {

				KickFish();

			}

		}

		// Press is edge-triggered. Holding kicks only on the first frame, because keyLock stays
		// set until release. keyLock is shared static state.
		GameState.keyLock = anyPress;

	}

	private void HandlePhysics() {

		hookY += accelerationY * moveSpeed * Time.deltaTime;

		if (hookY < minHookY) {

			hookY = minHookY;

		} else if (hookY > maxHookY) {

			hookY = maxHookY;

		}

		// Collecting happens once the hook rises past collectHookY. This needs collectHookY below
		// maxHookY, or it can never trigger.
		if (hookY > collectHookY) {

			Collect();

		}

		hook.localPosition = new Vector3(hook.localPosition.x, hookY, hook.localPosition.z);

	}

	private void HandleFish() {

		for (int a = 0; a < 8; a++) {

			Transform fish = fishs[a];

			if (fish.localPosition.y > -50f) {

				// Sign of localScale.x encodes heading: positive scale swims toward -x, negative
				// toward +x. The Spawn methods set the sign so each prop heads into the play area.
				fish.Translate((fish.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(fish.localPosition)) {

					Catch(fish, 1);

				}

				// The 0.5 margin lets a prop spawned exactly at minFishX/maxFishX survive its
				// first frames. It is parked only once it drifts past the far edge.
				if (fish.localPosition.x < minFishX - 0.5f || fish.localPosition.x > maxFishX + 0.5f) {

					fish.localPosition = OFFSCREEN;

				}

			}

		}

		if (bigFish.localPosition.y > -50f) {

			bigFish.Translate((bigFish.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

			if (HookIsCatching(bigFish.localPosition)) {

				Catch(bigFish, 4);

			}

			if (bigFish.localPosition.x < minFishX - 0.5f || bigFish.localPosition.x > maxFishX + 0.5f) {

				bigFish.localPosition = OFFSCREEN;

			}

		}

	}

	private void HandleJellies() {

		for (int a = 0; a < 8; a++) {

			Transform jelly = jellies[a];

			if (jelly.localPosition.y > -50f) {

				jelly.Translate((jelly.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(jelly.localPosition)) {

					Catch(jelly, 2);

				}

				if (jelly.localPosition.x < minFishX - 0.5f || jelly.localPosition.x > maxFishX + 0.5f) {

					jelly.localPosition = OFFSCREEN;

				}

			}

		}

	}

	private void HandleEels() {

		for (int a = 0; a < 8; a++) {

			Transform eel = eels[a];

			if (eel.localPosition.y > -50f && a != zappingEel) {

				// While a zap runs, every other eel swims away from x = 0 and is flipped to face
				// that way. The y scale comes from the last spawned eel, since all eels share one
				// prefab.
				if (zappingEel > -1) {

					if (eel.localPosition.x < 0f) {

						eel.Translate(-swimVector * Time.deltaTime);
						eel.localScale = new Vector3(eelScaleX, eels[lastEel].localScale.y, 1f);

					}

					if (eel.localPosition.x > 0f) {

						eel.Translate(swimVector * Time.deltaTime);
						eel.localScale = new Vector3(-eelScaleX, eels[lastEel].localScale.y, 1f);

					}

				} else {

					eel.Translate((eel.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				}

				if (HookIsBelow(eel.localPosition)) {

					// Remembering the eel lets Update park it once the zap ends. It also keeps it
					// frozen and skipped by this loop meanwhile.
					zappingEel = a;
					Zap();
					// The zap already emptied the hook, so this only plays the lose sound when
					// something was held.
					KickFish();

				}

				if (eel.localPosition.x < minFishX - 0.5f || eel.localPosition.x > maxFishX + 0.5f) {

					eel.localPosition = OFFSCREEN;

				}

			}

		}

	}

	private void HandleKelps() {

		for (int a = 0; a < 8; a++) {

			Transform kelp = kelps[a];

			if (kelp.localPosition.y > -50f) {

				kelp.Translate((kelp.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(kelp.localPosition)) {

					Catch(kelp, 5);

				}

				if (kelp.localPosition.x < minFishX - 0.5f || kelp.localPosition.x > maxFishX + 0.5f) {

					kelp.localPosition = OFFSCREEN;

				}

			}

		}

	}

	private void HandleTimers() {

		// Spawn rolls happen about once a second, not every frame. Fish have a 50% chance, and a
		// fish is forced when none is on screen. Other props unlock at 3, 5, 10 and 25 caught.
		if (lastUpdate < 0) {

			if (UnityEngine.Random.Range(0, 2) == 0 || (!FishAreOnScreen())) {

				SpawnFish();

			}

			if (fishedFish >= 3 && UnityEngine.Random.Range(0, 5) == 0) {

				SpawnJelly();

			}

			if (fishedFish >= 10 && UnityEngine.Random.Range(0, 5) == 0) {

				SpawnEel();

			}

			// Only one big fish exists. It is not respawned while it is still in play.
			if (fishedFish >= 25 && UnityEngine.Random.Range(0, 10) == 0 && bigFish.localPosition.y < -50f) {

				bool fromRight = UnityEngine.Random.Range(0, 2) == 0;

				bigFish.localPosition = new Vector3(fromRight ? minFishX : maxFishX, minFishY, bigFishZ);
				bigFish.localScale = new Vector3(bigFishScaleX * (fromRight ? -1 : 1), bigFish.localScale.y, 1f);

			}

			if (fishedFish >= 5 && UnityEngine.Random.Range(0, 10) == 0) {

				SpawnKelp();

			}

			lastUpdate = 1f;

		} else {

			lastUpdate -= Time.deltaTime;

		}

		zappyFrameTick += Time.deltaTime;

		if (zappyFrameTick >= zappyFrameTime) {

			zappyFrame = !zappyFrame;
			zappyFrameTick = 0;

		}

		timeLeft -= Time.deltaTime;

		int timeLeftInt = (int)timeLeft;

		// The label text is rebuilt only when the whole-second value changes.
		if (timeLeftInt != lastTimeLeft) {

			timerLabel.text = "" + timeLeftInt;

		}

		lastTimeLeft = timeLeftInt;

		if (timeLeft <= 0f) {

			SetState(2);

		}

	}

	private bool HookIsCatching(Vector3 position) {

		// Hit box is 1.5 x 1.5 centred on x = 0 and the hook height. It only catches with an empty
		// hook and while no zap runs, so one hook holds at most one thing.
		return zapTick <= 0 && onHook == 0 && position.x > -0.75f && position.x < 0.75f && position.y > hookY - 0.75f && position.y < hookY + 0.75f;

	}

	private bool HookIsBelow(Vector3 position) {

		// The eel must be in the narrow centre column (|x| < 0.25) and anywhere above the hook,
		// touching the line rather than the hook.
		return position.x > -0.25f && position.x < 0.25f && position.y > hookY;

	}

	private void SpawnFish() {

		bool fromRight = UnityEngine.Random.Range(0, 2) == 0;

		// Pools are reused round-robin. A ninth spawn reuses the slot of the first, even if that
		// prop is still on screen.
		fishs[lastFish].localPosition = new Vector3(fromRight ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), fishZ);
		fishs[lastFish].localScale = new Vector3(fishScaleX * (fromRight ? -1 : 1), fishs[lastFish].localScale.y, 1f);

		lastFish++;
		if (lastFish >= 8) {

			lastFish = 0;

		}

	}

	private void SpawnJelly() {

		bool fromRight = UnityEngine.Random.Range(0, 2) == 0;

		jellies[lastJelly].localPosition = new Vector3(fromRight ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), jellyZ);
		jellies[lastJelly].localScale = new Vector3(jellyScaleX * (fromRight ? -1 : 1), jellies[lastJelly].localScale.y, 1f);

		lastJelly++;
		if (lastJelly >= 8) {

			lastJelly = 0;

		}

	}

	private void SpawnEel() {

		bool fromRight = UnityEngine.Random.Range(0, 2) == 0;

		eels[lastEel].localPosition = new Vector3(fromRight ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), eelZ);
		eels[lastEel].localScale = new Vector3(eelScaleX * (fromRight ? -1 : 1), eels[lastEel].localScale.y, 1f);

		lastEel++;
		if (lastEel >= 8) {

			lastEel = 0;

		}

	}

	private void SpawnKelp() {

		bool fromRight = UnityEngine.Random.Range(0, 2) == 0;

		kelps[lastKelp].localPosition = new Vector3(fromRight ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), kelpZ);
		kelps[lastKelp].localScale = new Vector3(kelpScaleX * (fromRight ? -1 : 1), kelps[lastKelp].localScale.y, 1f);

		lastKelp++;
		if (lastKelp >= 8) {

			lastKelp = 0;

		}

	}

	private bool FishAreOnScreen() {

		foreach (Transform fish in fishs) {

			if (fish.localPosition.y > -50f) {

				return true;

			}

		}

		return false;

	}

	private void KickFish() {

		if (onHook > 0) {

			PlaySound(14);

		}

		onHook = 0;
		UpdateHook();

	}
	
	private void UpdateHook() {

		hookFish.SetActive(false);
		hookJelly.SetActive(false);
		hookBigFish.SetActive(false);
		hookKelp.SetActive(false);

		switch (onHook) {

			case 1: {

				hookFish.SetActive(true);

			} break;

			case 2: {

				hookJelly.SetActive(true);

			} break;

			case 4: {

				hookBigFish.SetActive(true);

			} break;

			case 5: {

				hookKelp.SetActive(true);

			} break;

		}

	}

	/// <summary>
	/// Parks the caught prop and shows its copy on the hook. Type numbers match the cases in
	/// UpdateHook and Collect.
	/// </summary>
	private void Catch(Transform fish, byte type) {

		fish.localPosition = OFFSCREEN;
		onHook = type;
		UpdateHook();

		PlaySound(11);

	}

	private void Collect() {

		switch (onHook) {

			case 1: {

				fishedFish++;
				onHook = 0;
				UpdateHook();

				UpdateScore();

				PlaySound(12);

			} break;

			// A jelly brought up zaps instead of scoring.
			case 2: {

				Zap();
				UpdateHook();

			} break;

			case 3: {

				// Nothing.

			} break;

			case 4: {

				fishedFish++;
				// The big fish counts as one fish and also awards a trophy.
				gameHandler.GiveTrophy(6);
				onHook = 0;
				UpdateHook();

				UpdateScore();

				PlaySound(12);

			} break;

			// Kelp is never collected. It stays on the hook until a press or an eel kicks it off.
			case 5: {

				// Nothing.

			} break;

		}

	}

	private void UpdateScore() {

		scoreLabel.text = "" + fishedFish + GameState.language.GetText("fish");

		// The best score is raised live during play. highScoreUpdated lets the final message call
		// it a new record.
		if (fishedFish > GameState.highScoreFish) {
			
			GameState.highScoreFish = fishedFish;
			highScoreUpdated = true;
			
		}
		
		highScoreLabel.text = GameState.language.GetText("highScore") + GameState.highScoreFish;

	}

	private void Zap() {

		zapTick = zapTime;
		onHook = 0;
		UpdateHook();

		PlaySound(13);

	}

	private void SetState(byte newState) {

		state = newState;

		// The high score box is only ever switched on here, never hidden.
		if (GameState.highScoreFish > 0) {

			highScoreBox.gameObject.SetActive(true);
			
		}
		
		switch (state) {

			case 0: {	// Start screen

				titleBox.SetActive(true);
				beginButton.SetActive(true);
				backButton.SetActive(true);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				scoreBox.SetActive(false);
				finalBox.SetActive(false);
				stopwatch.SetActive(false);
				zappy.SetActive(false);
				zappyLine.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(true);

				fishedFish = 0;
				hookY = maxHookY;
				zapTick = 0f;
				onHook = 0;
				UpdateHook();

				UpdateScore();

			} break;

			case 1: {	// Play

				highScoreUpdated = false;
				timerLabel.text = "" + (int)timeLeft;

				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(true);
				menuButton.SetActive(false);
				scoreBox.SetActive(true);
				finalBox.SetActive(false);
				stopwatch.SetActive(true);
				zappy.SetActive(false);
				zappyLine.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(false);

				// Captures the resting tilt so HandleInput can measure relative to it. Abs keeps
				// the divisor positive.
				initialAccelerationY = Mathf.Abs(Input.acceleration.y);

				// Clears leftovers from the previous round before the timer restarts.
				for (int a = 0; a < 8; a++) { fishs[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < 8; a++) { jellies[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < 8; a++) { eels[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < 8; a++) { kelps[a].localPosition = OFFSCREEN; }

				bigFish.localPosition = OFFSCREEN;

				hookY = maxHookY;
				zapTick = 0f;
				onHook = 0;
				UpdateHook();

				UpdateScore();

				timeLeft = playTime;

			} break;

			case 2: {	// Final score

				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(false);
				menuButton.SetActive(true);
				scoreBox.SetActive(false);
				finalBox.SetActive(true);
				stopwatch.SetActive(false);
				zappy.SetActive(false);
				zappyLine.SetActive(false);
				helpBox.SetActive(false);
				helpButton.SetActive(false);

				hookY = maxHookY;
				zapTick = 0f;
				onHook = 0;
				UpdateHook();

				UpdateScore();
				AppraiseScore();

			} break;

			case 3: {	// Help

				titleBox.SetActive(false);
				beginButton.SetActive(false);
				backButton.SetActive(false);
				returnButton.SetActive(false);
				menuButton.SetActive(false);
				scoreBox.SetActive(false);
				finalBox.SetActive(false);
				stopwatch.SetActive(false);
				zappy.SetActive(false);
				zappyLine.SetActive(false);
				helpBox.SetActive(true);
				helpButton.SetActive(false);

				fishedFish = 0;
				hookY = maxHookY;
				zapTick = 0f;
				onHook = 0;
				UpdateHook();

				UpdateScore();

			} break;

		}

	}

	private void AppraiseScore() {

		if (fishedFish >= GameState.highScoreFish && highScoreUpdated == true) {
			
			finalScoreLabel.text = GameState.language.GetText("highScoreYouCaught") + fishedFish + GameState.language.GetText("youCaughtFish");
			
		} else {
			
			finalScoreLabel.text = GameState.language.GetText("youCaught") + fishedFish + GameState.language.GetText("youCaughtFish");
			
		}

		// Tokens by catch: under 10 gives none, 10–19 gives 1, 20–29 gives 2, and 30 or more gives
		// 3. For example, 15 fish earns 1 token.
		if (fishedFish < 5) {

			appraisalLabel.text = GameState.language.GetText("appraisal1") + gameHandler.GetSmiley(3);
			
		} else if (fishedFish < 10) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal2") + gameHandler.GetSmiley(0);
			
		} else if (fishedFish < 20) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal3") + gameHandler.GetSmiley(1);

			gameHandler.IncreaseTokens(1);
			
		} else if (fishedFish < 30) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal4") + gameHandler.GetSmiley(4);

			gameHandler.IncreaseTokens(2);
			
		} else if (fishedFish < 50) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal5") + gameHandler.GetSmiley(5);

			gameHandler.IncreaseTokens(3);
			
		} else {
			
			appraisalLabel.text = GameState.language.GetText("appraisal6") + gameHandler.GetSmiley(6);

			gameHandler.IncreaseTokens(3);
			
		}

	}

	private void PlaySound(int index) {

		sounder.PlayOneShot(prefabStore.sounds[index]);

	}

	/// <summary>
	/// Sound level 0/1/2 maps to volume 0, 0.25 and 1. Other values leave the volume unchanged.
	/// </summary>
	public void UpdateVolume() {

		switch (GameState.soundLevel) {

			case 0: {

				sounder.volume = 0f;

			} break;

			case 1: {

				sounder.volume = 0.25f;

			} break;

			case 2: {

				sounder.volume = 1f;

			} break;

		}

	}

	public void Begin() {

		SetState(1);

	}

	public void GoToMain() {

		SetState(0);

	}

	/// <summary>
	/// Destroys the pooled copies and nulls the arrays so the next Initialise rebuilds them.
	/// </summary>
	private void Uninitialise() {

		for (int a = 0; a < 8; a++) {

			Destroy(fishs[a].gameObject);

		}
		fishs = null;

		for (int a = 0; a < 8; a++) {

			Destroy(jellies[a].gameObject);

		}
		jellies = null;

		for (int a = 0; a < 8; a++) {

			Destroy(eels[a].gameObject);

		}
		eels = null;

		for (int a = 0; a < 8; a++) {

			Destroy(kelps[a].gameObject);

		}
		kelps = null;

	}

	/// <summary>
	/// Appraises the current catch, then tears down and leaves the mini-game.
	/// </summary>
	public void Back() {

		AppraiseScore();

		Uninitialise();

		gameHandler.ToggleFishingGame();

	}

	public void Help() {

		SetState(3);

	}

}
