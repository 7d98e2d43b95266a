using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// A minigame's handler under the canvas, inactive, and its props under the main camera at place
    /// (facing it; the props' x and y are the screen's), inactive too.
    /// </summary>
    static T Handler<T>(GameParts parts, string name, Vector3 place, out GameObject props) where T : MonoBehaviour
    {
        props = Build.Inactive(Build.Object(name + "Props", Camera.main.transform));
        props.transform.localPosition = place;
        T handler = Build.Add<T>(name + "Handler", parts.canvas);
        handler.gameObject.SetActive(false);
        handler.gameObject.AddComponent<AudioSource>();
        return handler;
    }

    /// <summary>A visible prop: an object with a blank material.</summary>
    static Transform Prop(string name, Transform parent, Vector3 position)
    {
        GameObject o = Build.Object(name, parent);
        Build.Renderer(o, name.ToLower());
        o.transform.localPosition = position;
        return o.transform;
    }

    /// <summary>A character sprite that shows the player's look (PlayerAvatar).</summary>
    static PlayerAvatar Avatar(string name, Transform parent)
    {
        GameObject o = Build.Object(name, parent);
        Build.Renderer(o, "characters");
        o.AddComponent<TextureShower>().showerSegments = 8;
        PlayerAvatar avatar = o.AddComponent<PlayerAvatar>();
        avatar.runFrameTime = 0.15f;
        avatar.mush = Build.Material("mush");
        avatar.moon = Build.Material("moon");
        avatar.dan = Build.Material("dan");
        avatar.rob = Build.Material("rob");
        return avatar;
    }

    /// <summary>A panel with a text.</summary>
    static GameObject Box(string name, Transform parent, string text) => Build.Label(name, parent, text).gameObject;

    /// <summary>A help box: its text and a Close button (GoToMain).</summary>
    static GameObject HelpBox(Transform parent, string text)
    {
        GameObject box = Box("HelpBox", parent, text);
        Build.Button("Close", box.transform, "Close");
        return box;
    }

    /// <summary>
    /// The screens fishing, diving and skiing share: the title with Begin, Back and Help, the Return
    /// button during play, the final box with its Menu button, and the help box.
    /// </summary>
    static void Screens(MonoBehaviour handler, string title, string help)
    {
        Transform t = handler.transform;
        Set(handler, "titleBox", Box("TitleBox", t, title));
        Set(handler, "beginButton", Build.Button("Begin", t, "Begin"));
        Set(handler, "backButton", Build.Button("Back", t, "Back"));
        Set(handler, "helpButton", Build.Button("Help", t, "Help"));
        Set(handler, "returnButton", Build.Button("Return", t, "Return"));
        Set(handler, "menuButton", Build.Button("Menu", t, "Menu"));
        Set(handler, "helpBox", HelpBox(t, help));
        Set(handler, "finalBox", Build.Object("FinalBox", t));
        Set(handler, "sounder", handler.GetComponent<AudioSource>());
    }

    static void Set(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);

    static FishingGameHandler FishingGame(GameParts parts, out GameObject props)
    {
        FishingGameHandler fishing = Handler<FishingGameHandler>(parts, "FishingGame", new Vector3(0, 0, 9), out props);
        Transform p = fishing.fishingGameProps = props.transform;
        fishing.inputAcceleration = 1;
        fishing.moveSpeed = 4;
        fishing.swimSpeed = 2;
        fishing.playTime = 60;
        fishing.zappyFrameTime = 0.1f;
        fishing.zapTime = 1.5f;
        fishing.minHookY = -4;
        fishing.maxHookY = 3;
        fishing.collectHookY = 2.5f;
        fishing.minFishX = -6;
        fishing.maxFishX = 6;
        fishing.minFishY = -4;
        fishing.maxFishY = 1.5f;
        fishing.fishZ = fishing.jellyZ = fishing.eelZ = fishing.bigFishZ = fishing.kelpZ = -0.4f;
        Prop("Sea", p, new Vector3(0, 0, 0));
        fishing.hook = Prop("Hook", p, new Vector3(0, 3, -0.5f));
        fishing.hookFish = Prop("HookFish", fishing.hook, Vector3.zero).gameObject;
        fishing.hookJelly = Prop("HookJelly", fishing.hook, Vector3.zero).gameObject;
        fishing.hookBigFish = Prop("HookBigFish", fishing.hook, Vector3.zero).gameObject;
        fishing.hookKelp = Prop("HookKelp", fishing.hook, Vector3.zero).gameObject;
        fishing.zappy = Prop("Zappy", fishing.hook, Vector3.zero).gameObject;
        fishing.zappyLine = Prop("ZappyLine", fishing.hook, new Vector3(0, 3, 0)).gameObject;
        foreach (var (index, name) in new[] { (28, "Fish"), (29, "Jelly"), (30, "Eel"), (31, "BigFish"), (32, "Kelp") })
            Build.Renderer(parts.Prefab(index, name), name.ToLower());

        Screens(fishing, "Fishing", "Up and Down move the hook. Bring fish up to the boat; Space or a click kicks off what is on the hook. Jellies and eels zap.");
        Transform t = fishing.transform;
        fishing.scoreBox = Build.Object("ScoreBox", t);
        fishing.scoreLabel = Build.Label("Score", fishing.scoreBox.transform);
        fishing.stopwatch = Build.Object("Stopwatch", t);
        fishing.timerLabel = Build.Label("Timer", fishing.stopwatch.transform);
        fishing.highScoreBox = Build.Inactive(Build.Object("HighScoreBox", t));
        fishing.highScoreLabel = Build.Label("HighScore", fishing.highScoreBox.transform);
        fishing.finalScoreLabel = Build.Label("FinalScore", fishing.finalBox.transform);
        fishing.appraisalLabel = Build.Label("Appraisal", fishing.finalBox.transform);
        return fishing;
    }

    static DivingGameHandler DivingGame(GameParts parts, out GameObject props)
    {
        DivingGameHandler diving = Handler<DivingGameHandler>(parts, "DivingGame", new Vector3(0, 0, 10), out props);
        Transform p = diving.divingGameProps = props.transform;
        diving.cameraOffsetY = 2;
        diving.minX = -5;
        diving.maxX = 5;
        diving.maxY = 5;
        diving.startingPlayerX = 0;
        diving.startingPlayerY = 5;
        diving.moveSpeed = 4;
        diving.inputAcceleration = 1;
        diving.playerAccelerationY = 2;
        diving.steerMagnitude = 20;
        Prop("Sea", p, Vector3.zero);
        diving.leftRocks = Prop("LeftRocks", p, new Vector3(-6.5f, 0, -0.3f));
        diving.rightRocks = Prop("RightRocks", p, new Vector3(6.5f, 0, -0.3f));
        diving.top = Prop("Top", p, Vector3.zero);
        diving.bottom = Prop("Bottom", p, Vector3.zero);
        diving.slappy = Prop("Slappy", p, DivingGameHandler.OFFSCREEN_SLAPPY);
        diving.player = Build.Object("Player", p).transform;
        diving.player.localPosition = new Vector3(0, 2, -0.7f);
        diving.leftPlayer = Avatar("LeftPlayer", diving.player).gameObject;
        diving.rightPlayer = Avatar("RightPlayer", diving.player).gameObject;
        diving.leftPlayer.GetComponent<PlayerAvatar>().running = diving.rightPlayer.GetComponent<PlayerAvatar>().running = true;
        foreach (var (index, name) in new[] { (35, "Kelp"), (36, "LeftClam"), (37, "RightClam"), (38, "LeftShark"), (39, "RightShark"), (40, "Bubble"), (41, "Pearl") })
            Build.Renderer(parts.Prefab(index, name), name.ToLower());

        Screens(diving, "Diving", "Left and Right steer; hold Space to dive, let go to float up. Bubbles refill your air; sharks and clams knock the pearl loose. Bring the pearl up from the bottom.");
        Transform t = diving.transform;
        diving.vignette = Build.Add<RawImage>("Vignette", t);
        diving.airBox = Build.Object("AirBox", t);
        diving.airLabel = Build.Label("Air", diving.airBox.transform);
        diving.depthBox = Build.Object("DepthBox", t);
        diving.depthLabel = Build.Label("Depth", diving.depthBox.transform);
        diving.finalScoreLabel = Build.Label("FinalScore", diving.finalBox.transform);
        return diving;
    }

    static SkiingGameHandler SkiingGame(GameParts parts, out GameObject props)
    {
        SkiingGameHandler skiing = Handler<SkiingGameHandler>(parts, "SkiingGame", new Vector3(0, 0, 12), out props);
        Transform p = skiing.skiGameProps = props.transform;
        skiing.inputAcceleration = 1;
        skiing.moveSpeed = 4;
        skiing.steerMagnitude = 20;
        skiing.skiAcceleration = -1.5f;
        skiing.cameraOffsetY = 3;
        skiing.startY = 0;
        skiing.finishY = -300;
        skiing.minX = -4;
        skiing.maxX = 4;
        skiing.minScreenX = -9;
        skiing.maxScreenX = 9;
        skiing.pointsMove = new Vector3(0, 50, 0);
        Prop("Snow", p, Vector3.zero);
        skiing.leftBarrier = Prop("LeftBarrier", p, new Vector3(-4.5f, 0, -0.3f));
        skiing.rightBarrier = Prop("RightBarrier", p, new Vector3(4.5f, 0, -0.3f));
        skiing.startLine = Prop("StartLine", p, new Vector3(0, 0, -0.3f));
        skiing.finishLine = Prop("FinishLine", p, new Vector3(0, 0, -0.3f));
        skiing.skiier = Build.Object("Skiier", p).transform;
        skiing.skiier.localPosition = new Vector3(0, 3, -0.6f);
        skiing.skiierSplash = Prop("Splash", skiing.skiier, Vector3.zero);
        skiing.skiierShadow = Prop("Shadow", skiing.skiier, SkiingGameHandler.SHADOW_START);
        skiing.normalSkiier = Avatar("NormalSkiier", skiing.skiier).gameObject;
        skiing.invertedSkiier = Avatar("InvertedSkiier", skiing.skiier).gameObject;
        skiing.crashedAvatar = Avatar("CrashedSkiier", skiing.skiier);
        skiing.crashedSkiier = skiing.crashedAvatar.gameObject;
        GameObject obstacle = parts.Prefab(PrefabStore.GO_SKI_OBSTACLE, "SkiObstacle");
        Build.Renderer(obstacle, "obstacles");
        obstacle.AddComponent<TextureShower>().showerSegments = 4;

        Screens(skiing, "Skiing", "Left and Right steer. Jump off the bumps and press Space in the air to flip; land upright. Jumps over trees, flips and passing the flags on the right side score.");
        Transform t = skiing.transform;
        skiing.scoreBox = Build.Object("ScoreBox", t);
        skiing.scoreLabel = Build.Label("Score", skiing.scoreBox.transform);
        skiing.highScoreBox = Build.Inactive(Build.Object("HighScoreBox", t));
        skiing.highScoreLabel = Build.Label("HighScore", skiing.highScoreBox.transform);
        skiing.gainedPointsLabel = Build.Label("GainedPoints", t);
        skiing.lostPointsLabel = Build.Label("LostPoints", t);
        skiing.finalScoreLabel = Build.Label("FinalScore", skiing.finalBox.transform);
        skiing.appraisalLabel = Build.Label("Appraisal", skiing.finalBox.transform);
        return skiing;
    }

    static SolitaireGameHandler SolitaireGame(GameParts parts, out GameObject props)
    {
        SolitaireGameHandler solitaire = Handler<SolitaireGameHandler>(parts, "SolitaireGame", new Vector3(0, 0, 10), out props);
        Transform p = solitaire.solitaireGameProps = props.transform;
        // The board: a flat box ten holes across, so its local units times 10 are holes from the centre.
        BoxCollider board = Build.Add<BoxCollider>("Board", p);
        Build.Renderer(board.gameObject, "board");
        board.size = new Vector3(1, 1, 0.01f);
        board.transform.localScale = new Vector3(10, 10, 1);
        solitaire.board = board.transform;
        solitaire.highlight = Prop("Highlight", p, SolitaireGameHandler.OFFSCREEN);
        solitaire.moveHighlight1 = Prop("MoveHighlight1", p, SolitaireGameHandler.OFFSCREEN);
        solitaire.moveHighlight2 = Prop("MoveHighlight2", p, SolitaireGameHandler.OFFSCREEN);
        solitaire.moveHighlight3 = Prop("MoveHighlight3", p, SolitaireGameHandler.OFFSCREEN);
        solitaire.moveHighlight4 = Prop("MoveHighlight4", p, SolitaireGameHandler.OFFSCREEN);
        Build.Renderer(parts.Prefab(PrefabStore.GO_MARBLE, "Marble"), "marble");

        Transform t = solitaire.transform;
        solitaire.sounder = solitaire.GetComponent<AudioSource>();
        solitaire.scoreLabel = Build.Label("Score", t);
        solitaire.lowScoreLabel = Build.Label("LowScore", t);
        Build.Button("Reset", t, "Reset");
        Build.Button("Back", t, "Back");
        solitaire.helpButton = Build.Button("Help", t, "Help");
        solitaire.helpBox = HelpBox(t, "Drag a marble over its neighbour into an empty hole to take the neighbour. Leave as few marbles as you can.");
        return solitaire;
    }

    static CoinGameHandler CoinGame(GameParts parts, out GameObject props)
    {
        CoinGameHandler coin = Handler<CoinGameHandler>(parts, "CoinGame", Vector3.zero, out props);
        // The coin game runs from the start, parked off screen until its machine is used.
        coin.gameObject.SetActive(true);
        props.SetActive(true);
        Transform p = coin.coinGameProps = props.transform;
        p.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        coin.topMinX = -3.5f;
        coin.topMaxX = 3.5f;
        coin.bottomMinX = -4;
        coin.bottomMaxX = 4;
        coin.minY = -2;
        coin.maxY = 5.5f;
        Prop("Cabinet", p, Vector3.zero);
        coin.pusher = Prop("Pusher", p, new Vector3(0, 4.5f, -0.7f));
        SinPos sin = coin.pusher.gameObject.AddComponent<SinPos>();
        sin.axes = new Vector3(0, 1, 0);
        sin.extent = 1.5f;
        sin.rate = 1;
        foreach (var (name, x) in new[] { ("LeftSlot", -3), ("MiddleSlot", 0), ("RightSlot", 3) })
        {
            BoxCollider slot = Build.Add<BoxCollider>(name, p);
            Build.Renderer(slot.gameObject, "slot");
            slot.transform.localPosition = new Vector3(x, 6, -1);
            slot.size = new Vector3(2, 1.5f, 0.1f);
        }
        Build.Renderer(parts.Prefab(PrefabStore.GO_COIN, "Coin"), "coin");

        Transform t = coin.transform;
        coin.sounder = coin.GetComponent<AudioSource>();
        coin.tokenLabel = Build.Label("Tokens", t);
        Build.Button("Back", t, "Back");
        coin.helpButton = Build.Button("Help", t, "Help");
        coin.helpBox = HelpBox(t, "Click a slot to drop a token in. Coins pushed off the front are yours.");
        return coin;
    }
}
