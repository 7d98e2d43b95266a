using UnityEngine;

 /* ***GameState***
  * This class is just a repository for variables that need to be carried
  * from scene to scene.
  */
 public class GameState {
    // columns of the second dimension of bag: the item id and its count
    public const int ITEM_ID = 0;
    public const int ITEM_AMOUNT = 1;
    // characters Dialoger reveals each tick
    public const int TEXT_SPEED = 1;
    /// <summary>
    /// All fields are static and live for the whole process, so they survive scene loads without
    /// being serialised; nothing here resets them between playthroughs.
    /// </summary>
    public static bool android;
    public static bool flash;
    public static bool keyLock;
    public static bool skippingDialog;
    public static bool hasChosen;
    public static bool indoors;
    public static bool smilies;
    public static int playerX;
    public static int playerZ;
    public static int uiScale;
    public static int seconds;
    public static int statueSeconds;
    public static int highScoreCoconuts;
    public static int highScoreTrack;
    public static int highScoreFish;
    public static int highScoreSki;
    public static int lowScoreSolitaire;
    public static int characterFrame;
    public static int soundLevel;
    public static int musicLevel;
    public static int snakeMessage;
    public static int otherPlayerMessage;
    public static int coinGameBias;
    public static int teleportCount;
    public static int minigameCount;
    public static int tokensSpent;
    public static int tilesWalked;
    public static int npcChats;
    public static int wallsBopped;
    public static int snakeSteps;
    public static int otherPlayerSteps;
    public static float coinGameWarmingTime;
    public static string playerName;
    public static string serializedOtherPlayer1;
    public static string serializedOtherPlayer2;
    public static string serializedOtherPlayer3;
    public static string mapTweaks;
    public static string trophies;
    public static OtherPlayerHandler otherPlayerHandler1;
    public static OtherPlayerHandler otherPlayerHandler2;
    public static OtherPlayerHandler otherPlayerHandler3;
    public static Language language;

    // Used to control how much the player can wander off when digging
    public static float dpadDistance = 625f;

    // Used for handling the 16 slots of items in the player's bag
    public static short[,] bag = new short[Constant.BAG_SIZE,2];
}
