/*
 * Central lookup of inspector-assigned assets: prefab, object, sound, music and texture arrays,
 * each paired with integer constants that name positions in it. Other code indexes the arrays with
 * these constants, so each array must be filled in the same order and be at least one longer than
 * its highest constant.
 */
using UnityEngine;

/* ***PrefabStore***
 * 
 */
public class PrefabStore : MonoBehaviour {

    /// <summary>
    /// Indexes prefabs from 0 to 43; MapHandler instantiates prefabs[GO_CHUNK] once per chunk.
    /// </summary>
    public const int GO_CHUNK = 0;
    public const int GO_BAG_SLOT = 1;
    public const int GO_COCONUT = 2;
    public const int GO_MARBLE = 3;
    public const int GO_BLUE_GEM = 4;
    public const int GO_GREEN_GEM = 5;
    public const int GO_ORANGE_GEM = 6;
    public const int GO_PURPLE_GEM = 7;
    public const int GO_RED_GEM = 8;
    public const int GO_ARROW = 9;
    public const int GO_LAVA = 10;
    public const int GO_LEFT_BLUE = 11;
    public const int GO_LEFT_GREEN = 12;
    public const int GO_LEFT_ORANGE = 13;
    public const int GO_LEFT_PURPLE = 14;
    public const int GO_LEFT_RED = 15;
    public const int GO_RIGHT_BLUE = 16;
    public const int GO_RIGHT_GREEN = 17;
    public const int GO_RIGHT_ORANGE = 18;
    public const int GO_RIGHT_PURPLE = 19;
    public const int GO_RIGHT_RED = 20;
    public const int GO_ROCK = 21;
    public const int GO_POOF = 22;
    public const int GO_HURDLE = 23;
    public const int GO_TREE = 24;
    public const int GO_LINE = 25;
    public const int GO_CONCH = 26;
    public const int GO_SCALLOP = 27;
    public const int GO_FISH = 28;
    public const int GO_JELLY = 29;
    public const int GO_EEL = 30;
    public const int GO_BIG_FISH = 31;
    public const int GO_KELP_CLUMP = 32;
    public const int GO_EMPTY_BAG_SLOT = 33;
    public const int GO_BOAT_OBSTACLE = 34;
    public const int GO_DIVING_KELP = 35;
    public const int GO_DIVING_LEFT_CLAM = 36;
    public const int GO_DIVING_RIGHT_CLAM = 37;
    public const int GO_DIVING_LEFT_SHARK = 38;
    public const int GO_DIVING_RIGHT_SHARK = 39;
    public const int GO_DIVING_O2 = 40;
    public const int GO_DIVING_PEARL = 41;
    public const int GO_SKI_OBSTACLE = 42;
    public const int GO_COIN = 43;
    public GameObject[] prefabs;
    /// <summary>
    /// Indexed by the object type id read from the map file rather than by a constant here;
    /// MapHandler.AddObject logs and skips an id outside this array.
    /// </summary>
    public GameObject[] objects;

    /// <summary>
    /// Indexes sounds from 0 to 28.
    /// </summary>
    public const int SND_HOP = 0;
    public const int SND_STEP = 1;
    public const int SND_SWEEP = 2;
    public const int SND_HIT = 3;
    public const int SND_GEM = 4;
    public const int SND_LAVA = 5;
    public const int SND_SLIDE = 6;
    public const int SND_SCORE = 7;
    public const int SND_BLIM = 8;
    public const int SND_BLIP = 9;
    public const int SND_PICKUP = 10;
    public const int SND_HOOK = 11;
    public const int SND_CATCH = 12;
    public const int SND_ZAP = 13;
    public const int SND_BOP = 14;
    public const int SND_POSITIVE = 15;
    public const int SND_NEGATIVE = 16;
    public const int SND_AIR = 17;
    public const int SND_MARBLE = 18;
    public const int SND_SELECT = 19;
    public const int SND_GAIN_POINT = 20;
    public const int SND_LOSE_POINT = 21;
    public const int SND_EXTRA_POINT = 22;
    public const int SND_COIN_FALL = 23;
    public const int SND_COIN_IN = 24;
    public const int SND_CATCH2 = 25;
    public const int SND_OW = 26;
    public const int SND_COUNTDOWN = 27;
    public const int SND_GO = 28;
    public AudioClip[] sounds;

    /// <summary>
    /// Indexes musics from 0 to 12.
    /// </summary>
    public const int MUS_MENU = 0;
    public const int MUS_INTRO = 1;
    public const int MUS_OVERWORLD = 2;
    public const int MUS_COCONUT = 3;
    public const int MUS_BOAT = 4;
    public const int MUS_PYRAMID = 5;
    public const int MUS_BALL = 6;
    public const int MUS_TRACK = 7;
    public const int MUS_FISHING = 8;
    public const int MUS_DIVING = 9;
    public const int MUS_SKI = 10;
    public const int MUS_COIN = 11;
    public const int MUS_SOLITAIRE = 12;
    public AudioClip[] musics;

    /// <summary>
    /// Indexes textures: tile textures at 0 to 3 and cover textures at 4 to 7, each in the order
    /// normal, Valentine's, Halloween, Christmas. MapHandler.HandleSeasonalChanges picks from these
    /// by date.
    /// </summary>
    public const int TEX_TILES_NORMAL = 0;
    public const int TEX_TILES_VALENTINES = 1;
    public const int TEX_TILES_HALLOWEEN = 2;
    public const int TEX_TILES_XMAS = 3;
    public const int TEX_COVERS_NORMAL = 4;
    public const int TEX_COVERS_VALENTINES = 5;
    public const int TEX_COVERS_HALLOWEEN = 6;
    public const int TEX_COVERS_XMAS = 7;
    public Texture[] textures;
}
