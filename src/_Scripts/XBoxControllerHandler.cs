/*
 * Static helpers that report whether a gamepad face button or the Start button went down this
 * frame. Each method maps a zero-based controller number from 0 to 3 onto the Joystick1 to
 * Joystick4 key codes for one button index. Any other number throws a UnityException.
 * Input.GetKeyDown is true only on the frame the button goes down, so a press can be missed if
 * this is polled from FixedUpdate.
 */
using UnityEngine;

public class XBoxControllerHandler : MonoBehaviour
{

    /// <summary>
    /// Checks button index 2 on the chosen joystick; controller 0 maps to Joystick1Button2.
    /// </summary>
    public static bool XButtonDown(int controllerNr)
    {
        switch (controllerNr)
        {
            case 0: return Input.GetKeyDown(KeyCode.Joystick1Button2);
            case 1: return Input.GetKeyDown(KeyCode.Joystick2Button2);
            case 2: return Input.GetKeyDown(KeyCode.Joystick3Button2);
            case 3: return Input.GetKeyDown(KeyCode.Joystick4Button2);
            default: throw new UnityException("Unhandled controller nr");
        }
    }

    /// <summary>
    /// Checks button index 0; controller 3 maps to Joystick4Button0.
    /// </summary>
    public static bool AButtonDown(int controllerNr)
    {
        switch (controllerNr)
        {
            case 0: return Input.GetKeyDown(KeyCode.Joystick1Button0);
            case 1: return Input.GetKeyDown(KeyCode.Joystick2Button0);
            case 2: return Input.GetKeyDown(KeyCode.Joystick3Button0);
            case 3: return Input.GetKeyDown(KeyCode.Joystick4Button0);
            default: throw new UnityException("Unhandled controller nr");
        }
    }

    /// <summary>
    /// Checks button index 1 on the chosen joystick.
    /// </summary>
    public static bool BButtonDown(int controllerNr)
    {
        switch (controllerNr)
        {
            case 0: return Input.GetKeyDown(KeyCode.Joystick1Button1);
            case 1: return Input.GetKeyDown(KeyCode.Joystick2Button1);
            case 2: return Input.GetKeyDown(KeyCode.Joystick3Button1);
            case 3: return Input.GetKeyDown(KeyCode.Joystick4Button1);
            default: throw new UnityException("Unhandled controller nr");
        }
    }

    /// <summary>
    /// Checks button index 3 on the chosen joystick.
    /// </summary>
    public static bool YButtonDown(int controllerNr)
    {
        switch (controllerNr)
        {
            case 0: return Input.GetKeyDown(KeyCode.Joystick1Button3);
            case 1: return Input.GetKeyDown(KeyCode.Joystick2Button3);
            case 2: return Input.GetKeyDown(KeyCode.Joystick3Button3);
            case 3: return Input.GetKeyDown(KeyCode.Joystick4Button3);
            default: throw new UnityException("Unhandled controller nr");
        }
    }

    /// <summary>
    /// Checks button index 7. A controller number outside 0 to 3 throws instead of returning false,
    /// so callers need a valid controllerNr.
    /// </summary>
    public static bool StartButtonDown(int controllerNr)
    {
        switch (controllerNr)
        {
            case 0: return Input.GetKeyDown(KeyCode.Joystick1Button7);
            case 1: return Input.GetKeyDown(KeyCode.Joystick2Button7);
            case 2: return Input.GetKeyDown(KeyCode.Joystick3Button7);
            case 3: return Input.GetKeyDown(KeyCode.Joystick4Button7);
            default: throw new UnityException("Unhandled controller nr");
        }
    }
}
