/*
 * Adds the desktop Activator and the decorative animated props that stand around the start tile,
 * each with the fields that set it moving and a renderer named for its art. Because it looks up
 * Dpad, ActionButton and MapHandler by name, Game calls it only after building those.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The decorative scripts, each on an object around the start, set so that it moves; and the
    /// Activator, which hides the touch controls on this desktop build.
    /// </summary>
    static void Decor(GameParts parts)
    {
        Activator activator = Build.Add<Activator>("Activator");
        // GameObject.Find by name, so both controls must already exist. Every other list is an
        // empty array, not null.
        activator.hideOnPcAwake = new[] { GameObject.Find("Dpad"), GameObject.Find("ActionButton") };
        // One empty array instance is shared by all three fields.
        activator.showOnPcAwake = activator.hideOnAndroidAwake = activator.showOnAndroidAwake = new GameObject[0];
        activator.hideOnAnyAwake = activator.showOnAnyAwake = new GameObject[0];

        // The hut's roof wears MapHandler's cover material, which follows the season.
        GameObject roof = Build.Object("Roof");
        roof.transform.position = new Vector3(131, 1.5f, 122);
        // Shares cover material 0, the only entry Map creates, so the roof changes whenever that
        // material does.
        roof.AddComponent<MeshRenderer>().sharedMaterial = GameObject.Find("MapHandler").GetComponent<MapHandler>().coverMaterials[0];

        Transform windmill = Build.Object("Windmill").transform;
        windmill.position = new Vector3(126, 0, 127);
        Rotate sails = Build.Add<Rotate>("Sails", windmill);
        // Local to the windmill, which puts the sails at world (126, 2, 127).
        sails.transform.localPosition = new Vector3(0, 2, 0);
        sails.axes = new Vector3(0, 0, 1);
        sails.rate = 60;
        sails.rateVariance = 15;
        Build.Renderer(sails.gameObject, "sails");

        SinPos buoy = Build.Add<SinPos>("Buoy");
        buoy.transform.position = new Vector3(118, 0, 101);
        buoy.axes = new Vector3(0, 1, 0);
        buoy.rate = 2;
        buoy.extent = 0.1f;
        Build.Renderer(buoy.gameObject, "buoy");

        ScrollTexture surf = Build.Add<ScrollTexture>("Surf");
        surf.transform.position = new Vector3(137, 0, 103.5f);
        surf.transform.localScale = new Vector3(82, 1, 1);
        surf.rateU = 0.1f;
        // The script gets the same shared material the renderer draws with, so scrolling it
        // changes what the surf shows.
        surf.mat = Build.Renderer(surf.gameObject, "surf").sharedMaterial;

        CycleUv flag = Build.Add<CycleUv>("Flag");
        flag.transform.position = new Vector3(131, 2, 122);
        flag.xSegments = 4;
        flag.ySegments = 1;
        flag.interval = 0.15f;
        Build.Renderer(flag.gameObject, "flag");

        CycleMaterial torch = Build.Add<CycleMaterial>("Torch");
        torch.transform.position = new Vector3(130, 0, 122);
        torch.interval = 0.25f;
        // The renderer starts on flame0, the first of the three materials the script cycles
        // through.
        torch.materials = new[] { Build.Material("flame0"), Build.Material("flame1"), Build.Material("flame2") };
        Build.Renderer(torch.gameObject, "flame0");

        Transform chimney = Build.Object("Chimney").transform;
        chimney.position = new Vector3(132, 1.5f, 122);
        // A child of the chimney, so the smoke starts at the chimney's position (132, 1.5, 122).
        Mover smoke = Build.Add<Mover>("Smoke", chimney);
        smoke.speed = 0.5f;
        smoke.minX = -0.1f;
        smoke.maxX = 0.1f;
        smoke.maxY = 2;
        Build.Renderer(smoke.gameObject, "smoke");

        Rock boat = Build.Add<Rock>("Boat");
        boat.transform.position = new Vector3(110, 0, 101);
        boat.axes = new Vector3(0, 0, 1);
        boat.extent = 8;
        boat.speed = 60;
        boat.rateVariance = 180;
        Build.Renderer(boat.gameObject, "boat");

        // The windsurfer runs along its local x at a random local y: the bay turns that y into
        // the sea south of the island.
        Transform bay = Build.Object("Bay").transform;
        bay.position = new Vector3(130, 0, 99);
        // With the 90 degree turn and unit scale, a local y between minY -1 and maxY 1 keeps the
        // windsurfer within 1 unit of the bay's z of 99.
        bay.localEulerAngles = new Vector3(90, 0, 0);
        WindsurferHandler windsurfer = Build.Add<WindsurferHandler>("Windsurfer", bay);
        windsurfer.speed = 1.5f;
        windsurfer.minY = -1;
        windsurfer.maxY = 1;
        Build.Renderer(windsurfer.gameObject, "windsurfer");
    }
}
