/*
 * Rocks the object back and forth about the chosen axes. The tilt is the sine of a steadily
 * advancing angle in degrees, scaled by extent.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
	public Vector3 axes = new Vector3(0.0f, 1.0f, 0.0f);
	public float rateVariance;
	public float extent;
	public float speed;

	private float angle;

	private void Start()
	{
		// Gives each instance a random starting phase.
		angle += Random.Range(-rateVariance, rateVariance);
	}

	private void Update()
	{
		angle += speed * Time.deltaTime;
		transform.localEulerAngles = axes * Mathf.Sin(angle * Mathf.Deg2Rad) * extent;
	}
}
