/*
 * Drives the map editor through simulated input and checks the result of each action: the marker
 * and console line follow the pointer, the camera pans with keys and drags, the scroll wheel and
 * Ctrl choose the tile and brush size, buttons paint and pick, and objects can be placed, deleted,
 * cleared and saved. Each test starts the editor afresh. Point converts a tile into the pointer
 * position the main camera shows for it, so the steps name tiles rather than pixels. The save test
 * starts the editor and then the game again to read the written map back.
 */
using UnityEngine;
using Xunit;

public class MapEditorTests : Play
{
    /// <summary>
    /// xUnit builds a new instance for every fact, so each test begins from a freshly started
    /// MapEditor scene.
    /// </summary>
    public MapEditorTests() => Start("MapEditor");

    /// <summary>
    /// The console is read again on every access, so an assertion after a Run sees the latest line.
    /// </summary>
    static string Console => GameObject.Find("Console").GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>The pointer onto the middle of tile (x,z), where the camera shows it.</summary>
    void Point(int x, int z)
    {
        // A tile spans x..x+1 and z..z+1 on the ground plane, so adding 0.5 aims at its centre.
        // For example, (118,121) becomes the world point (118.5, 0, 121.5).
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(x + 0.5f, 0, z + 0.5f));
        // The screen position is cut to whole pixels, and one frame lets the editor react before
        // the next assertion.
        Run($"mouse {(int)s.x} {(int)s.y}", "frames 1");
    }

    [Fact]
    public void MarkerFollowsThePointerAndTheCameraMoves()
    {
        Point(118, 121);
        // The marker sits at the tile's corner with no 0.5 offset, so the centred pointer has been
        // floored back to the tile.
        Assert.Equal(new Vector3(118, 0, 121), GameObject.Find("Marker").transform.localPosition);
        Assert.Equal("Placing: Nothing(0) @ (118,121) [61]", Console);

        Transform rig = GameObject.Find("CameraRig").transform;
        // Holding D and W together for ten frames pans the rig along +x and +z, as the next two
        // assertions show.
        Run("hold D", "hold W", "frames 10", "release D", "release W", "frames 1");
        Assert.Equal(122, rig.position.x, 3);
        Assert.Equal(124, rig.position.z, 3);
        // The pointer has not moved on screen, so the tile under it shifts with the camera, from
        // (118,121) to (120,125).
        Assert.Contains("@ (120,125)", Console);
        // Dragging 128 pixels right with button 1 brings the rig's x from 122 back to 120.
        Run("mouse 600 300", "down 1", "mouse 728 300", "frames 1", "up 1");
        Assert.Equal(120, rig.position.x, 3);
    }

    [Fact]
    public void ScrollStepsTheTileCtrlSizesTheBrushLeftPaintsMiddlePicks()
    {
        // Five steps down and then an up/down pair leave the choice at tile 5, which checks that
        // the wheel works in both directions.
        for (int i = 0; i < 5; i++) Run("scroll -1");
        Run("scroll 1", "scroll -1", "frames 1");
        Assert.StartsWith("Placing: Grass(5)", Console);
        Material preview = GameObject.Find("TextureShower").GetComponent<MeshRenderer>().material;
        // The preview shows cell 5 of a sheet that is 32 cells wide: offset x = 5/32 in row 0.
        Assert.Equal(new Vector2(5 / 32f, 0), preview.GetTextureOffset("_MainTex"));

        Run("hold LeftControl", "scroll -1", "release LeftControl");
        Point(124, 125);
        // With the larger brush, a left press centred on (124,125) paints the 3×3 square x
        // 123..125, z 124..126.
        Run("down", "frames 3", "up");
        for (int x = 123; x <= 125; x++)
            for (int z = 124; z <= 126; z++) Assert.Equal(5, Map.GetTile(x, z));
        // The tile just outside the square keeps its old value, so the brush reaches no further
        // than the square.
        Assert.Equal(3, Map.GetTile(122, 125));

        Point(121, 123);
        Run("click 2");
        Assert.Equal("Placing: " + Constant.TILE_NAMES[61] + "(61) @ (121,123) [61]", Console);
        Run("frames 1");
        // Tile 61 lies in column 61 % 32 = 29 of row 1, which gives the offset (29/32, 1/32). The
        // extra frame lets the preview update after the pick.
        Assert.Equal(new Vector2(61 % 32 / 32f, 1 / 32f), preview.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void SwitchModePlacesAndDeletesObjects()
    {
        Run("press MapEditorHandler.SwitchMode", "scroll -1", "type MapEditorHandler.textBox Hello there");
        // A destroyed or missing Unity object converts to false, so this checks that the tile
        // preview is gone in object mode.
        Assert.False(GameObject.Find("TextureShower"));
        Point(124, 125);
        Assert.StartsWith("Placing: Sign(2) @ (124,125)", Console);
        Run("click");
        ObjectHandler placed = Map.GetObject(124, 125);
        // The object serialises as type;x;z;message.
        Assert.Equal("object:2;124;125;Hello there", placed.Serialise());
        Run("key Delete");
        Assert.Null(Map.GetObject(124, 125));
        // The kept reference now compares as false, so the component itself was destroyed and not
        // only unlinked from the map.
        Assert.False(placed);
    }

    [Fact]
    public void ClearMapLeavesWaterAndNoObjects()
    {
        Run("press MapEditorHandler.ClearMap");
        Assert.Equal(1, Map.GetTile(120, 120));
        Assert.Equal(1, Map.GetTile(239, 0));
        Assert.Empty(Map.GetComponentsInChildren<ObjectHandler>());
    }

    [Fact]
    public void SaveWritesTheMapTheEditorAndTheGameOpenNext()
    {
        Point(124, 125);
        // Two scroll steps choose tile 2 and the click paints it. In object mode with no scroll,
        // the next click places type 1 carrying "Hi".
        Run("scroll -1", "scroll -1", "click", "press MapEditorHandler.SwitchMode", "type MapEditorHandler.textBox Hi");
        Point(126, 125);
        Run("click", "press MapEditorHandler.Save");

        // The next run of the editor, and then the game, open the saved map.
        Start("MapEditor");
        Assert.Equal(2, Map.GetTile(124, 125));
        // A tile left untouched keeps its earlier value through the save.
        Assert.Equal(3, Map.GetTile(120, 120));
        Assert.Equal("object:1;126;125;Hi", Map.GetObject(126, 125).Serialise());
        // Objects that were on the map before the edit survive the save as well.
        Assert.Equal("Welcome to the island", Map.GetObject(118, 121).GetMessage());
        Start("Game");
        Assert.Equal("Hi", Map.GetObject(126, 125).GetMessage());
    }
}
