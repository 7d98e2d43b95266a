/*
 * Builds and rebuilds the flat tile mesh for one square chunk of a shared map. Initialise sets the
 * chunk's size and grid position. Each Update checks the map handler's dirty flag for that
 * position, and when it is set, GenerateGeometry walks the chunk's tiles and AddTile appends one
 * textured quad per tile to the lists. CompileMesh then loads those lists into the mesh, empties
 * them and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChunkHandler : MonoBehaviour {
    public int tilesAcrossMap;
    private List<Vector3> newVertices = new List<Vector3>();
    private List<int> newTriangles = new List<int>();
    private List<Vector2> newUv = new List<Vector2>();
    public MapHandler mapHandler;
    private bool mapEditor;
    private int faceCount;
    private int size;
    private int fromX;
    private int fromZ;
    private float textureUnit;
    private Mesh mesh;

    void Start() {
        // UV width of one tile cell in the texture; with 4 tiles across this is 0.25.
        textureUnit = 1.0f / tilesAcrossMap;
        mesh = GetComponent<MeshFilter>().mesh;
    }

    public void Initialise(int size, int fromX, int fromZ, bool mapEditor) {
        this.size = size;
        this.fromX = fromX;
        this.fromZ = fromZ;
        this.mapEditor = mapEditor;
    }

    void Update() {
        if (mapHandler.dirtyChunks[fromX, fromZ]) {
            GenerateGeometry();
        }
    }

    void GenerateGeometry() {
        int[,] map = mapHandler.GetMapData();
        // Covers map columns fromX*size up to fromX*size+size-1; size 16 and fromX 2 give 32 to
        // 47.
        for (int i = fromX * size; i < fromX * size + size; i++) {
            for (int k = fromZ * size; k < fromZ * size + size; k++) {
                int currentTile = map[i, k];
                if (mapEditor == true) {
                    AddTile(i, k, currentTile);
                } else {
                    // Outside editor mode, ids 1 and below get no quad.
                    if (currentTile > 0 && currentTile != 1) {
                        AddTile(i, k, currentTile);
                    }
                }
            }
        }
        CompileMesh();
    }

    void AddTile(int i, int k, int textureId) {
        // Column is the id modulo tilesAcrossMap and row is the integer quotient; with 4 across,
        // id 6 gives column 2, row 1.
        Vector2 uvOffset = new Vector2(textureId % tilesAcrossMap, textureId / tilesAcrossMap);
        newVertices.Add(new Vector3(i,        0, k + 1));
        newVertices.Add(new Vector3(i + 1,    0, k + 1));
        newVertices.Add(new Vector3(i + 1,    0, k));
        newVertices.Add(new Vector3(i,        0, k));

        // Each face adds four vertices, so faceCount*4 indexes this quad's first one; triangles
        // 0-1-2 and 0-2-3 split it.
        newTriangles.Add(faceCount * 4 + 0); //1
        newTriangles.Add(faceCount * 4 + 1); //2
        newTriangles.Add(faceCount * 4 + 2); //3
        newTriangles.Add(faceCount * 4 + 0); //1
        newTriangles.Add(faceCount * 4 + 2); //3
        newTriangles.Add(faceCount * 4 + 3); //4

        // Corners are pulled inward by TEXTURE_BLEED so sampling stays inside the tile's cell.
        newUv.Add(new Vector2(Constant.TEXTURE_BLEED + textureUnit * uvOffset.x,                textureUnit * uvOffset.y + textureUnit - Constant.TEXTURE_BLEED));
        newUv.Add(new Vector2(textureUnit * uvOffset.x + textureUnit - Constant.TEXTURE_BLEED,  textureUnit * uvOffset.y + textureUnit - Constant.TEXTURE_BLEED));
        newUv.Add(new Vector2(textureUnit * uvOffset.x + textureUnit - Constant.TEXTURE_BLEED,  Constant.TEXTURE_BLEED + textureUnit * uvOffset.y));
        newUv.Add(new Vector2(Constant.TEXTURE_BLEED + textureUnit * uvOffset.x,                Constant.TEXTURE_BLEED + textureUnit * uvOffset.y));
        faceCount++; // Add a new face
    }

    void CompileMesh() {
        mesh.Clear();
        mesh.vertices = newVertices.ToArray();
        mesh.uv = newUv.ToArray();
        // Assigned after vertices so every index refers to an existing vertex.
        mesh.triangles = newTriangles.ToArray();
        mesh.RecalculateNormals();
        // List cleanup
        newVertices.Clear();
        newTriangles.Clear();
        newUv.Clear();
        faceCount = 0;

        // Clearing the flag stops Update rebuilding every frame.
        mapHandler.dirtyChunks[fromX, fromZ] = false;
    }
}
