/*
 * Shows one cell of a square texture grid on the mesh's material. SetUv records the cell, and
 * Update applies the scale and offset only when the cell differs from the last one applied.
 */
using UnityEngine;

public class TextureShower : MonoBehaviour
{
	public int showerSegments;

	private int showerU;
	private int showerV;
	/// <summary>
	/// Starting at -1 makes the first Update apply cell (0, 0).
	/// </summary>
	private int lastShowerU = -1;
	private int lastShowerV = -1;
	private float showerXDivision;
	private float showerYDivision;
	private Material textureShowerMaterial;

	private void Start()
	{
		Initialise();
	}

	public void Initialise()
	{
		textureShowerMaterial = gameObject.GetComponent<MeshRenderer>().material;
		if(showerSegments <= 0)
		{
			showerSegments = 1;
		}
		showerXDivision = 1.0f / showerSegments;
		showerYDivision = 1.0f / showerSegments;
	}

	private void Update()
	{
		if(showerU != lastShowerU || showerV != lastShowerV)
		{
			textureShowerMaterial.SetTextureScale("_MainTex", new Vector2(showerXDivision, showerYDivision));
			// With 4 segments, cell (1, 3) gives scale 0.25 and offset (0.25, 0.75).
			textureShowerMaterial.SetTextureOffset("_MainTex", new Vector2(showerU * showerXDivision, showerV * showerYDivision));
			lastShowerU = showerU;
			lastShowerV = showerV;
		}
	}

	public void SetUv(int u, int v)
	{
		showerU = u;
		showerV = v;
	}
}
