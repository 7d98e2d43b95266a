using UnityEngine;

public static partial class Scenes
{
    static T Minigame<T>(GameParts parts, string name, out GameObject props) where T : MonoBehaviour
    {
        props = Build.Inactive(Build.Object(name + "Props"));
        T handler = Build.Fill(Build.Add<T>(name + "Handler", parts.canvas));
        handler.gameObject.SetActive(false);
        return handler;
    }

    static CoconutGameHandler CoconutGame(GameParts parts, out GameObject props) => Minigame<CoconutGameHandler>(parts, "CoconutGame", out props);
    static BoatGameHandler BoatGame(GameParts parts, out GameObject props) => Minigame<BoatGameHandler>(parts, "BoatGame", out props);
    static PyramidGameHandler PyramidGame(GameParts parts, out GameObject props) => Minigame<PyramidGameHandler>(parts, "PyramidGame", out props);
    static BallGameHandler BallGame(GameParts parts, out GameObject props) => Minigame<BallGameHandler>(parts, "BallGame", out props);
    static TrackGameHandler TrackGame(GameParts parts, out GameObject props) => Minigame<TrackGameHandler>(parts, "TrackGame", out props);
}
