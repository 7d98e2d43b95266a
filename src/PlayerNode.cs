/*
 * Moves a map marker to follow the player. Update watches GameState's flash flag and grid
 * position, and on a position change the marker jumps to the location paired with the zone holding
 * the player. The marker's atlas cell is reselected when the character frame changes. Initialise
 * must run before the first position change, since it caches the icon components UpdateIcon uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNode : MonoBehaviour
{
	/// <summary>
	/// Each zone is an inclusive rectangle: x and y are the minimum player X and Z, and z and w the
	/// maximum. iconLocations is indexed in parallel.
	/// </summary>
	public Vector4[] zones;
	public Transform[] iconLocations;
	public GameObject icon;

	private bool lastFlash;
	private int lastPlayerX;
	private int lastPlayerZ;
	private int lastCharacterFrame;
	private RectTransform iconTransform;
	private RawImage iconImage;
	private PlayerHandler playerHandler;

	private void Start()
	{
		playerHandler = GameObject.Find("PlayerHandler").GetComponent<PlayerHandler>();
	}

	public void Initialise()
	{
		iconTransform = icon.GetComponent<RectTransform>();
		iconImage = icon.GetComponent<RawImage>();
		UpdateIcon();
	}

	private void Update()
	{
		if(GameState.flash != lastFlash)
		{
			icon.SetActive(GameState.flash);
			lastFlash = GameState.flash;
		}
		if(GameState.playerX != lastPlayerX || GameState.playerZ != lastPlayerZ)
		{
			UpdateIcon();
			lastPlayerX = GameState.playerX;
			lastPlayerZ = GameState.playerZ;
		}
	}

	private void UpdateIcon()
	{
		for(int i = 0; i < zones.Length; i++)
		{
			Vector4 zone = zones[i];
			// Every matching zone is applied in order, so the last match wins where zones overlap.
			if(GameState.playerX >= zone.x && GameState.playerZ >= zone.y && GameState.playerX <= zone.z && GameState.playerZ <= zone.w)
			{
				iconTransform.localPosition = iconLocations[i].localPosition;
			}
		}
		if(GameState.characterFrame != lastCharacterFrame)
		{
			lastCharacterFrame = GameState.characterFrame;
			// Each case picks a one-eighth square cell in the atlas column at U 0.625. Any other
			// frame uses the default cell.
			switch(GameState.characterFrame)
			{
			case Constant.CHARACTER_FRAME_MOON:
				iconImage.uvRect = new Rect(0.625f, 0.375f, 0.125f, 0.125f);
				break;
			case Constant.CHARACTER_FRAME_DAN:
				iconImage.uvRect = new Rect(0.625f, 0.625f, 0.125f, 0.125f);
				break;
			case Constant.CHARACTER_FRAME_ROB:
				iconImage.uvRect = new Rect(0.625f, 0.875f, 0.125f, 0.125f);
				break;
			default:
				iconImage.uvRect = new Rect(0.625f, 0.125f, 0.125f, 0.125f);
				break;
			}
		}
	}
}
