/*
 * Plays the game end to end through Play's scripted commands: pressing named buttons, holding
 * keys, typing into fields, advancing frames and printing the scene. After each step the tests
 * check GameState, the map and the objects found in the scene. Each test runs its steps in order,
 * and a step depends on the frames advanced before it. Saving, quitting and pausing are each
 * followed by a restart from the Title scene, to show what state survives.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Assumes the intro is on screen. Once IntroHandler is gone or inactive, Find returns null and
    /// the GetComponent call fails.
    /// </summary>
    static bool ContinueEnabled() => GameObject.Find("IntroHandler").GetComponent<IntroHandler>().continueButton.interactable;

    [Fact]
    public void IntroFromBeginToWalking()
    {
        Run("press TitleHandler.Play", "frames 2");
        Assert.Contains("Background/Text: We're almost at the resort / You'd better get yourself ready", Run("frames 200", "show"));
        Run("key UpArrow", "frames 24");
        Assert.Equal(120, GameState.playerZ);
        Run("key Space", "frames 2");
        Assert.Contains("[Canvas/IntroHandler/ChooseDialog/Continue] (disabled)", Show());
        Assert.Equal("Continue is not interactable", Run("type IntroHandler.nameField Ada", "press IntroHandler.Continue"));
        Run("press IntroHandler.ChooseMoon");
        Assert.Equal(16, GameState.characterFrame);
        Assert.True(ContinueEnabled());
        // An empty name leaves Continue disabled, and so do the two names typed next. Typing Ada
        // again brings the button back.
        Assert.Equal("Continue is not interactable", Run("type IntroHandler.nameField", "press IntroHandler.Continue"));
        Run("type IntroHandler.nameField Shitake");
        Assert.False(ContinueEnabled());
        Run("type IntroHandler.nameField 42");
        Assert.False(ContinueEnabled());
        Run("type IntroHandler.nameField Ada");
        Assert.Contains("ChooseDialog/NameField: Ada\n[Canvas/IntroHandler/ChooseDialog/Continue]\n", Show());
        Run("press IntroHandler.Continue", "frames 120");
        Assert.Contains("Background/Text: Here we are / Enjoy your stay!", Show());
        Run("frames 200");
        Assert.Equal(120, GameObject.Find("IncomingYacht").transform.position.x, 0);
        Assert.Equal(0, GameObject.Find("Main Camera").transform.localPosition.x, 1);
        Run("key Space", "frames 200");
        // The implicit bool of Object is false once Find gives null, that is, when IntroHandler
        // has been destroyed or made inactive.
        Assert.False(GameObject.Find("IntroHandler"));
        Assert.Equal("Ada", GameState.playerName);
        Run("key UpArrow", "frames 16");
        Assert.Equal(121, GameState.playerZ);
        // No trigger has fired: the map's corner is still water.
        Assert.Equal(1, Map.GetTile(0, 0));
    }

    [Fact]
    public void WalkHopsCliffsStopsAtWallsAndTheViewFollows()
    {
        NewGame();
        Walk("Left", 14);
        Assert.Equal(106, GameState.playerX);
        // includeInactive is true so that the chunk left behind by the walk is still found while
        // it is switched off.
        GameObject far = GameObject.Find("MapHandler").GetComponentsInChildren<ChunkHandler>(true)[0].gameObject;
        Assert.False(far.activeSelf);
        Vector3 water = GameObject.Find("Water").transform.position;
        Assert.Equal(106, water.x, 0);
        Walk("Down");
        Assert.Equal(118, GameState.playerZ);
        Assert.Equal(118, GameObject.Find("PlayerHandler").transform.position.z, 0);
        int bops = GameState.wallsBopped;
        Walk("Right", 13);
        Walk("Up", 5);
        Assert.Equal((119, 122), (GameState.playerX, GameState.playerZ));
        Assert.Equal(bops + 1, GameState.wallsBopped);
        Assert.Equal(116, GameObject.Find("Main Camera").transform.position.z, 0);
    }

    [Fact]
    public void SaveAndContinue()
    {
        NewGame();
        Walk("Right", 11);
        Walk("Down");
        int tile = Map.GetTile(131, 119);
        Assert.NotEqual(63, tile);
        Walk("Up");
        Walk("Left", 8);
        Save();
        Assert.Contains("Messager/Text: Saved :)", Run("frames 1", "show"));
        string companion = GameState.otherPlayerHandler3.Serialise();

        // Restarting from Title must restore the position, character, name, bag, the changed tile
        // and the companion's serialised state exactly as saved.
        Start("Title");
        Assert.Contains("Canvas/Continue/SubText: Ada", Show());
        Run("press TitleHandler.Play", "frames 2");
        Assert.False(GameObject.Find("IntroHandler"));
        Assert.Equal((123, 120, 16, "Ada"), (GameState.playerX, GameState.playerZ, GameState.characterFrame, GameState.playerName));
        Assert.Equal(new Vector3(123, 0, 120), GameObject.Find("PlayerHandler").transform.position);
        Assert.Equal((1, 1), (GameState.bag[0, GameState.ITEM_ID], GameState.bag[0, GameState.ITEM_AMOUNT]));
        Assert.Equal(tile, Map.GetTile(131, 119));
        Assert.Equal(companion, GameState.otherPlayerHandler3.Serialise());

        Walk("Right");
        // Quitting after a step keeps that step (124), and so does pausing after the step back
        // (123). Both paths store progress without an explicit Save.
        Application.Quit();
        Start("Title");
        Run("press TitleHandler.Play", "frames 2");
        Assert.Equal(124, GameState.playerX);
        Walk("Left");
        Run("pause");
        Start("Title");
        Run("press TitleHandler.Play", "frames 2");
        Assert.Equal(123, GameState.playerX);
    }
}
