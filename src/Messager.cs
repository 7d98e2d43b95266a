using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sliding message banner: it eases to its anchor when showing text and back to offset when empty.
/// </summary>
public class Messager : MonoBehaviour
{
	// initial config values
	public int offset;
	// assigned references
	public RawImage icon;
    // server generated values
    private string text = "";
    private bool dirty;
    private bool visible;
    private int type;
    // instantiated references
    private Text textRenderer;
    private RectTransform rectTransform;

    // Start is called before the first frame update
    void Start()
    {
    	textRenderer = GetComponentInChildren<Text>();
    	rectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
    	if(dirty)
    	{
    		visible = !text.Equals("");
    		if(visible)
    		{
    			textRenderer.text = text;
    			if(icon != null)
    			{
    				// The icon is an 8 by 8 atlas cell chosen by type, like the bag icons; type -1
    				// shows none.
    				icon.gameObject.SetActive(type >= 0);
    				icon.uvRect = new Rect((type % 8) * 0.125f, (type / 8) * 0.125f, 0.125f, 0.125f);
    			}
    		}
    		dirty = false;
    	}
    	if(visible)
    	{
			// Halving the gap each frame gives a fast ease whose speed depends on frame rate.
			rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, Vector2.zero, 0.5f);
		}
		else
		{
			rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, new Vector2(0.0f, offset), 0.5f);
		}
   }

    public void Message(string text)
    {
    	Message(-1, text);
    }

    public void Message(int type, string text)
    {
    	this.type = type;
    	this.text = text;
    	dirty = true;
    }

    public void Clear()
    {
    	Message("");
    }
}
