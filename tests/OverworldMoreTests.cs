/*
 * Checks the menu's character card and its tickling, the options and their saving, the trophy
 * stands, the statue and the timed prizes, the three companions' walks, and the music, seasonal
 * textures, decorations, shark and bird. Several tests save, start the title scene again and press
 * Play, then compare the state against what was there before the save. The static helpers read the
 * current scene's objects anew on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menu and character card, options, trophies and the statue, companions, ambience.</summary>
public class OverworldMoreTests : Play
{
    /// <summary>
    /// The game's music is the AudioSource on GameHandler.
    /// </summary>
    static AudioSource Music => Get<AudioSource>("GameHandler");
    static AudioClip[] Musics => Get<PrefabStore>("PrefabStore").musics;
    static OtherPlayerHandler[] Companions => new[] { GameState.otherPlayerHandler1, GameState.otherPlayerHandler2, GameState.otherPlayerHandler3 };
    /// <summary>
    /// Positions are truncated to whole tiles.
    /// </summary>
    static (int, int) Place(OtherPlayerHandler o) => ((int)o.GetX(), (int)o.GetZ());

    /// <summary>
    /// Stat keys are translated through the current language so they can match the start of the
    /// tickle message.
    /// </summary>
    static readonly string[] Stats = { "teleportCount", "minigameCount", "tokensSpent", "tilesWalked", "npcChats", "wallsBopped", "snakeSteps", "otherPlayerSteps" };

    [Fact]
    public void MenuShowsTheCardStopsThePlayerAndTicklingTellsAStat()
    {
        NewGame();
        Run("key Escape");
        Assert.Matches("CharacterCard/stats: Ada / Time: \\d+s / Tokens: 0 / Trophies: 0", Show());
        Assert.Equal(new Rect(0.75f, 0.25f, 0.125f, 0.125f), Get<CharacterHandler>("CharacterCard").icon.uvRect);
        Walk("Right");
        // With the card open, Walk Right does not move the player from the start column 120.
        Assert.Equal(120, GameState.playerX);

        for (int i = 0; i < 10; i++) Run("press GameHandler.TickleCard");
        Assert.DoesNotContain("Messager/Text", Show());
        // Ten tickles show no message. The eleventh shows one.
        Run("press GameHandler.TickleCard");
        string message = Get<Messager>("Messager").GetComponentInChildren<UnityEngine.UI.Text>().text;
        Assert.Contains(Stats, s => message.StartsWith(GameState.language.GetText(s)));

        Run("key Escape");
        Assert.DoesNotContain("CharacterCard", Show());
        Walk("Right");
        Assert.Equal(121, GameState.playerX);
    }

    [Fact]
    public void OptionsStepTheSettingsAndAreSavedWithTheGame()
    {
        NewGame();
        Run("press GameHandler.ToggleMenu", "press GameHandler.ToggleOptions");
        // The options start at High, High, On and Normal.
        Assert.Contains("soundLevel: High\nCanvas/Options/musicLevel: High\nCanvas/Options/smiliesLevel: On\nCanvas/Options/uiScale: Normal", Show());
        Run("press OptionsHandler.CycleSoundLevel", "press OptionsHandler.CycleMusicLevel", "press OptionsHandler.CycleMusicLevel",
            "press OptionsHandler.CycleSmileyLevel", "press OptionsHandler.CycleUiScale", "press OptionsHandler.CycleUiScale");
        // The cycles step in order: sound once to Low, music twice to Off, smilies once to Off, UI
        // scale twice to Tiny.
        Assert.Contains("soundLevel: Low\nCanvas/Options/musicLevel: Off\nCanvas/Options/smiliesLevel: Off\nCanvas/Options/uiScale: Tiny", Show());
        Assert.Equal(0, Music.volume);
        Assert.Equal(0.25f, Get<AudioSource>("PlayerHandler").volume);
        Assert.Equal(Constant.SMALL_UI, Get<PlayerHandler>("PlayerHandler").dpad.localScale);

        Run("press OptionsHandler.Back");
        Save();
        // A newline is appended so "Saved\n" also matches when the message is the last line shown.
        Assert.Contains("Messager/Text: Saved\n", Show() + "\n");
        Start("Title");
        Run("press TitleHandler.Play", "frames 2", "press GameHandler.ToggleMenu", "press GameHandler.ToggleOptions");
        Assert.Contains("soundLevel: Low\nCanvas/Options/musicLevel: Off\nCanvas/Options/smiliesLevel: Off\nCanvas/Options/uiScale: Tiny", Show());
        Assert.Equal(0, Music.volume);
        Assert.Equal(625, GameState.dpadDistance);
    }

    [Fact]
    public void TrophiesStandTheStatueRisesAndTimedPrizesAppearAllKeptInTheSave()
    {
        // An earlier run's save holds every trophy but the treasure's; the last is won by play.
        NewGame();
        // Tile 135 appears nowhere on the 240×240 map before the last trophy is won.
        Assert.DoesNotContain(135, from x in Enumerable.Range(0, 240) from z in Enumerable.Range(0, 240) select Map.GetTile(x, z));
        Save();
        // The saved trophy list is replaced with a comma-terminated one that lacks id 1.
        PlayerPrefs.SetString("trophies", "0,2,3,4,5,6,7,8,9,10,");
        Start("Title");
        Run("press TitleHandler.Play", "frames 2");
        Func<string, GameObject> stand = id => Map.GetComponentsInChildren<ObjectHandler>()
            .Single(o => o.GetObjectType() == 15 && o.GetMessage() == id).geometry;
        Assert.True(stand("4").activeSelf);
        Assert.False(stand("1").activeSelf);
        Assert.NotEqual(135, Map.GetTile(136, 125));
        DigTreasure();
        Assert.Contains("Messager/Text: I won a trophy!", Show());
        Assert.True(stand("1").activeSelf);
        Assert.Equal((135, 183), (Map.GetTile(136, 125), Map.GetTile(136, 126)));
        Walk("Up");
        Walk("Left", 5);
        Walk("Up", 5);
        Assert.Contains("Dedicated to Ada", Show());
        Run("key Space", "frames 1", "key Space", "frames 1");

        // Hours of play: the clock is set just short of each time, then runs on.
        int[,] prizes = { { 1500, 206, 232, 236 }, { 3600, 218, 228, 237 }, { 7500, 230, 229, 238 }, { 10800, 201, 228, 247 }, { 14400, 226, 230, 236 } };
        for (int i = 0; i < 5; i++)
        {
            Assert.NotEqual(prizes[i, 3], Map.GetTile(prizes[i, 1], prizes[i, 2]));
            // The clock starts 2 s short of the mark, and the 120 frames that follow are enough to
            // cross it.
            GameState.seconds = prizes[i, 0] - 2;
            Run("frames 120");
            Assert.Equal(prizes[i, 3], Map.GetTile(prizes[i, 1], prizes[i, 2]));
        }

        Save();
        Start("Title");
        Run("press TitleHandler.Play", "frames 2");
        Assert.True(stand("0").activeSelf && stand("10").activeSelf);
        for (int i = 0; i < 5; i++) Assert.Equal(prizes[i, 3], Map.GetTile(prizes[i, 1], prizes[i, 2]));
        Walk("Up");
        // After the reload, the plaque also shows a time in seconds.
        Assert.Matches("Dedicated to Ada / .* / \\d+s", Show());
    }

    [Fact]
    public void CompanionsWalkTheirRoutesThenWanderAndAreWhereTheSaveLeftThem()
    {
        Run("press TitleHandler.Play", "frames 2", "key Space", "frames 2", "press IntroHandler.ChooseMoon",
            "type IntroHandler.nameField Ada", "press IntroHandler.Continue", "frames 30", "key Space");
        // The companions start just below, and one and two tiles above, the player's start tile.
        Assert.Equal(new[] { (120, 119), (120, 121), (120, 122) }, Companions.Select(Place));
        while (GameObject.Find("IntroHandler")) Run("frames 1");
        Walk("Down");
        Assert.Contains("Messager/Text: Mushroom Boy: ", Show());
        // The first step taken while walking with a companion is counted.
        Assert.Equal(1, GameState.otherPlayerSteps);

        // Step by step to the first destinations, then off again.
        var destinations = new[] { (170, 125), (127, 119), (109, 149) };
        var arrived = new bool[3];
        var wandered = new bool[3];
        var last = Companions.Select(Place).ToArray();
        // The loop stops once every companion has wandered, or after 3600 frames.
        for (int frame = 0; frame < 3600 && !wandered.All(w => w); frame++)
        {
            Run("frames 1");
            for (int i = 0; i < 3; i++)
            {
                (int x, int z) = Place(Companions[i]);
                if (last[i] == (x, z)) continue;
                int dx = Math.Abs(x - last[i].Item1), dz = last[i].Item2 - z;
                // Each move is one tile along an axis, or two tiles straight toward -z.
                Assert.True(dx + Math.Abs(dz) == 1 || dx == 0 && dz == 2, $"companion {i + 1} jumped {last[i]} to {(x, z)}");
                Assert.True(Map.TileIsWalkable(x, z));
                // Arriving marks the destination, and any move after that counts as wandering.
                if (arrived[i]) wandered[i] = true;
                arrived[i] |= (x, z) == destinations[i];
                last[i] = (x, z);
            }
        }
        Assert.All(wandered, Assert.True);

        Save();
        var saved = Companions.Select(Place).ToArray();
        Start("Title");
        Run("press TitleHandler.Play", "frames 2");
        Assert.Equal(saved, Companions.Select(Place));
    }

    [Fact]
    public void MusicSharkBirdSeasonsAndDecorLiven()
    {
        Start("Game");
        Assert.Same(Musics[1], Music.lastPlayed);
        Start("Title");
        NewGame();
        // Starting the Game scene directly plays track 1, and a new game plays track 2.
        Assert.Same(Musics[2], Music.lastPlayed);

        DateTime now = DateTime.Now;
        // The season is 1, 2 or 3 inside three fixed calendar windows and 0 otherwise. Tile
        // textures come from textures[season], and the roof from textures[4 + season].
        int season = now.Month == 2 && now.Day == 14 ? 1 : now.Month == 10 && now.Day > 25 || now.Month == 11 && now.Day < 6 ? 2 : now.Month == 12 && now.Day > 15 ? 3 : 0;
        Texture[] textures = Get<PrefabStore>("PrefabStore").textures;
        Texture tiles = Map.GetComponentInChildren<ChunkHandler>().GetComponent<Renderer>().sharedMaterial.mainTexture;
        Assert.Equal(season > 0 ? textures[season].name : "tiles", tiles.name);
        Assert.Same(textures[4 + season], Get<Renderer>("Roof").sharedMaterial.mainTexture);

        // Each decorative script is somewhere in the scene and moves its object.
        Type[] decor = { typeof(Rotate), typeof(SinPos), typeof(ScrollTexture), typeof(CycleUv), typeof(CycleMaterial), typeof(Mover), typeof(Rock), typeof(WindsurferHandler), typeof(TextureShower) };
        Func<Component, string> look = c =>
        {
            // ScrollTexture is judged by its own material. Other components use their renderer's
            // shared material when there is one.
            Material m = c is ScrollTexture s ? s.mat : c.GetComponent<Renderer>()?.sharedMaterial;
            return $"{c.transform.position} {c.transform.localEulerAngles} {m?.name} {m?.GetTextureOffset("_MainTex")}";
        };
        var parts = EngineLoop.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Component>()).Where(c => decor.Contains(c.GetType())).ToList();
        var before = parts.Select(look).ToList();
        Transform bird = Map.bird;
        float birdZ = bird.position.z;
        Walk("Left");
        Run("frames 4");
        // Every decor type needs at least one instance whose look changed after the walk and four
        // frames.
        Assert.All(decor, t => Assert.Contains(parts.Where((c, i) => look(c) != before[i]), c => c.GetType() == t));
        Assert.True(bird.position.z < birdZ);

        // Every 25 s the shark may show on water near the player, and plays its frames there.
        Walk("Left", 23);
        Walk("Down", 16);
        var frames = new HashSet<Vector2>();
        // The search lasts up to 9000 frames and ends once the shark has appeared and gone
        // offscreen again.
        for (int frame = 0; frame < 60 * 150 && (frames.Count == 0 || Map.shark.position != GameHandler.OFFSCREEN); frame++)
        {
            Run("frames 1");
            Vector3 p = Map.shark.position;
            if (p == GameHandler.OFFSCREEN) continue;
            // The shark only ever stands on tile 1, from 8 tiles before to 7 after the player on
            // each axis.
            Assert.Equal(1, Map.GetTile((int)p.x, (int)p.z));
            Assert.InRange(p.x - GameState.playerX, -8, 7);
            Assert.InRange(p.z - GameState.playerZ, -8, 7);
            frames.Add(Map.sharkAnimation.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex"));
        }
        // More than one texture offset seen means its frames were animated.
        Assert.True(frames.Count > 1);
        Assert.Equal(GameHandler.OFFSCREEN, Map.shark.position);

        // Indoors the bird is hidden; a minigame has its own music.
        Walk("Up", 16);
        Walk("Right", 35);
        Walk("Up");
        Assert.True(GameState.indoors);
        Assert.False(bird.gameObject.activeSelf);
        // Stepping right and then left takes the player outside again, where the bird shows.
        Walk("Right");
        Walk("Left");
        Assert.True(bird.gameObject.activeSelf);
        Walk("Right");
        Run("frames 2");
        Assert.Same(Musics[3], Music.lastPlayed);
    }
}
