using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The map editor: the island map, its chunks drawn in full, and a free camera over it.</summary>
    static void MapEditor()
    {
        Transform canvas = Canvas();
        var parts = new GameParts { canvas = canvas, shelf = Build.Inactive(Build.Object("Prefabs")).transform };
        parts.store = Build.Add<PrefabStore>("PrefabStore");
        Stock(parts);

        MapHandler map = Map(false);
        map.mapName = "map";
        Build.Object("Marker", map.transform);
        // The ground the mouse ray meets: the map's tiles span (0..size) on x and z, their top at y=0.
        BoxCollider ground = Build.Add<BoxCollider>("Ground", map.transform);
        ground.center = new Vector3(map.size / 2f, -0.5f, map.size / 2f);
        ground.size = new Vector3(map.size, 1, map.size);

        // The rig over the island's middle; the camera looks down on it from 10 units away.
        CameraHandler rig = Build.Add<CameraHandler>("CameraRig");
        rig.transform.position = new Vector3(StartX, 0, StartZ);
        rig.mouseSpeed = 20;
        rig.keySpeed = 12;
        rig.cameraOffset = new Vector3(0, 8, -6);
        rig.cameraAngles = new Vector3(55, 0, 0);
        AudioSource music = rig.gameObject.AddComponent<AudioSource>();
        music.clip = Build.Clip("music", 120);
        music.loop = true;
        music.Play();
        Camera camera = Build.Add<Camera>("Main Camera", rig.transform);
        camera.transform.localPosition = rig.cameraOffset;
        camera.transform.localEulerAngles = rig.cameraAngles;

        // The tile preview: a quad in the view's lower left corner showing one cell of the tile sheet.
        TextureShower shower = Build.Add<TextureShower>("TextureShower", camera.transform);
        shower.transform.localPosition = new Vector3(-4, -2, 6);
        Build.Renderer(shower.gameObject, "tiles");
        shower.showerSegments = 32;

        MapEditorHandler editor = Build.Add<MapEditorHandler>("MapEditorHandler");
        editor.showerSegments = 32;
        editor.console = Build.Label("Console", canvas);
        editor.textBox = Build.Add<InputField>("TextBox", canvas);
        editor.map = new TextAsset(MapText());
        Build.Button("Save", canvas, "Save", editor.Save);
        Build.Button("Clear", canvas, "Clear", editor.ClearMap);
        Build.Button("Mode", canvas, "Tiles/Objects", editor.SwitchMode);
        Build.Button("Music", canvas, "Music", rig.ToggleMusic);
    }
}
