/*
 * Drives an options menu. Each button handler steps one setting held in GameState, then redraws
 * all four labels in the current language and asks the game handler to reapply volumes. Initialise
 * must be called first, since it finds the GameHandler that every later call uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsHandler : MonoBehaviour
{
	public Text soundLevel;
	public Text musicLevel;
	public Text smiliesLevel;
	public Text uiScale;

	private GameHandler gameHandler;

	public void Initialise()
	{
		gameHandler = GameObject.Find("GameHandler").GetComponent<GameHandler>();
		UpdateLevels();
	}

	private void UpdateLevels()
	{
		soundLevel.text = StringifyLevel(GameState.soundLevel);
		musicLevel.text = StringifyLevel(GameState.musicLevel);
		smiliesLevel.text = StringifyLevel(GameState.smilies ? Constant.LEVEL_ON : Constant.LEVEL_OFF);
		uiScale.text = StringifyScale(GameState.uiScale);
		gameHandler.UpdateVolumes();
	}

	public void CycleSoundLevel()
	{
		// Counts down and wraps to LEVEL_HIGH below zero, so the cycle runs from high toward zero
		// and back.
		GameState.soundLevel--;
		if(GameState.soundLevel < 0)
		{
			GameState.soundLevel = Constant.LEVEL_HIGH;
		}
		UpdateLevels();
	}

	public void CycleMusicLevel()
	{
		GameState.musicLevel--;
		if(GameState.musicLevel < 0)
		{
			GameState.musicLevel = Constant.LEVEL_HIGH;
		}
		UpdateLevels();
	}

	public void CycleSmileyLevel()
	{
		GameState.smilies = !GameState.smilies;
		UpdateLevels();
	}

	public void CycleUiScale()
	{
		GameState.uiScale++;
		// Counts up, and past UI_SCALE_SMALL wraps to UI_SCALE_LARGE.
		if(GameState.uiScale > Constant.UI_SCALE_SMALL)
		{
			GameState.uiScale = Constant.UI_SCALE_LARGE;
		}
		UpdateLevels();
		// Applies the new scale to the interface once the labels show it.
		gameHandler.UpdateUiScale();
	}

	public void Back()
	{
		gameHandler.ToggleOptions();
	}

	private static string StringifyLevel(int level)
	{
		switch(level)
		{
		case Constant.LEVEL_LOW:
			return GameState.language.GetText("levelLow");
		case Constant.LEVEL_HIGH:
			return GameState.language.GetText("levelHigh");
		case Constant.LEVEL_ON:
			return GameState.language.GetText("levelOn");
		}
		// Any level not matched above, including LEVEL_OFF, shows the off text.
		return GameState.language.GetText("levelOff");
	}

	private static string StringifyScale(int scale)
	{
		switch(scale)
		{
		case Constant.UI_SCALE_MEDIUM:
			return GameState.language.GetText("scaleMedium");
		case Constant.UI_SCALE_SMALL:
			return GameState.language.GetText("scaleSmall");
		}
		// Any unmatched scale shows the large text.
		return GameState.language.GetText("scaleLarge");
	}
}
