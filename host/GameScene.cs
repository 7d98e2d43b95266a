/*
 * Builds the play scene and links its parts. Game creates the canvas, a shelf of inactive prefabs,
 * PrefabStore's stock, the culled map, the on-screen controls, the player with its camera, three
 * other players, the dialog, the intro, the menus and every minigame. GameHandler is built last,
 * so every reference it is given already exists. Only then are the back references and button
 * clicks that call its methods wired. GameParts carries the canvas, store and shelf to each
 * minigame builder, and MapText picks the map file.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>What the minigames' builders share: the canvas, PrefabStore and the prefab shelf.</summary>
    public class GameParts
    {
        public Transform canvas;
        public PrefabStore store;
        /// <summary>An inactive root that holds the prefabs, as assets that are not in the scene.</summary>
        public Transform shelf;

        /// <summary>A prefab: an object on the shelf at PrefabStore.prefabs[index].</summary>
        public GameObject Prefab(int index, string name, bool ui = false)
        {
            // Every prefab is a child of the inactive shelf, so none of them runs or shows in the
            // scene.
            GameObject o = Build.Object(name, shelf, ui);
            // Stock must have allocated store.prefabs, which has 44 slots, first. A reused index
            // overwrites the earlier prefab, and an index of 44 or more throws.
            store.prefabs[index] = o;
            return o;
        }
    }

    /// <summary>The island map: the one the map editor saved in the working folder, else the one that ships with the game.</summary>
    public static string MapText()
    {
        // The saved map is looked up relative to the working directory and the shipped one beside
        // the program; if neither file exists, ReadAllText throws.
        string saved = Path.Combine("StreamingAssets", "map.txt");
        return File.ReadAllText(File.Exists(saved) ? saved : Path.Combine(AppContext.BaseDirectory, "map.txt"));
    }

    /// <summary>
    /// The start tile, used by GameHandler and by the intro yacht's path.
    /// </summary>
    const int StartX = 120, StartZ = 120;

    static void Game()
    {
        Transform canvas = Canvas();
        // The shelf is made inactive as it is created, so Find and Show never see prefabs.
        var parts = new GameParts { canvas = canvas, shelf = Build.Inactive(Build.Object("Prefabs")).transform };
        PrefabStore store = parts.store = Build.Add<PrefabStore>("PrefabStore");
        // Stock runs before anything else, so every later builder can fill its own prefab slots.
        Stock(parts);

        MapHandler map = Map(true);
        map.cullMinX = map.cullMaxX = map.cullMinZ = map.cullMaxZ = 2;

        // The on-screen controls, shared by PlayerHandler and GameHandler.
        RectTransform dpad = (RectTransform)Build.Object("Dpad", canvas).transform;
        RectTransform actionButton = (RectTransform)Build.Button("ActionButton", canvas, "A").transform;
        GameObject menuButton = Build.Button("MenuButton", canvas, "Menu");
        GameObject bagButton = Build.Button("BagButton", canvas, "Bag");
        // The one Glowy object, a child of the bag button, is handed to both PlayerHandler and
        // GameHandler.
        GameObject glowy = Build.Object("Glowy", bagButton.transform);

        PlayerHandler player = Build.Add<PlayerHandler>("PlayerHandler");
        player.gameObject.AddComponent<AudioSource>();
        Sprite(player.transform);
        player.walkStepTime = player.hopStepTime = 0.015f;
        player.swirl = Build.Object("Swirl");
        player.arrow = Build.Object("Arrow");
        player.dpad = dpad;
        player.actionButton = actionButton;
        player.upButton = Build.Object("Up", dpad);
        player.downButton = Build.Object("Down", dpad);
        player.leftButton = Build.Object("Left", dpad);
        player.rightButton = Build.Object("Right", dpad);
        player.glowy = glowy;
        player.menuButton = menuButton;
        player.bagButton = bagButton;
        // A child of the player, so it follows them: 8 up, 6 behind, tilted 55 degrees down.
        Camera camera = Build.Add<Camera>("Main Camera", player.transform);
        camera.transform.localPosition = new Vector3(0, 8, -6);
        camera.transform.localEulerAngles = new Vector3(55, 0, 0);

        // Other players are named OtherPlayerHandler1 to OtherPlayerHandler3.
        for (int i = 1; i <= 3; i++)
        {
            OtherPlayerHandler other = Build.Add<OtherPlayerHandler>("OtherPlayerHandler" + i);
            other.gameObject.AddComponent<AudioSource>();
            other.walkStepTime = other.hopStepTime = 0.02f;
            Sprite(other.transform);
        }

        Transform water = Build.Object("Water").transform;
        Build.Renderer(water.gameObject, "water");

        Dialoger dialoger = Build.Add<Dialoger>("Dialoger", canvas);
        dialoger.background = Build.Object("Background", dialoger.transform);
        dialoger.portraits = new GameObject[14];
        // Fourteen portraits, all under the dialog background, so hiding the background hides them
        // too.
        for (int i = 0; i < 14; i++) dialoger.portraits[i] = Build.Object("Portrait" + i, dialoger.background.transform);
        dialoger.textRenderer = Build.Label("Text", dialoger.background.transform);
        Messager messager = Messager(canvas);

        IntroHandler intro = Build.Add<IntroHandler>("IntroHandler", canvas);
        intro.incomingYachtMoveSpeed = 3;
        intro.outgoingYachtMoveSpeed = -3;
        intro.cameraMoveSpeed = 1;
        intro.startCameraPosition = new Vector3(-3, 8, -6);
        // Vector3 is a struct, so this copies the camera's (0, 8, -6). The start (-3, 8, -6)
        // differs only in x, so the intro moves the camera 3 units along x.
        intro.endCameraPosition = camera.transform.localPosition;
        // With the start at (120, 120) the yacht travels from (112, 0, 117) to (120, 0, 117), 8
        // units along x.
        intro.startYachtPosition = new Vector3(StartX - 8, 0, StartZ - 3);
        intro.endYachtPosition = new Vector3(StartX, 0, StartZ - 3);
        intro.scrollyWater = Build.Object("ScrollyWater");
        intro.incomingYacht = Build.Object("IncomingYacht");
        intro.outgoingYacht = Build.Object("OutgoingYacht");
        intro.chooseDialog = Build.Inactive(Build.Object("ChooseDialog", intro.transform));
        // Each button calls the intro method "Choose" plus its name, for example ChooseMush; Press
        // locates the buttons by these method names.
        foreach (string name in new[] { "Mush", "Moon", "Dan", "Rob" }) Build.Button("Choose" + name, intro.chooseDialog.transform, name, Build.Call(intro, "Choose" + name));
        intro.nameField = Build.Add<InputField>("NameField", intro.chooseDialog.transform);
        intro.continueButton = Build.Button("Continue", intro.chooseDialog.transform, "Continue", intro.Continue).GetComponent<Button>();
        intro.dialoger = dialoger;
        intro.dpad = dpad.gameObject;
        intro.button = actionButton.gameObject;
        intro.players = new GameObject[4];
        for (int i = 0; i < 4; i++) intro.players[i] = Build.Object("IntroPlayer" + i);
        Build.Fill(intro);

        GameObject menu = Build.Inactive(Build.Object("Menu", canvas));
        // Same order as menuCalls below; the two arrays are paired by index, so reordering one
        // means reordering the other.
        GameObject[] menuButtons = { Build.Button("Bag", menu.transform, "Bag"), Build.Button("Options", menu.transform, "Options"),
            Build.Button("Save", menu.transform, "Save"), Build.Button("Exit", menu.transform, "Exit") };
        CharacterHandler character = Build.Fill(Build.Add<CharacterHandler>("CharacterCard", canvas));
        // The card gets a Button so it can be clicked; its click is wired to TickleCard once
        // GameHandler exists.
        character.gameObject.AddComponent<Button>();
        character.gameObject.SetActive(false);
        BagHandler bag = Build.Add<BagHandler>("Bag", canvas);
        ScrollRect bagScroller = Build.Add<ScrollRect>("Scroller", bag.transform);
        // The list's Content object lies under the ScrollRect, and that same ScrollRect is given
        // to GameHandler as bagScroller.
        bag.scrollView = Build.Object("Content", bagScroller.transform).transform;
        Build.Button("Back", bag.transform, "Back", bag.Back);
        bag.gameObject.SetActive(false);
        MapScreenHandler mapScreen = Build.Add<MapScreenHandler>("MapScreen", canvas);
        Build.Button("Back", mapScreen.transform, "Back", mapScreen.Back);
        mapScreen.playerNode = Build.Add<PlayerNode>("PlayerNode", mapScreen.transform);
        MapZones(mapScreen.playerNode);
        mapScreen.gameObject.SetActive(false);
        OptionsHandler options = Build.Fill(Build.Add<OptionsHandler>("Options", canvas));
        // Each button's name is also its label, and it calls the paired OptionsHandler method
        // through Build.Call.
        foreach (var (name, method) in new[] { ("Sound", "CycleSoundLevel"), ("Music", "CycleMusicLevel"), ("Smilies", "CycleSmileyLevel"), ("UiScale", "CycleUiScale"), ("Back", "Back") })
            Build.Button(name, options.transform, name, Build.Call(options, method));
        options.gameObject.SetActive(false);
        PrizeOptionDialoger prize = Build.Fill(Build.Add<PrizeOptionDialoger>("PrizeOption", canvas));
        prize.playerHandler = player;
        Build.Button("Yes", prize.transform, "Yes", prize.ConfirmOffer);
        // The No button is built without a call; its click goes to GameHandler.ClearDialog at the
        // end.
        GameObject prizeNo = Build.Button("No", prize.transform, "No");
        prize.gameObject.SetActive(false);

        // Each builder returns its handler and, through out, its props root; GameHandler receives
        // both.
        GameObject coconutProps, boatProps, pyramidProps, ballProps, trackProps, fishingProps, divingProps, skiingProps, coinProps, solitaireProps;
        CoconutGameHandler coconut = CoconutGame(parts, out coconutProps);
        BoatGameHandler boat = BoatGame(parts, out boatProps);
        PyramidGameHandler pyramid = PyramidGame(parts, out pyramidProps);
        BallGameHandler ball = BallGame(parts, out ballProps);
        TrackGameHandler track = TrackGame(parts, out trackProps);
        FishingGameHandler fishing = FishingGame(parts, out fishingProps);
        DivingGameHandler diving = DivingGame(parts, out divingProps);
        SkiingGameHandler skiing = SkiingGame(parts, out skiingProps);
        CoinGameHandler coin = CoinGame(parts, out coinProps);
        SolitaireGameHandler solitaire = SolitaireGame(parts, out solitaireProps);
        // Decor must follow the controls and the map because it finds them by name.
        Decor(parts);

        GameHandler game = Build.Add<GameHandler>("GameHandler");
        game.gameObject.AddComponent<AudioSource>();
        game.startX = StartX;
        game.startZ = StartZ;
        game.flashTime = 0.25f;
        game.messageTime = 3;
        game.water = water;
        game.menu = menu;
        game.dialogBox = dialoger.gameObject;
        game.dpad = dpad.gameObject;
        game.button = actionButton.gameObject;
        game.menuButton = menuButton;
        game.bagButton = bagButton;
        // The title box and its close button start inactive; the Close button calls the same
        // ToggleMenu as the menu button.
        game.titleBox = Build.Inactive(Build.Label("TitleBox", canvas, "Island Resort").gameObject);
        game.menuCloseButton = Build.Inactive(Build.Button("MenuClose", canvas, "Close", game.ToggleMenu));
        game.glowy = glowy;
        game.coconutGameProps = coconutProps;
        game.boatGameProps = boatProps;
        game.pyramidGameProps = pyramidProps;
        game.ballGameProps = ballProps;
        game.trackGameProps = trackProps;
        game.fishingGameProps = fishingProps;
        game.divingGameProps = divingProps;
        game.skiingGameProps = skiingProps;
        game.coinGameProps = coinProps;
        game.solitaireGameProps = solitaireProps;
        game.bagScroller = bagScroller;
        // The map text is read once, here, into a TextAsset.
        game.map = new TextAsset(MapText());
        game.messager = messager;
        game.dialoger = dialoger;
        game.prizeOptionDialoger = prize;
        game.introHandler = intro;
        game.characterHandler = character;
        game.bagHandler = bag;
        game.mapScreenHandler = mapScreen;
        game.optionsHandler = options;
        game.coconutGameHandler = coconut;
        game.boatGameHandler = boat;
        game.pyramidGameHandler = pyramid;
        game.ballGameHandler = ball;
        game.trackGameHandler = track;
        game.fishingGameHandler = fishing;
        game.divingGameHandler = diving;
        game.skiingGameHandler = skiing;
        game.coinGameHandler = coin;
        game.solitaireGameHandler = solitaire;
        // The intro and the prize dialog exist before GameHandler, so their references to it are
        // set only now.
        intro.gameHandler = game;
        prize.gameHandler = game;
        Build.Click(actionButton.gameObject, game.Interact);
        Build.Click(menuButton, game.ToggleMenu);
        Build.Click(bagButton, game.ToggleBag);
        UnityEngine.Events.UnityAction[] menuCalls = { game.ToggleBag, game.ToggleOptions, game.Save, game.Exit };
        for (int i = 0; i < menuButtons.Length; i++) Build.Click(menuButtons[i], menuCalls[i]);
        Build.Click(character.gameObject, game.TickleCard);
        Build.Click(prizeNo, game.ClearDialog);
    }

    /// <summary>The island's MapHandler: 240 tiles across in chunks of 16; cull is on in the game.</summary>
    static MapHandler Map(bool cull)
    {
        MapHandler map = Build.Add<MapHandler>("MapHandler");
        // 240 tiles in chunks of 16 makes 15 chunks along each side.
        map.size = 240;
        map.chunkSize = 16;
        map.cull = cull;
        // A single cover material, which Decor's roof also uses.
        map.coverMaterials = new[] { Build.Material("cover") };
        return map;
    }

    /// <summary>A character sprite: a quad showing one cell of an 8x8 sheet.</summary>
    static void Sprite(Transform parent)
    {
        GameObject sprite = Build.Object("Sprite", parent);
        Build.Renderer(sprite, "characters");
        sprite.AddComponent<TextureShower>().showerSegments = 8;
    }

    /// <summary>PrefabStore's blank art and sounds, the chunk, the bag rows and the map objects.</summary>
    static void Stock(GameParts parts)
    {
        PrefabStore store = parts.store;
        // 44 prefab slots, filled by Stock and the minigame builders through GameParts.Prefab.
        store.prefabs = new GameObject[44];
        store.sounds = new AudioClip[29];
        // 29 sound clips and 13 music clips, each named by its index; the music gets the larger
        // length argument.
        for (int i = 0; i < store.sounds.Length; i++) store.sounds[i] = Build.Clip("sound" + i, 0.5f);
        store.musics = new AudioClip[13];
        for (int i = 0; i < store.musics.Length; i++) store.musics[i] = Build.Clip("music" + i, 120);
        store.textures = new Texture[8];
        // Eight textures, named texture0 to texture7.
        for (int i = 0; i < store.textures.Length; i++) store.textures[i] = new Texture { name = "texture" + i };

        GameObject chunk = parts.Prefab(PrefabStore.GO_CHUNK, "Chunk");
        chunk.AddComponent<MeshFilter>();
        Build.Renderer(chunk, "tiles");
        chunk.AddComponent<ChunkHandler>().tilesAcrossMap = 32;

        GameObject slot = parts.Prefab(PrefabStore.GO_BAG_SLOT, "BagSlot", true);
        BagSlotHandler slotHandler = slot.AddComponent<BagSlotHandler>();
        // The slot prefab's button calls its own BagSlotHandler.Use.
        slot.AddComponent<Button>().onClick.AddListener(slotHandler.Use);
        slotHandler.icon = Build.Add<RawImage>("Icon", slot.transform);
        slotHandler.label = Build.Label("Label", slot.transform);
        parts.Prefab(PrefabStore.GO_EMPTY_BAG_SLOT, "EmptyBagSlot", true);

        store.objects = new GameObject[52];
        for (int type = 0; type < store.objects.Length; type++)
        {
            // One object per type, 52 in all, each on the shelf with an ObjectHandler and a
            // Geometry child that carries the art.
            GameObject o = Build.Object("Object" + type, parts.shelf);
            ObjectHandler handler = o.AddComponent<ObjectHandler>();
            // Hide is set only for types 0, 1, 21, 29 and 45.
            handler.hide = type == 0 || type == 1 || type == 21 || type == 29 || type == 45;
            handler.geometry = Build.Object("Geometry", o.transform);
            Build.Renderer(handler.geometry, "object" + type);
            store.objects[type] = o;
        }
        // Only object type 14's geometry animates, through 4 columns at 0.1 per frame.
        CycleUv shark = store.objects[14].GetComponent<ObjectHandler>().geometry.AddComponent<CycleUv>();
        shark.xSegments = 4;
        shark.ySegments = 1;
        shark.interval = 0.1f;
    }

    /// <summary>The map screen's zones (minX, minZ, maxX, maxZ), each with where its icon stands.</summary>
    static void MapZones(PlayerNode node)
    {
        // Zone 0 spans the whole 240-tile map (0 to 239); the others lie inside it.
        node.zones = new[] { new Vector4(0, 0, 239, 239), new Vector4(96, 104, 178, 156), new Vector4(196, 220, 239, 239) };
        node.iconLocations = new Transform[node.zones.Length];
        for (int i = 0; i < node.zones.Length; i++)
        {
            node.iconLocations[i] = Build.Object("Zone" + i, node.transform).transform;
            // The icon spots sit at local x -100, 0 and 100 for zones 0, 1 and 2.
            node.iconLocations[i].localPosition = new Vector3(i * 100 - 100, 0, 0);
        }
        node.icon = Build.Object("Icon", node.transform);
        node.icon.AddComponent<RawImage>().uvRect = new Rect(0.625f, 0.125f, 0.125f, 0.125f);
    }
}
