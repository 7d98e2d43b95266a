/*
 * Plays solitaire, the coin pusher, fishing, skiing and diving from start to finish through
 * simulated input. It then checks the scores, trophies and tokens paid, and that the player can
 * walk away afterwards. Solitaire replays a fixed list of moves. Fish, Ski and Dive are small
 * controllers: each loops by reading prop positions, choosing a target, holding or releasing keys
 * for a few frames, and stopping once a FinalScore object exists. Mouse and Hole turn world points
 * into pointer commands through the main camera. Clear simulates the next two seconds so that Dive
 * can rank its eight key choices.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MinigamesBTests : Play
{
    /// <summary>The pointer to where a world point shows on screen.</summary>
    static string Mouse(Vector3 world)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        // The format "0" rounds the screen coordinates to whole pixels.
        return $"mouse {s.x:0} {s.y:0}";
    }

    /// <summary>The pointer to a solitaire hole (x, y: 0..6).</summary>
    static string Hole(int x, int y) => Mouse(GameObject.Find("SolitaireGameProps").transform.TransformPoint(new Vector3(x - 3, y - 3, 0)));

    /// <summary>Solitaire played out to one marble: each move drags a marble (xy) over its neighbour to a hole (xy).</summary>
    void PlaySolitaire()
    {
        Walk("Right", 4);
        Walk("Down");
        // Each four-digit move gives the from-x, from-y, to-x and to-y holes. For example, "1333"
        // jumps the marble at (1,3) over (2,3) into (3,3). The 31 moves take a board of 32 marbles
        // down to one.
        const string moves = "1333 2123 0222 0402 2321 2022 2404 2624 3212 0222 3032 3212 3414 0424 3634 3414 5232 4042 4222 1232 3234 4424 1434 4644 4345 6444 3454 6264 6444 4543 4363";
        foreach (string m in moves.Split(' '))
            Run(Hole(m[0] - '0', m[1] - '0'), "down", Hole(m[2] - '0', m[3] - '0'), "up");
        // Two extra frames let the game register that it has ended before anything is read.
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
        // The trophies are a comma-terminated list, so the entry is searched for as "10,".
        Assert.Contains("10,", GameState.trophies);
        Assert.Equal(5, Tokens());
        Run("press SolitaireGameHandler.ResetMarbles");
        // Resetting restores all 32 marbles but keeps the low score.
        Assert.Contains("Left: 32", Show());
        Assert.Contains("Low score: 1", Show());
        Run("press SolitaireGameHandler.Back");
        Assert.Contains("[Canvas/MenuButton]", Show());
        Walk("Left");
        // From 124 after the four steps right, one step left gives 123, so movement works again
        // after leaving the board.
        Assert.Equal(123, GameState.playerX);
    }

    [Fact]
    public void CoinPusherTakesTokensAndPaysSomeBack()
    {
        NewGame();
        Walk("Left", 6);
        Walk("Down");
        // With no tokens yet, the pusher only shows its out-of-order text.
        Assert.Contains("Out of order", Show());
        Walk("Right", 6);
        PlaySolitaire();
        // The 120 frames after Back let the overworld settle before the walk to the pusher.
        Run("press SolitaireGameHandler.Back", "frames 120");
        Walk("Left", 10);
        Walk("Down");
        // The five tokens the pusher shows are the ones the solitaire win paid.
        Assert.Contains("CoinGameHandler/Tokens: Tokens: 5", Show());
        foreach (string slot in new[] { "LeftSlot", "MiddleSlot", "RightSlot", "LeftSlot", "MiddleSlot" })
            Run(Mouse(GameObject.Find(slot).transform.position), "click", "frames 10");
        Assert.Equal(5, GameState.tokensSpent);
        // A sixth try with nothing left shows the out-of-tokens message and spends nothing.
        Run(Mouse(GameObject.Find("RightSlot").transform.position), "frames 40", "click", "frames 2");
        Assert.Contains("I'm out of tokens", Show());
        // The pusher runs on for 3600 frames so that coins can fall and pay back.
        Run("frames 3600");
        // The coins on the top shelf (above the pusher's face) are kept between its sides.
        CoinGameHandler coins = GameObject.Find("CoinGameHandler").GetComponent<CoinGameHandler>();
        // Only clone coins with local x under 50 that sit no lower than 1.5 below the pusher's
        // face are checked against the top shelf's bounds.
        Assert.All(coins.coinGameProps.GetComponentsInChildren<Transform>().Where(t => t.name == "Coin(Clone)" && t.localPosition.x < 50 && t.localPosition.y > coins.pusher.localPosition.y - 1.5f),
            t => Assert.InRange(t.localPosition.x, coins.topMinX, coins.topMaxX));
        Assert.True(Tokens() > 0);
        Assert.Contains("Tokens: " + Tokens(), Show());
        Run("press CoinGameHandler.Back");
        Assert.DoesNotContain("CoinGameHandler", Show());
        Walk("Right");
        // From 114 at the pusher, one step right reaches 115.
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
            // The target defaults to y 3. The hook rises there when nothing is worth chasing,
            // which also lifts a hooked fish out.
            float hookY = hook.localPosition.y, target = 3;
            // Jelly or kelp on the hook is kicked off with Space, and the loop reads the state
            // again on the next pass.
            if (GameObject.Find("HookJelly") || GameObject.Find("HookKelp")) { Run("key Space", "frames 1"); continue; }
            // The score text starts with the catch count. Chasing stops once `catches` is reached,
            // so Fish(2) lands exactly two and then only waits.
            if (!GameObject.Find("HookFish") && !GameObject.Find("HookBigFish") && int.Parse(score.text.Split(' ')[0]) < catches)
            {
                float soonest = float.MaxValue;
                for (int i = 0; i < props.childCount; i++)
                {
                    Transform f = props.GetChild(i);
                    Vector3 p = f.localPosition;
                    // A product of x and facing above -0.5 is taken to mean the fish is heading
                    // toward x 0 or is already there.
                    bool coming = p.x * f.localScale.x > -0.5f;
                    // The controller models a fish reaching x 0 in |x|/2 seconds and the hook
                    // moving 4 units a second. With 0.2 s of slack, a fish at x 4 that is 6 above
                    // the hook arrives in 2 s, needs 1.5 s of hook travel, and qualifies. Objects
                    // at y -50 or below are ignored.
                    if (f.name.Contains("Fish(") && p.y > -50 && coming && Mathf.Abs(p.x) / 2 < soonest && Mathf.Abs(p.y - hookY) / 4 < Mathf.Abs(p.x) / 2 + 0.2f)
                    {
                        soonest = Mathf.Abs(p.x) / 2;
                        target = p.y;
                    }
                }
            }
            // The 0.2 dead band keeps the hook from hunting around its target, and at most one
            // arrow is held at a time.
            Run(hookY < target - 0.2f ? "hold UpArrow" : "release UpArrow", hookY > target + 0.2f ? "hold DownArrow" : "release DownArrow", "frames 2");
        }
        // Both arrows are released so that no key stays held into the commands that follow.
        Run("release UpArrow", "release DownArrow");
    }

    [Fact]
    public void FishingRoundScoresPaysAndKeepsTheHighScore()
    {
        NewGame();
        Walk("Right", 14);
        Walk("Up");
        Assert.Contains("[Canvas/FishingGameHandler/Begin]", Show());
        Assert.DoesNotContain("[Canvas/MenuButton]", Show());
        Run("press FishingGameHandler.Help");
        Assert.Contains("FishingGameHandler/HelpBox: Up and Down move the hook", Show());
        Run("press FishingGameHandler.GoToMain", "press FishingGameHandler.Begin");
        Fish(99);
        int fish = GameState.highScoreFish;
        string shown = Show();
        Assert.Contains($"FinalScore: High score! {fish} fish!", shown);
        Assert.Contains($"High score: {fish}", shown);
        Assert.True(fish >= 10);
        // One token is paid per 10 fish, up to 3. For example, 27 fish pay 2.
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
        // A second round that only equals the record of 2 gets the plain message, so a new record
        // needs a higher count.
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
        // x keeps the skier's last on-screen position whenever the sprite is parked below -50.
        float x = 0;
        while (!GameObject.Find("FinalScore"))
        {
            if (skier.localPosition.y > -50) x = skier.localPosition.x;
            // A shadow offset above 0.1 is taken to mean the skier is airborne. Two Space presses
            // flip in the air, and the same presses get a crashed skier back up.
            if (shadow.localPosition.x > 0.1f || GameObject.Find("CrashedSkiier")) { Run("key Space", "frames 1", "key Space", "frames 1"); continue; }
            var seen = Enumerable.Range(0, props.childCount).Select(props.GetChild).Where(o => o.name.StartsWith("SkiObstacle") && o.localPosition.y > -50)
                .Select(o => (p: o.localPosition - new Vector3(0, 3, 0), type: Type(o))).Where(o => o.p.y < 1 && o.p.y > -10).OrderByDescending(o => o.p.y).ToList();
            // `&&` binds before `||`, so the pick is the nearest bump (type 1) whose sideways gap
            // is under its distance ahead plus 0.5, or the nearest obstacle above type 2. With no
            // match, the default tuple gives type 0 and the skier holds course.
            var (p, type) = seen.FirstOrDefault(o => o.type == 1 && Mathf.Abs(o.p.x - x) < -o.p.y + 0.5f || o.type > 2);
            // Type 3 is passed at x 3.6 and type 4 at -3.6. Any other type keeps the current x.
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
        // Each cell is a quarter of the sheet, so x * 4 gives the column and y * 16 gives four per
        // row. For example, offset (0.25, 0.25) gives 1 + 4 = 5. Rounding absorbs float error.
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
        // The run must score at least 1000, win trophy 8 and pay 3 tokens.
        Assert.True(score >= 1000);
        Assert.Contains("8,", GameState.trophies);
        Assert.Equal(3, Tokens());
        Run("press SkiingGameHandler.GoToMain", "press SkiingGameHandler.Back");
        Walk("Down");
        Assert.Equal(120, GameState.playerZ);
    }

    /// <summary>
    /// A dive to its end, as a player watching the shaft: down to the pearl and up with it, taking
    /// bubbles when short of air, choosing each moment (dive or float, steer) what stays clear of
    /// sharks and clams the longest.
    /// </summary>
    void Dive()
    {
        Transform props = GameObject.Find("DivingGameProps").transform, diver = GameObject.Find("Player").transform;
        Transform floor = GameObject.Find("Bottom").transform;
        Text airLabel = GameObject.Find("AirBox").GetComponentInChildren<Text>();
        float x = 0, y = 5, vy = 0;
        while (!GameObject.Find("FinalScore"))
        {
            if (diver.localPosition.y > -50) x = diver.localPosition.x;
            // Depth is read from the floor's position, which moves as the diver goes down.
            float depth = -198 - floor.localPosition.y;
            // Multiplying the change by 20 treats one loop of three frames as 0.05 s, the same
            // step Clear uses.
            vy = (depth - y) * 20;
            y = depth;
            // The air left is the second space-separated word of the label with its trailing 's'
            // removed.
            int air = int.Parse(airLabel.text.Split(' ')[1].TrimEnd('s'));
            var seen = Enumerable.Range(0, props.childCount).Select(props.GetChild).Where(c => c.name.Contains("(Clone)"))
                .Select(c => (name: c.name, p: new Vector2(c.localPosition.x, c.localPosition.y - 2))).ToList();
            Vector2 pearl = seen.First(t => t.name.StartsWith("Pearl")).p;
            // The diver heads down until the pearl sits at y 0 (within 0.01) and within 0.6 of the
            // diver's x, and from then on floats up.
            bool down = !(System.Math.Abs(pearl.y) < 0.01f && System.Math.Abs(pearl.x - x) < 0.6f);
            // The diver steers for the pearl's x only once it is less than 15 below. Otherwise it
            // steers for the centre.
            float target = down && pearl.y > -15 ? pearl.x : 0;
            foreach (var (name, p) in seen.Where(t => t.name.StartsWith("Bubble")).OrderBy(t => -System.Math.Abs(t.p.y)))
                if (down ? p.y < 1 && p.y > -15 && air < 30 : p.y > -1 && p.y < 15 && air < 50) target = p.x;
            int toward = target > x + 0.2f ? 1 : target < x - 0.2f ? -1 : 0;
            var options = from dive in new[] { down, !down } from h in new[] { toward, 0, -1, 1 }
                          // Time clear is worth 10 a second, keeping the intended direction 2 and
                          // steering toward the target 1. So 1.5 s clear in the intended direction
                          // (17) beats 1.65 s going the other way (16.5).
                          select (dive, h, score: Clear(seen, x, vy, dive, h) * 10 + (dive == down ? 2 : 0) + (h == toward ? 1 : 0));
            // OrderByDescending is stable, so among equal scores the first option listed wins,
            // which keeps the intended direction and the steer toward the target.
            var (d, steer, _) = options.OrderByDescending(o => o.score).First();
            Run(d ? "hold Space" : "release Space", steer > 0 ? "hold RightArrow" : "release RightArrow",
                steer < 0 ? "hold LeftArrow" : "release LeftArrow", "frames 3");
        }
        Run("release Space", "release RightArrow", "release LeftArrow");
    }

    /// <summary>How long (seconds, up to 2) the diver keeps clear of sharks and clams, diving or floating and steering h.</summary>
    static float Clear(System.Collections.Generic.List<(string name, Vector2 p)> seen, float x, float vy, bool dive, int h)
    {
        // The simulation steps 2 s in increments of 0.05. The diver starts at y 0, and slow scales
        // the movement of each step.
        float y = 0, slow = 1;
        for (float t = 0; t < 2; t += 0.05f)
        {
            // A change of direction first zeroes the opposite speed. Diving then accelerates down
            // to -1.5, and floating accelerates up to 2.
            if (dive) { if (vy > 0) vy = 0; if (vy > -1.5f) vy -= 0.1f; }
            else { if (vy < 0) vy = 0; if (vy < 2) vy += 0.1f; }
            y += vy * 0.05f * slow;
            x = System.Math.Clamp(x + h * 0.2f * slow, -5, 5);
            // slow is reset before the checks, so touching kelp halves only the next step's
            // movement.
            slow = 1;
            foreach (var (name, p) in seen)
            {
                // Sharks named LeftShark move 2 a second toward -x, and those named RightShark
                // toward +x. Everything else stays still.
                float sx = p.x + (name.StartsWith("LeftShark") ? -2 * t : name.StartsWith("RightShark") ? 2 * t : 0);
                // A hit is within 1.8 on both axes. The first hit by a shark or clam returns its
                // time, and no hit returns the full 2.
                bool near = System.Math.Abs(sx - x) < 1.8f && System.Math.Abs(p.y - y) < 1.8f;
                if (near && name.StartsWith("Kelp")) slow = 0.5f;
                else if (near && (name.Contains("Shark") || name.Contains("Clam"))) return t;
            }
        }
        return 2;
    }

    [Fact]
    public void DiveBringsUpThePearl()
    {
        NewGame();
        Walk("Right", 20);
        Walk("Up");
        Run("press DivingGameHandler.Begin");
        Dive();
        Assert.Contains("FinalScore: You sure collected that pearl!", Show());
        Assert.Equal(5, Tokens());
        // Item 17 is the pearl the diver brings up.
        Assert.Equal(1, GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>().CountItem(17));
        Assert.Contains("9,", GameState.trophies);
        Run("press DivingGameHandler.GoToMain", "press DivingGameHandler.Back");
        Walk("Down");
        Assert.Equal(120, GameState.playerZ);
    }

}
