/*
 * xUnit tests that drive the title screen through the Play base class, where Show returns a text
 * dump of the visible objects, Run issues commands such as pressing the button bound to a
 * TitleHandler method or advancing frames, and Start loads a scene. Save state lives in
 * PlayerPrefs, so tests seed "seconds" and "playerName" and then call Start to make the title see
 * a save.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Play
{
    /// <summary>
    /// The tests below treat y below 1 as the banner shown and y above 149 as the banner gone.
    /// </summary>
    static Vector2 Banner() => GameObject.Find("Messager").GetComponent<RectTransform>().anchoredPosition;

    [Fact]
    public void StringifyTimePlayedSplitsHoursMinutesSeconds()
    {
        // 3725 seconds is 3600 + 120 + 5, so 1h 2m 5s.
        Assert.Equal("1h 2m 5s", CharacterHandler.StringifyTimePlayed(3725));
    }

    [Fact]
    public void BeginWithoutSaveThenContinueWithOne()
    {
        string title = Show();
        Assert.Contains("[Canvas/Begin]", title);
        Assert.DoesNotContain("[Canvas/Continue]", title);
        Assert.DoesNotContain("[Canvas/Erase]", title);
        GameObject.Find("TitleHandler").GetComponent<TitleHandler>().Play();
        Assert.Contains("Canvas/Loading: Loading...", Show());
        // One frame is enough for the loading to finish and the Game scene to become current.
        Run("frames 1");
        Assert.Equal("Game", EngineLoop.sceneName);

        PlayerPrefs.SetInt("seconds", 10);
        PlayerPrefs.SetString("playerName", "Ada");
        // Reloading Title makes it read the prefs seeded just above.
        Start("Title");
        title = Show();
        Assert.DoesNotContain("[Canvas/Begin]", title);
        Assert.Contains("Canvas/Continue/SubText: Ada", title);
        Assert.Contains("[Canvas/Erase]", title);
    }

    [Fact]
    public void EraseAsksThenDeletesTheSave()
    {
        PlayerPrefs.SetInt("seconds", 10);
        PlayerPrefs.SetString("playerName", "Ada");
        PlayerPrefs.SetInt("musicLevel", 0);
        Start("Title");
        Assert.Equal(0f, GameObject.Find("TitleHandler").GetComponent<AudioSource>().volume);
        Run("press TitleHandler.OpenErase");
        Assert.Contains("Canvas/SureBox/EraseTitle: Ada", Show());
        Run("press TitleHandler.CancelErase");
        Assert.Contains("Messager/Text: Phew that was close", Show());
        // Cancelling leaves the seeded save in place.
        Assert.Equal(10, PlayerPrefs.GetInt("seconds"));

        Run("press TitleHandler.OpenErase", "press TitleHandler.Erase");
        string title = Show();
        Assert.Contains("Messager/Text: Ada erased", title);
        Assert.Contains("[Canvas/Begin]", title);
        Assert.DoesNotContain("SureBox", title);
        // The -1 fallback is returned only if the key was deleted.
        Assert.Equal(-1, PlayerPrefs.GetInt("seconds", -1));
        // Once the save is gone, no visible button is bound to OpenErase, so Run reports this
        // message.
        Assert.Equal("no button calls TitleHandler.OpenErase", Run("press TitleHandler.OpenErase"));
        // Volume is back at 1 even though musicLevel was seeded as 0.
        Assert.Equal(1f, GameObject.Find("TitleHandler").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void CreditsThankInTurnAndMessagesClear()
    {
        Run("press TitleHandler.OpenCredits");
        Assert.Contains("[Canvas/CreditsBox/Thanks]", Show());
        Assert.DoesNotContain("[Canvas/Begin]", Show());
        string[] thanks = new string[4];
        // The button cycles through three messages, so the fourth press shows the first message
        // again.
        for (int i = 0; i < 4; i++)
        {
            Run("press TitleHandler.ThankPixabay");
            thanks[i] = Show();
        }
        Assert.Contains("Thank you Pixabay <3", thanks[0]);
        Assert.Contains("Thank you to all the talented musicians below", thanks[1]);
        Assert.Contains("I couldn't have done this without you :D", thanks[2]);
        Assert.Contains("Thank you Pixabay <3", thanks[3]);
        Run("frames 30");
        Assert.True(Banner().y < 1);
        Run("frames 200");
        Assert.True(Banner().y > 149);
        Assert.DoesNotContain("Messager/Text", Show());
        Run("press TitleHandler.CancelCredits");
        Assert.DoesNotContain("CreditsBox", Show());
        Assert.Contains("[Canvas/Begin]", Show());
    }
}
