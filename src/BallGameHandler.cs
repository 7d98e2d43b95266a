/*
 * Runs a one-on-one ball-over-the-net minigame between the player and a computer-driven opponent,
 * showing UI panels by state and simulating only while a match is being played. Initialise must be
 * called first: it records starting positions once, finds GameHandler and PrefabStore, and fetches
 * the avatars that Start and the physics use. Each playing frame reads input, then updates the
 * player, the opponent, the ball and the timers in that order. serveState tells who holds the
 * ball: RIGHT for the player, LEFT for the opponent, PLAY for a ball in flight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static Constant;

public class BallGameHandler : MonoBehaviour {

	/*initialise physics values*/
	public float inputAcceleration, otherPlayerInputAcceleration, margin, serveMargin, minX, maxX, moveSpeed, variance;
	public float netY, jumpPower, gravity, serveAccelerationY, serveDelay, handOffsetX, handOffsetY;
	public float playerHitBackY, otherPlayerHitBackX, otherPlayerHitBackY, bounceAreaX, bounceAreaY;
	public float ballSpin;
	public float runSpeed;

	public Transform ballGameProps;
	public Transform player, otherPlayer, ball, playerShadow, otherPlayerShadow, ballShadow, ballGeometry, slappy;
	public AudioSource sounder;

	public GameObject titleBox, beginButton, backButton, returnButton, menuButton, scoreBox, finalBox, helpBox, helpButton;
	public Text scoreLabel, finalScoreLabel, appraisalLabel;

	bool hasInitialised;
	public static readonly Vector3 SLAPPY_OFFSCREEN = new Vector3(0.0f, -100.0f, -0.6f);

	/// <summary>
	/// serving is true from the start of a serve until the ball passes through the net zone; while
	/// it holds, hits add no hit-back lift.
	/// </summary>
	bool playerOnFloor, playerJumping, otherPlayerOnFloor, otherPlayerJumping, serving;
	byte state, serveState;
	/// <summary>
	/// leftScore counts the opponent's points and rightScore the player's, as the win and loss
	/// checks in SetState show.
	/// </summary>
	int leftScore, rightScore;
	float floorY;
	float initialPlayerX, playerX, playerY, playerVelocityX, playerVelocityY;
	float ballX, ballY, ballVelocityX, ballVelocityY;
	float initialOtherPlayerX, otherPlayerX, otherPlayerY, otherPlayerVelocityX, otherPlayerVelocityY;
	float serveTime, ballAngle, slappyTime;
	float playerMoveTimeout, otherPlayerMoveTimeout;
	Vector3 startingPlayer, startingOtherPlayer, startingBall;
	GameHandler gameHandler;
	PrefabStore prefabStore;
	PlayerAvatar playerAvatar;
	PlayerAvatar otherPlayerAvatar;

	/// <summary>
	/// Reads the avatars that Initialise assigns, so Initialise has to run before this component's
	/// Start.
	/// </summary>
	void Start() {
		playerAvatar.runFrameTime = runSpeed;
		otherPlayerAvatar.runFrameTime = runSpeed;
	}

	public void Initialise() {
		// The guard keeps later calls from re-capturing starting positions while the characters
		// may stand elsewhere; floorY, the player's starting height, serves as the floor for both
		// characters and the ball.
		if (!hasInitialised) {
			startingPlayer = player.localPosition;
			initialPlayerX = startingPlayer.x;
			floorY = startingPlayer.y;
			startingOtherPlayer = otherPlayer.localPosition;
			initialOtherPlayerX = startingOtherPlayer.x;
			startingBall = ball.localPosition;
			hasInitialised = true;
		}

		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
		playerAvatar = player.GetComponent<PlayerAvatar>();
		otherPlayerAvatar = otherPlayer.GetComponent<PlayerAvatar>();

		SetState(BALL_STATE_MAIN);
	}

	void Update() {
		switch (state) {
		case BALL_STATE_PLAYING:
			/*Read controller input*/
			playerVelocityX = Input.acceleration.x + Input.GetAxis("Horizontal") * inputAcceleration;
			// The tilt reading is added unscaled to the key axis times inputAcceleration, and the
			// sum is clamped to plus or minus inputAcceleration; e.g. a limit of 2 and a full key
			// press give 2 plus the tilt, cut back to 2.
			if (playerVelocityX > inputAcceleration) playerVelocityX = inputAcceleration;
			if (playerVelocityX < -inputAcceleration) playerVelocityX = -inputAcceleration;
			// On Android every active touch counts; elsewhere a held left mouse button becomes a
			// single touch at the cursor, with fingerId left at its default.
			Touch[] touches = null;
			if (GameState.android) {
				touches = Input.touches;
			} else {
				if (Input.GetMouseButton(0)) {
					touches = new Touch[1];
					touches[0].position = Input.mousePosition;
				}
			}
			bool jump = false;
			// A press over a UI element does not jump, so tapping on-screen buttons does not also
			// hop the player.
			if (touches != null && touches.Length > 0 && !EventSystem.current.IsPointerOverGameObject(touches[0].fingerId) && !EventSystem.current.IsPointerOverGameObject()) {
				jump = true;
			}
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
				jump = true;
			}

			/*Handle key lock*/
			if (!GameState.keyLock) {
				if (jump) {
					JumpPlayer();
				}
			}
			// keyLock carries this frame's jump input into the next frame, so a jump fires only on
			// the frame a press begins and holding does not repeat it.
			GameState.keyLock = jump;

			/*Handle game logic*/
			HandlePlayerPhysics();
			HandleOtherPlayerPhysics();
			HandleBallPhysics();
			HandleTimers();
			break;
		}

	}

	void HandlePlayerPhysics() {
		/*Player movement*/
		bool hitWall = false;

		// hitWall marks only the minX limit; the hit code below treats a player pinned there like
		// one moving in +X.
		playerX += playerVelocityX * moveSpeed * Time.deltaTime;
		if (playerX < minX) {
			hitWall = true;
			playerX = minX;
		}
		if (playerX > maxX) {
			playerX = maxX;
		}

		/*Update running animation*/
		if (playerVelocityX < -0.025f || playerVelocityX > 0.025f) {
			// Speeds within 0.025 of zero count as standing, but the animation stops only after
			// playerMoveTimeout, refreshed here to 0.125 s, has run out.
			playerAvatar.running = true;
			playerMoveTimeout = 0.125f;
		} else {
			if (playerMoveTimeout <= 0.0f) playerAvatar.running = false;
		}

		/*Player vertical movement*/
		playerVelocityY += gravity * Time.deltaTime;
		playerY += playerVelocityY * Time.deltaTime;
		if (playerY < floorY) {
			playerVelocityY = 0.0f;
			playerY = floorY;
			playerOnFloor = true;
			// Landing from a jump during the player's serve clears serveTime, which lets the serve
			// throw on the next jump.
			if (playerJumping && serveState == BALL_SERVE_STATE_RIGHT) serveTime = 0.0f;
			playerJumping = false;
		}

		/*Player hitting the ball*/
		if (serveState == BALL_SERVE_STATE_PLAY) {
			// Hits count only while the ball is in flight, and the box test repeats on every
			// overlapping frame, so the ball's velocity is set again on each of them.
			if (ballX > playerX - bounceAreaX && ballX < playerX + bounceAreaX && ballY > playerY - bounceAreaY && ballY < playerY + bounceAreaY) {
				// Effect and sound fire only while the ball moves in +X faster than margin, so
				// they do not repeat on later overlapping frames once the hit has set X velocity
				// at or below margin.
				if (ballVelocityX > margin) {
					slappy.localPosition = new Vector3(ballX, ballY, slappy.localPosition.z);
					slappyTime = 0.15f;
					PlaySound(PrefabStore.SND_HIT);
				}
				// Moving in +X or pinned at minX gives only a random X velocity; otherwise the
				// player's velocity carries in, e.g. playerVelocityX -1.5 with variance 0.2 gives
				// -1.7 to -1.3.
				if (playerVelocityX > 0.0f || hitWall) {
					ballVelocityX = Random.Range(-variance, variance);
				} else {
					ballVelocityX = playerVelocityX + Random.Range(-variance, variance);
				}
				// A return made before the ball has crossed the net zone still has serving set, so
				// it gets no playerHitBackY.
				ballVelocityY = serveAccelerationY + (serving ? 0.0f : playerHitBackY);
			}
		}

		/*Apply changes*/
		player.localPosition = new Vector3(playerX, playerY, player.localPosition.z);
		playerShadow.localPosition = new Vector3(playerX, playerShadow.localPosition.y, playerShadow.localPosition.z);
		playerAvatar.jumping = !playerOnFloor;
	}

	void HandleOtherPlayerPhysics() {
		// Velocity is reassigned only when the opponent is outside a band, so inside it the last
		// velocity is kept and the opponent drifts to the far edge before turning.
		switch (serveState) {
		case BALL_SERVE_STATE_PLAY:
			/*Iterate otherPlayer movement*/
			if (ballX > 0.0f) {
				// With the ball on the player's side (X above zero) the opponent heads back toward
				// its starting X; otherwise it chases the ball's X within margin.
				if (otherPlayerX < initialOtherPlayerX - margin) {
					otherPlayerVelocityX = otherPlayerInputAcceleration;
				}
				if (otherPlayerX > initialOtherPlayerX + margin) {
					otherPlayerVelocityX = -otherPlayerInputAcceleration;
				}
			} else {
				if (ballX < otherPlayerX - margin) {
					otherPlayerVelocityX = -otherPlayerInputAcceleration;
				}
				if (ballX > otherPlayerX + margin) {
					otherPlayerVelocityX = otherPlayerInputAcceleration;
				}
			}

			/*Other player hitting the ball*/
			if (ballX > otherPlayerX - bounceAreaX && ballX < otherPlayerX + bounceAreaX && ballY > otherPlayerY - bounceAreaY && ballY < otherPlayerY + bounceAreaY) {
				// Only a grounded opponent jumps and plays the effect; the hit-back velocity below
				// is set on every overlapping frame, airborne or not.
				if (otherPlayerOnFloor) {
					if (ballVelocityX < margin) {
						slappy.localPosition = new Vector3(ballX, ballY, slappy.localPosition.z);
						slappyTime = 0.15f;
						PlaySound(PrefabStore.SND_HIT);
					}
					JumpOtherPlayer();
				}
				ballVelocityX = otherPlayerHitBackX + Random.Range(-variance, variance);
				ballVelocityY = serveAccelerationY + (serving ? 0.0f : otherPlayerHitBackY);
			}
			break;
		// The opponent waits near its starting X within serveMargin; once serveTime runs out it
		// runs in +X and jumps, and HandleBallPhysics throws when that jump starts falling.
		case BALL_SERVE_STATE_LEFT:
			/*Iterate otherPlayer movement*/
			if (otherPlayerX < initialOtherPlayerX - serveMargin) {
				otherPlayerVelocityX = otherPlayerInputAcceleration;
			}
			if (otherPlayerX > initialOtherPlayerX + serveMargin) {
				otherPlayerVelocityX = -otherPlayerInputAcceleration;
			}

			/*Other player hitting the ball*/
			if (serveTime <= 0.0f) {
				otherPlayerVelocityX = otherPlayerInputAcceleration;
				JumpOtherPlayer();
			}
			serveTime -= Time.deltaTime;
			break;
		// While the player serves, the opponent mirrors the player's X across zero, staying within
		// margin of -playerX.
		case BALL_SERVE_STATE_RIGHT:
			/*Iterate otherPlayer movement*/
			if (otherPlayerX < -playerX - margin) {
				otherPlayerVelocityX = otherPlayerInputAcceleration;
			}
			if (otherPlayerX > -playerX + margin) {
				otherPlayerVelocityX = -otherPlayerInputAcceleration;
			}
			break;
		}
		otherPlayerX += otherPlayerVelocityX * moveSpeed * Time.deltaTime;
		if (otherPlayerX < -maxX) {
			otherPlayerX = -maxX;
		}
		if (otherPlayerX > -minX) {
			otherPlayerX = -minX;
		}

		/*Update running animation*/
		if (otherPlayerVelocityX < -0.125f || otherPlayerVelocityX > 0.125f) {
			otherPlayerAvatar.running = true;
			otherPlayerMoveTimeout = 0.125f;
		} else {
			if (otherPlayerMoveTimeout <= 0.0f) otherPlayerAvatar.running = false;
		}

		/*Apply changes*/
		otherPlayerVelocityY += gravity * Time.deltaTime;
		otherPlayerY += otherPlayerVelocityY * Time.deltaTime;
		if (otherPlayerY < floorY) {
			otherPlayerVelocityY = 0.0f;
			otherPlayerY = floorY;
			otherPlayerOnFloor = true;
			otherPlayerJumping = false;
		}
		otherPlayer.localPosition = new Vector3(otherPlayerX, otherPlayerY, otherPlayer.localPosition.z);
		otherPlayerShadow.localPosition = new Vector3(otherPlayerX, otherPlayerShadow.localPosition.y, otherPlayerShadow.localPosition.z);
		otherPlayerAvatar.jumping = !otherPlayerOnFloor;
	}

	void HandleBallPhysics() {
		switch (serveState) {
		case BALL_SERVE_STATE_PLAY:
			/*Manage when the ball is at the net*/
			if (ballX > -margin && ballX < margin) {
				// Within margin of zero the ball is at the net: serving ends, and a ball below
				// netY has its X velocity reversed, bouncing off the net.
				serving = false;
				if (ballY < netY) {
					ballVelocityX = -ballVelocityX;
				}
			}

			/*Ball physics*/
			ballX += ballVelocityX * moveSpeed * Time.deltaTime;
			ballVelocityY += gravity * Time.deltaTime;
			ballY += ballVelocityY * Time.deltaTime;
			// Landing stops the ball and scores: X below zero is the opponent's half, so the
			// player scores; X of exactly zero counts as the player's half, so the opponent
			// scores.
			if (ballY < floorY) {
				ballVelocityX = 0.0f;
				ballVelocityY = 0.0f;
				ballY = floorY;
				if (ballX < 0.0f) {
					ScoreRight();
				} else {
					ScoreLeft();
				}
			}

			/*Ball spin*/
			ballAngle += ballVelocityX * ballSpin * Time.deltaTime;
			break;
		case BALL_SERVE_STATE_LEFT:
			/*Position ball*/
			ballAngle = 0.0f;
			// The ball rides at the opponent's hand, offset by +handOffsetX; the player's serve
			// mirrors this with -handOffsetX.
			ballX = otherPlayerX + handOffsetX;
			ballY = otherPlayerY + handOffsetY;

			/*When lowering my arm throw the ball*/
			if (otherPlayerVelocityY < 0.0f && otherPlayerJumping) {
				// The throw comes once the serve jump starts falling, carrying the opponent's X
				// velocity plus serveAccelerationY as lift.
				ballVelocityX = otherPlayerVelocityX;
				ballVelocityY = serveAccelerationY;
				SetServeState(BALL_SERVE_STATE_PLAY);
			}
			break;
		case BALL_SERVE_STATE_RIGHT:
			/*Position ball*/
			ballAngle = 0.0f;
			ballX = playerX - handOffsetX;
			ballY = playerY + handOffsetY;

			/*When lowering my arm and delay elapsed throw the ball*/
			if (serveTime <= 0.0f && (playerVelocityY < 0.0f && playerJumping)) {
				// The player's throw also waits for serveTime; a jump made earlier clears
				// serveTime on landing in HandlePlayerPhysics, so the descent of the next jump
				// throws.
				ballVelocityX = playerVelocityX;
				ballVelocityY = serveAccelerationY;
				SetServeState(BALL_SERVE_STATE_PLAY);
			}
			serveTime -= Time.deltaTime;
			break;
		}

		/*Apply changes*/
		ballGeometry.localEulerAngles = new Vector3(0.0f, 0.0f, ballAngle);
		ball.localPosition = new Vector3(ballX, ballY, ball.localPosition.z);
		ballShadow.localPosition = new Vector3(ballX, ballShadow.localPosition.y, ballShadow.localPosition.z);

		/*Handle slappy*/
		if (slappyTime > 0.0f) {
			// The effect stays for 0.15 s after a hit, then is parked off screen every frame.
			slappyTime -= Time.deltaTime;
		} else {
			slappy.localPosition = SLAPPY_OFFSCREEN;
		}
	}

	void HandleTimers() {
		if (playerMoveTimeout > 0.0f) playerMoveTimeout -= Time.deltaTime;
		if (otherPlayerMoveTimeout > 0.0f) otherPlayerMoveTimeout -= Time.deltaTime;
	}

	/// <summary>
	/// The opponent scored, so the player serves next; paired with ScoreRight, the side that
	/// concedes always serves. Reaching BALL_SCORE_LIMIT moves to the score state, where Update no
	/// longer runs the physics.
	/// </summary>
	void ScoreLeft() {
		leftScore++;
		SetServeState(BALL_SERVE_STATE_RIGHT);
		PlaySound(PrefabStore.SND_SCORE);
		scoreLabel.text = leftScore + " - " + rightScore;
		if (leftScore >= BALL_SCORE_LIMIT) {
			SetState(BALL_STATE_SCORE);
		}
	}

	void ScoreRight() {
		rightScore++;
		SetServeState(BALL_SERVE_STATE_LEFT);
		PlaySound(PrefabStore.SND_SCORE);
		scoreLabel.text = leftScore + " - " + rightScore;
		if (rightScore >= BALL_SCORE_LIMIT) {
			SetState(BALL_STATE_SCORE);
		}
	}

	/// <summary>
	/// Each state sets all nine UI objects; only BALL_STATE_PLAYING makes Update read input and run
	/// physics.
	/// </summary>
	void SetState(byte newState) {
		state = newState;
		switch (state) {
		case BALL_STATE_MAIN:
			//title
			titleBox.SetActive(true);
			beginButton.SetActive(true);
			backButton.SetActive(true);
			returnButton.SetActive(false);
			menuButton.SetActive(false);
			scoreBox.SetActive(false);
			finalBox.SetActive(false);
			helpBox.SetActive(false);
			helpButton.SetActive(true);

			// Transforms return to the positions Initialise captured; the simulation fields are
			// reset only when play begins.
			player.localPosition = startingPlayer;
			playerShadow.localPosition = new Vector3(player.localPosition.x, playerShadow.localPosition.y, playerShadow.localPosition.z);
			otherPlayer.localPosition = startingOtherPlayer;
			otherPlayerShadow.localPosition = new Vector3(otherPlayer.localPosition.x, otherPlayerShadow.localPosition.y, otherPlayerShadow.localPosition.z);
			ball.localPosition = startingBall;
			ballShadow.localPosition = new Vector3(ball.localPosition.x, ballShadow.localPosition.y, ballShadow.localPosition.z);
			playerAvatar.running = false;
			otherPlayerAvatar.running = false;
			break;
		case BALL_STATE_PLAYING:
			//playing
			titleBox.SetActive(false);
			beginButton.SetActive(false);
			backButton.SetActive(false);
			returnButton.SetActive(true);
			menuButton.SetActive(false);
			scoreBox.SetActive(true);
			finalBox.SetActive(false);
			helpBox.SetActive(false);
			helpButton.SetActive(false);

			playerX = initialPlayerX;
			playerY = floorY;
			otherPlayerX = initialOtherPlayerX;
			otherPlayerY = floorY;
			leftScore = rightScore = 0;
			scoreLabel.text = leftScore + " - " + rightScore;
			playerOnFloor = true;
			playerVelocityY = 0.0f;
			playerAvatar.running = false;
			otherPlayerAvatar.running = false;

			SetServeState(BALL_SERVE_STATE_RIGHT);
			break;
		case BALL_STATE_SCORE:
			//score
			titleBox.SetActive(false);
			beginButton.SetActive(false);
			backButton.SetActive(false);
			returnButton.SetActive(false);
			menuButton.SetActive(true);
			scoreBox.SetActive(false);
			finalBox.SetActive(true);
			helpBox.SetActive(false);
			helpButton.SetActive(false);
			ball.localPosition = startingBall;
			ballShadow.localPosition = new Vector3(ball.localPosition.x, ballShadow.localPosition.y, ballShadow.localPosition.z);

			finalScoreLabel.text = leftScore + " - " + rightScore;
			playerAvatar.running = false;
			otherPlayerAvatar.running = false;

			// Reaching the limit on leftScore is a loss; a player win adds BALL_WIN_TOKENS, and a
			// win with the opponent still at zero also gives the flawless trophy.
			if (leftScore >= BALL_SCORE_LIMIT) {
				appraisalLabel.text = GameState.language.GetText("youLost")+ gameHandler.GetSmiley(SAD);
			}
			if (rightScore >= BALL_SCORE_LIMIT) {
				gameHandler.IncreaseTokens(BALL_WIN_TOKENS);
				if (leftScore <= 0) {
					gameHandler.GiveTrophy(TROPHY_FLAWLESS_BALL);
					appraisalLabel.text = GameState.language.GetText("flawlessVictory") + gameHandler.GetSmiley(VERY_GRIN);
				} else {
					appraisalLabel.text = GameState.language.GetText("youWon") + gameHandler.GetSmiley(GRIN);
				}
			}
			break;
		case BALL_STATE_HELP:
			//help
			titleBox.SetActive(false);
			beginButton.SetActive(false);
			backButton.SetActive(false);
			returnButton.SetActive(false);
			menuButton.SetActive(false);
			scoreBox.SetActive(false);
			finalBox.SetActive(false);
			helpBox.SetActive(true);
			helpButton.SetActive(false);
			break;
		}
	}

	void SetServeState(byte newServeState) {
		serveState = newServeState;
		// Both serve states set serving and arm serveDelay; switching to PLAY changes neither,
		// leaving serving to the net check.
		switch (serveState) {
		case BALL_SERVE_STATE_RIGHT:
			serving = true;
			serveTime = serveDelay;
			break;
		case BALL_SERVE_STATE_LEFT:
			serving = true;
			serveTime = serveDelay;
			break;
		}
	}

	public void JumpPlayer() {
		// playerJumping is set even in mid-air; the serve throw and the landing check in
		// HandlePlayerPhysics read it.
		playerJumping = true;
		if (playerOnFloor) {
			playerVelocityY = jumpPower;
			PlaySound(PrefabStore.SND_HOP);
			playerY = floorY + margin;
			playerOnFloor = false;
		}
	}

	public void JumpOtherPlayer() {
		otherPlayerJumping = true;
		if (otherPlayerOnFloor) {
			otherPlayerVelocityY = jumpPower;
			PlaySound(PrefabStore.SND_HOP);
			otherPlayerOnFloor = false;
		}
	}

	void PlaySound(int index) {
		sounder.PlayOneShot(prefabStore.sounds[index]);
	}

	public void UpdateVolume() {
		// Levels map to volume 0, 0.25 and 1; any other level leaves the volume unchanged.
		switch (GameState.soundLevel) {
		case LEVEL_OFF:
			sounder.volume = 0.0f;
			break;
		case LEVEL_LOW:
			sounder.volume = 0.25f;
			break;
		case LEVEL_HIGH:
			sounder.volume = 1.0f;
			break;
		}
	}

	public void Begin() {
		SetState(BALL_STATE_PLAYING);
		// keyLock is set so the press that hit the button is not read as a new jump; GoToMain and
		// Help do the same.
		GameState.keyLock = true;
	}

	public void GoToMain() {
		SetState(BALL_STATE_MAIN);
		GameState.keyLock = true;
	}

	public void Back() {
		gameHandler.ToggleBallGame();
	}

	public void Help() {
		SetState(BALL_STATE_HELP);
		GameState.keyLock = true;
	}
}
