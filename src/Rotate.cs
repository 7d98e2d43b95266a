/*
 * Spins the object about the given axes at rate degrees per second, with a random offset to each
 * instance's rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
	public Vector3 axes = new Vector3(0.0f, 1.0f, 0.0f);
	public float rate;
	public float rateVariance;

	private void Start()
	{
		rate += Random.Range(-rateVariance, rateVariance);
	}

	private void Update()
	{
		transform.Rotate(axes, rate * Time.deltaTime);
	}
}
