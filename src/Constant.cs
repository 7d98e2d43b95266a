/*
 * Gathers the game's shared codes, tuning numbers, display names and lookup tables into one class
 * that holds only constants and static readonly fields, with no methods. Small codes such as
 * directions, per-minigame states and trophies are bytes. Tile codes run to 270, so they and the
 * object codes are ints. Several arrays are indexed by a code: ITEM_NAMES by ITEM_/ICON_ values,
 * OBJECT_NAMES by OBJ_ values and TILE_NAMES by TILE_ values, so a new code needs its name added
 * at the matching index. Some values are built from others, such as the trophy thresholds, the ski
 * obstacle range and the solitaire offset, so changing a base value moves them too.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Every member is const or static, so callers read it through the class name, for example
/// Constant.TILE_SAND, without creating an instance.
/// </summary>
public class Constant
{
	public const string VERSION = "v1.10";



	/// <summary>
	/// The editing mode fits in a bool with two named values: false means tiles and true means
	/// objects. Negating one mode value gives the other.
	/// </summary>
	public const bool MODE_TILES = false;
	public const bool MODE_OBJECTS = true;



	/// <summary>
	/// Zero is also the value of NORTH, GEM_BLUE and every *_STATE_MAIN, and all of these are plain
	/// bytes. Mixing codes from different groups therefore compiles and compares equal. Index 0 of
	/// ITEM_NAMES and TILE_NAMES holds "Nothing", so 0 is the empty entry for both items and tiles.
	/// </summary>
	public const byte NOTHING = 0;



	/// <summary>
	/// The directions run clockwise from 0 to 3. With these values, (d + 2) % 4 gives the opposite
	/// direction: EAST (1) becomes WEST (3), and WEST (3) gives 5 % 4 = 1, which is EAST. NOWHERE
	/// (4) is one past the last real direction, so any value below NOWHERE is a real heading.
	/// </summary>
	public const byte NORTH = 0;
	public const byte EAST = 1;
	public const byte SOUTH = 2;
	public const byte WEST = 3;
	public const byte NOWHERE = 4;



	/// <summary>
	/// Each STEP_ vector is 0.1 units long, so STEPS (10) of them in a row add up to exactly 1
	/// unit. HOP_STEPS is twice that count.
	/// </summary>
	public const byte STEPS = 10;
	public const byte HOP_STEPS = 20;
	public const byte HOP_FRAME = 12;
	public const byte BAG_SIZE = 16;
	/// <summary>
	/// Both frame rates are bytes, so a rate above 255 would need a wider type.
	/// </summary>
	public const byte OVERWORLD_FRAME_RATE = 60;
	public const byte MINIGAME_FRAME_RATE = 60;



	/// <summary>
	/// Scale codes count upward from large to small. The matching vectors are LARGE_UI (1),
	/// MEDIUM_UI (0.75) and SMALL_UI (0.5), and the D-pad radii 50, 37.5 and 25 shrink in the same
	/// ratio.
	/// </summary>
	public const byte UI_SCALE_LARGE = 0;
	public const byte UI_SCALE_MEDIUM = 1;
	public const byte UI_SCALE_SMALL = 2;



	/// <summary>
	/// Title-menu states; only the value order is fixed here.
	/// </summary>
	public const byte MENU_STATE_TITLE = 0;
	public const byte MENU_STATE_ERASE = 1;
	public const byte MENU_STATE_CREDITS = 2;



	/// <summary>
	/// The intro states count up from 0 and INTRO_STATE_END (4) is last. A check such as state
	/// &gt;= INTRO_STATE_END would hold only for the final state.
	/// </summary>
	public const byte INTRO_STATE_INTRODUCING = 0;
	public const byte INTRO_STATE_CHOOSING = 1;
	public const byte INTRO_STATE_ARRIVING = 2;
	public const byte INTRO_STATE_LEAVING = 3;
	public const byte INTRO_STATE_END = 4;



	/// <summary>
	/// Coconut, boat, ball, track, fishing and skiing all number their states the same way: MAIN 0,
	/// PLAYING 1, SCORE 2, HELP 3. Diving uses END in the SCORE slot. Pyramid inserts SETUP at 1,
	/// so its HELP is 4. Solitaire and coin have only PLAYING 0 and HELP 1. A state value cannot be
	/// carried from one game's constants to another's unless the numbers match.
	/// </summary>
	public const byte COCONUT_STATE_MAIN = 0;
	public const byte COCONUT_STATE_PLAYING = 1;
	public const byte COCONUT_STATE_SCORE = 2;
	public const byte COCONUT_STATE_HELP = 3;
	/// <summary>
	/// Caps and rates for the coconut game stored as bytes. MAX_COCONUTS (8) is the same size as
	/// the fishing caps further down.
	/// </summary>
	public const byte MAX_COCONUTS = 8;
	public const byte COCONUT_DROP_RATE = 2;
	public const byte SNAKE_DROP_RATE = 10;
	/// <summary>
	/// These token thresholds are small bytes (1, 2, 3). They are separate from the int score
	/// thresholds COCONUT_THRESHOLD_1 to _5 further down (5 to 100), so changing one set leaves the
	/// other unchanged.
	/// </summary>
	public const byte COCONUT_THRESHOLD_3_TOKENS = 1;
	public const byte COCONUT_THRESHOLD_4_TOKENS = 2;
	public const byte COCONUT_THRESHOLD_5_TOKENS = 3;

	/// <summary>
	/// Snake sub-states within the coconut game, numbered from 0.
	/// </summary>
	public const byte COCONUT_SNAKE_FALLING = 0;
	public const byte COCONUT_SNAKE_STUNNED = 1;
	public const byte COCONUT_SNAKE_SLITHING = 2;




	public const byte BOAT_STATE_MAIN = 0;
	public const byte BOAT_STATE_PLAYING = 1;
	public const byte BOAT_STATE_SCORE = 2;
	public const byte BOAT_STATE_HELP = 3;

	/// <summary>
	/// Race places are zero-based, so first place is 0. Only first and second place have a token
	/// constant.
	/// </summary>
	public const byte BOAT_FIRST_PLACE = 0;
	public const byte BOAT_SECOND_PLACE = 1;
	public const byte BOAT_THIRD_PLACE = 2;

	public const byte BOAT_FIRST_PLACE_TOKENS = 3;
	public const byte BOAT_SECOND_PLACE_TOKENS = 1;

	/// <summary>
	/// Obstacle kinds 0 to 3. Their spawn odds are BOAT_RAMP_CHANCE, BOAT_ISLAND_CHANCE and
	/// BOAT_KELP_CHANCE further down; a rock has no chance constant of its own.
	/// </summary>
	public const byte BOAT_OBSTACLE_ROCK = 0;
	public const byte BOAT_OBSTACLE_RAMP = 1;
	public const byte BOAT_OBSTACLE_ISLAND = 2;
	public const byte BOAT_OBSTACLE_KELP = 3;




	public const byte BALL_STATE_MAIN = 0;
	public const byte BALL_STATE_PLAYING = 1;
	public const byte BALL_STATE_SCORE = 2;
	public const byte BALL_STATE_HELP = 3;

	/// <summary>
	/// Serve states: PLAY is 0, and the two sides are 1 and 2.
	/// </summary>
	public const byte BALL_SERVE_STATE_PLAY = 0;
	public const byte BALL_SERVE_STATE_LEFT = 1;
	public const byte BALL_SERVE_STATE_RIGHT = 2;

	/// <summary>
	/// Both limits are bytes: a match score of 10 and a token reward of 3.
	/// </summary>
	public const byte BALL_SCORE_LIMIT = 10;
	public const byte BALL_WIN_TOKENS = 3;



	/// <summary>
	/// The pyramid game inserts SETUP at 1, which shifts SCORE to 3 and HELP to 4 compared with the
	/// other minigames.
	/// </summary>
	public const byte PYRAMID_STATE_MAIN = 0;
	public const byte PYRAMID_STATE_SETUP = 1;
	public const byte PYRAMID_STATE_RUNNING = 2;
	public const byte PYRAMID_STATE_SCORE = 3;
	public const byte PYRAMID_STATE_HELP = 4;

	/// <summary>
	/// The board is 11 by 9, so 99 cells. Both sizes are bytes.
	/// </summary>
	public const byte PYRAMID_BOARD_SIZE_X = 11;
	public const byte PYRAMID_BOARD_SIZE_Z = 9;

	/// <summary>
	/// Gem colours 0 to 4 line up with the pyramid tile pairs below: a gem's left tile is 2 + 2 ×
	/// gem and its right tile is 3 + 2 × gem. For example, GEM_ORANGE (2) gives 6 (ORANGE_LEFT) and
	/// 7 (ORANGE_RIGHT). Inserting a colour means shifting both lists.
	/// </summary>
	public const byte GEM_BLUE = 0;
	public const byte GEM_GREEN = 1;
	public const byte GEM_ORANGE = 2;
	public const byte GEM_PURPLE = 3;
	public const byte GEM_RED = 4;

	/// <summary>
	/// Pyramid tile codes start at 1: lava is 1, the gem pairs are 2 to 11, the arrows are 12 to 14
	/// and rock is 15. Zero is left free, and it is the value of NOTHING.
	/// </summary>
	public const byte PYRAMID_TILE_LAVA = 1;
	public const byte PYRAMID_TILE_BLUE_LEFT = 2;
	public const byte PYRAMID_TILE_BLUE_RIGHT = 3;
	public const byte PYRAMID_TILE_GREEN_LEFT = 4;
	public const byte PYRAMID_TILE_GREEN_RIGHT = 5;
	public const byte PYRAMID_TILE_ORANGE_LEFT = 6;
	public const byte PYRAMID_TILE_ORANGE_RIGHT = 7;
	public const byte PYRAMID_TILE_PURPLE_LEFT = 8;
	public const byte PYRAMID_TILE_PURPLE_RIGHT = 9;
	public const byte PYRAMID_TILE_RED_LEFT = 10;
	public const byte PYRAMID_TILE_RED_RIGHT = 11;
	public const byte PYRAMID_TILE_ARROW_DOWN = 12;
	public const byte PYRAMID_TILE_ARROW_LEFT = 13;
	public const byte PYRAMID_TILE_ARROW_RIGHT = 14;
	public const byte PYRAMID_TILE_ROCK = 15;

	/// <summary>
	/// Byte tuning values for the pyramid game. The matching time step is PYRAMID_GEM_STEP_TICK
	/// (0.02) further down.
	/// </summary>
	public const byte PYRAMID_GEM_STEP = 20;
	public const byte PYRAMID_RANDOM_ARROWS = 5;
	public const byte PYRAMID_TOKEN_DIVISOR = 10;



	/// <summary>
	/// Track states follow the common 0–3 pattern. At most four hurdles and four trees.
	/// </summary>
	public const byte TRACK_STATE_MAIN = 0;
	public const byte TRACK_STATE_PLAYING = 1;
	public const byte TRACK_STATE_SCORE = 2;
	public const byte TRACK_STATE_HELP = 3;

	public const byte MAX_HURDLES = 4;
	public const byte MAX_TREES = 4;

	/// <summary>
	/// Token thresholds 1 to 3 as bytes, kept apart from the int score thresholds TRACK_THRESHOLD_1
	/// to _5.
	/// </summary>
	public const byte TRACK_THRESHOLD_3_TOKENS = 1;
	public const byte TRACK_THRESHOLD_4_TOKENS = 2;
	public const byte TRACK_THRESHOLD_5_TOKENS = 3;



	/// <summary>
	/// Fishing states follow the common 0–3 pattern, and each creature kind is capped at 8.
	/// </summary>
	public const byte FISHING_STATE_MAIN = 0;
	public const byte FISHING_STATE_PLAYING = 1;
	public const byte FISHING_STATE_SCORE = 2;
	public const byte FISHING_STATE_HELP = 3;

	public const byte MAX_FISHS = 8;
	public const byte MAX_JELLIES = 8;
	public const byte MAX_EELS = 8;
	public const byte MAX_KELPS = 8;

	/// <summary>
	/// Catch codes start at 1, so no ON_HOOK_ value equals 0 (NOTHING).
	/// </summary>
	public const byte ON_HOOK_FISH = 1;
	public const byte ON_HOOK_JELLY = 2;
	public const byte ON_HOOK_EEL = 3;
	public const byte ON_HOOK_BIG_FISH = 4;
	public const byte ON_HOOK_KELP = 5;

	/// <summary>
	/// The spawn thresholds rise in this order: jelly 3, kelp 5, eel 10, big fish 25. Plain fish
	/// have a rate only and no threshold.
	/// </summary>
	public const byte FISH_SPAWN_RATE = 2;
	public const byte JELLY_SPAWN_THRESHOLD = 3;
	public const byte JELLY_SPAWN_RATE = 5;
	public const byte EEL_SPAWN_THRESHOLD = 10;
	public const byte EEL_SPAWN_RATE = 5;
	public const byte BIG_FISH_SPAWN_THRESHOLD = 25;
	public const byte BIG_FISH_SPAWN_RATE = 10;
	public const byte KELP_SPAWN_THRESHOLD = 5;
	public const byte KELP_SPAWN_RATE = 10;

	/// <summary>
	/// Fishing token thresholds, using the same 1, 2, 3 values as the other games.
	/// </summary>
	public const byte FISHING_THRESHOLD_3_TOKENS = 1;
	public const byte FISHING_THRESHOLD_4_TOKENS = 2;
	public const byte FISHING_THRESHOLD_5_TOKENS = 3;



	/// <summary>
	/// Diving has END where most games have SCORE, with the same value 2.
	/// </summary>
	public const byte DIVING_STATE_MAIN = 0;
	public const byte DIVING_STATE_PLAYING = 1;
	public const byte DIVING_STATE_END = 2;
	public const byte DIVING_STATE_HELP = 3;

	/// <summary>
	/// Diving object kinds 0 to 6. Left and right variants of the clam and the shark sit next to
	/// each other: 1 and 2, then 3 and 4.
	/// </summary>
	public const byte DIVING_OBJECT_KELP = 0;
	public const byte DIVING_OBJECT_LEFT_CLAM = 1;
	public const byte DIVING_OBJECT_RIGHT_CLAM = 2;
	public const byte DIVING_OBJECT_LEFT_SHARK = 3;
	public const byte DIVING_OBJECT_RIGHT_SHARK = 4;
	public const byte DIVING_OBJECT_O2 = 5;
	public const byte DIVING_OBJECT_PEARL = 6;

	public const byte DIVING_TOKENS = 5;



	/// <summary>
	/// Ski states follow the common pattern. The obstacle codes put blue pole at 3 and red pole at
	/// 4.
	/// </summary>
	public const byte SKIING_STATE_MAIN = 0;
	public const byte SKIING_STATE_PLAYING = 1;
	public const byte SKIING_STATE_SCORE = 2;
	public const byte SKIING_STATE_HELP = 3;

	public const byte SKI_OBSTACLE_TREE = 0;
	public const byte SKI_OBSTACLE_BUMP = 1;
	public const byte SKI_OBSTACLE_SNOWMAN = 2;
	public const byte SKI_OBSTACLE_BLUE_POLE = 3;
	public const byte SKI_OBSTACLE_RED_POLE = 4;

	/// <summary>
	/// Skier states 0 to 2, with CRASHED last.
	/// </summary>
	public const byte SKIING_PLAYER_STATE_NORMAL = 0;
	public const byte SKIING_PLAYER_STATE_FLIPPED = 1;
	public const byte SKIING_PLAYER_STATE_CRASHED = 2;

	/// <summary>
	/// Ski token thresholds, using the same 1, 2, 3 values as the other games.
	/// </summary>
	public const byte SKIING_THRESHOLD_3_TOKENS = 1;
	public const byte SKIING_THRESHOLD_4_TOKENS = 2;
	public const byte SKIING_THRESHOLD_5_TOKENS = 3;




	/// <summary>
	/// Solitaire has only two states, so its HELP is 1, not 3 as in most other games.
	/// </summary>
	public const byte SOLITAIRE_STATE_PLAYING = 0;
	public const byte SOLITAIRE_STATE_HELP = 1;



	/// <summary>
	/// The coin game also has two states, PLAYING 0 and HELP 1.
	/// </summary>
	public const byte COIN_STATE_PLAYING = 0;
	public const byte COIN_STATE_HELP = 1;

	/// <summary>
	/// MAX_COINS (64) is above INITIAL_COINS (48), which leaves 16 slots past the starting count.
	/// Both are bytes, so neither can exceed 255.
	/// </summary>
	public const byte MAX_COINS = 64;

	public const byte INITIAL_COINS = 48;



	/// <summary>
	/// The four character frame bases are 16 apart: 0, 16, 32, 48. CHARACTER_FRAME_NOBODY (1) falls
	/// between the first two bases.
	/// </summary>
	public const byte CHARACTER_FRAME_MUSH = 0;
	public const byte CHARACTER_FRAME_MOON = 16;
	public const byte CHARACTER_FRAME_DAN = 32;
	public const byte CHARACTER_FRAME_ROB = 48;
	public const byte CHARACTER_FRAME_NOBODY = 1;
	public const byte CHARACTER_FRAMES_SIZE = 8;



	/// <summary>
	/// Trophy codes run from 0 to 10, eleven values in all, and each one has an entry in
	/// TROPHY_CONVERSIONS. MAX_TROPHIES is 10, the highest code, not the count.
	/// </summary>
	public const byte TROPHY_ALL_TRASH = 0;
	public const byte TROPHY_ALL_TREASURE = 1;
	public const byte TROPHY_COCONUT_100 = 2;
	public const byte TROPHY_GEM_50 = 3;
	public const byte TROPHY_FLAWLESS_BALL = 4;
	public const byte TROPHY_WIN_BOAT = 5;
	public const byte TROPHY_BIG_FISH = 6;
	public const byte TROPHY_TRACK_250 = 7;
	public const byte TROPHY_SKI_1000 = 8;
	public const byte TROPHY_DIVING_PEARL = 9;
	public const byte TROPHY_SOLITAIRE_3 = 10;

	public const byte MAX_TROPHIES = 10;



	/// <summary>
	/// Statue coordinates stored as bytes, so each must stay at or below 255.
	/// </summary>
	public const byte STATUE_X = 136;
	public const byte STATUE_Y = 125;



	/// <summary>
	/// Item and icon codes share one numbering. ITEM_PEARL (17) sits among the ICON_ values, and
	/// every code is an index into ITEM_NAMES, so the numbers must stay unique and contiguous.
	/// </summary>
	public const byte ITEM_TRASH = 1;
	public const byte ITEM_BUCKET_AND_SPADE = 2;
	public const byte ITEM_DETECTOR = 3;
	public const byte ITEM_TREASURE = 4;
	public const byte ITEM_BALLOON = 5;
	public const byte ITEM_MAP = 6;
	public const byte ITEM_TOKEN = 7;
	public const byte ITEM_TROPHY = 8;
	public const byte ITEM_LAVA_LAMP = 9;
	public const byte ITEM_TEDDY = 10;
	public const byte ITEM_SNAKE = 11;
	public const byte ICON_MUSH = 12;
	public const byte ICON_MOON = 13;
	public const byte ICON_DAN = 14;
	public const byte ICON_ROB = 15;
	public const byte ICON_SIGN = 16;
	public const byte ITEM_PEARL = 17;
	public const byte ICON_SOUND = 18;
	public const byte ICON_MUSIC = 19;
	public const byte ICON_SMILEY = 20;
	public const byte ICON_DPAD = 21;
	public const byte ITEM_STOOL = 22;
	public const byte ITEM_SCALLOP = 23;
	public const byte ITEM_CONCH = 24;
	public const byte ITEM_CUSHION = 25;
	public const byte ITEM_SEASON_ORB = 26;
	public const byte ITEM_SHRUB = 27;

	/// <summary>
	/// Indexed by the ITEM_/ICON_ codes: entry 0 is "Nothing" for NOTHING, and entry 27 is for
	/// ITEM_SHRUB, the last code. Entries 13–15 reuse the DEFAULT_NAME_ constants. They may come
	/// before those constants in the file, because const values are resolved at compile time. Entry
	/// 12 is a literal and not DEFAULT_NAME_MUSH, so editing that constant leaves this entry
	/// unchanged.
	/// </summary>
	public static readonly string[] ITEM_NAMES =
	{
		"Nothing",
		"Trash",
		"Bucket & spade",
		"Detector",
		"Treasure",
		"Balloon",
		"Map",
		"Token",
		"Trophy",
		"Lava lamp",
		"Teddy bear",
		"Plush snake",
		"Mush Boy",
		DEFAULT_NAME_MOON,
		DEFAULT_NAME_DAN,
		DEFAULT_NAME_ROB,
		"Sign",
		"Pearl",
		"Sound",
		"Music",
		"Smiley",
		"Dpad",
		"Stool",
		"Scallop",
		"Conch",
		"Cushion",
		"Season Orb",
		"Shrub",
	};



	/// <summary>
	/// Portrait indices 0 to 13 as bytes.
	/// </summary>
	public const byte DIALOG_PORTRAIT_CAPTAIN = 0;
	public const byte DIALOG_PORTRAIT_PROFESSOR = 1;
	public const byte DIALOG_PORTRAIT_SURFER = 2;
	public const byte DIALOG_PORTRAIT_MADAM = 3;
	public const byte DIALOG_PORTRAIT_GRAMPS = 4;
	public const byte DIALOG_PORTRAIT_GRU = 5;
	public const byte DIALOG_PORTRAIT_CARL = 6;
	public const byte DIALOG_PORTRAIT_TROPHY = 7;
	public const byte DIALOG_PORTRAIT_NERD = 8;
	public const byte DIALOG_PORTRAIT_ATHLETE = 9;
	public const byte DIALOG_PORTRAIT_DIVER = 10;
	public const byte DIALOG_PORTRAIT_SKIIER = 11;
	public const byte DIALOG_PORTRAIT_PRIZER = 12;
	public const byte DIALOG_PORTRAIT_STATUE = 13;

	/// <summary>
	/// Expression codes 0 to 7 as bytes.
	/// </summary>
	public const byte SMILE = 0;
	public const byte GRIN = 1;
	public const byte VERY_GRIN = 2;
	public const byte SAD = 3;
	public const byte SURPRISE = 4;
	public const byte VERY_SURPRISE = 5;
	public const byte QUESTION_SURPRISE = 6;
	public const byte XD = 7;



	/// <summary>
	/// Room positions for prizes, stored as bytes, so every coordinate must be 255 or less. Each
	/// X/Z pair goes with the ROOM_*_TIMEOUT of the same name further down.
	/// </summary>
	public const byte ROOM_1_LAVA_LAMP_X = 206;
	public const byte ROOM_1_LAVA_LAMP_Z = 232;

	public const byte ROOM_3_TEDDY_X = 218;
	public const byte ROOM_3_TEDDY_Z = 228;

	public const byte ROOM_4_SNAKE_X = 230;
	public const byte ROOM_4_SNAKE_Z = 229;

	public const byte ROOM_1_BALLOON_X = 201;
	public const byte ROOM_1_BALLOON_Z = 228;

	public const byte ROOM_4_LAVA_LAMP_X = 226;
	public const byte ROOM_4_LAVA_LAMP_Z = 230;



	/// <summary>
	/// Two small byte tuning values.
	/// </summary>
	public const byte SAND_TOKEN_CHANCE = 25;
	public const byte OTHER_PLAYER_RANDOM_RANGE = 5;



	/// <summary>
	/// INVALID is an int because −1 cannot be held in a byte. A byte field cannot use it as a
	/// marker.
	/// </summary>
	public const int INVALID = -1;



	/// <summary>
	/// Four levels ordered from 0 (off) to 3 (on), so a larger value means more.
	/// </summary>
	public const int LEVEL_OFF = 0;
	public const int LEVEL_LOW = 1;
	public const int LEVEL_HIGH = 2;
	public const int LEVEL_ON = 3;



	/// <summary>
	/// Object codes are contiguous from 0 to 51 and index OBJECT_NAMES directly. A new code must
	/// take the next number and add its name at the end of that array.
	/// </summary>
	public const int OBJ_TELEPORTER_IN = 0;
	public const int OBJ_TELEPORTER_OUT = 1;
	public const int OBJ_SIGN = 2;
	public const int OBJ_NPC1 = 3;
	public const int OBJ_NPC2 = 4;
	public const int OBJ_NPC3 = 5;
	public const int OBJ_NPC4 = 6;
	public const int OBJ_GAME_COCONUT = 7;
	public const int OBJ_GAME_BOAT = 8;
	public const int OBJ_GAME_FISH = 9;
	public const int OBJ_GAME_PYRAMID = 10;
	public const int OBJ_GAME_TRACK = 11;
	public const int OBJ_GAME_BALL = 12;
	public const int OBJ_BIRD = 13;
	public const int OBJ_SHARK = 14;
	public const int OBJ_TROPHY = 15;
	public const int OBJ_NPC5 = 16;
	public const int OBJ_GAME_SKI = 17;
	public const int OBJ_GAME_DIVING = 18;
	public const int OBJ_SNAKE = 19;
	public const int OBJ_NPC6 = 20;
	public const int OBJ_TELEPORTER_OUTSIDE = 21;
	public const int OBJ_MACHINE = 22;
	public const int OBJ_KIOSK = 23;
	public const int OBJ_NPC7 = 24;
	public const int OBJ_NPC8 = 25;
	public const int OBJ_NPC9 = 26;
	public const int OBJ_NPC10 = 27;
	public const int OBJ_BED = 28;
	public const int OBJ_TRIGGER = 29;
	public const int OBJ_GAME_SOLITAIRE = 30;
	public const int OBJ_NPC11 = 31;
	public const int OBJ_PRIZE_BALLOON = 32;
	public const int OBJ_PRIZE_LAVA_LAMP = 33;
	public const int OBJ_PRIZE_TEDDY = 34;
	public const int OBJ_PRIZE_SNAKE = 35;
	public const int OBJ_COVER_HUT = 36;
	public const int OBJ_COVER_BUILDING = 37;
	public const int OBJ_COVER_PYRAMID = 38;
	public const int OBJ_COVER_LODGE = 39;
	public const int OBJ_COVER_CAVE = 40;
	public const int OBJ_COVER_WIRE = 41;
	public const int OBJ_PRIZE_STOOL = 42;
	public const int OBJ_COVER_INTERIOR = 43;
	public const int OBJ_GAME_COIN = 44;
	public const int OBJ_INVISIBLE_NPC11 = 45;
	public const int OBJ_SMOKE = 46;
	public const int OBJ_PRIZE_SCALLOP = 47;
	public const int OBJ_PRIZE_CONCH = 48;
	public const int OBJ_PRIZE_CUSHION = 49;
	public const int OBJ_PRIZE_SEASON_ORB = 50;
	public const int OBJ_PRIZE_SHRUB = 51;

	/// <summary>
	/// One label per OBJ_ code, in code order: index 0 is OBJ_TELEPORTER_IN and index 51 is
	/// OBJ_PRIZE_SHRUB. Reordering either list breaks that match.
	/// </summary>
	public static readonly string[] OBJECT_NAMES =
	{
		"Teleporter In",
		"Teleporter Out",
		"Sign",
		"NPC (Professor)",
		"NPC (Surfer)",
		"NPC (Madam)",
		"NPC (Gramps)",
		"Game (Coconut)",
		"Game (Boat)",
		"Game (Fish)",
		"Game (Pyramid)",
		"Game (Track)",
		"Game (Ball)",
		"Bird",
		"Shark",
		"Trophy",
		"NPC (Gru)",
		"Game (Ski)",
		"Game (Diving)",
		"Snake",
		"NPC (Carl)",
		"Teleporter Outside",
		"Machine",
		"Kiosk",
		"NPC (Nerd)",
		"NPC (Athlete)",
		"NPC (Diver)",
		"NPC (Skiier)",
		"Bed",
		"Trigger",
		"Game (Solitaire)",
		"NPC (Prizer)",
		"Prize (Balloon)",
		"Prize (Lava Lamp)",
		"Prize (Teddy)",
		"Prize (Snake)",
		"Cover (Hut)",
		"Cover (Building)",
		"Cover (Pyramid)",
		"Cover (Lodge)",
		"Cover (Cave)",
		"Cover (Wire)",
		"Prize (Stool)",
		"Cover (Interior)",
		"Game (Coin)",
		"NPC (Invisible Prizer)",
		"Smoke",
		"Prize (Scallop)",
		"Prize (Conch)",
		"Prize (Cushion)",
		"Prize (Season Orb)",
		"Prize (Shrub)",
	};



	/// <summary>
	/// Tile codes are ints because they go past the byte range. TILE_PICTURE_4 is 255, the last
	/// value a byte can hold, and TILE_STOOL (256) onward would wrap if narrowed to a byte.
	/// </summary>
	public const int TILE_WATER = 1;
	public const int TILE_BOARDS = 2;
	public const int TILE_SAND = 3;
	public const int TILE_SCRUB = 4;
	public const int TILE_GRASS = 5;
	public const int TILE_FLOWERS_1 = 6;
	public const int TILE_SAND_SIGN = 7;
	public const int TILE_GRASS_SIGN = 8;
	public const int TILE_SAND_BUSH = 9;
	public const int TILE_GRASS_BUSH = 10;
	public const int TILE_HORIZONTAL_FENCE = 11;
	public const int TILE_VERTICAL_FENCE = 12;
	public const int TILE_SAND_CLIFF_LEFT = 13;
	public const int TILE_SAND_CLIFF_MIDDLE = 14;
	public const int TILE_SAND_CLIFF_RIGHT = 15;
	public const int TILE_ROCK = 16;
	public const int TILE_STILT = 17;
	public const int TILE_TABLE_BOTTOM_LEFT = 18;
	public const int TILE_TABLE_BOTTOM_MIDDLE = 19;
	public const int TILE_TABLE_BOTTOM_RIGHT = 20;
	public const int TILE_TABLE_TOP_LEFT = 21;
	public const int TILE_TABLE_TOP_MIDDLE = 22;
	public const int TILE_TABLE_TOP_RIGHT = 23;
	public const int TILE_TABLE_TOP_PAPER = 24;
	public const int TILE_TABLE_BOTTOM_PAPER = 25;
	public const int TILE_MACHINE = 26;
	public const int TILE_HUT_BOTTOM_LEFT_SAND = 27;
	public const int TILE_HUT_BOTTOM_MIDDLE = 28;
	public const int TILE_HUT_BOTTOM_RIGHT_SAND = 29;
	public const int TILE_HUT_TOP_LEFT_SAND = 30;
	public const int TILE_HUT_TOP_MIDDLE_SAND = 31;
	public const int TILE_HUT_TOP_RIGHT_SAND = 32;
	public const int TILE_HUT_AERIAL = 33;
	public const int TILE_HUT_CHIMNEY = 34;
	public const int TILE_TREE_BOTTOM_LEFT = 35;
	public const int TILE_TREE_BOTTOM_MIDDLE = 36;
	public const int TILE_TREE_BOTTOM_RIGHT = 37;
	public const int TILE_TREE_TOP_LEFT_SAND = 38;
	public const int TILE_TREE_TOP_MIDDLE_SAND = 39;
	public const int TILE_TREE_TOP_RIGHT_SAND = 40;
	public const int TILE_TREE_TOP_LEFT_WATER = 41;
	public const int TILE_TREE_TOP_MIDDLE_WATER = 42;
	public const int TILE_TREE_TOP_RIGHT_WATER = 43;
	public const int TILE_HUT_BOTTOM_LEFT_GRASS = 44;
	public const int TILE_HUT_DOOR = 45;
	public const int TILE_HUT_BOTTOM_RIGHT_GRASS = 46;
	public const int TILE_HUT_TOP_LEFT_GRASS = 47;
	public const int TILE_HUT_TOP_MIDDLE_GRASS = 48;
	public const int TILE_HUT_TOP_RIGHT_GRASS = 49;
	public const int TILE_PYRAMID_BOTTOM_LEFT = 50;
	public const int TILE_SOLITAIRE = 51;
	public const int TILE_PYRAMID_DOOR = 52;
	public const int TILE_PYRAMID_BOTTOM_RIGHT = 53;
	public const int TILE_PYRAMID_ROOF_LEFT = 54;
	public const int TILE_PYRAMID_ROOF_MIDDLE = 55;
	public const int TILE_PYRAMID_ROOF_RIGHT = 56;
	public const int TILE_PYRAMID_TOP_LEFT = 57;
	public const int TILE_PYRAMID_TOP_MIDDLE = 58;
	public const int TILE_PYRAMID_TOP_RIGHT = 59;
	/// <summary>
	/// NO_PASS tiles are separate codes from the base tiles they are named after, for example
	/// TILE_SAND (3) and TILE_SAND_NO_PASS (61), so a tile-type check must test them separately.
	/// </summary>
	public const int TILE_BOARDS_NO_PASS = 60;
	public const int TILE_SAND_NO_PASS = 61;
	public const int TILE_GRASS_NO_PASS = 62;
	/// <summary>
	/// Each trash tile maps back to its clean base tile through TRASH_CONVERSIONS further down. A
	/// new trash tile needs an entry there as well.
	/// </summary>
	public const int TILE_BOARDS_TRASH = 63;
	public const int TILE_SAND_TRASH = 64;
	public const int TILE_GRASS_TRASH = 65;
	public const int TILE_SAND_WATER_TOP_LEFT = 66;
	public const int TILE_SAND_WATER_TOP_RIGHT = 67;
	public const int TILE_SAND_WATER_BOTTOM_LEFT = 68;
	public const int TILE_SAND_WATER_BOTTOM_RIGHT = 69;
	public const int TILE_SAND_GRASS_TOP_LEFT = 70;
	public const int TILE_SAND_GRASS_TOP_RIGHT = 71;
	public const int TILE_SAND_GRASS_BOTTOM_LEFT = 72;
	public const int TILE_SAND_GRASS_BOTTOM_RIGHT = 73;
	public const int TILE_ASPHALT = 74;
	public const int TILE_ASPHALT_LEFT = 75;
	public const int TILE_ASPHALT_RIGHT = 76;
	public const int TILE_ASPHALT_TOP = 77;
	public const int TILE_ASPHALT_BOTTOM = 78;
	public const int TILE_ASPHALT_TOP_LEFT = 79;
	public const int TILE_ASPHALT_TOP_RIGHT = 80;
	public const int TILE_ASPHALT_BOTTOM_LEFT = 81;
	public const int TILE_ASPHALT_BOTTOM_RIGHT = 82;
	public const int TILE_ASPHALT_LEFT_MIDDLE = 83;
	public const int TILE_ASPHALT_CENTRE = 84;
	public const int TILE_ASPHALT_RIGHT_MIDDLE = 85;
	public const int TILE_BARS = 86;
	public const int TILE_BIN = 87;
	public const int TILE_BENCH_LEFT = 88;
	public const int TILE_BENCH_RIGHT = 89;
	public const int TILE_TRACK_BOTTOM_LEFT = 90;
	public const int TILE_TRACK_BOTTOM_MIDDLE = 91;
	public const int TILE_TRACK_BOTTOM_RIGHT = 92;
	public const int TILE_TRACK_TOP_LEFT = 93;
	public const int TILE_TRACK_TOP_MIDDLE = 94;
	public const int TILE_TRACK_TOP_RIGHT = 95;
	public const int TILE_LOUNGER_ORANGE_LEFT = 96;
	public const int TILE_LOUNGER_ORANGE_RIGHT = 97;
	public const int TILE_LOUNGER_BLUE_LEFT = 98;
	public const int TILE_LOUNGER_BLUE_RIGHT = 99;
	public const int TILE_TOWEL_1 = 100;
	public const int TILE_UMBRELLA_BLUE_BOTTOM_LEFT = 101;
	public const int TILE_UMBRELLA_BLUE_BOTTOM_RIGHT = 102;
	public const int TILE_UMBRELLA_BLUE_TOP_LEFT = 103;
	public const int TILE_UMBRELLA_BLUE_TOP_RIGHT = 104;
	public const int TILE_UMBRELLA_ORANGE_BOTTOM_LEFT = 105;
	public const int TILE_UMBRELLA_ORANGE_BOTTOM_RIGHT = 106;
	public const int TILE_UMBRELLA_ORANGE_TOP_LEFT = 107;
	public const int TILE_UMBRELLA_ORANGE_TOP_RIGHT = 108;
	public const int TILE_NET_LEFT = 109;
	public const int TILE_NET_RIGHT = 110;
	public const int TILE_TRACK_START = 111;
	public const int TILE_BOAT_LEFT = 112;
	public const int TILE_BOAT_RIGHT = 113;
	public const int TILE_TABLE_LEFT = 114;
	public const int TILE_TABLE_RIGHT = 115;
	public const int TILE_TILES = 116;
	public const int TILE_BOOKSHELF_BOTTOM = 117;
	public const int TILE_BOOKSHELF_TOP = 118;
	public const int TILE_PICTURE_1 = 119;
	public const int TILE_PICTURE_2 = 120;
	public const int TILE_WALL = 121;
	public const int TILE_WALL_SIGN = 122;
	public const int TILE_TROPHY_TABLE_BOTTOM = 123;
	public const int TILE_TROPHY_TABLE_TOP = 124;
	public const int TILE_TILES_TRASH = 125;
	public const int TILE_CONCRETE = 126;
	public const int TILE_CONCRETE_TRASH = 127;
	public const int TILE_FOUNTAIN_BOTTOM_LEFT = 128;
	public const int TILE_FOUNTAIN_BOTTOM_RIGHT = 129;
	public const int TILE_FOUNTAIN_TOP_LEFT = 130;
	public const int TILE_FOUNTAIN_TOP_RIGHT = 131;
	public const int TILE_CONCH = 132;
	public const int TILE_SCALLOP = 133;
	public const int TILE_WATER_ROCK = 134;
	public const int TILE_STATUE_BOTTOM = 135;
	public const int TILE_STATUE_MUSH = 136;
	public const int TILE_GRAVEL = 137;
	public const int TILE_GRAVEL_ROCK = 138;
	public const int TILE_ROCK_WALL = 139;
	public const int TILE_GEM_WALL = 140;
	public const int TILE_BRAZIER_BOTTOM = 141;
	public const int TILE_BRAZIER_TOP = 142;
	public const int TILE_GRAVEL_TRASH = 143;
	public const int TILE_GRAVEL_NO_PASS = 144;
	public const int TILE_GEM_TRACK = 145;
	public const int TILE_GEM_MACHINE = 146;
	public const int TILE_LAVA = 147;
	public const int TILE_GRAVEL_LAVA_TOP_LEFT = 148;
	public const int TILE_GRAVEL_LAVA_TOP_RIGHT = 149;
	public const int TILE_GRAVEL_LAVA_BOTTOM_LEFT = 150;
	public const int TILE_GRAVEL_LAVA_BOTTOM_RIGHT = 151;
	public const int TILE_BUCKET_AND_SPADE = 152;
	public const int TILE_DETECTOR = 153;
	public const int TILE_TREASURE_SAND = 154;
	public const int TILE_DUG_SAND = 155;
	public const int TILE_TROPHY_LEFT = 156;
	public const int TILE_TROPHY_MIDDLE = 157;
	public const int TILE_TROPHY_RIGHT = 158;
	public const int TILE_TROPHY_BOTTOM = 159;
	public const int TILE_MOUNTAIN = 160;
	public const int TILE_SNOW = 161;
	public const int TILE_SNOWMAN = 162;
	public const int TILE_SNOWY_TREE = 163;
	public const int TILE_LEFT_SNOW_SLOPE = 164;
	public const int TILE_RIGHT_SNOW_SLOPE = 165;
	public const int TILE_LEFT_MOUNTAIN_SNOW = 166;
	public const int TILE_RIGHT_MOUNTAIN_SNOW = 167;
	public const int TILE_LEFT_MOUNTAIN_TOP = 168;
	public const int TILE_RIGHT_MOUNTAIN_TOP = 169;
	public const int TILE_RED_SNOW_FLAG = 170;
	public const int TILE_BLUE_SNOW_FLAG = 171;
	public const int TILE_LEFT_MOUNTAIN_PEAK = 172;
	public const int TILE_RIGHT_MOUNTAIN_PEAK = 173;
	public const int TILE_SAND_SNOW_TOP_LEFT = 174;
	public const int TILE_SAND_SNOW_TOP_RIGHT = 175;
	public const int TILE_SAND_SNOW_BOTTOM_LEFT = 176;
	public const int TILE_SAND_SNOW_BOTTOM_RIGHT = 177;
	public const int TILE_WINDOW = 178;
	public const int TILE_ROOF_TOP_LEFT = 179;
	public const int TILE_ROOF_TOP_MIDDLE = 180;
	public const int TILE_ROOF_TOP_RIGHT = 181;
	public const int TILE_ROOF_AIR_CON = 182;
	public const int TILE_STATUE_MOON = 183;
	public const int TILE_STATUE_DAN = 184;
	public const int TILE_SNOW_CABLE_CAR = 185;
	public const int TILE_WINCH = 186;
	public const int TILE_HUT_BOTTOM_LEFT = 187;
	public const int TILE_HUT_BOTTOM_RIGHT = 188;
	public const int TILE_HUT_TOP_LEFT = 189;
	public const int TILE_HUT_TOP_RIGHT = 190;
	public const int TILE_ARCADE_BANNER_1 = 191;
	public const int TILE_ARCADE_BANNER_2 = 192;
	public const int TILE_ARCADE_BANNER_3 = 193;
	public const int TILE_ARCADE_BANNER_4 = 194;
	public const int TILE_GRAVEL_CLIFF_LEFT = 195;
	public const int TILE_GRAVEL_CLIFF_MIDDLE = 196;
	public const int TILE_GRAVEL_CLIFF_RIGHT = 197;
	public const int TILE_KIOSK_BOTTOM = 198;
	public const int TILE_KIOSK_TOP = 199;
	public const int TILE_PATH = 200;
	public const int TILE_CONCRETE_NO_PASS = 201;
	public const int TILE_SNOW_NO_PASS = 202;
	public const int TILE_CARPET = 203;
	public const int TILE_CARPET_NO_PASS = 204;
	public const int TILE_ARCADE_BOTTOM = 205;
	public const int TILE_ARCADE_TOP_RED = 206;
	public const int TILE_ARCADE_TOP_BLUE = 207;
	public const int TILE_DESK_LEFT = 208;
	public const int TILE_DESK_MIDDLE = 209;
	public const int TILE_DESK_RIGHT = 210;
	public const int TILE_ARCADE_WALL = 211;
	public const int TILE_TREE_BOTTOM_LEFT_CARPET = 212;
	public const int TILE_TREE_BOTTOM_MIDDLE_CARPET = 213;
	public const int TILE_TREE_BOTTOM_RIGHT_CARPET = 214;
	public const int TILE_TREE_TOP_LEFT_WALL = 215;
	public const int TILE_TREE_TOP_MIDDLE_WALL = 216;
	public const int TILE_TREE_TOP_RIGHT_WALL = 217;
	public const int TILE_DOOR = 218;
	public const int TILE_BENCH_LEFT_CARPET = 219;
	public const int TILE_BENCH_RIGHT_CARPET = 220;
	public const int TILE_BIN_CARPET = 221;
	public const int TILE_CARPET_TRASH = 222;
	public const int TILE_TOKEN_MACHINE_BOTTOM = 223;
	public const int TILE_TOKEN_MACHINE_TOP = 224;
	public const int TILE_WATER_SHADOW = 225;
	public const int TILE_ROD_LEFT = 226;
	public const int TILE_ROD_RIGHT = 227;
	public const int TILE_SUIT = 228;
	public const int TILE_GREEN_CARPET = 229;
	public const int TILE_SOFA_LEFT = 230;
	public const int TILE_SOFA_RIGHT = 231;
	public const int TILE_BED_BOTTOM = 232;
	public const int TILE_BED_TOP = 233;
	public const int TILE_INSIDE_WINDOW = 234;
	public const int TILE_INSIDE_DOOR = 235;
	public const int TILE_LAVA_LAMP = 236;
	public const int TILE_TEDDY = 237;
	public const int TILE_SNAKE = 238;
	public const int TILE_CARPET_PLANT_BOTTOM = 239;
	public const int TILE_CARPET_PLANT_TOP = 240;
	public const int TILE_TILES_PLANT_BOTTOM = 241;
	public const int TILE_TILES_PLANT_TOP = 242;
	public const int TILE_CAVE = 243;
	public const int TILE_ARCADE_BOTTOM_LEFT = 244;
	public const int TILE_ARCADE_DOOR = 245;
	public const int TILE_ARCADE_BOTTOM_RIGHT = 246;
	public const int TILE_BALLOON = 247;
	public const int TILE_PRIZE_CARPET = 248;
	public const int TILE_TILES_NO_PASS = 249;
	public const int TILE_TREASURE = 250;
	public const int TILE_ROOM_TILES = 251;
	public const int TILE_STATUE_ROB = 252;
	public const int TILE_PEARL = 253;
	public const int TILE_PICTURE_3 = 254;
	public const int TILE_PICTURE_4 = 255;
	public const int TILE_STOOL = 256;
	public const int TILE_PRIZE_SCALLOP = 257;
	public const int TILE_PRIZE_CONCH = 258;
	public const int TILE_CUSHION = 259;
	public const int TILE_SEASON_ORB = 260;
	public const int TILE_SHRUB = 261;
	public const int TILE_PALM_FENCE_LEFT = 262;
	public const int TILE_PALM_FENCE_RIGHT = 263;
	public const int TILE_FLOWERS_2 = 264;
	public const int TILE_FLOWERS_3 = 265;
	public const int TILE_UMBRELLA_GREEN_BOTTOM_LEFT = 266;
	public const int TILE_UMBRELLA_GREEN_BOTTOM_RIGHT = 267;
	public const int TILE_UMBRELLA_GREEN_TOP_LEFT = 268;
	public const int TILE_UMBRELLA_GREEN_TOP_RIGHT = 269;
	public const int TILE_TOWEL_2 = 270;

	/// <summary>
	/// Indexed by the TILE_ codes: entry 0 "Nothing" has no TILE_ constant, TILE_SAND (3) is "Sand"
	/// and the last entry is TILE_TOWEL_2 (270). Adding a tile means appending its name here at the
	/// same index as its code.
	/// </summary>
	public static readonly string[] TILE_NAMES =
	{
		"Nothing",
		"Water",
		"Boards",
		"Sand",
		"Scrub",
		"Grass",
		"Flowers 1",
		"Sand Sign",
		"Grass Sign",
		"Sand Bush",
		"Grass Bush",
		"Horizontal Fence",
		"Vertical Fence",
		"Left Cliff",
		"Middle Cliff",
		"Right Cliff",
		"Rock",
		"Stilt",
		"Table Bottom Left",
		"Table Bottom Middle",
		"Table Bottom Right",
		"Table Top Left",
		"Table Top Middle",
		"Table Top Right",
		"Table Top Paper",
		"Table Bottom Paper",
		"Machine",
		"Hut Bottom Left Sand",
		"Hut Bottom Middle",
		"Hut Bottom Right Sand",
		"Hut Top Left Sand",
		"Hut Top Middle Sand",
		"Hut Top Right Sand",
		"Hut Aerial",
		"Hut Chimney",
		"Tree Bottom Left",
		"Tree Bottom Middle",
		"Tree Bottom Right",
		"Tree Top Left Sand",
		"Tree Top Middle Sand",
		"Tree Top Right Sand",
		"Tree Top Left Water",
		"Tree Top Middle Water",
		"Tree Top Right Water",
		"Hut Bottom Left Grass",
		"Hut Door",
		"Hut Bottom Right Grass",
		"Hut Top Left Grass",
		"Hut Top Middle Grass",
		"Hut Top Right Grass",
		"Pyramid Bottom Left",
		"Solitaire",
		"Pyramid Door",
		"Pyramid Bottom Right",
		"Pyramid Roof Left",
		"Pyramid Roof Middle",
		"Pyramid Roof Right",
		"Pyramid Top Left",
		"Pyramid Top Middle",
		"Pyramid Top Right",
		"Boards No Pass",
		"Sand No Pass",
		"Grass No Pass",
		"Boards Trash",
		"Sand Trash",
		"Grass Trash",
		"Sand/Water Top Left",
		"Sand/Water Top Right",
		"Sand/Water Bottom Left",
		"Sand/Water Bottom Right",
		"Sand/Grass Top Left",
		"Sand/Grass Top Right",
		"Sand/Grass Bottom Left",
		"Sand/Grass Bottom Right",
		"Asphalt",
		"Asphalt Left",
		"Asphalt Right",
		"Asphalt Top",
		"Asphalt Bottom",
		"Asphalt Top Left",
		"Asphalt Top Right",
		"Asphalt Bottom Left",
		"Asphalt Bottom Right",
		"Asphalt Left Middle",
		"Asphalt Centre",
		"Asphalt Right Middle",
		"Bars",
		"Bin",
		"Bench Left",
		"Bench Right",
		"Track Bottom Left",
		"Track Bottom Middle",
		"Track Bottom Right",
		"Track Top Left",
		"Track Top Middle",
		"Track Top Right",
		"Lounger Orange Left",
		"Lounger Orange Right",
		"Lounger Blue Left",
		"Lounger Blue Right",
		"Towel 1",
		"Umbrella Blue Bottom Left",
		"Umbrella Blue Bottom Right",
		"Umbrella Blue Top Left",
		"Umbrella Blue Top Right",
		"Umbrella Orange Bottom Left",
		"Umbrella Orange Bottom Right",
		"Umbrella Orange Top Left",
		"Umbrella Orange Top Right",
		"Net Left",
		"Net Right",
		"Track Start",
		"Boat Left",
		"Boat Right",
		"Table Left",
		"Table Right",
		"Tiles",
		"Bookshelf Bottom",
		"Bookshelf Top",
		"Picture 1",
		"Picture 2",
		"Wall",
		"Wall sign",
		"Trophy Table Bottom",
		"Trophy Table Top",
		"Tiles Trash",
		"Concrete",
		"Concrete Trash",
		"Fountain Bottom Left",
		"Fountain Bottom Right",
		"Fountain Top Left",
		"Fountain Top Right",
		"Conch",
		"Scallop",
		"Water Rock",
		"Statue Bottom",
		"Statue Mush",
		"Gravel",
		"Gravel Rock",
		"Rock Wall",
		"Gem Wall",
		"Brazier Bottom",
		"Brazier Top",
		"Gravel Trash",
		"Gravel No Pass",
		"Gem Track",
		"Gem Machine",
		"Lava",
		"Gravel Lava Top Left",
		"Gravel Lava Top Right",
		"Gravel Lava Bottom Left",
		"Gravel Lava Bottom Right",
		"Bucket & Spade",
		"Detector",
		"Treasure Sand",
		"Dug Sand",
		"Trophy Left",
		"Trophy Middle",
		"Trophy Right",
		"Trophy Bottom",
		"Mountain",
		"Snow",
		"Snowman",
		"Snowy Tree",
		"Left Snow Slope",
		"Right Snow Slope",
		"Left Mountain Snow",
		"Right Mountain Snow",
		"Left Mountain Top",
		"Right Mountain Top",
		"Red Snow Flag",
		"Blue Snow Flag",
		"Left Mountain Peak",
		"Right Mountain Peak",
		"Sand Snow Top Left",
		"Sand Snow Top Right",
		"Sand Snow Bottom Left",
		"Sand Snow Bottom Right",
		"Window",
		"Roof Top Left",
		"Roof Top Middle",
		"Roof Top Right",
		"Roof Air Con",
		"Statue Moon",
		"Statue Dan",
		"Snow Cablecar",
		"Winch",
		"Hut Bottom Left",
		"Hut Bottom Right",
		"Hut Top Left",
		"Hut Top Right",
		"Arcade Banner 1",
		"Arcade Banner 2",
		"Arcade Banner 3",
		"Arcade Banner 4",
		"Gravel Cliff Left",
		"Gravel Cliff Middle",
		"Gravel Cliff Right",
		"Kiosk Bottom",
		"Kiosk Top",
		"Path",
		"Concrete No Pass",
		"Snow No Pass",
		"Carpet",
		"Carpet No Pass",
		"Arcade Bottom",
		"Arcade Top Red",
		"Arcade Top Blue",
		"Desk Left",
		"Desk Middle",
		"Desk Right",
		"Arcade Wall",
		"Tree Bottom Left Carpet",
		"Tree Bottom Middle Carpet",
		"Tree Bottom Right Carpet",
		"Tree Top Left Wall",
		"Tree Top Middle Wall",
		"Tree Top Right Wall",
		"Door",
		"Bench Left Carpet",
		"Bench Right Carpet",
		"Bin Carpet",
		"Carpet Trash",
		"Token Machine Bottom",
		"Token Machine Top",
		"Water Shadow",
		"Rod Left",
		"Rod Right",
		"Suit",
		"Green Carpet",
		"Sofa Left",
		"Sofa Right",
		"Bed Bottom",
		"Bed Top",
		"Inside Window",
		"Inside Door",
		"Lava Lamp",
		"Teddy",
		"Snake",
		"Carpet Plant Bottom",
		"Carpet Plant Top",
		"Tiles Plant Bottom",
		"Tiles Plant Top",
		"Cave",
		"Arcade Bottom Left",
		"Arcade Door",
		"Arcade Bottom Right",
		"Balloon",
		"Prize Carpet",
		"Tiles No Pass",
		"Treasure",
		"Room Tiles",
		"Statue Rob",
		"Pearl",
		"Picture 3",
		"Picture 4",
		"Stool",
		"Prize Scallop",
		"Prize Conch",
		"Cushion",
		"Season Orb",
		"Shrub",
		"Palm Fence Left",
		"Palm Fence Right",
		"Flowers 2",
		"Flowers 3",
		"Umbrella Green Bottom Left",
		"Umbrella Green Bottom Right",
		"Umbrella Green Top Left",
		"Umbrella Green Top Right",
		"Towel 2",
	};



	/// <summary>
	/// Prize timeouts grow from 1500 to 14400, ints because they exceed the byte range. Each one
	/// pairs with the room coordinates of the same name above.
	/// </summary>
	public const int ROOM_1_LAVA_LAMP_TIMEOUT = 1500;
	public const int ROOM_3_TEDDY_TIMEOUT = 3600;
	public const int ROOM_4_SNAKE_TIMEOUT = 7500;
	public const int ROOM_1_BALLOON_TIMEOUT = 10800;
	public const int ROOM_4_LAVA_LAMP_TIMEOUT = 14400;



	/// <summary>
	/// Multiplying an angle in degrees by Mathf.Deg2Rad gives radians; for example, 180 × RAD_VALF
	/// ≈ 3.14159. This can be const because Mathf.Deg2Rad is itself a const.
	/// </summary>
	public const float RAD_VALF = Mathf.Deg2Rad;



	/// <summary>
	/// North is +z and east is +x, with y left at 0, so movement stays in the x–z plane. Vector3 is
	/// a struct, so each read gives a copy, and changing the copy leaves these fields unchanged.
	/// </summary>
	public static readonly Vector3 STEP_NORTH	= new Vector3(0f, 0f, 0.1f);
	public static readonly Vector3 STEP_EAST	= new Vector3(0.1f, 0f, 0f);
	public static readonly Vector3 STEP_SOUTH	= new Vector3(0f, 0f, -0.1f);
	public static readonly Vector3 STEP_WEST	= new Vector3(-0.1f, 0f, 0f);



	/// <summary>
	/// Each Y value equals its direction byte × 90: NORTH 0, EAST 90, SOUTH 180, WEST 270. All four
	/// share the same X of 90. They are declared north, south, east, west, which is not the byte
	/// order.
	/// </summary>
	public static readonly Vector3 ANGLE_NORTH	= new Vector3(90f, 0f, 0f);
	public static readonly Vector3 ANGLE_SOUTH	= new Vector3(90f, 180f, 0f);
	public static readonly Vector3 ANGLE_EAST	= new Vector3(90f, 90f, 0f);
	public static readonly Vector3 ANGLE_WEST	= new Vector3(90f, 270f, 0f);



	/// <summary>
	/// Scale vectors keep z at 1 and shrink only x and y, at 0.5, 0.75 and 1.
	/// </summary>
	public static readonly Vector3 SMALL_UI	 = new Vector3(0.5f, 0.5f, 1f);
	public static readonly Vector3 MEDIUM_UI = new Vector3(0.75f, 0.75f, 1f);
	public static readonly Vector3 LARGE_UI  = new Vector3(1f, 1f, 1f);



	/// <summary>
	/// Integer ranges and token rewards. Bird range differs per axis: 16 on x and 24 on z.
	/// </summary>
	public const int SHARK_RANGE = 8;
	public const int BIRD_RANGE_X = 16;
	public const int BIRD_RANGE_Z = 24;
	public const int DETECTOR_RANGE = 8;
	public const int TREASURE_TOKEN_AMOUNT = 10;
	public const int PEARL_TOKEN_AMOUNT = 2;
	public const int MAX_TICKLES = 10;



	/// <summary>
	/// Walkability codes 0 to 2. PARTIALLY_WALKABLE is 2, so it does not fall between the other two
	/// in value.
	/// </summary>
	public const int AI_WALKABLE = 0;
	public const int AI_NON_WALKABLE = 1;
	public const int AI_PARTIALLY_WALKABLE = 2;



	/// <summary>
	/// Three fixed destinations given as integer X/Z pairs.
	/// </summary>
	public const int OTHER_PLAYER_1_DESTINATION_X = 170;
	public const int OTHER_PLAYER_1_DESTINATION_Z = 125;

	public const int OTHER_PLAYER_2_DESTINATION_X = 127;
	public const int OTHER_PLAYER_2_DESTINATION_Z = 119;

	public const int OTHER_PLAYER_3_DESTINATION_X = 109;
	public const int OTHER_PLAYER_3_DESTINATION_Z = 149;

	/// <summary>
	/// String markers and default names. The DEFAULT_NAME_ values also feed ITEM_NAMES entries
	/// 13–15.
	/// </summary>
	public const string OBJECT_DELIMITER = "object";

	public const string DEFAULT_NAME_MUSH = "Mushroom Boy";
	public const string DEFAULT_NAME_MOON = "Moon Girl";
	public const string DEFAULT_NAME_DAN = "Dan Bro";
	public const string DEFAULT_NAME_ROB = "Rob Friend";

	public const string LINE_BREAK = "<end/>";
	public const string LANGUAGE_EN_GB = "en-gb";



	/// <summary>
	/// SECOND is 1, so durations written as SECOND × n equal n. For example, NPC_WANDER_AMOUNT is 5
	/// and COCONUT_SNAKE_STUNNED_TIME is 3.
	/// </summary>
	public const float SECOND = 1f;



	/// <summary>
	/// Two small float tolerances: 0.0005 for textures and 0.01 for movement.
	/// </summary>
	public const float TEXTURE_BLEED = 0.0005f;
	public const float MOVEMENT_BLEED = 0.01f;



	/// <summary>
	/// Stored squared so they can be compared with squared distances: 625, 1406.25 and 2500 for
	/// radii 25, 37.5 and 50. These radii scale with the UI vectors (0.5, 0.75, 1).
	/// </summary>
	public const float SQUARED_SMALL_DPAD_DISTANCE = 25f * 25f;
	public const float SQUARED_MEDIUM_DPAD_DISTANCE = 37.5f * 37.5f;
	public const float SQUARED_LARGE_DPAD_DISTANCE = 50f * 50f;



	public const float NPC_WANDER_AMOUNT = SECOND * 5f;
	public const float NPC_THINK_AMOUNT = SECOND * 2f;



	/// <summary>
	/// Coconut catch box and timing values. Its catchment and slap time equal the fishing hook
	/// catchment and the ball and diving slap times, but they are separate constants.
	/// </summary>
	public const int COCONUT_TICK = 1;
	public const float COCONUT_MOVEMENT_BLEED = 0.025f;
	public const float COCONUT_MOVEMENT_TIMEOUT = 0.125f;
	public const float COCONUT_PLAYER_CATCHMENT_X = 0.75f;
	public const float COCONUT_PLAYER_CATCHMENT_Y = 0.75f;
	public const float COCONUT_SNAKE_STUNNED_TIME = SECOND * 3f;
	public const float COCONUT_SLAPPY_TIME = 0.15f;
	/// <summary>
	/// Score thresholds in ascending order: 5, 10, 20, 50, 100.
	/// </summary>
	public const int COCONUT_THRESHOLD_1 = 5;
	public const int COCONUT_THRESHOLD_2 = 10;
	public const int COCONUT_THRESHOLD_3 = 20;
	public const int COCONUT_THRESHOLD_4 = 50;
	public const int COCONUT_THRESHOLD_5 = 100;
	/// <summary>
	/// COCONUT_TROPHY_THRESHOLD is an alias of COCONUT_THRESHOLD_5, so changing THRESHOLD_5 changes
	/// it too. TRACK_ and SKIING_TROPHY_THRESHOLD alias their fourth threshold in the same way.
	/// </summary>
	public const int COCONUT_TROPHY_THRESHOLD = COCONUT_THRESHOLD_5;



	/// <summary>
	/// Set to 50, a stand-alone value rather than an alias of another threshold.
	/// </summary>
	public const int PYRAMID_TROPHY_THRESHOLD = 50;



	/// <summary>
	/// Float timeouts: 10 for the D-pad, 15 for the pyramid's next step and 0.125 for the twinkle.
	/// </summary>
	public const float DPAD_TIMEOUT = 10f;
	public const float PYRAMID_NEXT_TIMEOUT = 15f;
	public const float TWINKLE_TIMEOUT = 0.125f;



	public const float PYRAMID_GEM_STEP_TICK = 0.02f;



	/// <summary>
	/// The hurdle hit box is 0.25 wide and 0.5 tall. TRACK_TROPHY_THRESHOLD is THRESHOLD_4 (250),
	/// not the top threshold (1000).
	/// </summary>
	public const float HURDLE_RANGE_X = 0.25f;
	public const float HURDLE_RANGE_Y = 0.5f;
	public const float UNFURL_TICK = 0.01f;
	public const int TRACK_THRESHOLD_1 = 15;
	public const int TRACK_THRESHOLD_2 = 50;
	public const int TRACK_THRESHOLD_3 = 100;
	public const int TRACK_THRESHOLD_4 = 250;
	public const int TRACK_THRESHOLD_5 = 1000;
	public const int TRACK_TROPHY_THRESHOLD = TRACK_THRESHOLD_4;



	/// <summary>
	/// Fish threshold values rise 5, 10, 20, 30, 50. Unlike coconut, track and skiing, fishing has
	/// no trophy alias among them.
	/// </summary>
	public const int FISH_TICK = 1;
	public const float FISH_SPAWN_BLEED = 0.5f;
	public const float FISH_HOOK_CATCHMENT_X = 0.75f;
	public const float FISH_HOOK_CATCHMENT_Y = 0.75f;
	public const float FISH_LINE_CATCHMENT_X = 0.25f;
	public const int FISH_THRESHOLD_1 = 5;
	public const int FISH_THRESHOLD_2 = 10;
	public const int FISH_THRESHOLD_3 = 20;
	public const int FISH_THRESHOLD_4 = 30;
	public const int FISH_THRESHOLD_5 = 50;



	/// <summary>
	/// Ball timing values match the coconut movement and slap values but are separate constants.
	/// </summary>
	public const float BALL_MOVEMENT_BLEED = 0.025f;
	public const float BALL_MOVEMENT_TIMEOUT = 0.125f;
	public const float BALL_SLAPPY_TIME = 0.15f;



	/// <summary>
	/// Boat speeds are positive, from a minimum of 0.5 to a maximum of 4. The jump speed (6) is
	/// above the normal maximum.
	/// </summary>
	public const float MIN_BOAT_SPEED = 0.5f;
	public const float MAX_BOAT_SPEED = 4f;
	public const float JUMP_BOAT_SPEED = 6f;
	public const float BOAT_COLLISION_RANGE_X = 0.5f;
	public const float BOAT_COLLISION_RANGE_Y = 0.75f;
	public const float BOAT_CENTRE_BLEED = 0.5f;
	public const float BOAT_FOLLOW_BLEED = 0.1f;
	public const float BOAT_AVOID_RANGE_Y = 5f;
	public const float BOAT_AVOID_RANGE_X = 1f;
	public const float BOAT_FLASH_TIME = SECOND * 2f;
	public const float BOAT_AIR_TIME = SECOND * 2f;
	public const float BOAT_MIN_RAMP_AIR = 0.5f;
	public const float BOAT_MIN_OBSTACLE_EXTENT = -2f;
	/// <summary>
	/// Obstacles count as in view between −2 and 10. At most 48 of the 256 course obstacles are on
	/// screen, and obstacle Y runs from 10 to 295.
	/// </summary>
	public const float BOAT_MAX_OBSTACLE_EXTENT = 10f;
	public const int MAX_ON_SCREEN_OBSTACLES = 48;
	public const int TOTAL_BOAT_COURSE_OBSTACLES = 256;
	public const int BOAT_BARRIER_REPEAT = 8;
	public const int MIN_BOAT_OBSTACLE_Y = 10;
	public const int MAX_BOAT_OBSTACLE_Y = 295;
	/// <summary>
	/// Powers of two written as shifts: the ramp value is 8 and the island and kelp values are 4.
	/// </summary>
	public const int BOAT_RAMP_CHANCE = 1 << 3;
	public const int BOAT_ISLAND_CHANCE = 1 << 2;
	public const int BOAT_KELP_CHANCE = 1 << 2;



	/// <summary>
	/// Diving arrays hold 64 objects. LAST_DIVING_OBJECT is 63, the final valid index.
	/// </summary>
	public const int MAX_DIVING_OBJECTS = 64;
	public const int LAST_DIVING_OBJECT = MAX_DIVING_OBJECTS - 1;
	public const int MAX_DIVING_AIR = 60;
	public const int DIVING_AIR_SPAM = 3;
	public const int DIVING_MAP_BOTTOM = -200;
	/// <summary>
	/// The map bottom is −200 and objects spawn 5 above it, at −195. The map top is −2, so diving
	/// depth is negative.
	/// </summary>
	public const int DIVING_MAP_SPAWN_BOTTOM = DIVING_MAP_BOTTOM + 5;
	public const int DIVING_MAP_TOP = -2;
	public const int DIVING_AIR_LOSS = 5;
	public const int DIVING_WALL_REPEAT = 15;
	public const int DIVING_MAX_O2 = 8;
	/// <summary>
	/// Dive speed is negative (downward) and surface speed positive. Kelp halves speed through the
	/// 0.5 modifier.
	/// </summary>
	public const float MAX_DIVE_SPEED = -1.5f;
	public const float MAX_SURFACE_SPEED = 2f;
	public const float DIVING_MOVEMENT_BLEED = 0.05f;
	public const float DIVING_COLLISION_RANGE_X = 1.5f;
	public const float DIVING_COLLISION_RANGE_Y = 1.5f;
	public const float DIVING_FLASH_TIME = SECOND * 2f;
	public const float DIVING_TOP_Y = 6f;
	public const float DIVING_TOP_Z = -0.65f;
	public const float DIVING_KELP_SPEED_MODIFIER = 0.5f;
	public const float PEARL_FALL_SPEED = -1f;
	public const float DIVING_HAND_OFFSET = 0.5f;
	public const float DIVING_SLAPPY_TIME = 0.15f;
	public const float DIVING_SHARK_MOVE_SPEED = 2f;
	public const float DIVING_LOW_AIR = 10f;



	public const float MIN_RUN_SPEED = 0.05f;



	/// <summary>
	/// Ski speeds are negative, so faster means more negative: −0.5 is the minimum, −2 the jump
	/// minimum, −4 the maximum and −6 the jump speed. "Faster than" checks therefore use &lt; on
	/// these values.
	/// </summary>
	public const float MIN_SKI_SPEED = -0.5f;
	public const float SKI_JUMP_MIN_SPEED = -2f;
	public const float MAX_SKI_SPEED = -4f;
	public const float JUMP_SKI_SPEED = -6f;
	public const float SKI_COLLISION_RANGE_X = 0.25f;
	public const float SKI_COLLISION_RANGE_Y = 0.75f;
	public const float SKI_BUMP_COLLISION_RANGE_X = 0.5f;
	public const float SKI_FLASH_TIME = SECOND * 2f;
	public const float SKI_AIR_TIME = SECOND * 2f;
	public const float SKI_MIN_BUMP_AIR = 0.5f;
	public const float SKI_MIN_FLIP_AIR = 0.1f;
	public const float SKI_MIN_TREE_AIR = 1f;
	public const float SKI_MIN_OBSTACLE_EXTENT = -10f;
	public const float SKI_MAX_OBSTACLE_EXTENT = 2f;
	public const int TOTAL_SKI_COURSE_OBSTACLES = 256;
	public const int SKI_BARRIER_REPEAT = 8;
	/// <summary>
	/// The ski obstacle range mirrors the boat range: −MAX_BOAT_OBSTACLE_Y gives −295 and
	/// −MIN_BOAT_OBSTACLE_Y gives −10. Editing the boat limits moves the ski limits with them.
	/// </summary>
	public const int MIN_SKI_OBSTACLE_Y = -MAX_BOAT_OBSTACLE_Y;
	public const int MAX_SKI_OBSTACLE_Y = -MIN_BOAT_OBSTACLE_Y;
	public const int SKI_BUMP_CHANCE = 1 << 3;
	public const int SKI_SNOWMAN_CHANCE = 1 << 2;
	public const int SKI_POLE_CHANCE = 6;
	public const int SKI_TOKENS = 3;
	public const int SKIING_POLE_SEPARATION = 20;
	public const int SKIING_FLIP_POINTS = 25;
	public const int SKIING_TREE_POINTS = 100;
	/// <summary>
	/// A crash costs exactly what a tree is worth: −100.
	/// </summary>
	public const int SKIING_CRASH_POINTS = -SKIING_TREE_POINTS;
	public const int SKIING_POLE_POINTS = 10;
	public const int SKIING_THRESHOLD_1 = 100;
	public const int SKIING_THRESHOLD_2 = 250;
	public const int SKIING_THRESHOLD_3 = 500;
	public const int SKIING_THRESHOLD_4 = 1000;
	public const int SKIING_THRESHOLD_5 = 2000;
	public const int SKIING_TROPHY_THRESHOLD = SKIING_THRESHOLD_4;



	/// <summary>
	/// Evaluates at compile time to 10.
	/// </summary>
	public const float MARBLE_ROLL_MOMENT = 10000f / 1000f;
	public const int SOLITAIRE_BOARD_SIZE = 7;
	/// <summary>
	/// Integer division gives (7 − 1) / 2 = 3, the centre index of a 7 × 7 board. The board has 49
	/// cells, and SOLITAIRE_MARBLES is 32.
	/// </summary>
	public const int SOLITAIRE_BOARD_OFFSET = (SOLITAIRE_BOARD_SIZE - 1) / 2;
	public const int SOLITAIRE_MARBLES = 32;
	public const int SOLITAIRE_TROPHY_THRESHOLD = 3;
	public const int SOLITAIRE_TOKENS = 5;



	/// <summary>
	/// Coin geometry. The squared forms are typed in by hand: 0.47² = 0.2209, and the collide range
	/// 0.94 is 2 × 0.47, with 0.94² = 0.8836. Changing COIN_RADIUS means updating all three others
	/// as well.
	/// </summary>
	public const float COIN_GAME_PREWARM_TIME = 10f;
	public const float COIN_Z = -0.8f;
	public const float COIN_RADIUS = 0.47f;
	public const float COIN_RADIUS_SQUARED = 0.2209f;
	public const float COIN_COLLIDE_RANGE = 0.94f;
	public const float COIN_COLLIDE_RANGE_SQUARED = 0.8836f;
	public const float COIN_MOVE_SPEED = 2f;
	public const float COIN_MOVE_ROTATE_SPEED = 50f;
	public const float COIN_FALL_SPEED = 2f;
	public const float COIN_FALL_ROTATE_SPEED = 200f;
	/// <summary>
	/// Pusher positions on the y axis: origin 4.5 and extent 1.5, with the front at −2.97 and the
	/// lip at −1.47.
	/// </summary>
	public const float COIN_PUSHER_ORIGIN_Y = 4.5f;
	public const float COIN_PUSHER_EXTENT_Y = 1.5f;
	public const float COIN_PUSHER_FRONT_Y = -2.97f;
	public const float COIN_PUSHER_LIP_Y = -1.47f;
	public const float COIN_SLOT_TIME = 0.6f;
	public const float COIN_FALL_TIME = 0.5f;
	/// <summary>
	/// Written as 1 / 2, which is a float division because both operands are float literals, so the
	/// value is 0.5.
	/// </summary>
	public const float COIN_VARIATION_X = 1f / 2f;



	/// <summary>
	/// Marble spacing and depth. The highlight is at −0.5, slightly nearer than the marble at −0.4.
	/// </summary>
	public const float MARBLE_SEPARATION = 1f;
	public const float MARBLE_Z = -0.4f;
	public const float MARBLE_HIGHLIGHT_Z = -0.5f;
	public const float MARBLE_RIM_DISTANCE = 4.5f;
	public const float MARBLE_ROLL_SPEED = 100f;
	public const float RIM_MARBLE_SEPARATION = 11.5f;



	/// <summary>
	/// The windsurfer moves between x = −15 and x = 20, a span of 35.
	/// </summary>
	public const float WINDSURFER_MIN_X = -15f;
	public const float WINDSURFER_MAX_X = 20f;
	public const float WINDSURFER_Z = -0.35f;



	/// <summary>
	/// Volume runs from 0.25 to 1. Bird height (0.2) is twice the object height (0.1).
	/// </summary>
	public const float OBJECT_HEIGHT = 0.1f;
	public const float BIRD_HEIGHT = 0.2f;
	public const float SWIRL_HEIGHT = 0.1f;
	public const float MIN_VOLUME = 0.25f;
	public const float MAX_VOLUME = 1f;
	public const float SHARK_SPAWN_TIME = 25f;
	public const float BIRD_SPEED = 2f;



	public static readonly string[] SNAKE_MESSAGES =
	{
		"Snake: Sssss...",
		"Snake: Mind your step please :)",
		"Snake: Watch out for me",
		"Snake: We live here too you know",
		"Snake: Hiss... :)",
		"Snake: Please don't step on me :(",
		"Snake: Sssss...",
		"Snake: Mind your step please :)",
		"Snake: Watch out for me",
		"Snake: We live here too you know",
		"Snake: Hiss... :)",
		"Snake: Please don't step on me :(",
		"Snake: Sssss...",
		"Snake: Mind your step please :)",
		"Snake: Watch out for me",
		"Snake: We live here too you know",
		"Snake: Hiss... :)",
		"Snake: Please don't step on me :(",
		"Snake: Money can be exchanged for goods & services :)",
	};

	/// <summary>
	/// Same layout as SNAKE_MESSAGES: six lines repeated three times plus one final single line, 19
	/// entries in all.
	/// </summary>
	public static readonly string[] OTHER_PLAYER_MESSAGES =
	{
		"Watch out!",
		"Hey!",
		"Careful!",
		"Woah!",
		"What's yer hurry?",
		"Steady on!",
		"Watch out!",
		"Hey!",
		"Careful!",
		"Woah!",
		"What's yer hurry?",
		"Steady on!",
		"Watch out!",
		"Hey!",
		"Careful!",
		"Woah!",
		"What's yer hurry?",
		"Steady on!",
		"Am walkin' 'ere!",
	};



	/// <summary>
	/// Three fixed lines of thanks text.
	/// </summary>
	public static readonly string[] PIXABAY_THANKS =
	{
		"Thank you Pixabay <3",
		"Thank you to all the talented musicians below",
		"I couldn't have done this without you :D"
	};



	/// <summary>
	/// All entries are lowercase, and the same 35 words appear twice in a different order, giving
	/// 70 entries. Code that compares case-sensitively must lower-case its input first, and a count
	/// of entries is not a count of distinct words.
	/// </summary>
	public static readonly string[] BAD_WORDS =
	{
		"shiz",
		"fag",
		"fuck",
		"fuc",
		"fuk",
		"shit",
		"sex",
		"butt",
		"fart",
		"piss",
		"twat",
		"arse",
		"ass",
		"bitch",
		"penis",
		"vagina",
		"clit",
		"cunt",
		"dick",
		"cock",
		"nigga",
		"nigger",
		"jap",
		"nazi",
		"tit",
		"boob",
		"heroin",
		"cocaine",
		"gipsy",
		"gipo",
		"gippo",
		"homo",
		"hobo",
		"tranny",
		"breast",
		"fuck",
		"fuc",
		"fuk",
		"shit",
		"sex",
		"butt",
		"fart",
		"piss",
		"shiz",
		"twat",
		"arse",
		"ass",
		"bitch",
		"penis",
		"vagina",
		"clit",
		"cunt",
		"dick",
		"cock",
		"fag",
		"nigga",
		"nigger",
		"jap",
		"nazi",
		"tit",
		"boob",
		"heroin",
		"cocaine",
		"gipsy",
		"gipo",
		"gippo",
		"homo",
		"hobo",
		"tranny",
		"breast"
	};



	/// <summary>
	/// Maps each trash tile code to its clean base tile, for example TILE_SAND_TRASH to TILE_SAND.
	/// The indexer throws KeyNotFoundException for a tile that is not a key, so TryGetValue or
	/// ContainsKey is the way to test an arbitrary tile. The field is readonly, but the
	/// dictionary's contents can still be changed.
	/// </summary>
	public static readonly Dictionary<int, int> TRASH_CONVERSIONS
		= new Dictionary<int, int>
		{
			{ TILE_BOARDS_TRASH, TILE_BOARDS },
			{ TILE_SAND_TRASH, TILE_SAND },
			{ TILE_GRASS_TRASH, TILE_GRASS },
			{ TILE_TILES_TRASH, TILE_TILES },
			{ TILE_CONCRETE_TRASH, TILE_CONCRETE },
			{ TILE_GRAVEL_TRASH, TILE_GRAVEL },
			{ TILE_CARPET_TRASH, TILE_CARPET },
		};

	/// <summary>
	/// Maps every TROPHY_ code from 0 to 10 to a string key, so all eleven trophies have an entry.
	/// A new trophy code needs a line here, or a lookup by that code will throw.
	/// </summary>
	public static readonly Dictionary<int, string> TROPHY_CONVERSIONS
		= new Dictionary<int, string>
		{
			{ TROPHY_ALL_TRASH, "trashTrophy" },
			{ TROPHY_ALL_TREASURE, "treasureTrophy" },
			{ TROPHY_COCONUT_100, "coconutTrophy" },
			{ TROPHY_GEM_50, "gemTrophy" },
			{ TROPHY_FLAWLESS_BALL, "ballTrophy" },
			{ TROPHY_WIN_BOAT, "boatTrophy" },
			{ TROPHY_BIG_FISH, "fishTrophy" },
			{ TROPHY_TRACK_250, "trackTrophy" },
			{ TROPHY_SKI_1000, "skiTrophy" },
			{ TROPHY_DIVING_PEARL, "divingTrophy" },
			{ TROPHY_SOLITAIRE_3, "solitaireTrophy" },
		};
}
