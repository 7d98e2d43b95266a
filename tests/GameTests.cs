using UnityEngine;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void NewGameWalks()
    {
        NewGame();
        Walk("Right", 3);
        Assert.Equal(123, GameState.playerX);
        Assert.Equal(120, GameState.playerZ);
    }
}
