/*
 * Draws a character on this Renderer by choosing one of four materials and animating it through
 * TextureShower. The material follows GameState.characterFrame, or, with invert or invert2 set,
 * the frame of one of the three other players chosen by squared distance from the player's tile.
 * It is chosen again only on frames where GameState.characterFrame changes. Separately, a timer
 * flips between two run frames, which the running and jumping flags use.
 */
using UnityEngine;

public class PlayerAvatar : MonoBehaviour
{
    private const int CHARACTER_FRAME_NULL = 0;
    private const int CHARACTER_FRAME_IDLE = 1;
    private const int CHARACTER_ROW_IDLE = 0;
    private const int CHARACTER_ROW_WALKING = 1;

    public bool invert;
    public bool invert2;
    public bool running;
    public bool backwards;
    public bool jumping;
    public float runFrameTime;
    public Material mush;
    public Material moon;
    public Material dan;
    public Material rob;

    private bool runFrame;
    private bool lastRunFrame;
    private int lastCharacterFrame;
    private float runFrameTick;
    private Renderer thisRenderer;
    private TextureShower textureShower;

    private void Start()
    {
        // -1 forces a material choice on the first Update unless GameState.characterFrame is
        // itself -1.
        lastCharacterFrame = -1;
        thisRenderer = GetComponent<Renderer>();
        textureShower = GetComponent<TextureShower>();
    }

    private void Update()
    {
        if (GameState.characterFrame != lastCharacterFrame)
        {
            if (invert)
            {
                // Squared distances order the same way as real distances without needing a square
                // root. All three other-player handlers must be set for this to work.
                var dist0 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler1.GetX(), GameState.playerZ - GameState.otherPlayerHandler1.GetZ()));
                var dist1 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler2.GetX(), GameState.playerZ - GameState.otherPlayerHandler2.GetZ()));
                var dist2 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler3.GetX(), GameState.playerZ - GameState.otherPlayerHandler3.GetZ()));

                // The nearest player wins. When dist0 equals dist1, the choice falls to comparing
                // dist1 with dist2, and a tie there goes to the third player.
                if (dist0 < dist1)
                {
                    if (dist0 < dist2)
                    {
                        SwitchCharacterFrame(GameState.otherPlayerHandler1.GetCharacterFrame());
                    }
                    else
                    {
                        SwitchCharacterFrame(GameState.otherPlayerHandler3.GetCharacterFrame());
                    }
                }
                else if (dist1 < dist2)
                {
                    SwitchCharacterFrame(GameState.otherPlayerHandler2.GetCharacterFrame());
                }
                else
                {
                    SwitchCharacterFrame(GameState.otherPlayerHandler3.GetCharacterFrame());
                }
            }
            else if (invert2)
            {
                var dist0 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler1.GetX(), GameState.playerZ - GameState.otherPlayerHandler1.GetZ()));
                var dist1 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler2.GetX(), GameState.playerZ - GameState.otherPlayerHandler2.GetZ()));
                var dist2 = Vector2.SqrMagnitude(new Vector2(GameState.playerX - GameState.otherPlayerHandler3.GetX(), GameState.playerZ - GameState.otherPlayerHandler3.GetZ()));

                // Example: with distances 1, 4 and 9 this picks player 2's frame; with 1, 4 and 1
                // it picks player 1; whenever dist0 is not below dist1 it picks player 3.
                if (dist0 < dist1)
                {
                    if (dist0 < dist2)
                    {
                        SwitchCharacterFrame(GameState.otherPlayerHandler2.GetCharacterFrame());
                    }
                    else
                    {
                        SwitchCharacterFrame(GameState.otherPlayerHandler1.GetCharacterFrame());
                    }
                }
                else
                {
                    SwitchCharacterFrame(GameState.otherPlayerHandler3.GetCharacterFrame());
                }
            }
            else
            {
                SwitchCharacterFrame(GameState.characterFrame);
            }

            lastCharacterFrame = GameState.characterFrame;
        }

        runFrameTick += Time.deltaTime;

        // runFrame flips once per runFrameTime whichever pose is shown.
        if (runFrameTick >= runFrameTime)
        {
            runFrame = !runFrame;
            runFrameTick = 0f;
        }

        if (jumping)
        {
            // While jumping, the frame stays on the last one shown while running, since
            // lastRunFrame is updated only in the running branch.
            textureShower.SetUv(lastRunFrame ? CHARACTER_FRAME_NULL : CHARACTER_FRAME_IDLE, CHARACTER_ROW_WALKING);
        }
        else if (running)
        {
            textureShower.SetUv(runFrame ? CHARACTER_FRAME_NULL : CHARACTER_FRAME_IDLE, CHARACTER_ROW_WALKING);
            lastRunFrame = runFrame;
        }
        else
        {
            // When idle, backwards picks the second column of row 0.
            textureShower.SetUv(backwards ? CHARACTER_FRAME_IDLE : CHARACTER_FRAME_NULL, CHARACTER_ROW_IDLE);
        }
    }

    private void SwitchCharacterFrame(int characterFrame)
    {
        switch (characterFrame)
        {
            case Constant.CHARACTER_FRAME_MUSH:
                thisRenderer.material = mush;
                break;

            case Constant.CHARACTER_FRAME_MOON:
                thisRenderer.material = moon;
                break;

            case Constant.CHARACTER_FRAME_DAN:
                thisRenderer.material = dan;
                break;

            case Constant.CHARACTER_FRAME_ROB:
                thisRenderer.material = rob;
                break;

            // Any frame value other than the four characters shows the mush material.
            default:
                thisRenderer.material = mush;
                break;
        }

        // This runs after every material swap and before SetUv is called later in the same Update.
        textureShower.Initialise();
    }
}
