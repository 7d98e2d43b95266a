using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests : Play
{
    static PlayerHandler Player => GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
    static MapHandler Map => GameObject.Find("MapHandler").GetComponent<MapHandler>();
    static short Count(short item) => Player.CountItem(item);

    /// <summary>Opens the bag and uses its n-th stack.</summary>
    void Use(int n) => Run("press GameHandler.ToggleBag", "press BagSlotHandler#" + n + ".Use", "frames 2");

    /// <summary>From the start: the bucket (139,119), then digs up the treasure at (141,119).</summary>
    void DigTreasure()
    {
        Walk("Right", 19);
        Walk("Down");
        Walk("Up");
        Walk("Right", 2);
        Walk("Down");
        Use(1);
    }

    [Fact]
    public void EntranceLeadsIndoorsAndTheExitBackOut()
    {
        NewGame();
        Walk("Right", 11);
        Walk("Up");
        Assert.Equal((215, 230, true), (GameState.playerX, GameState.playerZ, GameState.indoors));
        Assert.Contains("Messager/Text: Going inside", Show());
        Assert.Equal(GameHandler.OFFSCREEN, GameObject.Find("Water").transform.position);
        Walk("Right");
        Walk("Left");
        Assert.Equal((131, 121, false), (GameState.playerX, GameState.playerZ, GameState.indoors));
        Assert.Equal(2, GameState.teleportCount);
    }

    /// <summary>Space (or the action button) shows the whole text, then closes the dialog.</summary>
    string CloseDialog(string key = "key Space")
    {
        Run(key, "frames 2");
        string text = Show();
        Run(key, "frames 2");
        Assert.False(GameObject.Find("Background"));
        return text;
    }

    [Fact]
    public void TalkingOpensDialogsAndMessages()
    {
        NewGame();
        DigTreasure();
        Walk("Up", 2);
        Assert.Contains("Messager/Text: Snake: Sssss...", Show());
        Walk("Down");
        Walk("Up");
        Assert.Contains("Messager/Text: Snake: Mind your step please", Show());
        Walk("Down");
        Walk("Left", 11);
        Walk("Up");
        Assert.Contains("Background/Text: This is my machine / It takes treasure", CloseDialog());

        Walk("Left", 10);
        Walk("Up");
        Walk("Right");
        Run("key Space", "frames 3");
        string typing = Show();
        Assert.Contains("Background/Text: H", typing);
        Assert.DoesNotContain("Hello there", typing);
        Assert.True(GameObject.Find("Portrait1"));
        Assert.Contains("Background/Text: Hello there / Enjoy your stay", CloseDialog());
        Assert.Equal(new Vector3(-1, 1, 1), Map.GetObject(122, 121).geometry.transform.localScale);
        Run("press GameHandler.Interact");
        Assert.Contains("Hello there / Enjoy your stay", CloseDialog("press GameHandler.Interact"));
        Assert.Equal(2, GameState.npcChats);

        Walk("Down");
        Walk("Left", 3);
        Walk("Up");
        Assert.Contains("Messager/Text: Welcome to the island", Show());
        Walk("Down");
        Assert.Contains("Background/Text: A comfy bed", CloseDialog());
        Walk("Right");
        Walk("Down", 3);
        Assert.False(GameObject.Find("Background"));
        Walk("Right", 2);
        Walk("Down");
        Assert.Contains("Background/Text: Found all the lost treasure / Awarded to Ada", Show());
        Run("key Space", "frames 2");
        Assert.False(GameObject.Find("Background"));
    }
}
