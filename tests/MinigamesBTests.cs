using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MinigamesBTests : Play
{
    /// <summary>Each test a new program: GameState's statics (high scores, trophies...) as a new process has them.</summary>
    public MinigamesBTests()
    {
        foreach (FieldInfo f in typeof(GameState).GetFields(BindingFlags.Public | BindingFlags.Static))
            if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
        typeof(GameState).TypeInitializer?.Invoke(null, null);
        Start("Title");
    }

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

    /// <summary>
    /// A fishing round to its end, as a player watching the sea: the hook goes to the next fish coming
    /// its way until `catches` are caught, a fish on the hook goes up, anything else is kicked off.
    /// </summary>
    void Fish(int catches)
    {
        Transform props = GameObject.Find("FishingGameProps").transform, hook = GameObject.Find("Hook").transform;
        Text score = GameObject.Find("ScoreBox").GetComponentInChildren<Text>();
        while (!GameObject.Find("FinalScore"))
        {
            float hookY = hook.localPosition.y, target = 3;
            if (GameObject.Find("HookJelly") || GameObject.Find("HookKelp")) { Run("key Space", "frames 1"); continue; }
            if (!GameObject.Find("HookFish") && !GameObject.Find("HookBigFish") && int.Parse(score.text.Split(' ')[0]) < catches)
            {
                float soonest = float.MaxValue;
                for (int i = 0; i < props.childCount; i++)
                {
                    Transform f = props.GetChild(i);
                    Vector3 p = f.localPosition;
                    bool coming = p.x * f.localScale.x > -0.5f;
                    if (f.name.Contains("Fish(") && p.y > -50 && coming && Mathf.Abs(p.x) / 2 < soonest && Mathf.Abs(p.y - hookY) / 4 < Mathf.Abs(p.x) / 2 + 0.2f)
                    {
                        soonest = Mathf.Abs(p.x) / 2;
                        target = p.y;
                    }
                }
            }
            Run(hookY < target - 0.2f ? "hold UpArrow" : "release UpArrow", hookY > target + 0.2f ? "hold DownArrow" : "release DownArrow", "frames 2");
        }
        Run("release UpArrow", "release DownArrow");
    }

    [Fact]
    public void FishingRoundScoresPaysAndKeepsTheHighScore()
    {
        NewGame();
        Walk("Right", 14);
        Walk("Up");
        Assert.Contains("[Canvas/FishingGameHandler/Begin]", Show());
        Run("press FishingGameHandler.Begin");
        Fish(99);
        int fish = GameState.highScoreFish;
        string shown = Show();
        Assert.Contains($"FinalScore: High score! {fish} fish!", shown);
        Assert.Contains($"High score: {fish}", shown);
        Assert.True(fish >= 10);
        Assert.Equal(System.Math.Min(fish / 10, 3), Tokens());
        Run("press FishingGameHandler.GoToMain", "press FishingGameHandler.Back");
        Walk("Down");
        Assert.Equal(120, GameState.playerZ);
    }

    [Fact]
    public void FishingRoundThatOnlyTiesTheHighScoreIsNoNewRecord()
    {
        NewGame();
        Walk("Right", 14);
        Walk("Up");
        Run("press FishingGameHandler.Begin");
        Fish(2);
        Assert.Contains("FinalScore: High score! 2 fish!", Show());
        Run("press FishingGameHandler.GoToMain", "press FishingGameHandler.Begin");
        Fish(2);
        Assert.Contains("FinalScore: You caught 2 fish!", Show());
    }

    /// <summary>
    /// A ski run to the finish, as a player watching the slope: steers for the next bump (or the far side
    /// of the next flag), around trees and snowmen, flips while high in the air and gets up after a crash.
    /// </summary>
    void Ski()
    {
        Transform props = GameObject.Find("SkiingGameProps").transform, skier = GameObject.Find("Skiier").transform;
        Transform shadow = GameObject.Find("Shadow").transform;
        float x = 0;
        while (!GameObject.Find("FinalScore"))
        {
            if (skier.localPosition.y > -50) x = skier.localPosition.x;
            if (shadow.localPosition.x > 0.1f || GameObject.Find("CrashedSkiier")) { Run("key Space", "frames 1", "key Space", "frames 1"); continue; }
            var seen = Enumerable.Range(0, props.childCount).Select(props.GetChild).Where(o => o.name.StartsWith("SkiObstacle") && o.localPosition.y > -50)
                .Select(o => (p: o.localPosition - new Vector3(0, 3, 0), type: Type(o))).Where(o => o.p.y < 1 && o.p.y > -10).OrderByDescending(o => o.p.y).ToList();
            var (p, type) = seen.FirstOrDefault(o => o.type == 1 && Mathf.Abs(o.p.x - x) < -o.p.y + 0.5f || o.type > 2);
            float target = type == 1 ? p.x : type == 3 ? 3.6f : type == 4 ? -3.6f : x;
            foreach (var o in seen)
                if (o.type != 1 && o.p.y > -2 && Mathf.Abs(o.p.x - target) < 0.5f) target = o.p.x + (target > o.p.x ? 0.5f : -0.5f);
            Run(x < target - 0.1f ? "hold RightArrow" : "release RightArrow", x > target + 0.1f ? "hold LeftArrow" : "release LeftArrow", "frames 2");
        }
        Run("release RightArrow", "release LeftArrow");
    }

    /// <summary>Which obstacle a ski sprite shows: its cell on the 4x4 sheet.</summary>
    static int Type(Transform sprite)
    {
        Vector2 cell = sprite.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex");
        return (int)System.Math.Round(cell.x * 4 + cell.y * 16);
    }

    [Fact]
    public void SkiRunToTheFinishScoresPaysAndGivesTheTrophy()
    {
        NewGame();
        Walk("Right", 19);
        Walk("Up");
        Run("press SkiingGameHandler.Begin");
        Ski();
        int score = GameState.highScoreSki;
        string shown = Show();
        Assert.Contains($"FinalScore: You scored {score} points!", shown);
        Assert.Contains($"High score: {score}", shown);
        Assert.True(score >= 1000);
        Assert.Contains("8,", GameState.trophies);
        Assert.Equal(3, Tokens());
        Run("press SkiingGameHandler.GoToMain", "press SkiingGameHandler.Back");
        Walk("Down");
        Assert.Equal(120, GameState.playerZ);
    }

    static int Tokens() => GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>().CountItem(Constant.ITEM_TOKEN);
}
