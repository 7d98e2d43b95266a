/*
 * Walks the overworld from a new game and checks what its places and items do: an entrance
 * teleports the player indoors, characters and signs open dialogs or messages, pickups fill the
 * bag, bag items act where they are used, prize offers spend tokens, and the map screen marks the
 * current zone. Use(n) acts on the bag's n-th slot in the order the bag lists it. Count reads how
 * many of an item id the player holds. Item 7 is the token count, as the prize offer's "Tokens:
 * 10" against Count(7) shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OverworldTests : Play
{
    static PlayerHandler Player => GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
    static short Count(short item) => Player.CountItem(item);

    /// <summary>Space shows the whole text, then closes the dialog.</summary>
    string CloseDialog()
    {
        // The first Space completes the typed text and the second closes the dialog.
        Run("key Space", "frames 2");
        string text = Show();
        Run("key Space", "frames 2");
        Assert.False(GameObject.Find("Background"));
        return text;
    }

    [Fact]
    public void EntranceLeadsIndoorsAndTheExitBackOut()
    {
        NewGame();
        Walk("Right", 11);
        Walk("Up");
        Assert.Equal((215, 230, true), (GameState.playerX, GameState.playerZ, GameState.indoors));
        Assert.Contains("Messager/Text: Going inside", Show());
        // While indoors, the water is moved offscreen.
        Assert.Equal(GameHandler.OFFSCREEN, GameObject.Find("Water").transform.position);
        Walk("Right");
        Walk("Left");
        Assert.Equal((131, 121, false), (GameState.playerX, GameState.playerZ, GameState.indoors));
        // Going in and coming out each count as a teleport.
        Assert.Equal(2, GameState.teleportCount);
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
        // A second visit to the snake gives a different line.
        Assert.Contains("Messager/Text: Snake: Mind your step please", Show());
        Walk("Down");
        Walk("Left", 11);
        Walk("Up");
        Assert.Contains("Background/Text: This is my machine / It takes treasure", CloseDialog());

        Walk("Left", 10);
        Walk("Up");
        Walk("Right");
        // After three frames only the start of the text has been typed.
        Run("key Space", "frames 3");
        string typing = Show();
        Assert.Contains("Background/Text: H", typing);
        Assert.DoesNotContain("Hello there", typing);
        Assert.True(GameObject.Find("Portrait1"));
        Assert.Contains("Background/Text: Hello there / Enjoy your stay", CloseDialog());
        // The character turns toward the player, as shown by its x scale of -1.
        Assert.Equal(new Vector3(-1, 1, 1), Map.GetObject(122, 121).geometry.transform.localScale);
        Assert.Equal(1, GameState.npcChats);

        Walk("Down");
        Walk("Left", 3);
        Walk("Up");
        Assert.Contains("Messager/Text: Welcome to the island", Show());
        Walk("Down");
        Assert.Contains("Background/Text: A comfy bed", Show());
        Run("key Space", "frames 2");
        Assert.False(GameObject.Find("Background"));
        Walk("Right");
        Walk("Down", 3);
        // Walking on past leaves no dialog open.
        Assert.False(GameObject.Find("Background"));
        Walk("Right", 2);
        Walk("Down");
        Assert.Contains("Background/Text: Found all the lost treasure / Awarded to Ada", Show());
        Run("key Space", "frames 2");
        Assert.False(GameObject.Find("Background"));
    }

    [Fact]
    public void PickupsFillTheBagAndItsItemsAreUsed()
    {
        NewGame();
        Walk("Right", 11);
        Walk("Down");
        Assert.Contains("Messager/Text: I picked up some trash!", Show());
        // The picked-up trash tile becomes its entry in TRASH_CONVERSIONS.
        Assert.Equal(Constant.TRASH_CONVERSIONS[63], Map.GetTile(131, 119));
        Walk("Up");
        Walk("Right", 8);
        Walk("Down");
        Assert.Contains("Messager/Text: I found a bucket & spade!", Show());
        Walk("Up");
        Walk("Right");
        Walk("Down");
        Assert.Equal((116, 137), (Map.GetTile(139, 119), Map.GetTile(140, 119)));
        Run("press GameHandler.ToggleBag");
        Transform rows = GameObject.Find("Content").transform;
        Assert.Equal(new[] { "Trash", "Bucket & spade", "Detector" }, rows.GetComponentsInChildren<BagSlotHandler>().Select(s => s.label.text));
        // The three filled rows are followed by 13 empty ones.
        Assert.Equal(13, Enumerable.Range(0, rows.childCount).Count(i => rows.GetChild(i).name == "EmptyBagSlot(Clone)"));
        Run("key Escape", "frames 1");
        Assert.False(GameObject.Find("Content"));

        Use(3);
        GameObject arrow = GameObject.Find("Arrow");
        // The arrow points at a tile's centre, 0.1 above the ground.
        Assert.Equal(new Vector3(141.5f, 0.1f, 119.5f), arrow.transform.position);
        Walk("Up");
        Walk("Right");
        Walk("Down");
        Use(2);
        // Digging with slot 2 here gives one of item 4 and changes the tile.
        Assert.Equal((1, 155), (Count(4), Map.GetTile(141, 119)));
        Use(3);
        Assert.Contains("Messager/Text: No signal", Show());

        Walk("Up");
        Walk("Right");
        Walk("Down");
        Assert.Equal((1, 248), (Count(5), Map.GetTile(142, 119)));
        Use(5);
        // Slot 5 is used on the tile in front, changing it and using the item up.
        Assert.Equal((0, 247), (Count(5), Map.GetTile(142, 119)));

        Walk("Up");
        Walk("Left", 12);
        Use(4);
        // Using item 4 here turns it into 10 tokens.
        Assert.Equal((0, 10), (Count(4), Count(7)));
        Use(1);
        Assert.Contains("Messager/Text: I don't think the Professor wants trash in his machine", Show());
        Walk("Left", 22);
        Use(1);
        // The same trash is accepted farther left and leaves the bag.
        Assert.Contains("Messager/Text: Throwing that away feels better", Show());
        Assert.Equal(0, Count(1));
    }

    [Fact]
    public void PrizeOffersBuyWithTokensOrDecline()
    {
        NewGame();
        DigTreasure();
        Walk("Up");
        Walk("Left", 11);
        Use(2);
        Walk("Down");
        string offer = Show();
        Assert.Contains("PrizeOption/offerText: Do you want this for 5 tokens?", offer);
        Assert.Contains("PrizeOption/myTokens: Tokens: 10", offer);
        Run("press GameHandler.ClearDialog");
        Assert.False(GameObject.Find("PrizeOption"));
        Walk("Down");
        Run("press PrizeOptionDialoger.ConfirmOffer");
        Assert.Contains("Messager/Text: I won a prize!", Show());
        Assert.False(GameObject.Find("PrizeOption"));
        // Buying leaves 5 tokens, gives one of item 5, and counts 5 tokens spent.
        Assert.Equal((5, 1, 5), (Count(7), Count(5), GameState.tokensSpent));
        Walk("Down");
        Run("press PrizeOptionDialoger.ConfirmOffer");
        Walk("Down");
        Run("press PrizeOptionDialoger.ConfirmOffer");
        Assert.Contains("Messager/Text: It looks like I don't have enough tokens for that", Show());
        // The second purchase spends the last 5 tokens, and the third is refused.
        Assert.Equal((0, 2), (Count(7), Count(5)));
    }

    [Fact]
    public void MapScreenShowsTheZoneThePlayerIsIn()
    {
        NewGame();
        Walk("Right", 2);
        Walk("Down");
        Assert.Contains("Messager/Text: I found a map!", Show());
        Walk("Right", 9);
        Walk("Up");
        Run("key M", "frames 1");
        PlayerNode node = GameObject.Find("PlayerNode").GetComponent<PlayerNode>();
        // The icon sits at zone 2's marker.
        Assert.Equal(node.iconLocations[2].localPosition, node.icon.transform.localPosition);
        // Across 20 frames the icon is both shown and hidden.
        Assert.Equal(2, Enumerable.Range(0, 20).Select(i => Run("frames 1") + node.icon.activeSelf).Distinct().Count());
        Run("key M", "frames 1");
        Assert.False(GameObject.Find("MapScreen"));

        Walk("Right");
        Walk("Left");
        Use(1);
        // Slot 1 is the map here, and it opens showing zone 1.
        Assert.Equal(node.iconLocations[1].localPosition, node.icon.transform.localPosition);
        Run("key Escape", "frames 1");
        Assert.False(GameObject.Find("MapScreen"));
    }

    /// <summary>
    /// The bag: bucket, balloon, tokens (a pearl's, then dug up), treasure. The balloon bought with
    /// the last tokens joins its stack, so the token slot before the treasure is left empty.
    /// </summary>
    [Fact]
    public void TreasureLeavesTheBagAfterEveryTokenIsSpent()
    {
        NewGame();
        Walk("Right", 19);
        Walk("Down");
        Walk("Up");
        Walk("Right", 3);
        Walk("Down");
        Walk("Up");
        Walk("Right");
        Walk("Down");
        Walk("Up");
        Walk("Left", 13);
        Use(3);
        Walk("Right", 11);
        Walk("Down");
        // Slot 1 is used up to 300 times until 5 tokens are held.
        for (int i = 0; i < 300 && Count(7) < 5; i++) Use(1);
        Walk("Up");
        Walk("Left", 11);
        Walk("Down");
        Run("press PrizeOptionDialoger.ConfirmOffer");
        // Those tokens buy a second balloon and leave item 4 in the bag.
        Assert.Equal((0, 2, 1), (Count(7), Count(5), Count(4)));
        Use(3);
        // Using slot 3 turns item 4 into 10 tokens.
        Assert.Equal((0, 10), (Count(4), Count(7)));
    }
}
