/*
 * Update applies pending changes only when the dirty flag is set. Every Constant.UNFURL_TICK
 * seconds it adds GameState.TEXT_SPEED to characterNumber and sets dirty, so the next frame draws
 * a longer substring. Message stores the text and portrait. Unfurl jumps to the full text. Clear
 * sends an empty message, which hides the background. Because visible is recalculated only inside
 * Update, IsDialoging reflects a Message or Clear call only after the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows dialogue with a portrait, revealing TEXT_SPEED characters every UNFURL_TICK seconds.
/// </summary>
public class Dialoger : MonoBehaviour
{
	// assigned references
	public GameObject background;
	public GameObject[] portraits;
	public Text textRenderer;
    // server generated values
    private string text = "";
    private bool dirty;
    private bool visible;
    private int portraitId;
    private int characterNumber;
    private float unfurlTime;
	
	// Start is called before the first frame update
    void Start()
    {
    	background.SetActive(false);
    	foreach(GameObject portrait in portraits)
    	{
    		portrait.SetActive(false);
    	}
    }
    
    // Update is called once per frame
    void Update()
    {
    	if(dirty)
    	{
    		// With empty text nothing is drawn and the portrait array is not indexed, which is why
    		// Clear can pass portrait -1.
    		visible = !text.Equals("");
    		background.SetActive(visible);
    		if(visible)
    		{
    			textRenderer.text = text.Substring(0, characterNumber);
    			foreach(GameObject portrait in portraits)
    			{
    				portrait.SetActive(false);
    			}
    			portraits[portraitId].SetActive(true);
    		}
    		dirty = false;
    	}
    	if(unfurlTime > 0)
    	{
    		unfurlTime-= Time.deltaTime;
    	}
    	else
    	{
    		if(characterNumber < text.Length)
    		{
    			characterNumber+= GameState.TEXT_SPEED;
    			// Clamped so that Substring never reads past the end. With a length of 10 and a
    			// step of 4, the count goes 4, 8, 10.
    			if(characterNumber > text.Length){characterNumber = text.Length;}
    			dirty = true;
    		}
    		unfurlTime = Constant.UNFURL_TICK;
    	}
   	}
   	
   	// public
   	
   	public void Message(int portraitId, string text)
    {
    	Message(portraitId, text, true);
    }

    public void Message(int portraitId, string text, bool unfurl)
    {
    	this.portraitId = portraitId;
    	// The marker is replaced with a newline before any length is taken, so unfurling and
    	// IsUnfurled count the converted text.
    	this.text = text.Replace("<end/>", "\n");
    	if(unfurl)
    	{
    		characterNumber = 0;
    	}
    	else
    	{
    		// Without unfurl the whole text is shown at the next redraw.
    		characterNumber = this.text.Length;
    	}
    	dirty = true;
    }

	public bool IsDialoging()
	{
		return visible;
	}

	public void Unfurl()
	{
		characterNumber = text.Length;
		dirty = true;
	}
	
	public bool IsUnfurled()
	{
		return characterNumber >= text.Length;
	}

	public void Clear()
    {
    	Message(-1, "");
    }
}
