/*
 * Moves a computer-controlled character across the tile map. Each Update, HandleThinking may
 * request a random nearby destination after idling, and HandleMovement turns the current route
 * node into a wanted direction and promotes any queued destination. HandleInput then starts a walk
 * or hop toward that node, which CompleteMovement plays out in timed sub-steps. Routes come from
 * an A* search over a cost grid built from MapHandler. A queued destination becomes active only
 * between tiles, through UpdateDestination. Serialise and Initialise(string) share the comma
 * format "x,z,frame,destX,destZ".
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherPlayerHandler : MonoBehaviour
{
    private const byte DIRECTION_NORTH = 0;
    private const byte DIRECTION_EAST = 1;
    private const byte DIRECTION_SOUTH = 2;
    private const byte DIRECTION_WEST = 3;
    private const byte CONTROL_NORTH = 0;
    private const byte CONTROL_EAST = 1;
    private const byte CONTROL_SOUTH = 2;
    private const byte CONTROL_WEST = 3;
    /// <summary>
    /// CONTROL_NULL means no direction is wanted. HandleThinking runs its timers only while
    /// tryingToMove holds this value.
    /// </summary>
    private const byte CONTROL_NULL = 4;
    private const int SOUND_SWOOSH = 0;

    public float walkStepTime;
    public float hopStepTime;

    private bool isEnabled;
    private bool walking;
    private bool hopping;
    private byte direction;
    /// <summary>
    /// steps counts the sub-steps left in the current walk or hop. At zero the character stands on
    /// a tile and can start a new move.
    /// </summary>
    private byte steps;
    private byte tryingToMove;
    private byte characterFrame;
    private int playerX;
    private int playerZ;
    private int destinationX;
    private int destinationZ;
    /// <summary>
    /// The queued tile is -1 when nothing is queued. SetDestination fills it and UpdateDestination
    /// takes it up.
    /// </summary>
    private int queuedDestinationX;
    private int queuedDestinationZ;
    /// <summary>
    /// currentX and currentZ are copied from each route node reached, while playerX and playerZ
    /// follow the tiles the body actually moves across.
    /// </summary>
    private int currentX;
    private int currentZ;
    private int nearestTargetX;
    private int nearestTargetZ;
    /// <summary>
    /// targetNode indexes routeToFollow and is -1 while there is no route. lastTargetNode lets
    /// HandleMovement read each node only once per index.
    /// </summary>
    private int targetNode;
    private int lastTargetNode;
    private float stepTick;
    private float wanderAmount;
    private float timeToWander;
    private float thinkAmount;
    private float timeToThink;
    private AudioSource sounder;
    private TextureShower textureShower;
    private GameHandler gameHandler;
    private MapHandler mapHandler;
    private PrefabStore prefabStore;
    private List<AiNode> routeToFollow;

    private void Start()
    {
        // The handlers are looked up by object name, so objects named GameHandler, MapHandler and
        // PrefabStore must exist in the scene.
        textureShower = GetComponentInChildren<TextureShower>();
        sounder = GetComponent<AudioSource>();
        gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
        mapHandler = GameObject.Find("MapHandler").GetComponent<MapHandler>();
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();
        
        direction = DIRECTION_SOUTH;
        SetEnabled(true);
    }

    public void Initialise(string input)
    {
        // The input must hold the five fields Serialise writes, in the same order. int.Parse and
        // byte.Parse throw on a malformed or missing field.
        var inputSplit = input.Split(new []{ ',' });
        Initialise(
            int.Parse(inputSplit[0]),
            int.Parse(inputSplit[1]),
            byte.Parse(inputSplit[2]),
            int.Parse(inputSplit[3]),
            int.Parse(inputSplit[4])
        );
    }
    
    public void Initialise(int startX, int startZ, byte characterFrame, int newDestinationX, int newDestinationZ)
    {
        this.characterFrame = characterFrame;

        // Starting with the destination equal to the current tile makes the first HandleMovement
        // treat the character as arrived and clear it. UpdateDestination then takes up the tile
        // queued below.
        playerX = currentX = destinationX = nearestTargetX = startX;
        playerZ = currentZ = destinationZ = nearestTargetZ = startZ;
        wanderAmount = timeToWander = 5f;
        thinkAmount = timeToThink = 2f;
        tryingToMove = CONTROL_NULL;
        // The queue is cleared before SetDestination, so it stays empty unless the given tile is
        // walkable.
        queuedDestinationX = queuedDestinationZ = -1;

        SetDestination(new Vector2(newDestinationX, newDestinationZ));

        UpdateSprite();
        transform.position = new Vector3(startX, 0, startZ);
    }

    private void Update()
    {
        if (isEnabled)
        {
            HandleThinking();
            HandleMovement();
            HandleInput();
        }
    }

    private void HandleThinking()
    {
        // The timers run only while fully idle: no step, no wanted direction and no destination.
        // Trace with the Initialise values: thinking fires at 2 s and 4 s with wander time at 3
        // and 1, then at 6 s the wander time is below zero, so a tile is requested. The cycle then
        // repeats about every 6 s. A request for an unwalkable tile is dropped, but the timers
        // still reset.
        if (steps <= 0 && tryingToMove == CONTROL_NULL && destinationX < 0 && destinationZ < 0)
        {
            if (timeToThink <= 0)
            {
                if (timeToWander <= 0)
                {
                    SetDestination(new Vector2(playerX + Random.Range(-Constant.OTHER_PLAYER_RANDOM_RANGE, Constant.OTHER_PLAYER_RANDOM_RANGE), playerZ + Random.Range(-Constant.OTHER_PLAYER_RANDOM_RANGE, Constant.OTHER_PLAYER_RANDOM_RANGE)));
                    timeToWander = wanderAmount;
                }
                    
                timeToThink = thinkAmount;
            }

            timeToWander -= Time.deltaTime;
            timeToThink -= Time.deltaTime;
        }    
    }    
    
    public void HandleMovement()
    {
        // Are we currently moving?
        if (steps <= 0)
        {
            // Are we trying to get somewhere?
            if (destinationX > -1 && destinationZ > -1)
            {
                // Are we in position?
                if (currentX == destinationX && currentZ == destinationZ)
                {
                    // Arrival clears the whole target state. With the destination at -1,
                    // HandleThinking can run again.
                    destinationX = destinationZ = nearestTargetX = nearestTargetZ = -1;
                    targetNode = -1;
                }
                else
                {
                    // Get a new target node if needed.
                    if (targetNode != lastTargetNode && targetNode > -1 && targetNode < routeToFollow.Count)
                    {
                        // A node is read only when targetNode has moved on, which CompleteMovement
                        // does after each finished step. Past the end of the route nothing is read
                        // and no direction is wanted.
                        nearestTargetX = routeToFollow[targetNode].x;
                        nearestTargetZ = routeToFollow[targetNode].z;
                    }

                    lastTargetNode = targetNode;

                    if (nearestTargetX > -1 && nearestTargetZ > -1)
                    {
                        // X is resolved before Z. Consecutive route nodes differ in one axis, so
                        // normally only one branch applies.
                        if (nearestTargetX < currentX)
                        {
                            // Move West
                            tryingToMove = CONTROL_WEST;
                        }
                        else if (nearestTargetX > currentX)
                        {
                            // Move East
                            tryingToMove = CONTROL_EAST;
                        }
                        else if (nearestTargetZ < currentZ)
                        {
                            // Move South
                            tryingToMove = CONTROL_SOUTH;
                        }
                        else if (nearestTargetZ > currentZ)
                        {
                            // Move North
                            tryingToMove = CONTROL_NORTH;
                        }
                    }
                }
            }

            // If we're waiting to update our destination, then do so
            UpdateDestination();
        }
    }    
    
    private void HandleInput()
    {
        // Can only move if we're not already moving
        if (steps <= 0)
        {
            // The facing changes even when the target tile is blocked. tryingToMove is kept in
            // that case, so the move is retried every frame.
            switch (tryingToMove)
            {
                case CONTROL_NORTH:
                    direction = DIRECTION_NORTH;
                        
                    if (mapHandler.TileIsWalkable(playerX, playerZ + 1))
                    {
                        walking = true;
                        steps = Constant.STEPS;
                    }

                    break;
                case CONTROL_SOUTH:
                    direction = DIRECTION_SOUTH;

                    // Only south checks for a hoppable tile, which matches the search allowing
                    // hoppable neighbours only southward. The hop check comes first, so a tile
                    // that is also walkable is hopped.
                    if (mapHandler.TileIsHoppable(playerX, playerZ - 1))
                    {
                        hopping = true;
                        walking = false;
                        PlaySound(SOUND_SWOOSH);
                        steps = Constant.HOP_STEPS;
                    }
                    else if (mapHandler.TileIsWalkable(playerX, playerZ - 1))
                    {
                        walking = true;
                        steps = Constant.STEPS;
                    }

                    break;
                case CONTROL_EAST:
                    direction = DIRECTION_EAST;

                    if (mapHandler.TileIsWalkable(playerX + 1, playerZ))
                    {
                        walking = true;
                        steps = Constant.STEPS;
                    }

                    break;
                case CONTROL_WEST:
                    direction = DIRECTION_WEST;

                    if (mapHandler.TileIsWalkable(playerX - 1, playerZ))
                    {
                        walking = true;
                        steps = Constant.STEPS;
                    }

                    break;
                default:
                    walking = false;
                    hopping = false;
                    break;
            }
        }
        else
        {
            CompleteMovement();
        }

        UpdateSprite();
    }

    private void CompleteMovement()
    {
        // Each time stepTick reaches the hop or walk time, the transform moves one step vector and
        // steps drops by one.
        var limit = hopping ? hopStepTime : walkStepTime;

        if (stepTick >= limit)
        {
            switch (direction)
            {
                case DIRECTION_NORTH:
                    transform.Translate(Constant.STEP_NORTH);
                    break;
                case DIRECTION_EAST:
                    transform.Translate(Constant.STEP_EAST);
                    break;
                case DIRECTION_SOUTH:
                    transform.Translate(Constant.STEP_SOUTH);
                    break;
                case DIRECTION_WEST:
                    transform.Translate(Constant.STEP_WEST);
                    break;
            }
                
            steps--;
                
            if (steps <= 0)
            {
                switch (direction)
                {
                    case DIRECTION_NORTH:
                        playerZ++;
                        break;
                    case DIRECTION_EAST:
                        playerX++;
                        break;
                    case DIRECTION_SOUTH:
                        playerZ--;

                        // A hop covers two tiles, so this extra increment plus the one below moves
                        // targetNode past two route nodes.
                        if (hopping)
                        {
                            playerZ--;
                            targetNode++;
                        }

                        hopping = false;
                        break;
                    case DIRECTION_WEST:
                        playerX--;
                        break;
                }

                // Snapping to the whole tile removes any drift left by the summed step vectors.
                transform.position = new Vector3(playerX, 0, playerZ);
                // The current tile is copied from the node being walked to, and clearing it lets
                // HandleMovement read the next node.
                currentX = nearestTargetX;
                currentZ = nearestTargetZ;
                nearestTargetX = nearestTargetZ = -1;
                tryingToMove = CONTROL_NULL;
                targetNode++;
            }

            // stepTick is reset and then gets this frame's delta below, so the next sub-step is
            // timed from this frame.
            stepTick = 0;
        }

        stepTick += Time.deltaTime;
    }

    private void UpdateDestination()
    {
        // A queued destination is taken only when no node is being walked to, so a new request
        // never interrupts a step. Every route field is reset before searching again.
        if (nearestTargetX == -1 && nearestTargetZ == -1 && queuedDestinationX != -1 && queuedDestinationZ != -1)
        {
            destinationX = queuedDestinationX;
            destinationZ = queuedDestinationZ;
            nearestTargetX = nearestTargetZ = targetNode = lastTargetNode = queuedDestinationX = queuedDestinationZ = -1;
            routeToFollow = null;

            if (mapHandler.TileIsWalkable(destinationX, destinationZ))
            {
                CalculateRoute();
            }
            else
            {
                destinationX = destinationZ = -1;
            }
        }
    }

    private void CalculateRoute()
    {
        // A* search: repeatedly take the open node with the lowest expected distance, close it,
        // and stop once it is the destination. Otherwise each valid neighbour is added to the open
        // list or improves an open copy. GetMapData is called before size is read.
        targetNode = -1;
        mapHandler.GetMapData();
        var size = mapHandler.size;
        var aiMap = CreateAiMap(size, mapHandler);
        var startingX = currentX;
        var startingZ = currentZ;
        var openList = new List<AiNode>();
        var closedList = new List<AiNode>();
        var childList = new List<AiNode>();
        var routeList = new List<AiNode>();
        var startNode = new AiNode(startingX, startingZ, 0, 0, 0, null);
        var endNode = new AiNode(destinationX, destinationZ , 0, 0, 0, null);

        openList.Add(startNode);

        var keepSearching = true;
        var foundRoute = true;

        while (keepSearching && foundRoute)
        {
            var nearestNode = GetNearestNode(openList);

            // An empty open list means every reachable tile has been closed without finding the
            // destination.
            if (nearestNode == null)
            {
                foundRoute = false;
                break;
            }
                
            closedList.Add(nearestNode);

            if (nearestNode.x == destinationX && nearestNode.z == destinationZ)
            {
                keepSearching = false;
            }
            else
            {
                childList = FindValidFourNeighbours(nearestNode, aiMap, size);

                foreach (var childNode in childList)
                {
                    if (FindInList(childNode, closedList) == null)
                    {
                        var openNode = FindInList(childNode, openList);

                        if (openNode == null)
                        {
                            openList.Add(childNode);
                        }
                        else if (childNode.totalDistance < openNode.totalDistance)
                        {
                            // A cheaper path to an open node was found. Only its total and
                            // expected distances and its parent change; the crow distance stays,
                            // since the position is the same.
                            openNode.totalDistance = childNode.totalDistance;
                            openNode.expectedDistance = openNode.totalDistance + openNode.crowDistance;
                            openNode.parent = nearestNode;
                        }
                    }
                }
            }
        }
            
        if (foundRoute)
        {
            // endNode carries only coordinates. FindInList matches by x and z to fetch the closed
            // node that holds the parent chain.
            var endNodeFound = FindInList(endNode, closedList);

            while (endNodeFound != null)
            {
                routeList.Add(endNodeFound);
                endNodeFound = endNodeFound.parent;
            }
                
            if (routeList.Count > 0)
            {
                routeList.Reverse();
                // After reversing, the start tile is first and is removed, leaving the first tile
                // to enter at index 0. For example, start (2,2) to (2,4) gives [(2,3),(2,4)].
                routeList.RemoveAt(0);
            }

            routeToFollow = routeList;
            targetNode = 0;
        }
        else
        {
            // With no route, the destination is dropped, so the character becomes idle again.
            destinationX = destinationZ = nearestTargetX = nearestTargetZ = -1;
            routeToFollow = null;
            targetNode = -1;
        }
    }

    private int[,] CreateAiMap(int size, MapHandler mapHandler)
    {
        var newAiMap = new int[size, size];

        for (var x = 0; x < size; x++)
        {
            for (var z = 0; z < size; z++)
            {
                // Cell values: 2 for hoppable (tested first), 0 for walkable, 1 for anything else.
                // These values double as extra step cost.
                newAiMap[x, z] = mapHandler.TileIsHoppable(x, z) ? 2 : mapHandler.TileIsWalkable(x, z) ? 0 : 1;
            }
        }

        return newAiMap;
    }

    private List<AiNode> FindValidFourNeighbours(AiNode node, int[,] aiMap, int size)
    {
        var neighbours = new List<AiNode>();

        // South
        if (node.z - 1 >= 0)
        {
            // South accepts walkable or hoppable cells, while the other three directions accept
            // only walkable ones. The bounds checks above keep every index within 0 to size-1.
            if (aiMap[node.x, node.z - 1] == 0 || aiMap[node.x, node.z - 1] == 2)
            {
                neighbours.Add(CreateChildNode(node, 0, -1, aiMap[node.x, node.z - 1]));
            }
        }

        // North
        if (node.z + 1 <= size - 1)
        {
            if (aiMap[node.x, node.z + 1] == 0)
            {
                neighbours.Add(CreateChildNode(node, 0, 1, aiMap[node.x, node.z + 1]));
            }
        }

        // West
        if (node.x - 1 >= 0)
        {
            if (aiMap[node.x - 1, node.z] == 0)
            {
                neighbours.Add(CreateChildNode(node, -1, 0, aiMap[node.x - 1, node.z]));
            }
        }

        // East
        if (node.x + 1 <= size - 1)
        {
            if (aiMap[node.x + 1, node.z] == 0)
            {
                neighbours.Add(CreateChildNode(node, 1, 0, aiMap[node.x + 1, node.z]));
            }
        }

        return neighbours;
    }
    
    private AiNode CreateChildNode(AiNode parent, int x, int z, int cost)
    {
        var node = new AiNode(parent.x + x, parent.z + z, 0, 0, 0, parent);
        // Each step costs 1 plus the cell value. For example, a parent with total 3 entering a
        // hoppable cell gets 3 + 1 + 2 = 6.
        node.totalDistance = parent.totalDistance + 1 + cost;
        node.crowDistance = GetCrowDistance(node);
        node.expectedDistance = node.totalDistance + node.crowDistance;
        node.parent = parent;
        return node;
    }
    
    private float GetCrowDistance(AiNode node)
    {
        // Straight-line distance to the destination serves as the estimate. For example, (2,5) to
        // (5,1) gives sqrt(9 + 16) = 5.
        return Mathf.Sqrt((node.x - destinationX) * (node.x - destinationX) + (node.z - destinationZ) * (node.z - destinationZ));
    }

    private AiNode FindInList(AiNode findNode, List<AiNode> list)
    {
        foreach (var node in list)
        {
            // Nodes are matched by coordinates, not by reference, with a linear scan.
            if (node.x == findNode.x && node.z == findNode.z)
            {
                return node;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Removes and returns the lowest expected distance, returning null on an empty list. Because
    /// the comparison is strict, ties go to the node added earliest.
    /// </summary>
    private AiNode GetNearestNode(List<AiNode> list)
    {
        var bestValue = float.MaxValue;
        AiNode nearestNode = null;
        
        foreach (var node in list)
        {
            if (node.expectedDistance < bestValue)
            {
                bestValue = node.expectedDistance;
                nearestNode = node;
            }
        }

        if (nearestNode != null)
        {
            list.Remove(nearestNode);
        }
        
        return nearestNode;
    }

    public void SetDestination(Vector2 destinationTile)
    {
        // The float-to-int casts truncate toward zero, so 3.7 becomes 3. An unwalkable tile is
        // ignored and any earlier queued tile stays.
        var destinationX = (int) destinationTile.x;
        var destinationZ = (int) destinationTile.y;

        if (mapHandler.TileIsWalkable(destinationX, destinationZ))
        {
            queuedDestinationX = destinationX;
            queuedDestinationZ = destinationZ;
        }
    }

    private void UpdateSprite()
    {
        if (walking)
        {
            // The sprite sheet is read as 8 columns, with three cells per direction: standing,
            // then two walking frames that alternate on flash. For example, frame 0 facing east
            // with flash true gives 4, so SetUv(4, 0). A hop uses frame + 12.
            var uv = characterFrame + direction * 3 + (GameState.flash ? 1 : 2);
            textureShower.SetUv(uv % 8, uv / 8);
        }
        else if (hopping)
        {
            var uv = characterFrame + 12;
            textureShower.SetUv(uv % 8, uv / 8);
        }
        else
        {
            var uv = characterFrame + direction * 3;
            textureShower.SetUv(uv % 8, uv / 8);
        }
    }

    public void SetEnabled(bool enable)
    {
        isEnabled = enable;
    }

    private void PlaySound(int index)
    {
        sounder.PlayOneShot(prefabStore.sounds[index]);
    }
    
    public void UpdateVolume()
    {
        // Sound levels not listed here leave the volume unchanged.
        switch (GameState.soundLevel)
        {
            case Constant.LEVEL_OFF:
                sounder.volume = 0;
                break;
            case Constant.LEVEL_LOW:
                sounder.volume = 0.25f;
                break;
            case Constant.LEVEL_HIGH:
                sounder.volume = 1f;
                break;
        }
    }

    public string Serialise()
    {
        // A destination of -1 is written when there is none. The output can be passed back to
        // Initialise(string).
        return playerX + "," + playerZ + "," + characterFrame + "," + destinationX + "," + destinationZ;
    }

    public byte GetCharacterFrame()
    {
        return characterFrame;
    }

    public float GetX()
    {
        // These are tile coordinates, which change only when a step finishes.
        return playerX;
    }

    public float GetZ()
    {
        return playerZ;
    }
}
