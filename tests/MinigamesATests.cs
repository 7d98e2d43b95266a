using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The coconut, boat, pyramid, ball and track minigames: each reached on the island, played with the
/// keys and the mouse to its end, paid for, and left again. The players below read where things are
/// and how they move (coconuts, snake, rocks, tiles, ball, hurdles) as a player watches the screen.
/// </summary>
public class MinigamesATests : Play
{
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);

    /// <summary>A new game, along the lane and up onto the game's start object at (x, 121): its title and music, no island controls.</summary>
    T Enter<T>(int x, string title, int music) where T : Component
    {
        NewGame();
        Walk("Right", x - 120);
        Walk("Up");
        Assert.Contains(title, Show());
        Assert.Equal(music, Field<int>(GameObject.Find("GameHandler").GetComponent<GameHandler>(), "music"));
        Assert.False(GameObject.Find("MenuButton"));
        return GameObject.Find(typeof(T).Name).GetComponent<T>();
    }

    /// <summary>Back: on the island again, with its controls, walking.</summary>
    void Leave(string handler)
    {
        Run("press " + handler + ".Back", "frames 2");
        Assert.False(GameObject.Find(handler));
        Assert.True(GameObject.Find("MenuButton"));
        Walk("Down");
        Assert.Equal(120, GameState.playerZ);
    }

    string held = "";

    void Hold(string key)
    {
        if (key == held) return;
        if (held != "") Run("release " + held);
        if (key != "") Run("hold " + key);
        held = key;
    }

    static string Arrow(float target, float at, float slack) => target < at - slack ? "LeftArrow" : target > at + slack ? "RightArrow" : "";

    [Fact]
    public void CoconutCatchEndsOnAMissAndPaysForTheCatches()
    {
        CoconutGameHandler c = Enter<CoconutGameHandler>(132, "Coconut Catch", 3);
        Run("press CoconutGameHandler.Help");
        Assert.Contains("Catch the falling coconuts", Show());
        Run("press CoconutGameHandler.GoToMain", "press CoconutGameHandler.Begin");
        // Under the lowest coconut, clear of a falling snake, hopping one that lies in the way or
        // slithers this way; to 10 catches, then a coconut is let fall.
        for (int i = 0; i < 20000 && c.scoreBox.activeSelf && int.Parse(c.scoreLabel.text.Split(' ')[1]) < 10; i++)
        {
            float px = c.player.localPosition.x;
            Transform low = Children(c.coconutGameProps).Where(t => t.name == "Coconut(Clone)" && t.localPosition.y > -50).OrderBy(t => t.localPosition.y).FirstOrDefault();
            float target = low ? low.localPosition.x : px;
            Vector3 snake = c.snake.localPosition;
            bool jump = false;
            if (snake.y > -50 && snake.y < -0.3f)
            {
                // Hopped from just out of reach: a hop is high enough 0.1 s after the key.
                float side = px < snake.x ? -1 : 1, d = Math.Abs(px - snake.x);
                byte state = Field<byte>(c, "snakeState");
                bool coming = state == 2 && snake.x * side > 0;
                float closing = 6 + (coming ? 1.5f : state == 2 ? -1.5f : 0);
                if (snake.y < -1.9f && ((target - snake.x) * side < -1.1f || coming && d < 2.5f))
                {
                    if (d < 0.8f + closing * 0.1f && c.player.localPosition.y <= -2) target = snake.x + side * 3;
                    else { target = snake.x - side * 3; jump = d < 1 + closing * 0.1f; }
                }
                else if ((target - snake.x) * side < 1.1f) target = snake.x + side * 1.1f;
            }
            Hold(Arrow(target, px, 0.2f));
            Run(jump ? "key Space" : "frames 2");
        }
        Hold("");
        for (int i = 0; i < 100 && !c.finalBox.activeSelf; i++) Run("frames 10");
        int score = GameState.highScoreCoconuts;
        Assert.InRange(score, 10, 19);
        Assert.Equal("High score! " + score + " coconuts!", c.finalScoreLabel.text);
        Assert.Equal("Way to go! :D", c.appraisalLabel.text);
        Assert.Equal("High score: " + score, c.highScoreLabel.text);
        Assert.Equal(1, Tokens());
        Run("press CoconutGameHandler.GoToMain");
        Leave("CoconutGameHandler");
        Assert.Equal(1, Tokens());
    }

    [Fact]
    public void BoatRaceWonPaysThreeTokensAndTheTrophy()
    {
        BoatGameHandler b = Enter<BoatGameHandler>(133, "Boat Race", 4);
        Run("press BoatGameHandler.Begin", "frames 30");
        Assert.Equal("3", b.countDownLabel.text);
        for (int i = 0; i < 3000 && !b.finalBox.activeSelf; i++)
        {
            float[] x = Field<float[]>(b, "boatX"), y = Field<float[]>(b, "boatY");
            float vy = Field<float[]>(b, "boatVelocityY")[0], air = Field<float[]>(b, "airTime")[0];
            var near = Field<Array>(b, "obstacles").Cast<object>().Where(o => o != null)
                .Select(o => (type: Field<byte>(o, "type"), x: Field<float>(o, "x"), y: Field<float>(o, "y") - y[0]))
                .Where(o => o.y > -1 && o.y < 12).ToList();
            // Steers for the lane that, sailed for 1.5 s (sideways at 2 a second), meets a ramp first, or
            // a hazard (in the air, only an island) or a boat last.
            Func<float, float> cost = lane =>
            {
                for (float s = 0; s < 1.5f; s += 0.05f)
                {
                    float at = x[0] + Math.Sign(lane - x[0]) * Math.Min(2 * s, Math.Abs(lane - x[0])), ahead = vy * s;
                    foreach (var o in near.Where(o => Math.Abs(o.x - at) < 0.55f && Math.Abs(o.y - ahead) < 0.8f))
                        if (o.type == 1) return -1 + s;
                        else if (o.type == 2 || air < s) return 10 - s;
                    if (Enumerable.Range(1, 2).Any(k => Math.Abs(x[k] - at) < 0.55f && Math.Abs(y[k] - y[0]) < 0.8f)) return 10 - s;
                }
                return Math.Abs(lane - x[0]) * 0.1f;
            };
            float best = Enumerable.Range(0, 29).Select(k => -3.5f + k * 0.25f).OrderBy(cost).First();
            Hold(Arrow(best, x[0], 0.1f));
            Run("frames 5");
        }
        Hold("");
        Assert.Equal("You came in 1st place! :O", b.appraisalLabel.text);
        Assert.Equal(3, Tokens());
        Assert.Contains("5,", GameState.trophies);
        Run("press BoatGameHandler.GoToMain");
        // No obstacle of the race is left on the title.
        Assert.All(Children(b.boatGameProps).Where(t => t.name == "Obstacle(Clone)"), t => Assert.Equal(-100, t.localPosition.y));
        Leave("BoatGameHandler");
    }

    [Fact]
    public void GemPyramidLedOutFourRoundsPaysAToken()
    {
        PyramidGameHandler g = Enter<PyramidGameHandler>(135, "Gem Pyramid", 5);
        Run("press PyramidGameHandler.Begin");
        const int S = 12, W = 13, E = 14;
        for (int round = 0; round < 4; round++)
        {
            if (round > 0) Run("press PyramidGameHandler.Next");
            // Round the row 6 blocks on either side and back to the middle at the bottom, whichever
            // way the filters send the gems: the way depends on where this board has its filters.
            byte[,] map = Field<byte[,]>(g, "map");
            var path = new List<(int x, int z, int arrow)>();
            if (map[3, 3] >= 2 && map[3, 3] <= 11) path.AddRange(new[] { (4, 3, S), (4, 4, S), (4, 5, W), (3, 5, W), (2, 5, S), (2, 6, S) });
            else path.AddRange(new[] { (4, 3, W), (3, 3, W), (2, 3, S), (2, 4, S), (2, 5, S), (2, 6, S) });
            if (map[7, 3] >= 2 && map[7, 3] <= 11) path.AddRange(new[] { (6, 3, S), (6, 4, S), (6, 5, E), (7, 5, E), (8, 5, S), (8, 6, S) });
            else path.AddRange(new[] { (6, 3, E), (7, 3, E), (8, 3, S), (8, 4, S), (8, 5, S), (8, 6, S) });
            path.AddRange(new[] { (1, 7, S), (3, 7, S), (7, 7, S), (9, 7, S), (1, 8, E), (2, 8, E), (3, 8, E), (4, 8, E), (5, 8, S), (6, 8, W), (7, 8, W), (8, 8, W), (9, 8, W) });
            foreach (var (x, z, arrow) in path)
            {
                Vector3 screen = Camera.main.WorldToScreenPoint(g.board.TransformPoint(new Vector3(x, 9 - z, 0)));
                Run("mouse " + screen.x + " " + screen.y);
                for (int i = 0; i < 3 && map[x, z] != arrow; i++) Run("click");
                Assert.Equal(arrow, map[x, z]);
            }
            Run("press PyramidGameHandler.Run");
            for (int i = 0; i < 200 && !g.nextButton.activeSelf; i++) Run("frames 10");
            Assert.Equal("Gems: " + (3 * round + 3), g.score.text);
        }
        Assert.Equal(0, Tokens());
        Leave("PyramidGameHandler");
        Assert.Equal(1, Tokens());
    }

    [Fact]
    public void BeachBallWonToTenPaysThreeTokens()
    {
        BallGameHandler b = Enter<BallGameHandler>(138, "Beach Ball", 6);
        Run("press BallGameHandler.Begin");
        Assert.Equal("0 - 0", b.scoreLabel.text);
        // Serves by jumping and moving left; runs to where the ball comes down and moves left as it hits.
        // The opponent holds each serve from the floor for the serve delay, and while the ball is on
        // the player's side it goes back to its start spot (x -2), never further from it.
        int serveFrom = -1, serves = 0;
        for (int i = 0; i < 20000 && !b.finalBox.activeSelf; i++)
        {
            Vector3 ball = b.ball.localPosition, me = b.player.localPosition;
            float vx = Field<float>(b, "ballVelocityX") * b.moveSpeed, vy = Field<float>(b, "ballVelocityY");
            float land = ball.x + vx * (vy + (float)Math.Sqrt(Math.Max(0, vy * vy - 2 * b.gravity * (ball.y - me.y)))) / -b.gravity;
            byte serve = Field<byte>(b, "serveState");
            float away = Math.Abs(b.otherPlayer.localPosition.x + 2);
            bool up = b.otherPlayer.localPosition.y > -2;
            if (serve != 1) serveFrom = -1;
            else if (serveFrom == -1 && !up) serveFrom = i;
            else if (serveFrom >= 0 && up)
            {
                Assert.True(i - serveFrom > 0.2f * 60, "the opponent served after " + (i - serveFrom) + " frames");
                serveFrom = -2;
                serves++;
            }
            if (serve == 2) Hold(me.y > -1.5f ? "LeftArrow" : "");
            else if (serve == 0 && ball.x > 0) Hold(vy < 0 && Math.Abs(ball.x - me.x) < 0.6f && ball.y < me.y + 1.2f && me.x > 1.5f ? "LeftArrow" : Arrow(land, me.x, 0.1f));
            else Hold(me.x < 2.5f ? "RightArrow" : "");
            Run(serve == 2 && me.y <= -2 ? "key Space" : "frames 1");
            if (serve == 0 && ball.x > 0 && Field<byte>(b, "serveState") == 0)
                Assert.True(Math.Abs(b.otherPlayer.localPosition.x + 2) <= Math.Max(away, b.margin + 0.05f), "the opponent ran away from its spot");
        }
        Hold("");
        Assert.True(serves > 0);
        string[] score = b.finalScoreLabel.text.Split(" - ");
        Assert.Equal("10", score[1]);
        Assert.Equal(score[0] == "0" ? "Flawless victory :D!" : "You won :D", b.appraisalLabel.text);
        Assert.Equal(score[0] == "0", GameState.trophies.Contains("4,"));
        Assert.Equal(3, Tokens());
        Run("press BallGameHandler.GoToMain");
        Leave("BallGameHandler");
    }

    [Fact]
    public void TrackRunTo250MetresPaysThreeTokensTheTrophyAndTheHighScore()
    {
        TrackGameHandler t = Enter<TrackGameHandler>(137, "Track Run", 7);
        Run("press TrackGameHandler.Begin");
        Assert.Equal("3", t.countDownLabel.text);
        // Jumps at the last moment that clears every hurdle met before it can jump again (high from
        // 0.015 s to 0.545 s into a jump, again after 0.6 s); from 255 m on it runs into one.
        for (int i = 0; i < 5000 && !t.finalBox.activeSelf; i++)
        {
            float v = Field<float>(t, "playerVelocityX");
            var ahead = Children(t.trackGameProps).Where(h => h.name == "Hurdle(Clone)" && h.localPosition.y > -50)
                .Select(h => h.localPosition.x - t.playerX).Where(d => d > -0.25f).ToList();
            Func<float, bool> clears = s => ahead.All(d => (d - 0.25f) / v >= s + 0.6f || ((d - 0.25f) / v >= s + 0.015f && (d + 0.25f) / v <= s + 0.545f));
            bool run = int.Parse(t.distanceLabel.text.TrimEnd('m')) < 255 && t.player.localPosition.y <= -1.5f;
            Run(run && clears(0) && !clears(0.05f) ? "key Space" : "frames 1");
        }
        int metres = GameState.highScoreTrack;
        Assert.InRange(metres, 255, 999);
        Assert.Equal("High score! You ran " + metres + "m", t.finalDistanceLabel.text);
        Assert.Equal("High score: " + metres + "m", t.highScoreLabel.text);
        Assert.True(t.hurdleFlat.activeSelf);
        Assert.Equal(3, Tokens());
        Assert.Contains("7,", GameState.trophies);
        Run("press TrackGameHandler.GoToMain");
        Leave("TrackGameHandler");
        Assert.Equal(3, Tokens());
    }
}
