/*
 * Builds the panels and props of the first five minigames. Each builder calls Screens, which makes
 * the handler under the canvas with a props root and wires its title, help box and standard
 * buttons by reflection. It then sets the game's tuning fields and builds the props with Prop,
 * Avatar and Box. It registers the game's prefabs in PrefabStore through Art or parts.Prefab, runs
 * Build.Fill and deactivates the panel. Game passes the returned handler and props on to
 * GameHandler.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// A minigame's handler panel under the canvas: its title, its help box (with Close: GoToMain) and
    /// the buttons it has, each with the method it calls: Begin, Help, Back, Return (Back), Menu
    /// (GoToMain), Play (Run), Next. Its props hang in front of the main camera (x right, y up on
    /// screen) at the given distance.
    /// </summary>
    static T Screens<T>(GameParts parts, string name, string title, string help, float distance, out GameObject props) where T : MonoBehaviour
    {
        // The props root's offset is (0, 0, distance), which sets how far in front of the camera
        // the props hang.
        T handler = Handler<T>(parts, name, new Vector3(0, 0, distance), out props);
        Transform t = handler.transform;
        Type type = typeof(T);
        // T must declare public titleBox and helpBox fields; if either is missing, GetField
        // returns null and SetValue throws.
        type.GetField("titleBox").SetValue(handler, Build.Label("TitleBox", t, title).gameObject);
        foreach (var (button, method) in new[] { ("Begin", "Begin"), ("Help", "Help"), ("Back", "Back"), ("Return", "Back"), ("Menu", "GoToMain"), ("Play", "Run"), ("Next", "Next") })
            type.GetField(char.ToLower(button[0]) + button.Substring(1) + "Button")?.SetValue(handler, Build.Button(button, t, button, Build.Call(handler, method)));
        // The help box's Close calls GoToMain.
        type.GetField("helpBox").SetValue(handler, HelpBox(t, help, Build.Call(handler, "GoToMain")));
        return handler;
    }

    /// <summary>A prop: a child at a local position, with a blank renderer if it shows art.</summary>
    static Transform Prop(string name, Transform parent, float x, float y, float z = 0, string art = null)
    {
        GameObject o = Build.Object(name, parent);
        o.transform.localPosition = new Vector3(x, y, z);
        // Without art the prop is an empty transform that only positions its children.
        if (art != null) Build.Renderer(o, art);
        return o.transform;
    }

    /// <summary>A prefab with a blank renderer.</summary>
    static GameObject Art(GameParts parts, int index, string name)
    {
        GameObject o = parts.Prefab(index, name);
        Build.Renderer(o, name);
        return o;
    }

    /// <summary>The player's (or a rival's) figure: a 2x2 sheet per character.</summary>
    static PlayerAvatar Avatar(string name, Transform parent, float x, float y)
    {
        GameObject o = Prop(name, parent, x, y, 0, "avatar").gameObject;
        // A 2-segment sheet per character; the four materials are the characters' sheets.
        o.AddComponent<TextureShower>().showerSegments = 2;
        PlayerAvatar avatar = o.AddComponent<PlayerAvatar>();
        avatar.mush = Build.Material("mush");
        avatar.moon = Build.Material("moon");
        avatar.dan = Build.Material("dan");
        avatar.rob = Build.Material("rob");
        return avatar;
    }

    /// <summary>A box of the panel with its label.</summary>
    static GameObject Box(string name, Transform parent, out Text label)
    {
        GameObject box = Build.Object(name, parent);
        // The label is always named "Label" and is the box's child; the out parameter hands it
        // straight to the handler's label field.
        label = Build.Label("Label", box.transform);
        return box;
    }

    static CoconutGameHandler CoconutGame(GameParts parts, out GameObject props)
    {
        CoconutGameHandler c = Screens<CoconutGameHandler>(parts, "CoconutGame", "Coconut Catch",
            "Catch the falling coconuts. Don't let one hit the sand, and mind the snake!", 10, out props);
        // The props root is also kept in the handler's own props field.
        Transform p = c.coconutGameProps = props.transform;
        c.minX = -3.5f;
        c.maxX = 3.5f;
        c.coconutSpawnY = 4;
        c.coconutSpawnZ = -0.4f;
        c.fallSpeed = -2.5f;
        c.gravity = -20;
        c.moveSpeed = 4;
        c.jumpPower = 6;
        c.inputAcceleration = 1.5f;
        c.rotateSpeed = 360;
        c.slithSpeed = 1.5f;
        c.runSpeed = 0.1f;
        c.floorHeight = -2.25f;
        c.player = Prop("Player", p, 0, -2);
        // Both avatars sit at the Player prop's origin, so they move with it.
        c.leftPlayer = Avatar("LeftPlayer", c.player, 0, 0).gameObject;
        c.rightPlayer = Avatar("RightPlayer", c.player, 0, 0).gameObject;
        // The shadow sits 0.4 below the player and 0.1 further along z.
        c.playerShadow = Prop("PlayerShadow", p, 0, -2.4f, 0.1f, "shadow");
        // The snake and Slappy start at y = -100, far below the view.
        c.snake = Prop("Snake", p, 0, -100);
        c.fallingSnake = Prop("FallingSnake", c.snake, 0, 0, 0, "snake").gameObject;
        c.stunnedSnake = Prop("StunnedSnake", c.snake, 0, 0, 0, "snake").gameObject;
        c.leftSlithingSnake = Prop("LeftSlithingSnake", c.snake, 0, 0, 0, "snake").gameObject;
        c.rightSlithingSnake = Prop("RightSlithingSnake", c.snake, 0, 0, 0, "snake").gameObject;
        c.slappy = Prop("Slappy", p, 0, -100, -0.6f, "slappy");
        c.scoreBox = Box("ScoreBox", c.transform, out c.scoreLabel);
        c.highScoreBox = Box("HighScoreBox", c.transform, out c.highScoreLabel);
        c.finalBox = Box("FinalBox", c.transform, out c.finalScoreLabel);
        c.appraisalLabel = Build.Label("Appraisal", c.finalBox.transform);
        // The high score box starts hidden; the final box is left to Fill and the handler.
        c.highScoreBox.SetActive(false);
        // The coconut prefab occupies slot 2, and its art lives on a Geometry child.
        GameObject coconut = parts.Prefab(2, "Coconut");
        Prop("Geometry", coconut.transform, 0, 0, 0, "coconut");
        // Fill runs while the panel is still active, and the panel is then deactivated, so every
        // game starts hidden.
        Build.Fill(c).gameObject.SetActive(false);
        return c;
    }

    static BoatGameHandler BoatGame(GameParts parts, out GameObject props)
    {
        BoatGameHandler b = Screens<BoatGameHandler>(parts, "BoatGame", "Boat Race",
            "Steer left and right past the rocks, islands and kelp. Ramps make you jump!", 10, out props);
        Transform p = b.boatGameProps = props.transform;
        b.minX = -3.5f;
        b.maxX = 3.5f;
        b.minScreenX = -6;
        b.maxScreenX = 6;
        b.moveSpeed = 2;
        b.inputAcceleration = 1;
        b.otherPlayerInputAcceleration = 0.8f;
        b.boatAcceleration = 1;
        b.steerMagnitude = -15;
        b.cameraOffsetY = -2.5f;
        b.startY = 0;
        b.finishY = 300;
        b.leftBarrier = Prop("LeftBarrier", p, -4, 0, 0, "barrier");
        b.rightBarrier = Prop("RightBarrier", p, 4, 0, 0, "barrier");
        b.startLine = Prop("StartLine", p, 0, 0, 0.05f, "line");
        b.finishLine = Prop("FinishLine", p, 0, 0, 0.05f, "line");
        b.progressBar = Prop("ProgressBar", p, 0, 5, 0, "bar").gameObject;
        b.progressBar.transform.localScale = new Vector3(8, 1, 1);
        b.speedo = Prop("Speedo", p, 7, -4, 0, "speedo").gameObject;
        b.needle = Prop("Needle", b.speedo.transform, 0, 0, -0.01f, "needle");
        b.boats = new Transform[3];
        b.boatGeometries = new Transform[3];
        b.boatSplashs = new Transform[3];
        b.boatShadows = new Transform[3];
        b.avatars = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            // Boat 0 is in the middle (x 0), boat 1 at -3 and boat 2 at 3, all at y -2.5.
            b.boats[i] = Prop("Boat" + i, p, i == 0 ? 0 : i == 1 ? -3 : 3, -2.5f, -0.6f);
            b.boatGeometries[i] = Prop("Geometry", b.boats[i], 0, 0, 0, "boat" + i);
            b.boatSplashs[i] = Prop("Splash", b.boats[i], 0, -0.5f, 0, "splash");
            b.boatShadows[i] = Prop("Shadow", b.boats[i], 0, 0, 0.1f, "shadow");
            // Each race avatar is a child of the progress bar at local x -0.5; with the bar's x
            // scale of 8 that is 4 units left of the bar's centre.
            b.avatars[i] = Prop("Avatar" + i, b.progressBar.transform, -0.5f, 0, -0.01f, "avatar" + i);
        }
        b.countDownLabel = Build.Label("CountDown", b.transform);
        b.finalBox = Box("FinalBox", b.transform, out b.appraisalLabel);
        // The obstacle prefab occupies slot 34, with a 2-segment sheet.
        GameObject obstacle = Art(parts, 34, "Obstacle");
        obstacle.AddComponent<TextureShower>().showerSegments = 2;
        Build.Fill(b).gameObject.SetActive(false);
        return b;
    }

    static PyramidGameHandler PyramidGame(GameParts parts, out GameObject props)
    {
        PyramidGameHandler g = Screens<PyramidGameHandler>(parts, "PyramidGame", "Gem Pyramid",
            "Click the tiles to turn the arrows and filters, then Run: lead the gems out at the bottom middle.", 6, out props);
        g.tileSize = 1;
        g.tileY = 0;
        g.gemY = -0.1f;
        g.moveSpeed = 0.025f;
        g.wipeSpeed = 30;
        // The board: tile (x, z) at local (x, 9 - z), half size, its middle in the middle of the view.
        g.board = Prop("Board", props.transform, -2.5f, -2.25f, 0, "pyramid");
        g.board.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        BoxCollider board = g.board.gameObject.AddComponent<BoxCollider>();
        // In board units the collider spans x from -0.5 to 10.5 and y from -0.5 to 6.5.
        board.center = new Vector3(5, 3, 0.1f);
        board.size = new Vector3(11, 7, 0.1f);
        g.twinkle = Prop("Twinkle", g.board, 5, -0.5f, -0.2f, "twinkle").gameObject;
        g.wipe = Prop("Wipe", props.transform, -12, 12, -0.5f, "wipe");
        g.score = Build.Label("Score", g.transform);
        string[] colours = { "Blue", "Green", "Orange", "Purple", "Red" };
        for (int i = 0; i < 5; i++)
        {
            // In colour order, the gems fill slots 4 to 8, the west filters 11 to 15 and the east
            // filters 16 to 20.
            Art(parts, 4 + i, colours[i] + "Gem");
            Art(parts, 11 + i, colours[i] + "WestFilter");
            Art(parts, 16 + i, colours[i] + "EastFilter");
        }
        Art(parts, 9, "Arrow");
        Art(parts, 10, "RedGemTile");
        Art(parts, 21, "Block");
        // 4 frames at 0.05 each play the poof once in 0.2, after which destroyAfter is set.
        CycleUv poof = Art(parts, 22, "Poof").AddComponent<CycleUv>();
        poof.xSegments = 1;
        poof.ySegments = 4;
        poof.interval = 0.05f;
        poof.destroyAfter = true;
        Build.Fill(g).gameObject.SetActive(false);
        return g;
    }

    static BallGameHandler BallGame(GameParts parts, out GameObject props)
    {
        BallGameHandler b = Screens<BallGameHandler>(parts, "BallGame", "Beach Ball",
            "Move under the ball to hit it back; move left as you hit it to send it over the net. First to 10 wins!", 10, out props);
        Transform p = b.ballGameProps = props.transform;
        b.minX = 0.4f;
        b.maxX = 4;
        b.margin = 0.1f;
        b.serveMargin = 0.3f;
        b.moveSpeed = 2;
        b.variance = 0.3f;
        b.netY = -1;
        b.jumpPower = 6;
        b.gravity = -12;
        b.serveAccelerationY = 6;
        b.serveDelay = 0.2f;
        b.handOffsetX = 0.3f;
        b.handOffsetY = 0.6f;
        b.playerHitBackY = 1;
        b.otherPlayerHitBackX = 1.5f;
        b.otherPlayerHitBackY = 1;
        b.bounceAreaX = 0.6f;
        b.bounceAreaY = 0.8f;
        b.ballSpin = -300;
        b.runSpeed = 0.1f;
        b.inputAcceleration = 1.5f;
        b.otherPlayerInputAcceleration = 1.2f;
        // The player starts at x 2 and the rival at x -2; their shadows share those x values at y
        // -2.4.
        b.player = Avatar("Player", p, 2, -2).transform;
        b.otherPlayer = Avatar("OtherPlayer", p, -2, -2).transform;
        b.ball = Prop("Ball", p, 1.7f, -1.4f, -0.1f);
        b.ballGeometry = Prop("Geometry", b.ball, 0, 0, 0, "ball");
        b.playerShadow = Prop("PlayerShadow", p, 2, -2.4f, 0.1f, "shadow");
        b.otherPlayerShadow = Prop("OtherPlayerShadow", p, -2, -2.4f, 0.1f, "shadow");
        b.ballShadow = Prop("BallShadow", p, 1.7f, -2.4f, 0.1f, "shadow");
        b.slappy = Prop("Slappy", p, 0, -100, -0.6f, "slappy");
        // The net is a prop with no field, so the handler never moves it.
        Prop("Net", p, 0, -1.5f, 0, "net");
        b.scoreBox = Box("ScoreBox", b.transform, out b.scoreLabel);
        b.finalBox = Box("FinalBox", b.transform, out b.finalScoreLabel);
        b.appraisalLabel = Build.Label("Appraisal", b.finalBox.transform);
        Build.Fill(b).gameObject.SetActive(false);
        return b;
    }

    static TrackGameHandler TrackGame(GameParts parts, out GameObject props)
    {
        TrackGameHandler t = Screens<TrackGameHandler>(parts, "TrackGame", "Track Run",
            "Jump the hurdles! Space or a click jumps.", 10, out props);
        Transform p = t.trackGameProps = props.transform;
        t.jumpPower = 7;
        t.gravity = -25;
        // From 5 a second one jump clears two hurdles 2 apart (the runner's y is a hurdle's + 0.4,
        // so a jump clears one while 0.1 up).
        t.initialVelocityX = 5;
        t.velocityIncrease = 0.2f;
        t.maxVelocity = 10;
        t.distanceModifier = 1;
        t.sceneryVelocityModifier = 1;
        t.runSpeed = 0.15f;
        t.playerX = -2;
        t.hurdleY = -1.9f;
        t.treeY = 1;
        t.lineY = -2.2f;
        t.shellY = -2.6f;
        t.minHurdleX = -7;
        t.maxHurdleX = 7;
        t.minSceneryX = -9;
        t.maxSceneryX = 9;
        t.minLineX = -8;
        t.maxLineX = 8;
        t.minShellX = -7;
        t.maxShellX = 7;
        // The player's x matches playerX, -2.
        t.player = Avatar("Player", p, -2, -1.5f).transform;
        t.playerShadow = Prop("PlayerShadow", p, -2, -1.9f, 0.1f, "shadow");
        t.hurdleFlat = Prop("HurdleFlat", p, 0, -1.5f, 0, "hurdleFlat").gameObject;
        t.distanceBox = Box("DistanceBox", t.transform, out t.distanceLabel);
        t.highScoreBox = Box("HighScoreBox", t.transform, out t.highScoreLabel);
        t.finalBox = Box("FinalBox", t.transform, out t.finalDistanceLabel);
        t.appraisalLabel = Build.Label("Appraisal", t.finalBox.transform);
        t.countDownLabel = Build.Label("CountDown", t.transform);
        // As in Coconut Catch, the high score box starts hidden.
        t.highScoreBox.SetActive(false);
        // The track prefabs fill the PrefabStore slots named by its constants.
        Art(parts, PrefabStore.GO_HURDLE, "Hurdle");
        Art(parts, PrefabStore.GO_TREE, "Tree");
        Art(parts, PrefabStore.GO_LINE, "Line");
        Art(parts, PrefabStore.GO_CONCH, "Conch");
        Art(parts, PrefabStore.GO_SCALLOP, "Scallop");
        Build.Fill(t).gameObject.SetActive(false);
        return t;
    }
}
