/*
 * Bobs the object about its start position along the given axes, offset by the sine of an angle
 * that advances at rate per second.
 */
using UnityEngine;

public class SinPos : MonoBehaviour
{
	public float rate;
	public float extent;
	public float speed;
	public Vector3 axes;

	private float angle;
	private Vector3 startPosition;

	private void Start()
	{
		angle = Random.Range(0, 360);
		startPosition = transform.localPosition;
	}

	private void Update()
	{
		// Mathf.Sin takes radians, so angle is read as radians here.
		float sine = Mathf.Sin(angle);
		speed = Mathf.Cos(angle) * extent;
		float value = sine * extent;
		transform.localPosition = startPosition + new Vector3(axes.x * value, axes.y * value, axes.z * value);
		angle += rate * Time.deltaTime;
	}
}
