/*
 * Swaps the renderer's material to the next list entry every interval seconds while playing,
 * wrapping to the first. Start plays at once, and Stop rewinds the index.
 */
using UnityEngine;

public class CycleMaterial : MonoBehaviour
{
	public float interval;
	public Material[] materials;

	private bool playing;
	private int materialIndex;
	private float time;
	private Renderer thisRenderer;

	private void Start()
	{
		thisRenderer = GetComponent<Renderer>();
		Play();
	}

	private void Update()
	{
		time += Time.deltaTime;
		if(time >= interval)
		{
			// Resets to zero rather than subtracting, so any surplus frame time is dropped.
			time = 0.0f;
			if(playing)
			{
				materialIndex++;
				if(materialIndex >= materials.Length)
				{
					materialIndex = 0;
				}
				thisRenderer.material = materials[materialIndex];
			}
		}
	}

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		materialIndex = 0;
		playing = false;
	}
}
