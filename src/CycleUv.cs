/*
 * Steps a material's texture offset through a grid of sprite-sheet cells on a timer, starting from
 * a random cell. If destroyAfter is set, it destroys the object once the sheet wraps. Start must
 * run before Update, since it fetches the material and computes the cell sizes.
 */
using UnityEngine;

public class CycleUv : MonoBehaviour
{
	public bool destroyAfter;
	public int xSegments;
	public int ySegments;
	public float interval;

	private bool playing;
	private int u;
	private int v;
	private float time;
	private float uActual;
	private float vActual;
	private float xDivision;
	private float yDivision;
	private Material mat;

	private void Start()
	{
		mat = GetComponent<Renderer>().material;
		mat.SetTextureOffset("_MainTex", Vector2.zero);
		// The random start is picked before the counts are clamped, so a zero or negative count
		// leaves its index at 0.
		if(xSegments > 1)
		{
			u = Random.Range(0, xSegments);
		}
		if(ySegments > 1)
		{
			v = Random.Range(0, ySegments);
		}
		if(xSegments <= 0)
		{
			xSegments = 1;
		}
		if(ySegments <= 0)
		{
			ySegments = 1;
		}
		// Cell size as a fraction of the texture: with 4 x segments each cell is 0.25 wide.
		xDivision = 1.0f / xSegments;
		yDivision = 1.0f / ySegments;
		Play();
	}

	private void Update()
	{
		time += Time.deltaTime;
		if(time >= interval)
		{
			time = 0.0f;
			if(playing)
			{
				// Runs along the row first and then steps to the next row. It is destroyed after
				// the whole sheet.
				if(xSegments > 1)
				{
					u++;
					if(u >= xSegments)
					{
						u = 0;
						if(ySegments > 1)
						{
							v++;
							if(v >= ySegments)
							{
								v = 0;
								if(destroyAfter)
								{
									Destroy(gameObject);
								}
							}
						}
						else if(destroyAfter)
						{
							Destroy(gameObject);
						}
					}
				}
				else if(ySegments > 1)
				{
					v++;
					if(v >= ySegments)
					{
						v = 0;
						if(destroyAfter)
						{
							Destroy(gameObject);
						}
					}
				}
				// Cell (2, 1) on a 4 by 2 sheet gives offset (0.5, 0.5).
				mat.SetTextureOffset("_MainTex", new Vector2(u * xDivision, v * yDivision));
			}
		}
	}

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		u = 0;
		v = 0;
		playing = false;
	}

	public bool IsDone()
	{
		// True on the last cell: with 4 by 2 segments, that is u 3 and v 1.
		return u >= (xSegments - 1) && v >= (ySegments - 1);
	}
}
