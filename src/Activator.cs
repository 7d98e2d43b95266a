/*
 * Activator: when the object starts, switches the PC and any-platform lists on or off in order, so
 * an object in a hide list and a later show list ends active.
 */
using UnityEngine;

public class Activator : MonoBehaviour
{
	public GameObject[] hideOnAndroidAwake;
	public GameObject[] showOnAndroidAwake;
	public GameObject[] hideOnPcAwake;
	public GameObject[] showOnPcAwake;
	public GameObject[] hideOnAnyAwake;
	public GameObject[] showOnAnyAwake;

	/// <summary>
	/// Set after the first Start so the toggling is not repeated.
	/// </summary>
	private bool hasRun;

	private void Start()
	{
		if(!hasRun)
		{
			foreach(GameObject toHide in hideOnPcAwake)
			{
				toHide.SetActive(false);
			}
			foreach(GameObject toShow in showOnPcAwake)
			{
				toShow.SetActive(true);
			}
			foreach(GameObject toHide in hideOnAnyAwake)
			{
				toHide.SetActive(false);
			}
			foreach(GameObject toShow in showOnAnyAwake)
			{
				toShow.SetActive(true);
			}
		}
		hasRun = true;
	}
}
