using UnityEngine;

/// <summary>
/// Moves a sprite across the screen forever; the sign of speed sets the direction.
/// </summary>
public class WindsurferHandler : MonoBehaviour
{
	// initial config values
    public float speed;
    public float minY;
    public float maxY;
    // server generated values
    private Vector3 windsurferVector;
    
    // Start is called before the first frame update
    void Start()
    {
		windsurferVector = new Vector3(speed, 0.0f, 0.0f);
        if(speed > 0.0f)
        {
			transform.localPosition = new Vector3(-15.0f, Random.Range(minY, maxY), -0.35f);
		}
		else
		{
			transform.localPosition = new Vector3(15.0f, Random.Range(minY, maxY), -0.35f);
		}
    }

    // Update is called once per frame
    void Update()
    {
    	transform.Translate(windsurferVector * Time.deltaTime);
    	// Respawns 5 units beyond the entry edge, at a new random height, after passing the far
    	// edge at plus or minus 20.
    	if(speed > 0.0f)
    	{
    		if(transform.localPosition.x > 20.0f)
    		{
    			transform.localPosition = new Vector3(-15.0f, Random.Range(minY, maxY), -0.35f);
    		}
    	}
    	else
    	{
    		if(transform.localPosition.x < -20.0f)
    		{
    			transform.localPosition = new Vector3(15.0f, Random.Range(minY, maxY), -0.35f);
    		}
    	}
    }
}
