/*
 * Runs a peg-solitaire game of marbles on a cross-shaped grid, where a marble's X rotation marks
 * whether its hole is filled (FACING) or empty (FLIPPED). Initialise builds the grid and rim
 * marbles once and calls ResetMarbles, which refills every hole except the centre; it must run
 * before Update, which reads the camera, board and arrays it sets. Each frame Update turns mouse
 * and touch input into a pick on press and a jump on release, then animates rim marbles and shows
 * the landing cells open to the picked marble. CompleteMove applies a jump, lowers the score, and
 * hands off to UpdateScore and AddRimMarble.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SolitaireGameHandler : MonoBehaviour
{

    /// <summary>
    /// Parent of every instantiated marble, so marble localPositions are in its space.
    /// </summary>
    public Transform solitaireGameProps;

    /// <summary>
    /// Ray hit points are converted into this transform's local space to find the grid cell under a
    /// touch.
    /// </summary>
    public Transform board;
    /// <summary>
    /// Marks the picked marble; moveHighlight1 to 4 mark landing cells at lower x, higher x, lower
    /// y and higher y from it.
    /// </summary>
    public Transform highlight;
    public Transform moveHighlight1;
    public Transform moveHighlight2;
    public Transform moveHighlight3;
    public Transform moveHighlight4;

    public GameObject helpBox;
    public GameObject helpButton;
    public AudioSource sounder;
    public Text scoreLabel;
    public Text lowScoreLabel;

    /// <summary>
    /// Input is handled only while this is SOLITAIRE_STATE_PLAYING.
    /// </summary>
    private byte state;
    /// <summary>
    /// Grid cell of the picked marble, or -1 in both when nothing is picked.
    /// </summary>
    private int pickedX;
    private int pickedY;
    /// <summary>
    /// X rotation 0 means the hole holds a marble, and IsFacing treats any X rotation under 1 as
    /// filled; a random Z spin is added on every set.
    /// </summary>
    public static readonly Vector3 FACING = new(0, 0, 0);
    public static readonly Vector3 FLIPPED = new(170, 0, 0);
    /// <summary>
    /// Park position that moves a highlight out of view.
    /// </summary>
    public static readonly Vector3 OFFSCREEN = new(100, 100, -0.5f);

    /// <summary>
    /// Starts at SOLITAIRE_MARBLES and drops by one per jump.
    /// </summary>
    private int score;

    /// <summary>
    /// Count of rim marbles released so far and the slot of the next one; it and score change
    /// together, so score plus this stays equal to SOLITAIRE_MARBLES.
    /// </summary>
    private int lastRimMarble;
    /// <summary>
    /// Current and target angle in degrees for each rim marble, where 0 and 360 are the top of the
    /// rim.
    /// </summary>
    private float[] rimMarbleAngles;
    private float[] rimMarbleAimAngles;
    private Transform[] rimMarbles;

    /// <summary>
    /// Indexed [x, y]; null for cells outside the cross, which IsOnBoard uses to tell holes from
    /// off-board cells.
    /// </summary>
    private Transform[,] marbles;

    private Camera mainCamera;
    /// <summary>
    /// Reused struct that passes the mouse to the touch loop as one more touch.
    /// </summary>
    private Touch mouseTouch;

    private GameHandler gameHandler;
    private PrefabStore prefabStore;

    public void Initialise()
    {
        mainCamera = Camera.main;
        gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();

        pickedX = pickedY = -1;
        highlight.localPosition = OFFSCREEN;
        moveHighlight1.localPosition = OFFSCREEN;
        moveHighlight2.localPosition = OFFSCREEN;
        moveHighlight3.localPosition = OFFSCREEN;
        moveHighlight4.localPosition = OFFSCREEN;

        // The null checks mean a later call reuses the existing marbles and only resets them.
        if (marbles == null)
        {
            marbles = new Transform[Constant.SOLITAIRE_BOARD_SIZE, Constant.SOLITAIRE_BOARD_SIZE];
            for (int i = 0; i < Constant.SOLITAIRE_BOARD_SIZE; ++i)
            {
                for (int j = 0; j < Constant.SOLITAIRE_BOARD_SIZE; ++j)
                {
                    // Keeps the plus shape: outside rows 2 to 4 only columns 2 to 4 get marbles,
                    // while rows 2 to 4 span indices 0 to 6.
                    if (((i < 2 || i > 4) && (j >= 2 && j <= 4)) || ((i >= 2 && i <= 4) && (j >= 0 && j <= 6)))
                    {
                        CloneMarble(i, j);
                    }
                }
            }

        }

        if (rimMarbles == null)
        {
            rimMarbles = new Transform[Constant.SOLITAIRE_MARBLES];
            rimMarbleAngles = new float[Constant.SOLITAIRE_MARBLES];
            rimMarbleAimAngles = new float[Constant.SOLITAIRE_MARBLES];
            for (int i = 0; i < Constant.SOLITAIRE_MARBLES; ++i)
            {
                rimMarbles[i] = Instantiate(prefabStore.prefabs[PrefabStore.GO_MARBLE], solitaireGameProps).transform;
                // Each starts at the top of the rim, matching the 360 start angle set by
                // ResetMarbles.
                rimMarbles[i].localPosition = new(0, Constant.MARBLE_RIM_DISTANCE, Constant.MARBLE_Z);
            }
        }

        ResetMarbles();

        SetState(Constant.SOLITAIRE_STATE_PLAYING);
    }
    private void CloneMarble(int x, int y)
    {
        marbles[x, y] = Instantiate(prefabStore.prefabs[PrefabStore.GO_MARBLE], solitaireGameProps).transform;
        // Index minus SOLITAIRE_BOARD_OFFSET centres the grid, so the offset cell sits at the
        // parent origin; the highlights use the same formula.
        marbles[x, y].localPosition = new((x - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (y - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_Z);
        marbles[x, y].localEulerAngles = new(0, 0, Random.Range(0, 360));
    }
    private void Update()
    {
        // Touches and the emulated mouse share one list so both go through the same pick and
        // release logic.
        List<Touch> screenTouches = new();

        foreach (Touch touch in Input.touches)
        {
            screenTouches.Add(touch);
        }

        if (Input.GetMouseButtonDown(0))
        { // simulate mousedown as a touch

            mouseTouch.phase = TouchPhase.Began;
            mouseTouch.position = Input.mousePosition;

            screenTouches.Add(mouseTouch);
        }
        else if (Input.GetMouseButton(0))
        { // simulate mousedrag as a touch

            mouseTouch.phase = TouchPhase.Moved;
            mouseTouch.position = Input.mousePosition;

            screenTouches.Add(mouseTouch);
        }
        else if (Input.GetMouseButtonUp(0))
        { // simulate mouseup as a touch

            mouseTouch.phase = TouchPhase.Ended;
            mouseTouch.position = Input.mousePosition;

            screenTouches.Add(mouseTouch);
        }

        // A pick survives only while some input is present every frame; a frame with no touch or
        // mouse button, or outside the playing state, drops it through the else branch, so a move
        // is a press on a marble and a release beyond its neighbour.
        if (state == Constant.SOLITAIRE_STATE_PLAYING && screenTouches.Count > 0)
        {
            foreach (Touch touch in screenTouches)
            {
                Ray touchRay = mainCamera.ScreenPointToRay(touch.position);
                // A touch whose ray hits no collider within 100 units is ignored for this frame.
                if (Physics.Raycast(touchRay, out RaycastHit hitInfo, maxDistance: 100) && hitInfo.collider != null)
                {
                    // Scaling by 10 and rounding half away from zero gives grid steps around the
                    // centre, since the int cast truncates toward zero: 0.27 gives 2.7, plus 0.5
                    // is 3.2, so 3; -0.27 gives -3.2, so -3. Adding the offset turns these into
                    // array indices.
                    Vector3 pointFixed = board.InverseTransformPoint(hitInfo.point) * 10;
                    int x = pointFixed.x > 0 ? (int)(pointFixed.x + 0.5f) : (int)(pointFixed.x - 0.5f);
                    int y = pointFixed.y > 0 ? (int)(pointFixed.y + 0.5f) : (int)(pointFixed.y - 0.5f);
                    x += Constant.SOLITAIRE_BOARD_OFFSET;
                    y += Constant.SOLITAIRE_BOARD_OFFSET;
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            if (IsOnBoard(x, y))
                            {
                                // Only a press with nothing picked can pick; a press while
                                // something is picked keeps the old pick, and the sound plays on
                                // any press over a board cell.
                                if (pickedX == -1 || pickedY == -1)
                                {
                                    if (IsFacing(x, y))
                                    {
                                        pickedX = x;
                                        pickedY = y;
                                        highlight.localPosition = new((pickedX - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (pickedY - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_HIGHLIGHT_Z);
                                    }
                                }
                                PlaySound(PrefabStore.SND_SELECT);
                            }
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            if (pickedX > -1 && pickedY > -1)
                            {

                                // The release must be in the picked row or column and more than
                                // one cell away, at any distance: picked x 5 released at x 0 still
                                // jumps to x 3. A release matching no branch keeps the pick.
                                if (x < (pickedX - 1) && y == pickedY)
                                {
                                    // IsOnBoard comes first in each test because IsFacing reads
                                    // the marble at that cell, which would be a null entry off the
                                    // cross.
                                    if (IsOnBoard(pickedX - 1, pickedY) && IsOnBoard(pickedX - 2, pickedY) && IsFacing(pickedX - 1, pickedY) && !IsFacing(pickedX - 2, pickedY))
                                    {
                                        // The jumped-over marble is emptied here; CompleteMove
                                        // empties the start cell and fills the landing cell.
                                        marbles[pickedX - 1, pickedY].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
                                        CompleteMove(pickedX - 2, pickedY);
                                    }
                                }
                                else if (x > (pickedX + 1) && y == pickedY)
                                {
                                    if (IsOnBoard(pickedX + 1, pickedY) && IsOnBoard(pickedX + 2, pickedY) && IsFacing(pickedX + 1, pickedY) && !IsFacing(pickedX + 2, pickedY))
                                    {
                                        marbles[pickedX + 1, pickedY].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
                                        CompleteMove(pickedX + 2, pickedY);
                                    }
                                }
                                else if (x == pickedX && y < (pickedY - 1))
                                {
                                    if (IsOnBoard(pickedX, pickedY - 1) && IsOnBoard(pickedX, pickedY - 2) && IsFacing(pickedX, pickedY - 1) && !IsFacing(pickedX, pickedY - 2))
                                    {
                                        marbles[pickedX, pickedY - 1].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
                                        CompleteMove(pickedX, pickedY - 2);
                                    }
                                }
                                else if (x == pickedX && y > (pickedY + 1))
                                {
                                    if (IsOnBoard(pickedX, pickedY + 1) && IsOnBoard(pickedX, pickedY + 2) && IsFacing(pickedX, pickedY + 1) && !IsFacing(pickedX, pickedY + 2))
                                    {
                                        marbles[pickedX, pickedY + 1].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
                                        CompleteMove(pickedX, pickedY + 2);
                                    }
                                }
                            }
                            else
                            {
                                // Releasing with nothing picked clears all highlights.
                                pickedX = pickedY = -1;
                                highlight.localPosition = OFFSCREEN;
                                moveHighlight1.localPosition = OFFSCREEN;
                                moveHighlight2.localPosition = OFFSCREEN;
                                moveHighlight3.localPosition = OFFSCREEN;
                                moveHighlight4.localPosition = OFFSCREEN;
                            }
                            break;
                        case TouchPhase.Moved:
                        case TouchPhase.Stationary:
                        default:
                            break;
                    }
                }
            }
        }
        else
        {
            pickedX = pickedY = -1;
            highlight.localPosition = OFFSCREEN;
            moveHighlight1.localPosition = OFFSCREEN;
            moveHighlight2.localPosition = OFFSCREEN;
            moveHighlight3.localPosition = OFFSCREEN;
            moveHighlight4.localPosition = OFFSCREEN;
        }

        // Only released rim marbles are animated; each rolls from 360 down toward its aim angle by
        // MARBLE_ROLL_SPEED degrees per second.
        for (int i = 0; i < lastRimMarble; ++i)
        {
            if (rimMarbleAngles[i] > rimMarbleAimAngles[i])
            {

                rimMarbleAngles[i] -= Constant.MARBLE_ROLL_SPEED * Time.deltaTime;
            }
            else
            {
                // Once the angle is no longer above the aim it is pinned there.
                rimMarbleAngles[i] = rimMarbleAimAngles[i];
            }
            // Sine for x and cosine for y put angle 0 at the top and 90 on the right, so the
            // falling angle rolls the marble anticlockwise.
            rimMarbles[i].localPosition = new(Mathf.Sin(rimMarbleAngles[i] * Mathf.Deg2Rad) * Constant.MARBLE_RIM_DISTANCE, Mathf.Cos(rimMarbleAngles[i] * Mathf.Deg2Rad) * Constant.MARBLE_RIM_DISTANCE, Constant.MARBLE_Z);
            // Spin is tied to the angle so the marble appears to roll along the rim.
            rimMarbles[i].localEulerAngles = new(0, 0, rimMarbleAngles[i] * Constant.MARBLE_ROLL_MOMENT);


        }

        // Landing markers are recomputed every frame with the same tests as the release code: the
        // neighbour filled and the cell two away on the board and empty.
        if (pickedX > -1 && pickedY > -1)
        {

            if (IsOnBoard(pickedX - 1, pickedY) && IsFacing(pickedX - 1, pickedY) && IsOnBoard(pickedX - 2, pickedY) && !IsFacing(pickedX - 2, pickedY))
            {
                moveHighlight1.localPosition = new((pickedX - 2 - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (pickedY - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_HIGHLIGHT_Z);
            }
            else
            { moveHighlight1.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX + 1, pickedY) && IsFacing(pickedX + 1, pickedY) && IsOnBoard(pickedX + 2, pickedY) && !IsFacing(pickedX + 2, pickedY))
            {
                moveHighlight2.localPosition = new((pickedX + 2 - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (pickedY - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_HIGHLIGHT_Z);
            }
            else
            { moveHighlight2.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX, pickedY - 1) && IsFacing(pickedX, pickedY - 1) && IsOnBoard(pickedX, pickedY - 2) && !IsFacing(pickedX, pickedY - 2))
            {
                moveHighlight3.localPosition = new((pickedX - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (pickedY - 2 - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_HIGHLIGHT_Z);
            }
            else
            { moveHighlight3.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX, pickedY + 1) && IsFacing(pickedX, pickedY + 1) && IsOnBoard(pickedX, pickedY + 2) && !IsFacing(pickedX, pickedY + 2))
            {
                moveHighlight4.localPosition = new((pickedX - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, (pickedY + 2 - Constant.SOLITAIRE_BOARD_OFFSET) * Constant.MARBLE_SEPARATION, Constant.MARBLE_HIGHLIGHT_Z);
            }
            else
            { moveHighlight4.localPosition = OFFSCREEN; }
        }

    }
    private bool IsOnBoard(int x, int y)
    {

        // Bounds come first so the array read stays in range; a null entry is a cell outside the
        // cross.
        return x >= 0 && x < Constant.SOLITAIRE_BOARD_SIZE && y >= 0 && y < Constant.SOLITAIRE_BOARD_SIZE && marbles[x, y] != null;
    }

    /// <summary>
    /// x, y is the landing cell; the caller has already checked the move, and pickedX and pickedY
    /// must still hold the start cell, as they are read before being cleared.
    /// </summary>
    private void CompleteMove(int x, int y)
    {

        marbles[pickedX, pickedY].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
        marbles[x, y].localEulerAngles = FACING + new Vector3(0, 0, Random.Range(0, 360));

        pickedX = pickedY = -1;
        highlight.localPosition = OFFSCREEN;
        moveHighlight1.localPosition = OFFSCREEN;
        moveHighlight2.localPosition = OFFSCREEN;
        moveHighlight3.localPosition = OFFSCREEN;
        moveHighlight4.localPosition = OFFSCREEN;

        score--;
        UpdateScore();
        AddRimMarble();

    }

    /// <summary>
    /// Uses lastRimMarble as the slot, so calls between resets must stay below SOLITAIRE_MARBLES;
    /// aims are spaced RIM_MARBLE_SEPARATION degrees apart, so the marble in slot 2 aims at twice
    /// that.
    /// </summary>
    private void AddRimMarble()
    {
        rimMarbles[lastRimMarble].gameObject.SetActive(true);
        rimMarbleAngles[lastRimMarble] = 360;
        rimMarbleAimAngles[lastRimMarble] = lastRimMarble * Constant.RIM_MARBLE_SEPARATION;
        PlaySound(PrefabStore.SND_MARBLE);
        lastRimMarble++;
    }
    private bool IsFacing(int x, int y)
    {

        // Reads only the X rotation, so the random Z spin does not affect the result.
        return marbles[x, y].localEulerAngles.x < 1;

    }
    private void PlaySound(int index) => sounder.PlayOneShot(prefabStore.sounds[index]);
    private void UpdateScore()
    {
        scoreLabel.text = GameState.language.GetText("marbles") + score;

        // The trophy call repeats on every update while the score stays at or below the threshold.
        if (score <= Constant.SOLITAIRE_TROPHY_THRESHOLD)
        {
            gameHandler.GiveTrophy(Constant.TROPHY_SOLITAIRE_3);
        }

        // The low score lives in GameState, so it carries across resets of this board.
        if (score < GameState.lowScoreSolitaire)
        {
            GameState.lowScoreSolitaire = score;
        }
        lowScoreLabel.text = GameState.language.GetText("lowScore") + GameState.lowScoreSolitaire;


        // A score of 1 counts as a win and grants SOLITAIRE_TOKENS with a message.
        if (score == 1)
        {
            gameHandler.IncreaseTokens(Constant.SOLITAIRE_TOKENS);
            gameHandler.Message(GameState.language.GetText("marbleWin"));
        }
    }
    private void SetState(byte newState)
    {

        state = newState;

        // Any state other than HELP is shown as playing.
        switch (state)
        {
            case Constant.SOLITAIRE_STATE_PLAYING:
            default:
                helpBox.SetActive(false);
                helpButton.SetActive(true);
                break;
            case Constant.SOLITAIRE_STATE_HELP:
                helpBox.SetActive(true);
                helpButton.SetActive(false);
                break;
        }
    }
    public void UpdateVolume()
    {
        // Any level other than LEVEL_LOW or LEVEL_HIGH mutes the source.
        switch (GameState.soundLevel)
        {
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


    /// <summary>
    /// Expects Initialise to have built the marble and rim arrays.
    /// </summary>
    public void ResetMarbles()
    {
        for (int i = 0; i < Constant.SOLITAIRE_BOARD_SIZE; ++i)
        {
            for (int j = 0; j < Constant.SOLITAIRE_BOARD_SIZE; ++j)
            {
                if (marbles[i, j] != null)
                {
                    marbles[i, j].localEulerAngles = FACING + new Vector3(0, 0, Random.Range(0, 360));
                }
            }
        }
        // The cell at SOLITAIRE_BOARD_OFFSET on both axes, the grid centre, starts empty.
        marbles[Constant.SOLITAIRE_BOARD_OFFSET, Constant.SOLITAIRE_BOARD_OFFSET].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));

        // reset rim marbles
        for (int i = 0; i < Constant.SOLITAIRE_MARBLES; ++i)
        {

            // Rim marbles are hidden and wound back to the top until AddRimMarble releases them.
            rimMarbles[i].gameObject.SetActive(false);
            rimMarbleAngles[i] = 360;
            rimMarbleAimAngles[i] = 0;
        }

        score = Constant.SOLITAIRE_MARBLES;
        lastRimMarble = 0;
        UpdateScore();

    }

    /// <summary>
    /// Closes the help box by returning to the playing state.
    /// </summary>
    public void GoToMain()
    {

        SetState(Constant.SOLITAIRE_STATE_PLAYING);
    }

    public void Back()
    {
        gameHandler.ToggleSolitaireGame();
    }

    public void Help()
    {
        // While in help, Update ignores input and keeps the pick cleared.
        SetState(Constant.SOLITAIRE_STATE_HELP);
    }
}
