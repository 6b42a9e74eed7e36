/*
 * Drives the main menu (level 0) and the info screens (level 2) with scripted input. The checks
 * cover which level loads, how the highlight moves and wraps, and how the info screens step
 * forward.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class MenuTests
{
	/// <summary>
	/// Image colour of the highlighted button; buttons that are not highlighted are white.
	/// </summary>
	static readonly Color selected = new Color(1, 0.8f, 0, 1);

	[Fact]
	public void MenuLoadsTheArenaAndTheInfoScreens()
	{
		Play(0, "press Joystick1Button0", "wait 0.04");
		Assert.Equal(1, Application.loadedLevel);
		// One push up moves the highlight to the second button, which loads level 2.
		Play(0, "axis Vertical 1", "wait 0.04", "axis Vertical 0", "press Joystick1Button0", "wait 0.04");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void HighlightWrapsAroundBothWaysOneStepAPushAndTheThirdButtonDoesNothing()
	{
		// Pushing down from the first button wraps the highlight to Quit, the last button.
		Play(0, "axis Vertical -1", "wait 0.1");
		Assert.Equal(selected, Find("Quit").GetComponent<Image>().color);
		Assert.Equal(Color.white, Find("Play").GetComponent<Image>().color);
		// Pressing A on Quit leaves the menu at level 0.
		Run("press Joystick1Button0", "wait 0.04");
		Assert.Equal(0, Application.loadedLevel);
		// The axis has to return to 0 between pushes. The next push up wraps from Quit forward to
		// Play.
		Run("axis Vertical 0", "wait 0.02", "axis Vertical 1", "wait 0.02");
		Assert.Equal(selected, Find("Play").GetComponent<Image>().color);
	}

	[Fact]
	public void InfoScreensShowOneScreenAPressThenGoBackToTheMenu()
	{
		Play(2, "press Joystick1Button0", "wait 0.2");
		Assert.False(Find("InfoScreen1").GetComponent<Image>().enabled);
		Assert.True(Find("InfoScreen2").GetComponent<Image>().enabled);
		Assert.False(Find("InfoScreen3").GetComponent<Image>().enabled);
		// Two more presses pass the third screen and return to the menu.
		Run("press Joystick1Button0", "wait 0.2", "press Joystick1Button0", "wait 0.2");
		Assert.Equal(0, Application.loadedLevel);
		// Loading level 2 again starts from the first screen, so one press shows screen 2 once
		// more.
		Play(2, "press Joystick1Button0", "wait 0.2");
		Assert.True(Find("InfoScreen2").GetComponent<Image>().enabled);
	}
}
