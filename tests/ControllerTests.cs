/*
 * Checks that controller index n reads the buttons of joystick n + 1, and that an out-of-range
 * index throws UnityException.
 */
using UnityEngine;
using Xunit;

public class ControllerTests
{
	[Fact]
	public void ButtonsReadTheirControllersKeys()
	{
		Program.Start();
		// Joystick2 is controller index 1, and Button3 is its Y button.
		Program.Run("press Joystick2Button3");
		Program.Run("wait 0.02");
		Assert.True(XBoxControllerHandler.YButtonDown(1));
		Assert.False(XBoxControllerHandler.YButtonDown(0));
		Assert.False(XBoxControllerHandler.AButtonDown(1));
		Assert.Throws<UnityException>(() => XBoxControllerHandler.StartButtonDown(4));
	}
}
