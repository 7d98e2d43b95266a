using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes, built the way their scene files would hold them, registered with the engine stand-in.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("Title", Title);
        EngineLoop.RegisterScene("Game", Game);
        EngineLoop.RegisterScene("MapEditor", MapEditor);
    }

    /// <summary>The screen-space canvas every scene's UI hangs under.</summary>
    static Transform Canvas()
    {
        Build.Add<EventSystem>("EventSystem");
        return Build.Object("Canvas", null, true).transform;
    }

    /// <summary>The message banner, at the top of the screen; it hides by sliding up past the edge.</summary>
    static Messager Messager(Transform canvas)
    {
        Transform top = Build.Object("Top", canvas).transform;
        top.localPosition = new Vector3(0, Screen.height - 120, 0);
        Messager messager = Build.Add<Messager>("Messager", top);
        messager.offset = 150;
        Build.Label("Text", messager.transform);
        messager.icon = Build.Add<RawImage>("Icon", messager.transform);
        messager.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, messager.offset);
        return messager;
    }

    static void Title()
    {
        var camera = Build.Add<Camera>("Main Camera");
        camera.transform.localPosition = new Vector3(0, 1, -10);
        Transform canvas = Canvas();
        TitleHandler title = Build.Add<TitleHandler>("TitleHandler");
        title.messageTime = 3;
        title.title = Build.Label("Title", canvas, "Island Resort").gameObject;
        title.beginButton = Build.Button("Begin", canvas, "Begin", title.Play);
        title.continueButton = Build.Button("Continue", canvas, "Continue", title.Play);
        title.continueButtonSubText = Build.Label("SubText", title.continueButton.transform);
        title.eraseButton = Build.Button("Erase", canvas, "Erase", title.OpenErase);
        title.sureBox = Build.Object("SureBox", canvas);
        Build.Label("Question", title.sureBox.transform, "Erase this save?");
        title.eraseTitle = Build.Label("EraseTitle", title.sureBox.transform);
        Build.Button("Yes", title.sureBox.transform, "Erase", title.Erase);
        Build.Button("No", title.sureBox.transform, "Cancel", title.CancelErase);
        title.loading = Build.Label("Loading", canvas, "Loading...").gameObject;
        title.creditsButton = Build.Button("Credits", canvas, "Credits", title.OpenCredits);
        title.creditsBox = Build.Object("CreditsBox", canvas);
        Build.Label("Credits", title.creditsBox.transform, "Music and sounds from Pixabay");
        Build.Button("Thanks", title.creditsBox.transform, "Thanks", title.ThankPixabay);
        Build.Button("Back", title.creditsBox.transform, "Back", title.CancelCredits);
        title.musicPlayer = title.gameObject.AddComponent<AudioSource>();
        title.musicPlayer.clip = Build.Clip("menu");
        title.musicPlayer.loop = true;
        title.musicPlayer.Play();
        title.messager = Messager(canvas);
    }
}
