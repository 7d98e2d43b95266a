/*
 * Holds a square grid of size by size tile ids and a list of placed objects, and tells the scene's
 * chunk renderers which parts changed. Initialise works out the chunk counts and builds every
 * chunk, choosing seasonal textures along the way. It then fills the grid from a text asset or
 * leaves it empty. Loading, clearing and tile edits raise flags in dirtyChunks, and each frame
 * with cull on, chunks far from the camera are switched off. Queries answer tile rules and object
 * lookups by grid coordinate, and SaveMap writes the grid and objects back in the layout LoadMap
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/* ***MapHandler***
 */
public class MapHandler : MonoBehaviour {
    public bool cleanTiles;
    public bool cull;
    /// <summary>
    /// One flag per chunk; the only value this class writes into it is true, and a newly allocated
    /// array starts all false.
    /// </summary>
    public bool[,] dirtyChunks;
    public int size;
    public int emptyTileType;
    /// <summary>
    /// Chunk counts are size / chunkSize in integer division, so size 100 with chunkSize 16 gives 6
    /// chunks per axis covering tiles 0 to 95.
    /// </summary>
    public int chunkSize;
    /// <summary>
    /// Culling margins, counted in chunks, that Update tests against the camera position.
    /// </summary>
    public int cullMinX;
    public int cullMaxX;
    public int cullMinZ;
    public int cullMaxZ;
    public Material[] coverMaterials;
    public string mapName;
    [HideInInspector]
    public Transform shark;
    [HideInInspector]
    public Transform bird;
    [HideInInspector]
    public CycleUv sharkAnimation;
    int chunksX;
    int chunksZ;
    /// <summary>
    /// Next transientId to hand out; LoadMap resets it to 0 but ClearMap does not, so ids keep
    /// rising across clears.
    /// </summary>
    int lastObjectId;
    /// <summary>
    /// Indexed [x, z]; one file row gives one z, and its comma-separated values run along x.
    /// </summary>
    int[,] mapData;
    Transform mainCamera;
    PrefabStore prefabStore;
    ChunkHandler[,] chunkHandlers;
    List<ObjectHandler> objectHandlers;

    /// <summary>
    /// Replaces dirtyChunks with a new array sized from the current chunk counts and marks every
    /// entry. If this runs before Initialise the counts are still 0, so the array stays empty until
    /// Initialise allocates its own.
    /// </summary>
    void Start() {
        mainCamera = Camera.main.transform;

        dirtyChunks = new bool[chunksX, chunksZ];
        for (int i = 0; i < chunksX; i++) {

            for (int j = 0; j < chunksZ; j++) {
                dirtyChunks[i, j] = true;
            }
        }
    }

    /// <summary>
    /// Allocates the chunk and object stores first, because HandleSeasonalChanges fills
    /// chunkHandlers and LoadMap appends to objectHandlers. With a null file the grid is all zeros
    /// and every chunk is marked dirty.
    /// </summary>
    public void Initialise(TextAsset file) {
        // Needed before HandleSeasonalChanges and AddObject, which both index its arrays.
        prefabStore = GameObject.Find("PrefabStore").GetComponent<PrefabStore>();

        chunksX = size / chunkSize;
        chunksZ = size / chunkSize;
        chunkHandlers = new ChunkHandler[chunksX, chunksZ];
        dirtyChunks = new bool[chunksX, chunksZ];
        objectHandlers = new List<ObjectHandler>();

        // A little easter egg for the sake of the season
        HandleSeasonalChanges();

        if (file != null) {
            LoadMap(file);
        } else {
            mapData = new int[size, size];
            for (int i = 0; i < chunksX; i++) {

                for (int j = 0; j < chunksZ; j++) {
                    dirtyChunks[i, j] = true;
                }
            }
        }
    }

    /// <summary>
    /// Every chunk object is created here as well, so this runs on any date. The date ranges are 14
    /// February, 26 October to 5 November, and 16 to 31 December. On other days chunks keep their
    /// prefab texture, while cover materials are set to the normal texture.
    /// </summary>
    void HandleSeasonalChanges() {
        System.DateTime now = System.DateTime.Now;

        bool valentines = false;
        bool halloween = false;
        bool xmas = false;
        if (now.Month == 2 && now.Day == 14) {
            valentines = true;
        } else if ((now.Month == 10 && now.Day > 25) ||
                (now.Month == 11 && now.Day < 6)) {
            halloween = true;
        } else if (now.Month == 12 && now.Day > 15) {
            xmas = true;
        }

        for (int i = 0; i < chunksX; i++) {
            for (int j = 0; j < chunksZ; j++) {
                GameObject go = Instantiate(prefabStore.prefabs[PrefabStore.GO_CHUNK], transform);

                if (valentines) {
                    go.GetComponent<Renderer>().material.mainTexture = prefabStore.textures[PrefabStore.TEX_TILES_VALENTINES];
                } else if (halloween) {
                    go.GetComponent<Renderer>().material.mainTexture = prefabStore.textures[PrefabStore.TEX_TILES_HALLOWEEN];
                } else if (xmas) {
                    go.GetComponent<Renderer>().material.mainTexture = prefabStore.textures[PrefabStore.TEX_TILES_XMAS];
                }

                ChunkHandler handler = go.GetComponent<ChunkHandler>();
                handler.mapHandler = this;
                // The last argument is the negation of cull, so with culling on every chunk
                // receives false.
                handler.Initialise(chunkSize, i, j, !cull);
                chunkHandlers[i, j] = handler;
            }
        }

        // Each entry is a Material reference, so changing its mainTexture affects every renderer
        // that shares that material.
        foreach (Material mat in coverMaterials) {
            if (valentines) {
                mat.mainTexture = prefabStore.textures[PrefabStore.TEX_COVERS_VALENTINES];
            } else if (halloween) {
                mat.mainTexture = prefabStore.textures[PrefabStore.TEX_COVERS_HALLOWEEN];
            } else if (xmas) {
                mat.mainTexture = prefabStore.textures[PrefabStore.TEX_COVERS_XMAS];
            } else {
                mat.mainTexture = prefabStore.textures[PrefabStore.TEX_COVERS_NORMAL];
            }
        }
    }

    /// <summary>
    /// Expects size comma-separated rows first, then optional lines of the form object:rest. Row i
    /// sets z = i, and its j-th value sets x = j. Too few rows or values, or a non-integer value,
    /// throws out of the parse.
    /// </summary>
    void LoadMap(TextAsset file) {
        // Parse map
        mapData = new int[size, size];
        string[] lines = file.text.Split('\n');
        for (int i = 0; i < size; i++) {
            // SaveMap ends each row with a comma, giving an extra empty value that this loop never
            // reads; it also absorbs a carriage return left by splitting on '\n' alone.
            string[] tiles = lines[i].Split(',');
            for (int j = 0; j < size; j++) {
                mapData[j, i] = int.Parse(tiles[j]);
            }
        }

        // Parse objects
        lastObjectId = 0;
        for (int i = size; i < lines.Length; i++) {
            if (lines[i].Trim().Length > 0) {
                // A limit of 2 cuts only at the first colon, so 'object:3;10;12;hi' passes
                // '3;10;12;hi' to AddObject.
                string[] tokens = lines[i].Split(new[] {':'}, 2);
                switch (tokens[0]) {
                    case "object": {
                        AddObject(tokens[1]);
                        break;
                    }
                    default: {
                        // An unknown prefix is logged and that line skipped; the rest of the file
                        // still loads.
                        Debug.LogError("Invalid delimiter: " + tokens[0]);
                        break;
                    }
                }
            }
        }

        // Tell all chunks to update themselves
        for (int i = 0; i < chunksX; i++) {
            for (int j = 0; j < chunksZ; j++) {
                dirtyChunks[i, j] = true;
            }
        }
    }

    /// <summary>
    /// With cull on, every chunk is set active or inactive each frame. Chunk i stays active while
    /// camera x lies within (i - cullMinX) * chunkSize and (i + cullMaxX) * chunkSize. For example,
    /// chunkSize 16, cullMinX 1, cullMaxX 2 and i = 3 give 32 to 80, while the chunk's own tiles
    /// start at 48. The same test runs on z with j, cullMinZ and cullMaxZ.
    /// </summary>
    void Update() {
        if (cull) {
            for (int i = 0; i < chunksX; i++) {
                for (int j = 0; j < chunksZ; j++) {
                    if (mainCamera.position.x < (i - cullMinX) * chunkSize ||
                            mainCamera.position.x > (i + cullMaxX) * chunkSize ||
                            mainCamera.position.z < (j - cullMinZ) * chunkSize ||
                            mainCamera.position.z > (j + cullMaxZ) * chunkSize) {
                        chunkHandlers[i, j].gameObject.SetActive(false);
                    } else {
                        chunkHandlers[i, j].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    // Saves to StreamingAssets folder
    public void SaveMap() {
        // Backslashes become forward slashes so the joined path uses one separator. The output is
        // rows with trailing commas, then one Serialise line per object, disabled ones included.
        string path = Application.streamingAssetsPath;
        path = path.Replace('\\', '/');
        using (StreamWriter file = new StreamWriter(
                $@"{path}/{mapName}.txt")) {

            // Save map data
            for (int i = 0; i < size; i++) {
                string line = "";
                for (int j = 0; j < size; j++) {
                    line += mapData[j, i] + ",";
                }
                file.WriteLine(line);
            }

            // Save object data
            foreach (ObjectHandler obj in objectHandlers) {
                file.WriteLine(obj.Serialise());
            }
        }

        Debug.Log("Map saved to: " + path + "/" + mapName + ".txt");
    }

    /// <summary>
    /// Fills every tile with clearType, destroys every object and marks all chunks dirty;
    /// lastObjectId is left alone, so later objects continue the id sequence.
    /// </summary>
    public void ClearMap(int clearType) {

        // Reset map data
        mapData = new int[size, size];
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                mapData[i, j] = clearType;
            }
        }

        // Destroy all existing objects
        foreach (ObjectHandler obj in objectHandlers) {
            Destroy(obj.gameObject);
        }
        objectHandlers = new List<ObjectHandler>();

        // Force redraw on next update
        for (int i = 0; i < chunksX; i++)
        {
            for (int j = 0; j < chunksZ; j++)
            {
                dirtyChunks[i, j] = true;
            }
        }

        Debug.Log("Map cleared");
    }

    /// <summary>
    /// Returns the array itself, so writes through it change the map without marking any chunk
    /// dirty.
    /// </summary>
    public int[,] GetMapData() {
        return mapData;
    }

    /// <summary>
    /// Coordinates outside 0 to size - 1 give Constant.NOTHING instead of throwing.
    /// </summary>
    public int GetTile(int x, int z) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            return mapData[x, z];
        }

        return Constant.NOTHING;
    }

    /// <summary>
    /// With size 100 and chunkSize 16, tile (97, 5) changes the grid, but 97 / 16 = 6 equals
    /// chunksX, so no flag is raised. Out-of-range coordinates are ignored.
    /// </summary>
    public void UpdateTile(int x, int z, int tile) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            mapData[x, z] = tile;
            // Marks only the chunk that owns the tile; tiles beyond the last whole chunk have none.
            if (x / chunkSize < chunksX && z / chunkSize < chunksZ) dirtyChunks[x / chunkSize, z / chunkSize] = true;
        }
    }

    /// <summary>
    /// Reads type;x;z;message and passes them in the overload's (x, z, type, message) order. Only
    /// the fourth field becomes the message, so text after a further semicolon is dropped; a
    /// missing field or non-integer throws.
    /// </summary>
    public void AddObject(string serialisedObject) {
        string[] tokens = serialisedObject.Split(';');

        AddObject(int.Parse(tokens[1]), int.Parse(tokens[2]), int.Parse(tokens[0]), tokens[3]);
    }

    /// <summary>
    /// Out-of-range coordinates are ignored. An unknown type makes indexing prefabStore.objects
    /// throw IndexOutOfRangeException, which is logged, and the object is skipped. Objects are
    /// appended, so list order is load order, which decides which object the first-match lookups
    /// below return.
    /// </summary>
    public void AddObject(int x, int z, int type, string message) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            try {
                GameObject gameObject = Instantiate(prefabStore.objects[type], transform);

                gameObject.transform.position = new Vector3(x, Constant.OBJECT_HEIGHT, z);
                ObjectHandler objectHandler = gameObject.GetComponent<ObjectHandler>();
                objectHandler.Initialise(type, x, z, message);

                // Shark
                if (type == Constant.OBJ_SHARK) {
                    // A later shark or bird replaces the earlier reference, so only the last one
                    // added is kept.
                    shark = gameObject.transform;
                    sharkAnimation = gameObject.GetComponentInChildren<CycleUv>();
                }
                // Bird
                if (type == Constant.OBJ_BIRD) {
                    bird = gameObject.transform;
                }
                // EnableTrophy later turns one back on by its numeric message.
                if (type == Constant.OBJ_TROPHY) {
                    // Every trophy is disabled by default (every playthrough)
                    objectHandler.Disable();
                }

                // With cull on, objects flagged hide start with their geometry off, though the
                // object itself stays enabled.
                if (cull && objectHandler.hide) {
                    objectHandler.geometry.SetActive(false);
                }

                objectHandler.transientId = lastObjectId;
                lastObjectId++;

                objectHandlers.Add(objectHandler);
            } catch (System.IndexOutOfRangeException) {
                Debug.LogError("Invalid object type " + type);
            }
        }
    }

    /// <summary>
    /// Removes only the first object at the tile, enabled or not; a second object there needs
    /// another call.
    /// </summary>
    public void RemoveObject(int x, int z) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            for (int i = 0; i < objectHandlers.Count; i++) {
                ObjectHandler obj = objectHandlers[i];
                if (obj.GetX() == x && obj.GetZ() == z) {
                    Destroy(obj.gameObject);
                    objectHandlers.Remove(obj);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Fixed list of walkable tile ids; any other value, negative ones included, is not walkable.
    /// </summary>
    public bool TileIsWalkable(int type) {
        switch (type) {
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:

            case 35:
            case 37:
            case 45:
            case 52:

            case 63:
            case 64:
            case 65:
            case 66:
            case 67:
            case 68:
            case 69:
            case 70:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:

            case 90:
            case 91:
            case 92:
            case 93:
            case 94:
            case 95:
            case 100:

            case 111:
            case 112:
            case 113:
            case 116:
            case 117:
            case 123:
            case 125:
            case 126:
            case 127:

            case 132:
            case 133:
            case 134:
            case 137:
            case 143:
            case 146:

            case 152:
            case 153:
            case 154:
            case 155:
            case 156:
            case 157:
            case 158:
            case 159:
            case 161:
            case 170:

            case 174:
            case 175:
            case 176:
            case 177:
            case 185:
            case 187:
            case 198:
            case 200:
            case 203:
            case 205:

            case 212:
            case 214:
            case 222:
            case 223:
            case 226:
            case 228:
            case 229:
            case 233:
            case 236:
            case 237:
            case 238:

            case 243:
            case 245:
            case 247:
            case 248:
            case 250:
            case 251:
            case 253:

            case 256:
            case 257:
            case 258:
            case 259:
            case 260:
            case 261:
            case 264:
            case 265:
            case 270:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Out-of-range coordinates give false, so positions past the edge are never walkable.
    /// </summary>
    public bool TileIsWalkable(int x, int z) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            return TileIsWalkable(mapData[x, z]);
        }

        return false;
    }

    /// <summary>
    /// Same ids as TileIsWalkable plus 51 and 224, so every walkable tile is swirlable but not the
    /// reverse.
    /// </summary>
    public bool TileIsSwirlable(int type) {
        switch (type) {
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:

            case 35:
            case 37:
            case 45:
            case 51:
            case 52:

            case 63:
            case 64:
            case 65:
            case 66:
            case 67:
            case 68:
            case 69:
            case 70:
            case 71:
            case 72:
            case 73:
            case 74:
            case 75:
            case 76:
            case 77:
            case 78:
            case 79:
            case 80:
            case 81:
            case 82:
            case 83:
            case 84:
            case 85:

            case 90:
            case 91:
            case 92:
            case 93:
            case 94:
            case 95:
            case 100:

            case 111:
            case 112:
            case 113:
            case 116:
            case 117:
            case 123:
            case 125:
            case 126:
            case 127:

            case 132:
            case 133:
            case 134:
            case 137:
            case 143:
            case 146:

            case 152:
            case 153:
            case 154:
            case 155:
            case 156:
            case 157:
            case 158:
            case 159:
            case 161:
            case 170:

            case 174:
            case 175:
            case 176:
            case 177:
            case 185:
            case 187:
            case 198:
            case 200:
            case 203:
            case 205:

            case 212:
            case 214:
            case 222:
            case 223:
            case 224:
            case 226:
            case 228:
            case 229:
            case 233:
            case 236:
            case 237:
            case 238:

            case 243:
            case 245:
            case 247:
            case 248:
            case 250:
            case 251:
            case 253:

            case 256:
            case 257:
            case 258:
            case 259:
            case 260:
            case 261:
            case 264:
            case 265:
            case 270:
                return true;
            default:
                return false;
        }
    }

    public bool TileIsSwirlable(int x, int z) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            return TileIsSwirlable(mapData[x, z]);
        }

        return false;
    }

    /// <summary>
    /// Only the six sand and gravel cliff tiles qualify; out-of-range coordinates give false.
    /// </summary>
    public bool TileIsHoppable(int x, int z) {
        if (x >= 0 && x < size && z >= 0 && z < size) {
            int type = mapData[x, z];
            switch (type) {
                case Constant.TILE_SAND_CLIFF_LEFT:
                case Constant.TILE_SAND_CLIFF_MIDDLE:
                case Constant.TILE_SAND_CLIFF_RIGHT:
                case Constant.TILE_GRAVEL_CLIFF_LEFT:
                case Constant.TILE_GRAVEL_CLIFF_MIDDLE:
                case Constant.TILE_GRAVEL_CLIFF_RIGHT:
                    return true;
                default:
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first enabled object at the tile in list order, passing over disabled ones such
    /// as unearned trophies; null means none.
    /// </summary>
    public ObjectHandler GetObject(int x, int z) {
        foreach (ObjectHandler obj in objectHandlers) {
            if (obj.GetIsEnabled() && obj.GetX() == x && obj.GetZ() == z) {
                return obj;
            }
        }

        return null;
    }

    /// <summary>
    /// Stops at the first enabled object on the tile: if its type is not a listed teleporter or
    /// game type, the result is null even when a later object there would match.
    /// </summary>
    public ObjectHandler GetEntranceObject(int x, int z) {
        foreach (ObjectHandler obj in objectHandlers) {
            if (obj.GetIsEnabled() && obj.GetX() == x && obj.GetZ() == z) {
                switch(obj.GetObjectType()) {
                    case Constant.OBJ_TELEPORTER_IN:
                    case Constant.OBJ_TELEPORTER_OUT:
                    case Constant.OBJ_GAME_COCONUT:
                    case Constant.OBJ_GAME_BOAT:
                    case Constant.OBJ_GAME_FISH:
                    case Constant.OBJ_GAME_PYRAMID:
                    case Constant.OBJ_GAME_TRACK:
                    case Constant.OBJ_GAME_BALL:
                    case Constant.OBJ_GAME_SKI:
                    case Constant.OBJ_GAME_DIVING:
                    case Constant.OBJ_TELEPORTER_OUTSIDE:
                    case Constant.OBJ_GAME_SOLITAIRE:
                    case Constant.OBJ_GAME_COIN:
                        return obj;
                }

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts every object, disabled ones included, and returns the one offset places after the
    /// first enabled match. For example, a match at index 4 with offset 1 returns index 5; an index
    /// past either end of the list throws.
    /// </summary>
    public ObjectHandler GetObjectWithOffsetIndex(int x, int z, int offset) {
        int i = 0;
        foreach (ObjectHandler obj in objectHandlers) {
            if (obj.GetIsEnabled() && obj.GetX() == x && obj.GetZ() == z) {
                return objectHandlers[i + offset];
            }
            i++;
        }

        return null;
    }

    /// <summary>
    /// The type check short-circuits, so only trophy messages are parsed; a non-numeric one throws.
    /// Only the first trophy with that id is enabled.
    /// </summary>
    public void EnableTrophy(int trophyId) {
        foreach (ObjectHandler obj in objectHandlers) {
            if (obj.GetObjectType() == Constant.OBJ_TROPHY && int.Parse(obj.GetMessage()) == trophyId) {
                obj.Enable();

                return;
            }
        }
    }

    /// <summary>
    /// Scans the whole grid and stops at the first of the seven trash tile kinds, so a map with
    /// none costs size squared checks.
    /// </summary>
    public bool ContainsTrash() {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                switch(mapData[i, j]) {
                    case Constant.TILE_BOARDS_TRASH:
                    case Constant.TILE_SAND_TRASH:
                    case Constant.TILE_GRASS_TRASH:
                    case Constant.TILE_TILES_TRASH:
                    case Constant.TILE_CONCRETE_TRASH:
                    case Constant.TILE_GRAVEL_TRASH:
                    case Constant.TILE_CARPET_TRASH:
                        return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Same early-exit scan, for the single treasure tile type.
    /// </summary>
    public bool ContainsTreasure() {
        for (int i = 0; i < size; i++) {
            for (int j = 0; j < size; j++) {
                int tile = mapData[i, j];
                if (tile == Constant.TILE_TREASURE_SAND) {
                    return true;
                }
            }
        }

        return false;
    }
}
