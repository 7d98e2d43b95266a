/*
 * Drifts its object along +y at speed units per second from a random x in [minX, maxX]; above maxY
 * it wraps to minY at a new random x, keeping z.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

	public float speed;

	public float minX;
	public float maxX;
	public float minY;
	public float maxY;

	private Vector3 moveVector;

	void Start () {

		moveVector = new Vector3(0f, speed, 0f);

		transform.localPosition = new Vector3(Random.Range(minX, maxX), transform.localPosition.y, transform.localPosition.z);

	}
	
	void Update () {

		transform.Translate(moveVector * Time.deltaTime);

		if (transform.localPosition.y > maxY) {

			transform.localPosition = new Vector3(Random.Range(minX, maxX), minY, transform.localPosition.z);

		}

	}

}
