/*
 * Holds eight input actions, each bound to one gamepad control by path, and switches them on and
 * off together. Enable and Disable on the outer class pass to ControlsActions, which loops over
 * the All array. An action that is added here but left out of All is never enabled.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The input actions of the project's Controls map, as Unity generates them from the input
/// actions asset: each action is bound to one gamepad control.
/// </summary>
public class PlayerControls
{
    public ControlsActions Controls { get; } = new ControlsActions();

    public void Enable() => Controls.Enable();

    public void Disable() => Controls.Disable();

    public class ControlsActions
    {
        public InputAction Move { get; } = new InputAction("Move", binding: "<Gamepad>/leftStick");
        public InputAction Look { get; } = new InputAction("Look", binding: "<Gamepad>/rightStick");
        public InputAction Fire { get; } = new InputAction("Fire", binding: "<Gamepad>/rightTrigger");
        public InputAction RightBumper { get; } = new InputAction("RightBumper", binding: "<Gamepad>/rightShoulder");
        public InputAction LeftBumper { get; } = new InputAction("LeftBumper", binding: "<Gamepad>/leftShoulder");
        public InputAction Sprint { get; } = new InputAction("Sprint", binding: "<Gamepad>/leftTrigger");
        public InputAction holdConsume { get; } = new InputAction("holdConsume", binding: "<Gamepad>/buttonNorth");
        public InputAction Pause { get; } = new InputAction("Pause", binding: "<Gamepad>/start");

        /// <summary>
        /// A new array is built on each use; the properties keep returning the same action objects.
        /// </summary>
        InputAction[] All => new[] { Move, Look, Fire, RightBumper, LeftBumper, Sprint, holdConsume, Pause };

        public void Enable()
        {
            foreach (var action in All) action.Enable();
        }

        public void Disable()
        {
            foreach (var action in All) action.Disable();
        }
    }
}
