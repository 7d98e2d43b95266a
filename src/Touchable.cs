/*
 * A Text subclass whose Awake does only the base Text setup.
 */
using UnityEngine.UI;

public class Touchable : Text
{
	protected override void Awake()
	{
		base.Awake();
	}
}
