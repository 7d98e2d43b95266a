using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SolitaireGameHandler : MonoBehaviour
{

    public Transform solitaireGameProps;

    public Transform board;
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

    private byte state;
    private int pickedX;
    private int pickedY;
    public static readonly Vector3 FACING = new(0, 0, 0);
    public static readonly Vector3 FLIPPED = new(170, 0, 0);
    public static readonly Vector3 OFFSCREEN = new(100, 100, -0.5f);

    private int score;

    private int lastRimMarble;
    private float[] rimMarbleAngles;
    private float[] rimMarbleAimAngles;
    private Transform[] rimMarbles;

    private Transform[,] marbles;

    private Camera mainCamera;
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

        // Marbles and rim marbles are created once and reused on later calls, so Initialise can
        // run again without duplicating objects.
        if (marbles == null)
        {
            marbles = new Transform[7, 7];
            for (int i = 0; i < 7; ++i)
            {
                for (int j = 0; j < 7; ++j)
                {
                    // Builds the cross-shaped English board: the middle three columns run full
                    // height, the middle three rows run full width, giving 33 holes; corner cells
                    // stay null so IsOnBoard rejects them.
                    if (((i < 2 || i > 4) && (j >= 2 && j <= 4)) || ((i >= 2 && i <= 4) && (j >= 0 && j <= 6)))
                    {
                        CloneMarble(i, j);
                    }
                }
            }

        }

        if (rimMarbles == null)
        {
            rimMarbles = new Transform[32];
            rimMarbleAngles = new float[32];
            rimMarbleAimAngles = new float[32];
            for (int i = 0; i < 32; ++i)
            {
                rimMarbles[i] = Instantiate(prefabStore.prefabs[3], solitaireGameProps).transform;
                rimMarbles[i].localPosition = new(0, 4.5f, -0.4f);
            }
        }

        ResetMarbles();

        SetState(0);
    }
    private void CloneMarble(int x, int y)
    {
        marbles[x, y] = Instantiate(prefabStore.prefabs[3], solitaireGameProps).transform;
        marbles[x, y].localPosition = new((x - 3) * 1.0f, (y - 3) * 1.0f, -0.4f);
        marbles[x, y].localEulerAngles = new(0, 0, Random.Range(0, 360));
    }
    private void Update()
    {
        List<Touch> screenTouches = new();

        foreach (Touch touch in Input.touches)
        {
            screenTouches.Add(touch);
        }

        // The mouse is added as one extra touch so the same phase handling serves both mouse and
        // touch screens.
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

        if (state == 0 && screenTouches.Count > 0)
        {
            foreach (Touch touch in screenTouches)
            {
                Ray touchRay = mainCamera.ScreenPointToRay(touch.position);
                if (Physics.Raycast(touchRay, out RaycastHit hitInfo, maxDistance: 100) && hitInfo.collider != null)
                {
                    // The board's local units are a tenth of a hole spacing, so scaling by 10
                    // gives hole offsets from the centre; rounding away from zero maps e.g. -1.4
                    // to -1 and 2.6 to 3, and adding 3 turns the offset into a 0..6 array index.
                    Vector3 pointFixed = (Vector3)board.InverseTransformPoint(hitInfo.point) * 10;
                    int x = pointFixed.x > 0 ? (int)(pointFixed.x + 0.5f) : (int)(pointFixed.x - 0.5f);
                    int y = pointFixed.y > 0 ? (int)(pointFixed.y + 0.5f) : (int)(pointFixed.y - 0.5f);
                    x += 3;
                    y += 3;
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            if (IsOnBoard(x, y))
                            {
                                // Only the first touch on a present marble picks it; further
                                // presses while one is picked do not change the pick, but the
                                // click sound plays for any hole.
                                if (pickedX == -1 || pickedY == -1)
                                {
                                    if (IsFacing(x, y))
                                    {
                                        pickedX = x;
                                        pickedY = y;
                                        highlight.localPosition = new((pickedX - 3) * 1.0f, (pickedY - 3) * 1.0f, -0.5f);
                                    }
                                }
                                PlaySound(19);
                            }
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            if (pickedX > -1 && pickedY > -1)
                            {

                                // A jump needs the release point at least two holes away on the
                                // same row or column as the picked marble, with a present
                                // neighbour between them and an empty hole beyond; anything else
                                // drops nothing and keeps the pick.
                                if (x < (pickedX - 1) && y == pickedY)
                                {
                                    if (IsOnBoard(pickedX - 1, pickedY) && IsOnBoard(pickedX - 2, pickedY) && IsFacing(pickedX - 1, pickedY) && !IsFacing(pickedX - 2, pickedY))
                                    {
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
                                // A release with nothing picked clears every highlight, so a stale
                                // move hint cannot remain visible.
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
            // While help is open, or when there is no input this frame, any pick is dropped; a
            // marble has to be picked and released within the main state.
            pickedX = pickedY = -1;
            highlight.localPosition = OFFSCREEN;
            moveHighlight1.localPosition = OFFSCREEN;
            moveHighlight2.localPosition = OFFSCREEN;
            moveHighlight3.localPosition = OFFSCREEN;
            moveHighlight4.localPosition = OFFSCREEN;
        }

        for (int i = 0; i < lastRimMarble; ++i)
        {
            if (rimMarbleAngles[i] > rimMarbleAimAngles[i])
            {

                // Rolls back 100 degrees per second and then snaps to the aim angle, so a marble
                // that overshoots in one frame never ends past its slot.
                rimMarbleAngles[i] -= 100 * Time.deltaTime;
            }
            else
            {
                rimMarbleAngles[i] = rimMarbleAimAngles[i];
            }
            rimMarbles[i].localPosition = new(Mathf.Sin(rimMarbleAngles[i] * Mathf.Deg2Rad) * 4.5f, Mathf.Cos(rimMarbleAngles[i] * Mathf.Deg2Rad) * 4.5f, -0.4f);
            // Spinning ten times the rim angle makes the marble appear to roll as it travels round
            // the rim.
            rimMarbles[i].localEulerAngles = new(0, 0, rimMarbleAngles[i] * 10);


        }

        if (pickedX > -1 && pickedY > -1)
        {

            // Hints are recomputed every frame with the same tests as the release handler, so a
            // shown hint always marks a hole the release would accept.
            if (IsOnBoard(pickedX - 1, pickedY) && IsFacing(pickedX - 1, pickedY) && IsOnBoard(pickedX - 2, pickedY) && !IsFacing(pickedX - 2, pickedY))
            {
                moveHighlight1.localPosition = new((pickedX - 2 - 3) * 1.0f, (pickedY - 3) * 1.0f, -0.5f);
            }
            else
            { moveHighlight1.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX + 1, pickedY) && IsFacing(pickedX + 1, pickedY) && IsOnBoard(pickedX + 2, pickedY) && !IsFacing(pickedX + 2, pickedY))
            {
                moveHighlight2.localPosition = new((pickedX + 2 - 3) * 1.0f, (pickedY - 3) * 1.0f, -0.5f);
            }
            else
            { moveHighlight2.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX, pickedY - 1) && IsFacing(pickedX, pickedY - 1) && IsOnBoard(pickedX, pickedY - 2) && !IsFacing(pickedX, pickedY - 2))
            {
                moveHighlight3.localPosition = new((pickedX - 3) * 1.0f, (pickedY - 2 - 3) * 1.0f, -0.5f);
            }
            else
            { moveHighlight3.localPosition = OFFSCREEN; }

            if (IsOnBoard(pickedX, pickedY + 1) && IsFacing(pickedX, pickedY + 1) && IsOnBoard(pickedX, pickedY + 2) && !IsFacing(pickedX, pickedY + 2))
            {
                moveHighlight4.localPosition = new((pickedX - 3) * 1.0f, (pickedY + 2 - 3) * 1.0f, -0.5f);
            }
            else
            { moveHighlight4.localPosition = OFFSCREEN; }
        }

    }
    private bool IsOnBoard(int x, int y)
    {

        return x >= 0 && x < 7 && y >= 0 && y < 7 && marbles[x, y] != null;
    }

    private void CompleteMove(int x, int y)
    {

        // The picked marble is tilted away and the landing hole shown as present, and the jumped
        // neighbour was already tilted by the caller, so one move removes exactly one marble.
        marbles[pickedX, pickedY].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));
        marbles[x, y].localEulerAngles = FACING + new Vector3(0, 0, Random.Range(0, 360));

        pickedX = pickedY = -1;
        highlight.localPosition = OFFSCREEN;
        moveHighlight1.localPosition = OFFSCREEN;
        moveHighlight2.localPosition = OFFSCREEN;
        moveHighlight3.localPosition = OFFSCREEN;
        moveHighlight4.localPosition = OFFSCREEN;

        // Each jump removes one marble, so the score is the count left: it starts at 32 on 33
        // holes with the centre empty, and a perfect game ends at 1.
        score--;
        UpdateScore();
        AddRimMarble();

    }

    private void AddRimMarble()
    {
        // The index goes up by one per move and is reset only by ResetMarbles; 31 jumps at most
        // are possible from 32 marbles, which keeps it within the 32 rim slots.
        rimMarbles[lastRimMarble].gameObject.SetActive(true);
        rimMarbleAngles[lastRimMarble] = 360;
        // Rim marbles are spaced 11.5 degrees apart, so marble 0 rests at the top and marble 31 at
        // 356.5 degrees; each starts at 360 and rolls down to its slot.
        rimMarbleAimAngles[lastRimMarble] = lastRimMarble * 11.5f;
        PlaySound(18);
        lastRimMarble++;
    }
    private bool IsFacing(int x, int y)
    {

        // A marble counts as present while its x tilt is near zero; FLIPPED tilts it 170 degrees
        // to show an empty hole, so occupancy lives only in the rotation and not in a separate
        // array.
        return marbles[x, y].localEulerAngles.x < 1;

    }
    private void PlaySound(int index) => sounder.PlayOneShot(prefabStore.sounds[index]);
    private void UpdateScore()
    {
        scoreLabel.text = GameState.language.GetText("marbles") + score;

        // Runs on every score update, including after each reset, so the trophy call repeats
        // whenever the count stays at three or fewer.
        if (score <= 3)
        {
            gameHandler.GiveTrophy(10);
        }

        // The lowest count is kept in shared game state, so it survives leaving and reopening this
        // game.
        if (score < GameState.lowScoreSolitaire)
        {
            GameState.lowScoreSolitaire = score;
        }
        lowScoreLabel.text = GameState.language.GetText("lowScore") + GameState.lowScoreSolitaire;


        // One marble left is the win; the tokens and message are given only when the count reaches
        // exactly 1.
        if (score == 1)
        {
            gameHandler.IncreaseTokens(5);
            gameHandler.Message(GameState.language.GetText("marbleWin"));
        }
    }
    private void SetState(byte newState)
    {

        state = newState;

        switch (state)
        {
            case 0:
            default:
                helpBox.SetActive(false);
                helpButton.SetActive(true);
                break;
            case 1:
                helpBox.SetActive(true);
                helpButton.SetActive(false);
                break;
        }
    }
    public void UpdateVolume()
    {
        switch (GameState.soundLevel)
        {
            // Any sound level other than 1 or 2, including 0, mutes this source.
            default:
                sounder.volume = 0f;
                break;
            case 1:
                sounder.volume = 0.25f;
                break;
            case 2:
                sounder.volume = 1f;
                break;
        }
    }


    public void ResetMarbles()
    {
        for (int i = 0; i < 7; ++i)
        {
            for (int j = 0; j < 7; ++j)
            {
                if (marbles[i, j] != null)
                {
                    marbles[i, j].localEulerAngles = FACING + new Vector3(0, 0, Random.Range(0, 360));
                }
            }
        }
        // The centre hole starts empty, which is the only opening from which the first jumps are
        // possible.
        marbles[3, 3].localEulerAngles = FLIPPED + new Vector3(0, 0, Random.Range(0, 360));

        // reset rim marbles
        for (int i = 0; i < 32; ++i)
        {

            rimMarbles[i].gameObject.SetActive(false);
            rimMarbleAngles[i] = 360;
            rimMarbleAimAngles[i] = 0;
        }

        score = 32;
        lastRimMarble = 0;
        UpdateScore();

    }

    public void GoToMain()
    {

        SetState(0);
    }

    public void Back()
    {
        gameHandler.ToggleSolitaireGame();
    }

    public void Help()
    {
        SetState(1);
    }
}
