/*
 * Runs a timed fishing minigame. Initialise builds pools of fish, jellies, eels and kelp, plus one
 * big fish, under fishingGameProps and parks each at OFFSCREEN. SetState then switches between the
 * start, play, score and help screens by toggling UI objects and resetting the hook. During play,
 * Update turns input into accelerationY, moves the hook, advances every pool and catches whatever
 * enters the hook's box, while HandleTimers spawns creatures and counts down. Raising a catch past
 * collectHookY scores it, and jellies and eels start a zap that freezes the hook for zapTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FishingGameHandler : MonoBehaviour {

	/// <summary>
	/// Caps accelerationY in both directions and scales the "Vertical" axis.
	/// </summary>
	public float inputAcceleration;

	public float minHookY;
	/// <summary>
	/// hookY is clamped to this, so collectHookY must sit below it for Collect ever to run.
	/// </summary>
	public float maxHookY;
	public float collectHookY;

	/// <summary>
	/// Creatures spawn at minFishX or maxFishX with y drawn from [minFishY, maxFishY], and are
	/// parked once FISH_SPAWN_BLEED beyond either x edge.
	/// </summary>
	public float minFishX;
	public float maxFishX;
	public float minFishY;
	public float maxFishY;

	public float fishZ;
	public float jellyZ;
	public float eelZ;
	public float bigFishZ;
	public float kelpZ;

	/// <summary>
	/// Hook speed per unit of accelerationY; swimSpeed is the x speed of every creature.
	/// </summary>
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
	/// Its y of -100 is below the -50 cutoff used everywhere to tell parked objects from live ones.
	/// </summary>
	public static readonly Vector3 OFFSCREEN = new Vector3(0f, -100f, 0f);

	private byte state = Constant.FISHING_STATE_MAIN;
	/// <summary>
	/// Holds at most one creature type; Constant.NOTHING means the hook is empty and can catch.
	/// </summary>
	private byte onHook = Constant.NOTHING;

	private int fishedFish = 0;

	/// <summary>
	/// Ring indices of the next slot to spawn into; they wrap, so a spawn reuses its slot even if
	/// that creature is still swimming.
	/// </summary>
	private int nextFish = 0;
	private int nextJelly = 0;
	private int nextEel = 0;
	private int nextKelp = 0;
	/// <summary>
	/// Index of the eel whose zap is running, or Constant.INVALID once that zap has ended.
	/// </summary>
	private int zappingEel;

	private int lastTimeLeft = 0;

	/// <summary>
	/// Seconds until the next spawn roll; HandleTimers resets it to Constant.FISH_TICK.
	/// </summary>
	private float nextUpdate = 0;

	private float hookY;
	private float accelerationY;
	/// <summary>
	/// Prefab x scales read at creation; spawns multiply them by -1 or 1 so the sign sets which way
	/// the creature swims.
	/// </summary>
	private float fishScaleX;
	private float jellyScaleX;
	private float eelScaleX;
	private float bigFishScaleX;
	private float kelpScaleX;
	private float timeLeft;
	private float zappyFrameTick = 0;
	private float zapTick = 0;
	/// <summary>
	/// Absolute tilt sampled when play begins, used as the neutral point for tilt steering.
	/// </summary>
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
	/// Each pool is built only while its array is null, so repeated calls keep existing objects and
	/// a call after Uninitialise rebuilds them; it always ends on the start screen.
	/// </summary>
	public void Initialise() {

		if (!hasInitialised) {

			hasInitialised = true;

		}

		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();

		// Needed before Update runs, as every creature's movement uses this vector.
		swimVector = new Vector3(swimSpeed, 0f, 0f);

		zappy.SetActive(false);
		zappyLine.SetActive(false);

		if (fishs == null) {

			fishs = new Transform[Constant.MAX_FISHS];
			for (int a = 0; a < Constant.MAX_FISHS; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[28], fishingGameProps);

				fishs[a] = copy.transform;
				fishs[a].localPosition = OFFSCREEN;

			}
			fishScaleX = fishs[0].localScale.x;

		}

		if (jellies == null) {

			jellies = new Transform[Constant.MAX_JELLIES];
			for (int a = 0; a < Constant.MAX_JELLIES; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[29], fishingGameProps);

				jellies[a] = copy.transform;
				jellies[a].localPosition = OFFSCREEN;

			}
			jellyScaleX = jellies[0].localScale.x;

		}

		if (eels == null) {

			eels = new Transform[Constant.MAX_EELS];
			for (int a = 0; a < Constant.MAX_EELS; a++) {

				GameObject copy = Instantiate(prefabStore.prefabs[30], fishingGameProps);

				eels[a] = copy.transform;
				eels[a].localPosition = OFFSCREEN;

			}
			eelScaleX = eels[0].localScale.x;

		}

		if (kelps == null) {

			kelps = new Transform[Constant.MAX_KELPS];
			for (int a = 0; a < Constant.MAX_KELPS; a++) {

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

		SetState(Constant.FISHING_STATE_MAIN);

	}

	/// <summary>
	/// Only the playing state does per-frame work; the other screens wait for button calls.
	/// </summary>
	void Update () {

		switch (state) {

			case Constant.FISHING_STATE_MAIN: {

			} break;

			case Constant.FISHING_STATE_PLAYING: {

				// While a zap runs, input is ignored and accelerationY is zeroed so the hook
				// stops; the zap sprites blink on zappyFrame, which HandleTimers toggles.
				if (zapTick > 0) {

					accelerationY = 0f;

					zappy.SetActive(zappyFrame);
					zappyLine.SetActive(zappyFrame);

					zapTick -= Time.deltaTime;

				} else {

					// When the zap ends, the eel that caused it is parked and cleared, so it can
					// no longer re-trigger.
					if (zappingEel > Constant.INVALID) {

						eels[zappingEel].localPosition = OFFSCREEN;

						zappingEel = Constant.INVALID;

					}

					HandleInput();

					zappy.SetActive(false);
					zappyLine.SetActive(false);

				}

				// Physics runs after input so this frame's acceleration moves the hook at once.
				HandlePhysics();

				HandleFish();
				HandleJellies();
				HandleEels();
				HandleKelps();

				HandleTimers();

			} break;

			case Constant.FISHING_STATE_SCORE: {

			} break;

		}

	}

	/// <summary>
	/// Combines tilt and axis input into accelerationY and kicks the catch off on a new press.
	/// </summary>
	private void HandleInput() {

		float iPadAccel = 0f;

		if (initialAccelerationY > 0f) {

			// Tilt relative to the start pose: with initialAccelerationY 0.5, an acceleration.y of
			// -0.5 gives 0 and -0.25 gives (0.25) / 0.5 = 0.5; with no tilt sampled at start this
			// term stays 0.
			iPadAccel = (Input.acceleration.y + initialAccelerationY) * (1f / initialAccelerationY);

		}

		accelerationY = (iPadAccel) + Input.GetAxis("Vertical") * inputAcceleration;
		// Clamp after summing: with inputAcceleration 2, a full axis press (2) plus tilt 0.5 gives
		// 2.5, clamped to 2.
		if (accelerationY > inputAcceleration) accelerationY = inputAcceleration;
		if (accelerationY < -inputAcceleration) accelerationY = -inputAcceleration;

		Touch[] touches = null;
		// Off Android, a held left mouse button becomes one synthetic touch at the mouse position.
		if (GameState.android) {

			touches = Input.touches;

		} else {

			if (Input.GetMouseButton(0)) {

				touches = new Touch[1];
				touches[0].position = Input.mousePosition;

			}

		}

		bool anyPress = false;

		// A touch counts only when the pointer is not over a UI object, so button taps do not
		// kick; the keys count only on the frame they go down.
		if ((touches != null && touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId) && !EventSystem.current.IsPointerOverGameObject()) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {

			anyPress = true;

		}

		// Edge detection through GameState.keyLock: a held touch or mouse kicks once, on its first
		// frame, and kicks again only after release.
		if (!GameState.keyLock) {

			if (anyPress) {

				KickFish();

			}

		}

		GameState.keyLock = anyPress;

	}

	/// <summary>
	/// Integrates hookY from accelerationY and moveSpeed, clamps it to the hook range, and calls
	/// Collect on every frame the hook is above collectHookY; Collect changes nothing when the hook
	/// is empty.
	/// </summary>
	private void HandlePhysics() {

		hookY += accelerationY * moveSpeed * Time.deltaTime;

		if (hookY < minHookY) {

			hookY = minHookY;

		} else if (hookY > maxHookY) {

			hookY = maxHookY;

		}

		if (hookY > collectHookY) {

			Collect();

		}

		hook.localPosition = new Vector3(hook.localPosition.x, hookY, hook.localPosition.z);

	}

	/// <summary>
	/// Moves each live fish, hooks it if it enters the catch box, and parks it once it leaves the
	/// play area; the big fish follows the same rules.
	/// </summary>
	private void HandleFish() {

		for (int a = 0; a < Constant.MAX_FISHS; a++) {

			Transform fish = fishs[a];

			if (fish.localPosition.y > -50f) {

				// A fish spawned at minFishX has a negative x scale and so moves along
				// +swimVector, across toward maxFishX.
				fish.Translate((fish.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(fish.localPosition)) {

					Catch(fish, Constant.ON_HOOK_FISH);

				}

				if (fish.localPosition.x < minFishX - Constant.FISH_SPAWN_BLEED || fish.localPosition.x > maxFishX + Constant.FISH_SPAWN_BLEED) {

					fish.localPosition = OFFSCREEN;

				}

			}

		}

		// A single big fish, so at most one is live at a time.
		if (bigFish.localPosition.y > -50f) {

			bigFish.Translate((bigFish.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

			if (HookIsCatching(bigFish.localPosition)) {

				Catch(bigFish, Constant.ON_HOOK_BIG_FISH);

			}

			if (bigFish.localPosition.x < minFishX - Constant.FISH_SPAWN_BLEED || bigFish.localPosition.x > maxFishX + Constant.FISH_SPAWN_BLEED) {

				bigFish.localPosition = OFFSCREEN;

			}

		}

	}

	/// <summary>
	/// Same movement, catch and despawn rules as HandleFish, with jellies.
	/// </summary>
	private void HandleJellies() {

		for (int a = 0; a < Constant.MAX_JELLIES; a++) {

			Transform jelly = jellies[a];

			if (jelly.localPosition.y > -50f) {

				jelly.Translate((jelly.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(jelly.localPosition)) {

					Catch(jelly, Constant.ON_HOOK_JELLY);

				}

				if (jelly.localPosition.x < minFishX - Constant.FISH_SPAWN_BLEED || jelly.localPosition.x > maxFishX + Constant.FISH_SPAWN_BLEED) {

					jelly.localPosition = OFFSCREEN;

				}

			}

		}

	}

	/// <summary>
	/// Eels are never hooked: any live eel touching the line above the hook starts a zap, which
	/// drops the current catch.
	/// </summary>
	private void HandleEels() {

		for (int a = 0; a < Constant.MAX_EELS; a++) {

			Transform eel = eels[a];

			// The zapping eel is skipped, so it hangs still until the zap ends and Update parks
			// it.
			if (eel.localPosition.y > -50f && a != zappingEel) {

				// While a zap runs, every other eel swims away from x = 0 and is flipped to face
				// that way. The y scale comes from eels[nextEel], the next slot to spawn into, since
				// all eels share one prefab.
				if (zappingEel > Constant.INVALID) {

					if (eel.localPosition.x < 0f) {

						eel.Translate(-swimVector * Time.deltaTime);
						eel.localScale = new Vector3(eelScaleX, eels[nextEel].localScale.y, 1f);

					}

					if (eel.localPosition.x > 0f) {

						eel.Translate(swimVector * Time.deltaTime);
						eel.localScale = new Vector3(-eelScaleX, eels[nextEel].localScale.y, 1f);

					}

				} else {

					eel.Translate((eel.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				}

				// HookIsBelow does not check zapTick, so another eel crossing the line during a
				// zap restarts it and takes over zappingEel.
				if (HookIsBelow(eel.localPosition)) {

					zappingEel = a;
					Zap();
					KickFish();

				}

				if (eel.localPosition.x < minFishX - Constant.FISH_SPAWN_BLEED || eel.localPosition.x > maxFishX + Constant.FISH_SPAWN_BLEED) {

					eel.localPosition = OFFSCREEN;

				}

			}

		}

	}

	/// <summary>
	/// Same movement, catch and despawn rules as HandleFish, with kelp.
	/// </summary>
	private void HandleKelps() {

		for (int a = 0; a < Constant.MAX_KELPS; a++) {

			Transform kelp = kelps[a];

			if (kelp.localPosition.y > -50f) {

				kelp.Translate((kelp.localScale.x > 0.0 ? -swimVector : swimVector) * Time.deltaTime);

				if (HookIsCatching(kelp.localPosition)) {

					Catch(kelp, Constant.ON_HOOK_KELP);

				}

				if (kelp.localPosition.x < minFishX - Constant.FISH_SPAWN_BLEED || kelp.localPosition.x > maxFishX + Constant.FISH_SPAWN_BLEED) {

					kelp.localPosition = OFFSCREEN;

				}

			}

		}

	}

	/// <summary>
	/// Every Constant.FISH_TICK seconds it rolls each creature spawn; every frame it advances the
	/// zap blink and the countdown.
	/// </summary>
	private void HandleTimers() {

		if (nextUpdate < 0) {

			// Random.Range with ints excludes the upper bound, so a rate of 3 gives a 1-in-3
			// chance; a fish always spawns when none is live.
			if (UnityEngine.Random.Range(0, Constant.FISH_SPAWN_RATE) == 0 || (!FishAreOnScreen())) {

				SpawnFish();

			}

			// Jellies, eels, the big fish and kelp appear only once fishedFish reaches their
			// thresholds, so early play has plain fish only.
			if (fishedFish >= Constant.JELLY_SPAWN_THRESHOLD && UnityEngine.Random.Range(0, Constant.JELLY_SPAWN_RATE) == 0) {

				SpawnJelly();

			}

			if (fishedFish >= Constant.EEL_SPAWN_THRESHOLD && UnityEngine.Random.Range(0, Constant.EEL_SPAWN_RATE) == 0) {

				SpawnEel();

			}

			// The big fish respawns only while parked, always at minFishY.
			if (fishedFish >= Constant.BIG_FISH_SPAWN_THRESHOLD && UnityEngine.Random.Range(0, Constant.BIG_FISH_SPAWN_RATE) == 0 && bigFish.localPosition.y < -50f) {

				bool fromLeft = UnityEngine.Random.Range(0, 2) == 0;

				bigFish.localPosition = new Vector3(fromLeft ? minFishX : maxFishX, minFishY, bigFishZ);
				bigFish.localScale = new Vector3(bigFishScaleX * (fromLeft ? -1 : 1), bigFish.localScale.y, 1f);

			}

			if (fishedFish >= Constant.KELP_SPAWN_THRESHOLD && UnityEngine.Random.Range(0, Constant.KELP_SPAWN_RATE) == 0) {

				SpawnKelp();

			}

			nextUpdate = Constant.FISH_TICK;

		} else {

			nextUpdate -= Time.deltaTime;

		}

		// Blinks whether or not a zap runs; Update only shows the frame while zapTick is positive.
		zappyFrameTick += Time.deltaTime;

		if (zappyFrameTick >= zappyFrameTime) {

			zappyFrame = !zappyFrame;
			zappyFrameTick = 0;

		}

		timeLeft -= Time.deltaTime;

		// Casting truncates, so 9.99 seconds shows 9; the label is rewritten only when that whole
		// number changes.
		int timeLeftInt = (int)timeLeft;

		if (timeLeftInt != lastTimeLeft) {

			timerLabel.text = "" + timeLeftInt;

		}

		lastTimeLeft = timeLeftInt;

		// Ends the round on the score screen once the time runs out.
		if (timeLeft <= 0f) {

			SetState(Constant.FISHING_STATE_SCORE);

		}

	}

	/// <summary>
	/// True when no zap runs, the hook is empty, and the position lies inside a box of half-size
	/// FISH_HOOK_CATCHMENT_X by FISH_HOOK_CATCHMENT_Y around (0, hookY).
	/// </summary>
	private bool HookIsCatching(Vector3 position) {

		return zapTick <= 0 && onHook == Constant.NOTHING && position.x > -Constant.FISH_HOOK_CATCHMENT_X && position.x < Constant.FISH_HOOK_CATCHMENT_X && position.y > hookY - Constant.FISH_HOOK_CATCHMENT_Y && position.y < hookY + Constant.FISH_HOOK_CATCHMENT_Y;

	}

	/// <summary>
	/// True for a position within FISH_LINE_CATCHMENT_X of the line and above the hook, whatever is
	/// on the hook.
	/// </summary>
	private bool HookIsBelow(Vector3 position) {

		return position.x > -Constant.FISH_LINE_CATCHMENT_X && position.x < Constant.FISH_LINE_CATCHMENT_X && position.y > hookY;

	}

	/// <summary>
	/// Random.Range(0, 2) gives 0 or 1; the float Range for y includes both ends.
	/// </summary>
	private void SpawnFish() {

		bool fromLeft = UnityEngine.Random.Range(0, 2) == 0;

		fishs[nextFish].localPosition = new Vector3(fromLeft ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), fishZ);
		// A negative scale for a left spawn makes HandleFish move the fish toward +x.
		fishs[nextFish].localScale = new Vector3(fishScaleX * (fromLeft ? -1 : 1), fishs[nextFish].localScale.y, 1f);

		nextFish++;
		if (nextFish >= Constant.MAX_FISHS) {

			nextFish = 0;

		}

	}

	private void SpawnJelly() {

		bool fromLeft = UnityEngine.Random.Range(0, 2) == 0;

		jellies[nextJelly].localPosition = new Vector3(fromLeft ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), jellyZ);
		jellies[nextJelly].localScale = new Vector3(jellyScaleX * (fromLeft ? -1 : 1), jellies[nextJelly].localScale.y, 1f);

		nextJelly++;
		if (nextJelly >= Constant.MAX_JELLIES) {

			nextJelly = 0;

		}

	}

	private void SpawnEel() {

		bool fromLeft = UnityEngine.Random.Range(0, 2) == 0;

		eels[nextEel].localPosition = new Vector3(fromLeft ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), eelZ);
		eels[nextEel].localScale = new Vector3(eelScaleX * (fromLeft ? -1 : 1), eels[nextEel].localScale.y, 1f);

		nextEel++;
		if (nextEel >= Constant.MAX_EELS) {

			nextEel = 0;

		}

	}

	/// <summary>
	/// Same side choice and ring wrap as SpawnFish, using the kelp pool and kelpZ.
	/// </summary>
	private void SpawnKelp() {

		bool fromLeft = UnityEngine.Random.Range(0, 2) == 0;

		kelps[nextKelp].localPosition = new Vector3(fromLeft ? minFishX : maxFishX, UnityEngine.Random.Range(minFishY, maxFishY), kelpZ);
		kelps[nextKelp].localScale = new Vector3(kelpScaleX * (fromLeft ? -1 : 1), kelps[nextKelp].localScale.y, 1f);

		nextKelp++;
		if (nextKelp >= Constant.MAX_KELPS) {

			nextKelp = 0;

		}

	}

	/// <summary>
	/// Checks only the regular fish pool; other creatures do not count.
	/// </summary>
	private bool FishAreOnScreen() {

		foreach (Transform fish in fishs) {

			if (fish.localPosition.y > -50f) {

				return true;

			}

		}

		return false;

	}

	/// <summary>
	/// Empties the hook, playing the bop only when something was on it.
	/// </summary>
	private void KickFish() {

		if (onHook > Constant.NOTHING) {

			PlaySound(PrefabStore.SND_BOP);

		}

		onHook = Constant.NOTHING;
		UpdateHook();

	}
	
	/// <summary>
	/// Hides every hook sprite, then shows the one for onHook; NOTHING and ON_HOOK_EEL show none.
	/// </summary>
	private void UpdateHook() {

		hookFish.SetActive(false);
		hookJelly.SetActive(false);
		hookBigFish.SetActive(false);
		hookKelp.SetActive(false);

		switch (onHook) {

			case Constant.ON_HOOK_FISH: {

				hookFish.SetActive(true);

			} break;

			case Constant.ON_HOOK_JELLY: {

				hookJelly.SetActive(true);

			} break;

			case Constant.ON_HOOK_BIG_FISH: {

				hookBigFish.SetActive(true);

			} break;

			case Constant.ON_HOOK_KELP: {

				hookKelp.SetActive(true);

			} break;

		}

	}

	/// <summary>
	/// Parking the creature frees its pool slot for a later spawn.
	/// </summary>
	private void Catch(Transform fish, byte type) {

		fish.localPosition = OFFSCREEN;
		onHook = type;
		UpdateHook();

		PlaySound(PrefabStore.SND_HOOK);

	}

	/// <summary>
	/// Fish and big fish score and empty the hook; a jelly zaps, and Zap empties the hook; kelp and
	/// eel stay on through the collect line until a press or an eel kicks them off.
	/// </summary>
	private void Collect() {

		switch (onHook) {

			case Constant.ON_HOOK_FISH: {

				fishedFish++;
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();

				PlaySound(PrefabStore.SND_CATCH);

			} break;

			case Constant.ON_HOOK_JELLY: {

				Zap();
				UpdateHook();

			} break;

			case Constant.ON_HOOK_EEL: {

				// Nothing.

			} break;

			case Constant.ON_HOOK_BIG_FISH: {

				fishedFish++;
				gameHandler.GiveTrophy(Constant.TROPHY_BIG_FISH);
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();

				PlaySound(PrefabStore.SND_CATCH);

			} break;

			case Constant.ON_HOOK_KELP: {

				// Nothing.

			} break;

		}

	}

	private void UpdateScore() {

		// The high score rises during play as soon as it is passed, and highScoreUpdated records
		// this for AppraiseScore.
		scoreLabel.text = "" + fishedFish + GameState.language.GetText("fish");

		if (fishedFish > GameState.highScoreFish) {
			
			GameState.highScoreFish = fishedFish;
			highScoreUpdated = true;
			
		}
		
		highScoreLabel.text = GameState.language.GetText("highScore") + GameState.highScoreFish;

	}

	/// <summary>
	/// Sets zapTick, which freezes input in Update and blocks catching in HookIsCatching until it
	/// counts down.
	/// </summary>
	private void Zap() {

		zapTick = zapTime;
		onHook = Constant.NOTHING;
		UpdateHook();

		PlaySound(PrefabStore.SND_ZAP);

	}

	/// <summary>
	/// Sets state and rebuilds the UI for it; the high score box is shown once any high score
	/// exists and this method never hides it again.
	/// </summary>
	private void SetState(byte newState) {

		state = newState;

		if (GameState.highScoreFish > 0) {

			highScoreBox.gameObject.SetActive(true);
			
		}
		
		switch (state) {

			case Constant.FISHING_STATE_MAIN: {	// Start screen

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

				// The start and help screens reset the count; the playing state keeps fishedFish
				// as it stands.
				fishedFish = 0;
				hookY = maxHookY;
				zapTick = 0f;
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();

			} break;

			case Constant.FISHING_STATE_PLAYING: {	// Play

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

				// Samples the tilt the player is holding now as neutral for HandleInput.
				initialAccelerationY = Mathf.Abs(Input.acceleration.y);

				// Parks every pooled creature so a new round starts empty.
				for (int a = 0; a < Constant.MAX_FISHS; a++) { fishs[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < Constant.MAX_JELLIES; a++) { jellies[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < Constant.MAX_EELS; a++) { eels[a].localPosition = OFFSCREEN; }
				for (int a = 0; a < Constant.MAX_KELPS; a++) { kelps[a].localPosition = OFFSCREEN; }

				bigFish.localPosition = OFFSCREEN;

				hookY = maxHookY;
				zapTick = 0f;
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();

				timeLeft = playTime;

			} break;

			case Constant.FISHING_STATE_SCORE: {	// Final score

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
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();
				AppraiseScore();

			} break;

			case Constant.FISHING_STATE_HELP: {	// Help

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
				onHook = Constant.NOTHING;
				UpdateHook();

				UpdateScore();

			} break;

		}

	}

	/// <summary>
	/// Picks the high-score wording only if this run raised the high score, then sets an appraisal
	/// tier by fishedFish that grants 0, 0, 1, 2, 3 or 3 tokens; a count from THRESHOLD_2 up to but
	/// not including THRESHOLD_3 gives 1 token.
	/// </summary>
	private void AppraiseScore() {

		if (fishedFish >= GameState.highScoreFish && highScoreUpdated == true) {
			
			finalScoreLabel.text = GameState.language.GetText("highScoreYouCaught") + fishedFish + GameState.language.GetText("youCaughtFish");
			
		} else {
			
			finalScoreLabel.text = GameState.language.GetText("youCaught") + fishedFish + GameState.language.GetText("youCaughtFish");
			
		}

		if (fishedFish < Constant.FISH_THRESHOLD_1) {

			appraisalLabel.text = GameState.language.GetText("appraisal1") + gameHandler.GetSmiley(Constant.SAD);
			
		} else if (fishedFish < Constant.FISH_THRESHOLD_2) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal2") + gameHandler.GetSmiley(Constant.SMILE);
			
		} else if (fishedFish < Constant.FISH_THRESHOLD_3) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal3") + gameHandler.GetSmiley(Constant.GRIN);

			gameHandler.IncreaseTokens(1);
			
		} else if (fishedFish < Constant.FISH_THRESHOLD_4) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal4") + gameHandler.GetSmiley(Constant.SURPRISE);

			gameHandler.IncreaseTokens(2);
			
		} else if (fishedFish < Constant.FISH_THRESHOLD_5) {
			
			appraisalLabel.text = GameState.language.GetText("appraisal5") + gameHandler.GetSmiley(Constant.VERY_SURPRISE);

			gameHandler.IncreaseTokens(3);
			
		} else {
			
			appraisalLabel.text = GameState.language.GetText("appraisal6") + gameHandler.GetSmiley(Constant.QUESTION_SURPRISE);

			gameHandler.IncreaseTokens(3);
			
		}

	}

	private void PlaySound(int index) {

		sounder.PlayOneShot(prefabStore.sounds[index]);

	}

	/// <summary>
	/// Sound levels other than the three listed leave the volume unchanged.
	/// </summary>
	public void UpdateVolume() {

		switch (GameState.soundLevel) {

			case Constant.LEVEL_OFF: {

				sounder.volume = 0f;

			} break;

			case Constant.LEVEL_LOW: {

				sounder.volume = Constant.MIN_VOLUME;

			} break;

			case Constant.LEVEL_HIGH: {

				sounder.volume = Constant.MAX_VOLUME;

			} break;

		}

	}

	public void Begin() {

		SetState(Constant.FISHING_STATE_PLAYING);

	}

	public void GoToMain() {

		SetState(Constant.FISHING_STATE_MAIN);

	}

	/// <summary>
	/// Destroys the four pooled arrays' objects and nulls the arrays so Initialise rebuilds them;
	/// bigFish is not destroyed and so is reused.
	/// </summary>
	private void Uninitialise() {

		for (int a = 0; a < Constant.MAX_FISHS; a++) {

			Destroy(fishs[a].gameObject);

		}
		fishs = null;

		for (int a = 0; a < Constant.MAX_JELLIES; a++) {

			Destroy(jellies[a].gameObject);

		}
		jellies = null;

		for (int a = 0; a < Constant.MAX_EELS; a++) {

			Destroy(eels[a].gameObject);

		}
		eels = null;

		for (int a = 0; a < Constant.MAX_KELPS; a++) {

			Destroy(kelps[a].gameObject);

		}
		kelps = null;

	}

	/// <summary>
	/// Appraises the current count, which can grant tokens, tears down the pools, then hands
	/// control back to gameHandler.
	/// </summary>
	public void Back() {

		AppraiseScore();

		Uninitialise();

		gameHandler.ToggleFishingGame();

	}

	public void Help() {

		SetState(Constant.FISHING_STATE_HELP);

	}

}
