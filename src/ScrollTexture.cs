/*
 * Scrolls the main texture offset of the assigned material by the per-second rates each frame.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour
{
	public float rateU;
	public float rateV;
	public Material mat;

	private float scrollU;
	private float scrollV;

	private void Update()
	{
		scrollU += rateU * Time.deltaTime;
		scrollV += rateV * Time.deltaTime;
		// Shifts each offset by one whole texture when it leaves the 0 to 1 range.
		if(scrollU < 0.0f)
		{
			scrollU += 1.0f;
		}
		else if(scrollU > 1.0f)
		{
			scrollU -= 1.0f;
		}
		if(scrollV < 0.0f)
		{
			scrollV += 1.0f;
		}
		else if(scrollV > 1.0f)
		{
			scrollV -= 1.0f;
		}
		mat.SetTextureOffset("_MainTex", new Vector2(scrollU, scrollV));
	}
}
