using System.Linq;
using UnityEngine;
using Xunit;

public class MinigamesBTests : Play
{
    /// <summary>Where a solitaire hole (x, y: 0..6) shows on screen.</summary>
    static string Hole(int x, int y)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find("SolitaireGameProps").transform.TransformPoint(new Vector3(x - 3, y - 3, 0)));
        return $"mouse {s.x:0} {s.y:0}";
    }

    /// <summary>Solitaire played out to one marble: each move drags a marble (xy) over its neighbour to a hole (xy).</summary>
    void PlaySolitaire()
    {
        Walk("Right", 4);
        Walk("Down");
        const string moves = "1333 2123 0222 0402 2321 2022 2404 2624 3212 0222 3032 3212 3414 0424 3634 3414 5232 4042 4222 1232 3234 4424 1434 4644 4345 6444 3454 6264 6444 4543 4363";
        foreach (string m in moves.Split(' '))
            Run(Hole(m[0] - '0', m[1] - '0'), "down", Hole(m[2] - '0', m[3] - '0'), "up");
        Run("frames 2");
    }

    [Fact]
    public void SolitaireDownToOneMarblePaysAndKeepsTheLowScore()
    {
        NewGame();
        PlaySolitaire();
        string shown = Show();
        Assert.Contains("SolitaireGameHandler/Score: Left: 1", shown);
        Assert.Contains("Low score: 1", shown);
        Assert.Contains("Wow, you got all the marbles out!", shown);
        Assert.Contains("10,", GameState.trophies);
        Assert.Equal(5, Tokens());
        Run("press SolitaireGameHandler.ResetMarbles");
        Assert.Contains("Left: 32", Show());
        Assert.Contains("Low score: 1", Show());
        Run("press SolitaireGameHandler.Back");
        Assert.Contains("[Canvas/MenuButton]", Show());
        Walk("Left");
        Assert.Equal(123, GameState.playerX);
    }

    /// <summary>Where the named object shows on screen.</summary>
    static string Aim(string name)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position);
        return $"mouse {s.x:0} {s.y:0}";
    }

    [Fact]
    public void CoinPusherTakesTokensAndPaysSomeBack()
    {
        NewGame();
        Walk("Left", 6);
        Walk("Down");
        Assert.Contains("Out of order", Show());
        Walk("Right", 6);
        PlaySolitaire();
        Run("press SolitaireGameHandler.Back", "frames 120");
        Walk("Left", 10);
        Walk("Down");
        Assert.Contains("CoinGameHandler/Tokens: Tokens: 5", Show());
        foreach (string slot in new[] { "LeftSlot", "MiddleSlot", "RightSlot", "LeftSlot", "MiddleSlot" })
            Run(Aim(slot), "click", "frames 10");
        Assert.Equal(5, GameState.tokensSpent);
        Run(Aim("RightSlot"), "frames 40", "click", "frames 2");
        Assert.Contains("I'm out of tokens", Show());
        Run("frames 3600");
        Assert.True(Tokens() > 0);
        Assert.Contains("Tokens: " + Tokens(), Show());
        Run("press CoinGameHandler.Back");
        Assert.DoesNotContain("CoinGameHandler", Show());
        Walk("Right");
        Assert.Equal(115, GameState.playerX);
    }

    static int Tokens() => GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>().CountItem(Constant.ITEM_TOKEN);
}
