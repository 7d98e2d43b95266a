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

    /// <summary>A help box: its text and a Close button (GoToMain).</summary>
    static GameObject HelpBox(Transform parent, string text, UnityEngine.Events.UnityAction close)
    {
        GameObject box = Build.Label("HelpBox", parent, text).gameObject;
        Build.Button("Close", box.transform, "Close", close);
        return box;
    }

    static FishingGameHandler FishingGame(GameParts parts, out GameObject props)
    {
        FishingGameHandler fishing = Screens<FishingGameHandler>(parts, "FishingGame", "Fishing",
            "Up and Down move the hook. Bring fish up to the boat; Space or a click kicks off what is on the hook. Jellies and eels zap.", 9, out props);
        fishing.finalBox = Build.Object("FinalBox", fishing.transform);
        fishing.sounder = fishing.GetComponent<AudioSource>();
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
        Prop("Sea", p, 0, 0, 0, "sea");
        fishing.hook = Prop("Hook", p, 0, 3, -0.5f, "hook");
        fishing.hookFish = Prop("HookFish", fishing.hook, 0, 0, 0, "hookfish").gameObject;
        fishing.hookJelly = Prop("HookJelly", fishing.hook, 0, 0, 0, "hookjelly").gameObject;
        fishing.hookBigFish = Prop("HookBigFish", fishing.hook, 0, 0, 0, "hookbigfish").gameObject;
        fishing.hookKelp = Prop("HookKelp", fishing.hook, 0, 0, 0, "hookkelp").gameObject;
        fishing.zappy = Prop("Zappy", fishing.hook, 0, 0, 0, "zappy").gameObject;
        fishing.zappyLine = Prop("ZappyLine", fishing.hook, 0, 3, 0, "zappyline").gameObject;
        foreach (var (index, name) in new[] { (28, "Fish"), (29, "Jelly"), (30, "Eel"), (31, "BigFish"), (32, "Kelp") })
            Build.Renderer(parts.Prefab(index, name), name.ToLower());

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
        DivingGameHandler diving = Screens<DivingGameHandler>(parts, "DivingGame", "Diving",
            "Left and Right steer; hold Space to dive, let go to float up. Bubbles refill your air; sharks and clams knock the pearl loose. Bring the pearl up from the bottom.", 10, out props);
        diving.finalBox = Build.Object("FinalBox", diving.transform);
        diving.sounder = diving.GetComponent<AudioSource>();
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
        Prop("Sea", p, 0, 0, 0, "sea");
        diving.leftRocks = Prop("LeftRocks", p, -6.5f, 0, -0.3f, "leftrocks");
        diving.rightRocks = Prop("RightRocks", p, 6.5f, 0, -0.3f, "rightrocks");
        diving.top = Prop("Top", p, 0, 0, 0, "top");
        diving.bottom = Prop("Bottom", p, 0, 0, 0, "bottom");
        diving.slappy = Prop("Slappy", p, 0, 0, 0, "slappy");
        diving.slappy.localPosition = DivingGameHandler.OFFSCREEN_SLAPPY;
        diving.player = Build.Object("Player", p).transform;
        diving.player.localPosition = new Vector3(0, 2, -0.7f);
        diving.leftPlayer = Avatar("LeftPlayer", diving.player, 0, 0).gameObject;
        diving.rightPlayer = Avatar("RightPlayer", diving.player, 0, 0).gameObject;
        diving.leftPlayer.GetComponent<PlayerAvatar>().running = diving.rightPlayer.GetComponent<PlayerAvatar>().running = true;
        foreach (var (index, name) in new[] { (35, "Kelp"), (36, "LeftClam"), (37, "RightClam"), (38, "LeftShark"), (39, "RightShark"), (40, "Bubble"), (41, "Pearl") })
            Build.Renderer(parts.Prefab(index, name), name.ToLower());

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
        SkiingGameHandler skiing = Screens<SkiingGameHandler>(parts, "SkiingGame", "Skiing",
            "Left and Right steer. Jump off the bumps and press Space in the air to flip; land upright. Jumps over trees, flips and passing the flags on the right side score.", 12, out props);
        skiing.finalBox = Build.Object("FinalBox", skiing.transform);
        skiing.sounder = skiing.GetComponent<AudioSource>();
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
        Prop("Snow", p, 0, 0, 0, "snow");
        skiing.leftBarrier = Prop("LeftBarrier", p, -4.5f, 0, -0.3f, "leftbarrier");
        skiing.rightBarrier = Prop("RightBarrier", p, 4.5f, 0, -0.3f, "rightbarrier");
        skiing.startLine = Prop("StartLine", p, 0, 0, -0.3f, "startline");
        skiing.finishLine = Prop("FinishLine", p, 0, 0, -0.3f, "finishline");
        skiing.skiier = Build.Object("Skiier", p).transform;
        skiing.skiier.localPosition = new Vector3(0, 3, -0.6f);
        skiing.skiierSplash = Prop("Splash", skiing.skiier, 0, 0, 0, "splash");
        skiing.skiierShadow = Prop("Shadow", skiing.skiier, 0, 0, 0, "shadow");
        skiing.skiierShadow.localPosition = SkiingGameHandler.SHADOW_START;
        skiing.normalSkiier = Avatar("NormalSkiier", skiing.skiier, 0, 0).gameObject;
        skiing.invertedSkiier = Avatar("InvertedSkiier", skiing.skiier, 0, 0).gameObject;
        skiing.crashedAvatar = Avatar("CrashedSkiier", skiing.skiier, 0, 0);
        skiing.crashedSkiier = skiing.crashedAvatar.gameObject;
        GameObject obstacle = parts.Prefab(PrefabStore.GO_SKI_OBSTACLE, "SkiObstacle");
        Build.Renderer(obstacle, "obstacles");
        obstacle.AddComponent<TextureShower>().showerSegments = 4;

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
        Vector3 off = SolitaireGameHandler.OFFSCREEN;
        solitaire.highlight = Prop("Highlight", p, off.x, off.y, off.z, "highlight");
        solitaire.moveHighlight1 = Prop("MoveHighlight1", p, off.x, off.y, off.z, "movehighlight1");
        solitaire.moveHighlight2 = Prop("MoveHighlight2", p, off.x, off.y, off.z, "movehighlight2");
        solitaire.moveHighlight3 = Prop("MoveHighlight3", p, off.x, off.y, off.z, "movehighlight3");
        solitaire.moveHighlight4 = Prop("MoveHighlight4", p, off.x, off.y, off.z, "movehighlight4");
        Build.Renderer(parts.Prefab(PrefabStore.GO_MARBLE, "Marble"), "marble");

        Transform t = solitaire.transform;
        solitaire.sounder = solitaire.GetComponent<AudioSource>();
        solitaire.scoreLabel = Build.Label("Score", t);
        solitaire.lowScoreLabel = Build.Label("LowScore", t);
        Build.Button("Reset", t, "Reset", solitaire.ResetMarbles);
        Build.Button("Back", t, "Back", solitaire.Back);
        solitaire.helpButton = Build.Button("Help", t, "Help", solitaire.Help);
        solitaire.helpBox = HelpBox(t, "Drag a marble over its neighbour into an empty hole to take the neighbour. Leave as few marbles as you can.", solitaire.GoToMain);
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
        Prop("Cabinet", p, 0, 0, 0, "cabinet");
        coin.pusher = Prop("Pusher", p, 0, 4.5f, -0.7f, "pusher");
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
        Build.Button("Back", t, "Back", coin.Back);
        coin.helpButton = Build.Button("Help", t, "Help", coin.Help);
        coin.helpBox = HelpBox(t, "Click a slot to drop a token in. Coins pushed off the front are yours.", coin.GoToMain);
        return coin;
    }
}
