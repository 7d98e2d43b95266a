/*
 * Runs a tile-routing minigame in which three gems drop down a grid and the player sets arrow and
 * colour-filter tiles beforehand to steer them to an exit. Initialise enters the title state.
 * Begin or Next builds a random board. Touches during setup cycle tiles through CycleTile, and Run
 * starts Update stepping every gem one tile south at a time, with LandOnTile reading the shared
 * map grid at each landing to choose a new heading or stop the gem. The byte map is the source of
 * truth: mapPrefabs only mirrors it, so any map change needs UpdateTile or UpdateMap to become
 * visible. Once every gem has stopped, the state switches to scoring, and Back converts collected
 * gems into tokens.
 */
using UnityEngine;
using UnityEngine.UI;

public class PyramidGameHandler : MonoBehaviour
{
    /// <summary>
    /// gemY and tileY are the local depths for gems and tiles, and tileSize is the spacing between
    /// grid cells. moveSpeed is the distance of one sub-move, and wipeSpeed is the wipe's speed in
    /// units per second.
    /// </summary>
    public float gemY, tileY, tileSize, moveSpeed, wipeSpeed;

    /// <summary>
    /// Every tile, gem and poof object is parented to board, so all grid placement is in
    /// board-local space. Touch hits are converted back into that same space.
    /// </summary>
    public Transform board, wipe;
    public GameObject titleBox, beginButton, backButton, playButton, nextButton, returnButton, helpBox, helpButton, twinkle;
    public Text score;
    public AudioSource sounder;

    // 0 = title, 1 = game start, 2 = play, 3 = next, 4 = help
    private byte state, lastState;

    // 1 = east, 2 = south, 3 = west, 4 = stop
    private byte gem1Direction, gem2Direction, gem3Direction;

    /// <summary>
    /// Indexed [x, z], with 0 meaning an empty cell. z grows downward on screen because objects are
    /// placed at y = (9 - z) * tileSize, so row 0 is drawn highest.
    /// </summary>
    private byte[,] map;

    /// <summary>
    /// Random values 0 to 4, chosen independently, so two or three gems can share a type.
    /// </summary>
    private int gem1Type, gem2Type, gem3Type;
    /// <summary>
    /// Grid coordinates change only when a whole tile step completes, while the transforms move in
    /// sub-steps in between. steps counts the sub-moves left in the current tile step. gems counts
    /// collections since the title state was last entered, and runningTotal counts collections
    /// since the last lava or rock stop.
    /// </summary>
    private int gem1X, gem1Z, gem2X, gem2Z, gem3X, gem3Z, steps, gems, runningTotal;

    /// <summary>
    /// stepTick is the time since the last sub-move, nextTimeout is the time spent in the running
    /// state, and twinkleTimeout is how long the collect sparkle stays visible.
    /// </summary>
    private float stepTick, nextTimeout, twinkleTimeout;
    private Vector3 southVector, eastVector, westVector, startWipe, wipeMove;

    /// <summary>
    /// A single Touch value reused for every mouse click, so desktop clicks go through the same
    /// loop as real touches.
    /// </summary>
    private Touch mouseTouch;
    private Transform gem1, gem2, gem3;
    /// <summary>
    /// Holds the scene object drawn for each map cell, or null (or a destroyed object) for an empty
    /// cell.
    /// </summary>
    private GameObject[,] mapPrefabs;
    private Camera mainCamera;
    private GameHandler gameHandler;
    private PrefabStore prefabStore;

    void Start()
    {
        // The struct is filled in later by Update, one click at a time.
        mouseTouch = new Touch();

        mainCamera = Camera.main;
        // Moving south lowers local y, matching the (9 - z) row flip used for placement, so z
        // rising by one means y falling by one tile.
        southVector = new Vector3(0, -moveSpeed, 0);
        eastVector = new Vector3(moveSpeed, 0, 0);
        westVector = new Vector3(-moveSpeed, 0, 0);

        // The wipe is parked at its mirror position (-x, -y). Update only moves it while its x is
        // below -startWipe.x, so it stays still here until the setup state puts it back at
        // startWipe.
        startWipe = wipe.localPosition;
        wipe.localPosition = new Vector3(-startWipe.x, -startWipe.y, startWipe.z);
        // The wipe moves along +x and -y, which carries it from startWipe toward the mirror
        // position.
        wipeMove = new Vector3(wipeSpeed, -wipeSpeed, 0);
    }

    /// <summary>
    /// Looks up the shared handlers by scene object name, so objects named "GameHandler" and
    /// "PrefabStore" must exist. Both grids are allocated only on the first call and reused after
    /// that, and every call returns to the title state, which resets the score.
    /// </summary>
    public void Initialise()
    {
        gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();

        if (map == null)
        {
            map = new byte[Constant.PYRAMID_BOARD_SIZE_X, Constant.PYRAMID_BOARD_SIZE_Z];
        }
        if (mapPrefabs == null)
        {
            mapPrefabs = new GameObject[Constant.PYRAMID_BOARD_SIZE_X, Constant.PYRAMID_BOARD_SIZE_Z];
        }
        SetState(Constant.PYRAMID_STATE_MAIN);
    }
    // Update is called once per frame
	void Update()
    {
		// Only the setup and running states do per-frame work. The twinkle and wipe animations
		// below run in every state.
		switch (state)
        {
            case Constant.PYRAMID_STATE_SETUP:
                System.Collections.Generic.List<Touch> touches = new System.Collections.Generic.List<Touch>();
                foreach (Touch touch in Input.touches)
                {
                    touches.Add(touch);
                }
                // On non-Android builds, a left-button press is added as a synthetic Began touch,
                // so one frame can handle both real touches and a click.
                if (!GameState.android && Input.GetMouseButtonDown(0))
                {
                    mouseTouch.phase = TouchPhase.Began;
                    mouseTouch.position = Input.mousePosition;
                    touches.Add(mouseTouch);
                }
                foreach (Touch touch in touches)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        Vector3 hit = Vector3.zero;
                        // A hit beyond 50 units is ignored. A hit only counts when it lands on
                        // some collider.
                        if (Physics.Raycast(mainCamera.ScreenPointToRay(touch.position), out RaycastHit hitInfo, 50))
                        {
                            hit = hitInfo.point;
                            if (hitInfo.collider != null)
                            {
                                // Board-local coordinates are taken directly as tile units. Adding
                                // 0.5 and then casting rounds to the nearest column or row: a
                                // local x of 4.6 becomes (int)5.1, which is 5.
                                Vector3 touchPos = board.InverseTransformPoint(hit);
                                int i = (int)(touchPos.x + 0.5f);
                                int j = (int)(touchPos.y + 0.5f);

                                // Only the lowest seven drawn rows (j 0 to 6) can be tapped. They
                                // flip to map rows 9 to 3 through z = 9 - j, so the top rows where
                                // the gems start cannot be edited.
                                if (i >= 0 && i < Constant.PYRAMID_BOARD_SIZE_X && j >= 0 && j < 7)
                                {
                                    CycleTile(i, 9 - j);
                                }
                            }
                        }
                    }
                }
                break;
            case Constant.PYRAMID_STATE_RUNNING:
                // On the first running frame, and on the frame after each tile step ends, steps is
                // refilled and no movement happens in that frame.
                if (steps <= 0)
                {
                    steps = Constant.PYRAMID_GEM_STEP;
                }
                else
                {
                    // One sub-move happens per tick interval, whatever the frame rate. A gem's
                    // transform moves by moveSpeed each time, and its grid coordinates are left
                    // unchanged until the step ends.
                    if (stepTick >= Constant.PYRAMID_GEM_STEP_TICK)
                    {
                        if (gem1 != null)
                        {
                            // The literal cases follow the direction codes in the field comment,
                            // and must match the Constant.SOUTH, EAST and WEST values that
                            // LandOnTile returns. A stopped gem matches no case and stays put.
                            switch (gem1Direction)
                            {
                                case 2:
                                    gem1.Translate(southVector);
                                    break;
                                case 1:
                                    gem1.Translate(eastVector);
                                    break;
                                case 3:
                                    gem1.Translate(westVector);
                                    break;
                            }
                        }
                        if (gem2 != null)
                        {
                            switch (gem2Direction)
                            {
                                case 2:
                                    gem2.Translate(southVector);
                                    break;
                                case 1:
                                    gem2.Translate(eastVector);
                                    break;
                                case 3:
                                    gem2.Translate(westVector);
                                    break;
                            }
                        }
                        if (gem3 != null)
                        {
                            switch (gem3Direction)
                            {
                                case 2:
                                    gem3.Translate(southVector);
                                    break;
                                case 1:
                                    gem3.Translate(eastVector);
                                    break;
                                case 3:
                                    gem3.Translate(westVector);
                                    break;
                            }
                        }
                        // After PYRAMID_GEM_STEP sub-moves, one tile step is complete and the grid
                        // coordinates move by one cell.
                        steps--;
                        if (steps <= 0)
                        {
                            // Coordinates are advanced even when a gem object is null, since a
                            // stopped direction matches no case and leaves them unchanged.
                            switch (gem1Direction)
                            {
                                case 2:
                                    gem1Z++;
                                    break;
                                case 1:
                                    gem1X++;
                                    break;
                                case 3:
                                    gem1X--;
                                    break;
                            }
                            switch (gem2Direction)
                            {
                                case 2:
                                    gem2Z++;
                                    break;
                                case 1:
                                    gem2X++;
                                    break;
                                case 3:
                                    gem2X--;
                                    break;
                            }
                            switch (gem3Direction)
                            {
                                case 2:
                                    gem3Z++;
                                    break;
                                case 1:
                                    gem3X++;
                                    break;
                                case 3:
                                    gem3X--;
                                    break;
                            }
                            // Landing is checked only for gems that still exist and are moving.
                            // LandOnTile may destroy the gem and returns its next heading, where a
                            // stop code ends further movement.
                            if (gem1 != null && gem1Direction != Constant.NOWHERE)
                            {
                                gem1Direction = LandOnTile(gem1X, gem1Z, gem1Direction, gem1Type, gem1);
                            }
                            if (gem2 != null && gem2Direction != Constant.NOWHERE)
                            {
                                gem2Direction = LandOnTile(gem2X, gem2Z, gem2Direction, gem2Type, gem2);
                            }
                            if (gem3 != null && gem3Direction != Constant.NOWHERE)
                            {
                                gem3Direction = LandOnTile(gem3X, gem3Z, gem3Direction, gem3Type, gem3);
                            }
                            // Snaps every transform to its exact cell, which discards any drift
                            // built up across the sub-moves.
                            UpdateGemPositions();
                        }
                        // The tick counter restarts after each sub-move and then collects this
                        // frame's time.
                        stepTick = 0;
                    }
                    stepTick += Time.deltaTime;
                }
                // The round ends only when all three gems have stopped, whether they were
                // collected, burned, blocked or left the board.
                if (gem1Direction == Constant.NOWHERE && gem2Direction == Constant.NOWHERE && gem3Direction == Constant.NOWHERE)
                {
                    SetState(Constant.PYRAMID_STATE_SCORE);
                }
                // After PYRAMID_NEXT_TIMEOUT seconds the next and return buttons appear while gems
                // may still be moving. This gives a way out of rounds where a gem keeps moving,
                // such as one bouncing between a left and a right arrow.
                nextTimeout += Time.deltaTime;
                if (nextTimeout > Constant.PYRAMID_NEXT_TIMEOUT)
                {
                    titleBox.SetActive(false);
                    beginButton.SetActive(false);
                    backButton.SetActive(false);
                    playButton.SetActive(false);
                    nextButton.SetActive(true);
                    returnButton.SetActive(true);
                }
                break;
        }
        if (twinkleTimeout > 0)
        {
            twinkleTimeout -= Time.deltaTime;
        }
        else
        {
            twinkle.SetActive(false);
        }
        // The wipe moves each frame until its x reaches the mirror of its resting x. If
        // startWipe.x is not negative, the test already fails at the start and the wipe never
        // moves.
        if (wipe.localPosition.x < -startWipe.x)
        {
            wipe.Translate(wipeMove * Time.deltaTime);
        }
    }

    /// <summary>
    /// Works out what happens when a gem arrives at cell (x, z) and returns its new direction code.
    /// The gem may be destroyed, and score, streak, map or sound may change. Empty cells and
    /// unlisted tile values keep the incoming direction.
    /// </summary>
    private byte LandOnTile(int x, int z, byte direction, int type, Transform gem)
    {
        // Gem has left the pyramid
        if (x < 0 || x >= Constant.PYRAMID_BOARD_SIZE_X || z < 0 || z >= Constant.PYRAMID_BOARD_SIZE_Z)
        {
            // Gems only ever move south, east or west. With x equal to 5 still inside the board,
            // this case is a gem leaving past the last row in column 5, the only exit that scores.
            // Any other exit stops the gem where it is, without scoring and without resetting the
            // streak.
            if (x == 5)
            {
                // Left through the exit: count the gem and stop it
                gems++;
                runningTotal++;
                // The check is for equality, so the trophy is given when the streak reaches the
                // threshold. Later collections in the same streak do not give it again.
                if (runningTotal == Constant.PYRAMID_TROPHY_THRESHOLD)
                {
                    gameHandler.GiveTrophy(Constant.TROPHY_GEM_50);
                }
                twinkle.SetActive(true);
                twinkleTimeout = Constant.TWINKLE_TIMEOUT;
                PlaySound(PrefabStore.SND_GEM);
                score.text = GameState.language.GetText("gems") + gems;
                // Destroying the gem makes its field compare equal to null from the next frame,
                // which is how Update and ClearMap skip it.
                Destroy(gem.gameObject);
            }
            return Constant.NOWHERE;
        }
        // Each filter pushes every gem to its side. A gem of the filter's own colour also flips
        // the filter through CycleTile, so the next gem is sent the other way. The direction
        // returned is the one in force before the flip.
        switch (map[x, z])
        {
            case Constant.PYRAMID_TILE_ARROW_DOWN:
                return Constant.SOUTH;
            case Constant.PYRAMID_TILE_ARROW_LEFT:
                return Constant.WEST;
            case Constant.PYRAMID_TILE_ARROW_RIGHT:
                return Constant.EAST;
            case Constant.PYRAMID_TILE_BLUE_LEFT:
                if (type == Constant.GEM_BLUE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.WEST;
            case Constant.PYRAMID_TILE_BLUE_RIGHT:
                if (type == Constant.GEM_BLUE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.EAST;
            case Constant.PYRAMID_TILE_GREEN_LEFT:
                if (type == Constant.GEM_GREEN)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.WEST;
            case Constant.PYRAMID_TILE_GREEN_RIGHT:
                if (type == Constant.GEM_GREEN)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.EAST;
            case Constant.PYRAMID_TILE_ORANGE_LEFT:
                if (type == Constant.GEM_ORANGE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.WEST;
            case Constant.PYRAMID_TILE_ORANGE_RIGHT:
                if (type == Constant.GEM_ORANGE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.EAST;
            case Constant.PYRAMID_TILE_PURPLE_LEFT:
                if (type == Constant.GEM_PURPLE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.WEST;
            case Constant.PYRAMID_TILE_PURPLE_RIGHT:
                if (type == Constant.GEM_PURPLE)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.EAST;
            case Constant.PYRAMID_TILE_RED_LEFT:
                if (type == Constant.GEM_RED)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.WEST;
            case Constant.PYRAMID_TILE_RED_RIGHT:
                if (type == Constant.GEM_RED)
                {
                    PlaySound(PrefabStore.SND_BLIM);
                    CycleTile(x, z);
                }
                return Constant.EAST;
            // The gem is removed and a poof is created at the same cell position
            // UpdateGemPositions would use. The streak resets to zero.
            case Constant.PYRAMID_TILE_LAVA: // Pyramid red gem
                PlaySound(PrefabStore.SND_LAVA);
                Destroy(gem.gameObject);
                Transform poof = Instantiate(prefabStore.prefabs[PrefabStore.GO_POOF], board).transform;
                poof.localPosition = new Vector3(x * tileSize, (9 - z) * tileSize, gemY);
                runningTotal = 0;
                return Constant.NOWHERE;
            // The gem stops on the rock but is not destroyed, and the streak still resets.
            case Constant.PYRAMID_TILE_ROCK: // Squashing block
                PlaySound(PrefabStore.SND_SLIDE);
                runningTotal = 0;
                return Constant.NOWHERE;
        }
        return direction;
    }

    /// <summary>
    /// Sets which buttons and panels are visible for each state and runs that state's reset work.
    /// Unknown state values change only the stored state.
    /// </summary>
    private void SetState (byte newState)
    {
        state = newState;
        switch (state)
        {
            case Constant.PYRAMID_STATE_MAIN:
                titleBox.SetActive(true);
                beginButton.SetActive(true);
                backButton.SetActive(true);
                playButton.SetActive(false);
                nextButton.SetActive(false);
                returnButton.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(true);
                // The title state is the only place the session count and streak are reset, so
                // gems build up over consecutive rounds started with Next.
                gems = 0;
                runningTotal = 0;
                score.text = GameState.language.GetText("gems") + gems;
                ClearMap();
                break;
            case Constant.PYRAMID_STATE_SETUP:
                // Restarting the wipe from its resting spot lets Update animate it across the
                // newly built board.
                wipe.localPosition = startWipe;
                SetUpNewMap();
                // SetUpNewMap only stores the gems' grid coordinates, so this call is what places
                // the new gem objects on screen.
                UpdateGemPositions();
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                playButton.SetActive(true);
                nextButton.SetActive(false);
                returnButton.SetActive(true);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                break;
            case Constant.PYRAMID_STATE_RUNNING:
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                playButton.SetActive(false);
                nextButton.SetActive(false);
                returnButton.SetActive(false);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                // All three gems start heading south. Update turns them as they land on tiles.
                gem1Direction = Constant.SOUTH;
                gem2Direction = Constant.SOUTH;
                gem3Direction = Constant.SOUTH;
                // The timer that brings up the next button starts from zero for each run.
                nextTimeout = 0;
                break;
            case Constant.PYRAMID_STATE_SCORE:
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                playButton.SetActive(false);
                nextButton.SetActive(true);
                returnButton.SetActive(true);
                helpBox.SetActive(false);
                helpButton.SetActive(false);
                break;
            case Constant.PYRAMID_STATE_HELP:
                titleBox.SetActive(false);
                beginButton.SetActive(false);
                backButton.SetActive(false);
                playButton.SetActive(false);
                nextButton.SetActive(false);
                returnButton.SetActive(false);
                helpBox.SetActive(true);
                helpButton.SetActive(false);
                break;
        }
        lastState = state;
    }

    /// <summary>
    /// Removes the gems and empties the whole grid. UpdateMap then destroys every tile object,
    /// since every cell is now 0.
    /// </summary>
    private void ClearMap()
    {
        if (gem1 != null)
        {
            Destroy(gem1.gameObject);
        }
        if (gem2 != null)
        {
            Destroy(gem2.gameObject);
        }
        if (gem3 != null)
        {
            Destroy(gem3.gameObject);
        }
        for (int i = 0; i < Constant.PYRAMID_BOARD_SIZE_X; i++)
        {
            for (int j = 0; j < Constant.PYRAMID_BOARD_SIZE_Z; j++)
            {
                map[i, j] = 0;
            }
        }
        UpdateMap();
    }

    /// <summary>
    /// Builds a new round in a fixed order. It first zeroes the grid and places lava, the rock row
    /// and side walls, then fills five filters. Random arrows come next so they only land on empty
    /// cells, then the visuals are rebuilt and new gems are created.
    /// </summary>
    private void SetUpNewMap()
    {
        for (int i = 0; i < Constant.PYRAMID_BOARD_SIZE_X; i++)
        {
            for (int j = 0; j < Constant.PYRAMID_BOARD_SIZE_Z; j++)
            {
                map[i, j] = 0;
            }
        }
        // Random.Range with int arguments excludes the upper bound, so Range(0, 2) picks column 0
        // or 1 and Range(9, 11) picks column 9 or 10.
        map[Random.Range(0, 2), 3] = Constant.PYRAMID_TILE_LAVA;
        map[Random.Range(9, 11), 3] = Constant.PYRAMID_TILE_LAVA;
        map[Random.Range(0, 2), 4] = Constant.PYRAMID_TILE_LAVA;
        map[3, 4] = Constant.PYRAMID_TILE_LAVA;
        map[7, 4] = Constant.PYRAMID_TILE_LAVA;
        map[Random.Range(9, 11), 4] = Constant.PYRAMID_TILE_LAVA;
        map[0, 5] = Constant.PYRAMID_TILE_LAVA;
        map[10, 5] = Constant.PYRAMID_TILE_LAVA;
        map[1, 6] = Constant.PYRAMID_TILE_LAVA;
        // A row of rocks across columns 3 to 7 on row 6 stops any gem that falls straight onto it.
        map[3, 6] = Constant.PYRAMID_TILE_ROCK;
        map[4, 6] = Constant.PYRAMID_TILE_ROCK;
        map[5, 6] = Constant.PYRAMID_TILE_ROCK;
        map[6, 6] = Constant.PYRAMID_TILE_ROCK;
        map[7, 6] = Constant.PYRAMID_TILE_ROCK;
        map[9, 6] = Constant.PYRAMID_TILE_LAVA;
        map[0, 7] = Constant.PYRAMID_TILE_LAVA;
        if (Random.Range(0, 2) == 0)
        {
            map[4, 7] = Constant.PYRAMID_TILE_LAVA;
        }
        else
        {
            map[6, 7] = Constant.PYRAMID_TILE_LAVA;
        }
        map[10, 7] = Constant.PYRAMID_TILE_LAVA;
        map[0, 8] = Constant.PYRAMID_TILE_LAVA;
        map[10, 8] = Constant.PYRAMID_TILE_LAVA;
        // Rows 3 to 7 of the two outer columns are closed with rock wherever lava was not already
        // placed.
        for (int j = 3; j < 8; j++)
        {
            if (map[0, j] == 0)
            {
                map[0, j] = Constant.PYRAMID_TILE_ROCK;
            }
            if (map[10, j] == 0)
            {
                map[10, j] = Constant.PYRAMID_TILE_ROCK;
            }
        }
        ShuffleFilters();
        AddRandomArrows();
        UpdateMap();
        SetUpNewGems();
    }

    /// <summary>
    /// Picks five distinct values from 0 to 4 by repeating each draw until it differs from the
    /// earlier ones, which gives a random ordering. Each value becomes a filter of that colour with
    /// a random side. Five filters are always placed, and none of their cells overlap the lava,
    /// rock or wall cells set earlier.
    /// </summary>
    private void ShuffleFilters()
    {
        byte filter1 = (byte)Random.Range(0, 5);
        byte filter2 = (byte)Random.Range(0, 5);
        while (filter2 == filter1)
        {
            filter2 = (byte)Random.Range(0, 5);
        }
        byte filter3 = (byte)Random.Range(0, 5);
        while (filter3 == filter2 || filter3 == filter1)
        {
            filter3 = (byte)Random.Range(0, 5);
        }
        byte filter4 = (byte)Random.Range(0, 5);
        while (filter4 == filter3 || filter4 == filter2 || filter4 == filter1)
        {
            filter4 = (byte)Random.Range(0, 5);
        }
        byte filter5 = (byte)Random.Range(0, 5);
        while (filter5 == filter4 || filter5 == filter3 || filter5 == filter2 || filter5 == filter1)
        {
            filter5 = (byte)Random.Range(0, 5);
        }
        // The first filter always sits at (5, 3), the first tappable cell straight below the gems'
        // starting column.
        map[5, 3] = SwitchFilter(filter1);
        // The second and third filters use one of three layouts: (4, 5) with (7, 3), (4, 5) with
        // (6, 5), or (3, 3) with (6, 5).
        if (Random.Range(0, 2) == 0)
        {
            map[4, 5] = SwitchFilter(filter2);
            if (Random.Range(0, 2) == 0)
            {
                map[7, 3] = SwitchFilter(filter3);
            }
            else
            {
                map[6, 5] = SwitchFilter(filter3);
            }
        }
        else
        {
            map[3, 3] = SwitchFilter(filter2);
            map[6, 5] = SwitchFilter(filter3);
        }
        map[2, 7] = SwitchFilter(filter4);
        map[8, 7] = SwitchFilter(filter5);
    }

    /// <summary>
    /// Clears arrow tiles and leaves every other tile as it is. It does not refresh the scene
    /// objects, so a caller must run UpdateMap afterward.
    /// </summary>
    private void RemoveAllArrows()
    {
        for (int x = 0; x < Constant.PYRAMID_BOARD_SIZE_X; x++)
        {
            for (int z = 0; z < Constant.PYRAMID_BOARD_SIZE_Z; z++)
            {
                switch (map[x, z])
                {
                    case Constant.PYRAMID_TILE_ARROW_DOWN:
                    case Constant.PYRAMID_TILE_ARROW_LEFT:
                    case Constant.PYRAMID_TILE_ARROW_RIGHT:
                        map[x, z] = 0;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Each attempt picks a cell in columns 0 to 10 and rows 3 to 8. Occupied cells are skipped
    /// rather than picked again, so fewer than PYRAMID_RANDOM_ARROWS arrows may be placed.
    /// </summary>
    private void AddRandomArrows()
    {
        for (int attempt = 0; attempt < Constant.PYRAMID_RANDOM_ARROWS; attempt++)
        {
            int x = Random.Range(0, 11);
            int z = Random.Range(3, 9);
            if (map[x, z] == 0)
            {
                switch(Random.Range(0, 3))
                {
                    case 0:
                        map[x, z] = Constant.PYRAMID_TILE_ARROW_DOWN;
                        break;
                    case 1:
                        map[x, z] = Constant.PYRAMID_TILE_ARROW_LEFT;
                        break;
                    case 2:
                        map[x, z] = Constant.PYRAMID_TILE_ARROW_RIGHT;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Turns a colour value into that colour's left or right filter tile, each with equal chance.
    /// Any value not matched, like blue, gives a blue filter.
    /// </summary>
    private byte SwitchFilter (byte filterType)
    {
        switch (filterType)
        {
            case Constant.GEM_GREEN:
                if (Random.Range(0, 2) == 0)
                {
                    return Constant.PYRAMID_TILE_GREEN_LEFT;
                }
                return Constant.PYRAMID_TILE_GREEN_RIGHT;
            case Constant.GEM_ORANGE:
                if (Random.Range(0, 2) == 0)
                {
                    return Constant.PYRAMID_TILE_ORANGE_LEFT;
                }
                return Constant.PYRAMID_TILE_ORANGE_RIGHT;
            case Constant.GEM_PURPLE:
                if (Random.Range(0, 2) == 0)
                {
                    return Constant.PYRAMID_TILE_PURPLE_LEFT;
                }
                return Constant.PYRAMID_TILE_PURPLE_RIGHT;
            case Constant.GEM_RED:
                if (Random.Range(0, 2) == 0)
                {
                    return Constant.PYRAMID_TILE_RED_LEFT;
                }
                return Constant.PYRAMID_TILE_RED_RIGHT;
            case Constant.GEM_BLUE:
            default:
                if (Random.Range(0, 2) == 0)
                {
                    return Constant.PYRAMID_TILE_BLUE_LEFT;
                }
                return Constant.PYRAMID_TILE_BLUE_RIGHT;
        }
    }

    /// <summary>
    /// Old gem objects are destroyed first, so at most three gem objects exist at once. Only grid
    /// coordinates are set here, so UpdateGemPositions must run before the gems show in place.
    /// </summary>
    private void SetUpNewGems()
    {
        if (gem1 != null)
        {
            Destroy(gem1.gameObject);
        }
        if (gem2 != null)
        {
            Destroy(gem2.gameObject);
        }
        if (gem3 != null)
        {
            Destroy(gem3.gameObject);
        }

        gem1Type = Random.Range(0, 5);
        gem2Type = Random.Range(0, 5);
        gem3Type = Random.Range(0, 5);

        gem1 = Instantiate(prefabStore.prefabs[GetPrefab(gem1Type)], board).transform;
        gem2 = Instantiate(prefabStore.prefabs[GetPrefab(gem2Type)], board).transform;
        gem3 = Instantiate(prefabStore.prefabs[GetPrefab(gem3Type)], board).transform;
        // All three start in column 5, stacked one row apart on rows 0 to 2. They move in step, so
        // they keep that one-tile spacing until one of them turns or stops.
        gem1X = 5;
        gem1Z = 0;
        gem2X = 5;
        gem2Z = 1;
        gem3X = 5;
        gem3Z = 2;
    }

    /// <summary>
    /// Turns grid coordinates into board-local positions. For example, gem3 at (5, 2) goes to (5 *
    /// tileSize, 7 * tileSize, gemY). A gem that left the board past the bottom, with z = 10, sits
    /// one tile below y = 0.
    /// </summary>
    private void UpdateGemPositions()
    {
        if (gem1 != null)
        {
            gem1.localPosition = new Vector3(gem1X * tileSize, (9 - gem1Z) * tileSize, gemY);
        }
        if (gem2 != null)
        {
            gem2.localPosition = new Vector3(gem2X * tileSize, (9 - gem2Z) * tileSize, gemY);
        }
        if (gem3 != null)
        {
            gem3.localPosition = new Vector3(gem3X * tileSize, (9 - gem3Z) * tileSize, gemY);
        }
    }

    /// <summary>
    /// Used both for player taps and for a filter flipping after a matching gem. Out-of-range cells
    /// are ignored.
    /// </summary>
    private void CycleTile (int x, int z)
    {
        if (x >= 0 && x < Constant.PYRAMID_BOARD_SIZE_X && z >= 0 && z < Constant.PYRAMID_BOARD_SIZE_Z)
        {
            switch(map[x, z])
            {
                // Arrow cells cycle empty, down, left, right, then back to empty, with each tap
                // moving one stage along.
                case 0:
                    map[x, z] = Constant.PYRAMID_TILE_ARROW_DOWN;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_ARROW_DOWN:
                    map[x, z] = Constant.PYRAMID_TILE_ARROW_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_ARROW_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_ARROW_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_ARROW_RIGHT:
                    map[x, z] = 0;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                // Filters only switch between their own colour's left and right sides and never
                // become empty or change colour.
                case Constant.PYRAMID_TILE_BLUE_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_BLUE_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_BLUE_RIGHT:
                    map[x, z] = Constant.PYRAMID_TILE_BLUE_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_GREEN_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_GREEN_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_GREEN_RIGHT:
                    map[x, z] = Constant.PYRAMID_TILE_GREEN_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_ORANGE_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_ORANGE_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_ORANGE_RIGHT:
                    map[x, z] = Constant.PYRAMID_TILE_ORANGE_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_PURPLE_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_PURPLE_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_PURPLE_RIGHT:
                    map[x, z] = Constant.PYRAMID_TILE_PURPLE_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_RED_LEFT:
                    map[x, z] = Constant.PYRAMID_TILE_RED_RIGHT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                case Constant.PYRAMID_TILE_RED_RIGHT:
                    map[x, z] = Constant.PYRAMID_TILE_RED_LEFT;
                    PlaySound(PrefabStore.SND_BLIP);
                    break;
                // Lava, rock and any other values stay unchanged and play a refusal sound instead.
                default:
                    PlaySound(PrefabStore.SND_NEGATIVE);
                    break;
            }
            // The cell's object is rebuilt even when its value did not change.
            UpdateTile(x, z);
        }
    }

    /// <summary>
    /// Rebuilds the object for every cell, which is needed after any bulk change to the map.
    /// </summary>
    private void UpdateMap()
    {
        for (int i = 0; i < Constant.PYRAMID_BOARD_SIZE_X; i++)
        {
            for (int j = 0; j < Constant.PYRAMID_BOARD_SIZE_Z; j++)
            {
                UpdateTile(i, j);
            }
        }
    }

    /// <summary>
    /// Replaces the scene object for one cell with one that matches its current map value. Empty
    /// cells get no new object.
    /// </summary>
    private void UpdateTile (int x, int z)
    {
        if (mapPrefabs[x, z] != null)
        {
            Destroy(mapPrefabs[x, z]);
        }
        switch(map[x, z])
        {
            case 0:
                break;
            case Constant.PYRAMID_TILE_LAVA:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LAVA], board);
                break;
            case Constant.PYRAMID_TILE_BLUE_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LEFT_BLUE], board);
                break;
            case Constant.PYRAMID_TILE_BLUE_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_RIGHT_BLUE], board);
                break;
            case Constant.PYRAMID_TILE_GREEN_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LEFT_GREEN], board);
                break;
            case Constant.PYRAMID_TILE_GREEN_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_RIGHT_GREEN], board);
                break;
            case Constant.PYRAMID_TILE_ORANGE_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LEFT_ORANGE], board);
                break;
            case Constant.PYRAMID_TILE_ORANGE_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_RIGHT_ORANGE], board);
                break;
            case Constant.PYRAMID_TILE_PURPLE_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LEFT_PURPLE], board);
                break;
            case Constant.PYRAMID_TILE_PURPLE_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_RIGHT_PURPLE], board);
                break;
            case Constant.PYRAMID_TILE_RED_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_LEFT_RED], board);
                break;
            case Constant.PYRAMID_TILE_RED_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_RIGHT_RED], board);
                break;
            // Every arrow uses one prefab rotated about z: 180 degrees for down, 90 for left and
            // 270 for right.
            case Constant.PYRAMID_TILE_ARROW_DOWN:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_ARROW], board);
                mapPrefabs[x, z].transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
            case Constant.PYRAMID_TILE_ARROW_LEFT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_ARROW], board);
                mapPrefabs[x, z].transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case Constant.PYRAMID_TILE_ARROW_RIGHT:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_ARROW], board);
                mapPrefabs[x, z].transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
            case Constant.PYRAMID_TILE_ROCK:
                mapPrefabs[x, z] = Instantiate(prefabStore.prefabs[PrefabStore.GO_ROCK], board);
                break;
        }
        // Cells use the same (x, 9 - z) layout as the gems but sit at the tile depth tileY.
        if (mapPrefabs[x, z] != null)
        {
            mapPrefabs[x, z].transform.localPosition = new Vector3(x * tileSize, (9 - z) * tileSize, tileY);
        }
    }

    /// <summary>
    /// Maps a gem type to its prefab index, and any value not listed gets the blue gem.
    /// </summary>
    private static int GetPrefab (int gemType)
    {
        switch(gemType)
        {
            case Constant.GEM_BLUE:
                return PrefabStore.GO_BLUE_GEM;
            case Constant.GEM_GREEN:
                return PrefabStore.GO_GREEN_GEM;
            case Constant.GEM_ORANGE:
                return PrefabStore.GO_ORANGE_GEM;
            case Constant.GEM_PURPLE:
                return PrefabStore.GO_PURPLE_GEM;
            case Constant.GEM_RED:
                return PrefabStore.GO_RED_GEM;
        }
        return PrefabStore.GO_BLUE_GEM;
    }

    /// <summary>
    /// PlayOneShot lets several sounds overlap on one source, and the source's volume, set by
    /// UpdateVolume, scales each one.
    /// </summary>
    private void PlaySound (int index)
    {
        sounder.PlayOneShot(prefabStore.sounds[index]);
    }

    /// <summary>
    /// Sets the source volume from the shared sound level: 0.25 for low, 1 for high, and silent for
    /// off or any value not listed.
    /// </summary>
    public void UpdateVolume()
    {
        switch(GameState.soundLevel)
        {
            case Constant.LEVEL_LOW:
                sounder.volume = 0.25f;
                break;
            case Constant.LEVEL_HIGH:
                sounder.volume = 1f;
                break;
            case Constant.LEVEL_OFF:
            default:
                sounder.volume = 0;
                break;
        }
    }

    /// <summary>
    /// Begin and Next both build a new board without resetting the session count. Only GoToMain
    /// does that, through the title state.
    /// </summary>
    public void Begin()
    {
        SetState(Constant.PYRAMID_STATE_SETUP);
    }

    public void GoToMain()
    {
        SetState(Constant.PYRAMID_STATE_MAIN);
    }

    /// <summary>
    /// Clears the board, then pays out the session's gems as tokens before handing control back
    /// through TogglePyramidGame.
    /// </summary>
    public void Back()
    {
        ClearMap();
        // Integer division drops the remainder. With a divisor of 10, for example, 23 gems would
        // give 2 tokens.
        gameHandler.IncreaseTokens((short)(gems / Constant.PYRAMID_TOKEN_DIVISOR));
        gameHandler.TogglePyramidGame();
    }

    public void Run()
    {
        SetState(Constant.PYRAMID_STATE_RUNNING);
    }

    public void Next()
    {
        SetState(Constant.PYRAMID_STATE_SETUP);
    }

    public void Help()
    {
        SetState(Constant.PYRAMID_STATE_HELP);
    }
}
