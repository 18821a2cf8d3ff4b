// Stands in for the Unity engine's input system: a gamepad whose controls the host sets by name,
// and actions bound to them by path (written here, not Unity's code).
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    // Looked up by the scripts only
    public class PlayerInput : MonoBehaviour { }

    public static class Gamepad
    {
        static readonly string[] controls = { "leftStick", "rightStick", "dpad", "buttonSouth", "buttonNorth", "buttonEast",
            "buttonWest", "leftShoulder", "rightShoulder", "leftTrigger", "rightTrigger", "start", "select" };
        static Dictionary<string, Vector2> held = new Dictionary<string, Vector2>();
        static Dictionary<string, Vector2> current = new Dictionary<string, Vector2>();
        static Dictionary<string, Vector2> previous = new Dictionary<string, Vector2>();

        // Holds a control at a value (a button at 1,0) from the next frame on; false for a control the pad lacks
        public static bool Set(string control, Vector2 value)
        {
            if (System.Array.IndexOf(controls, control) < 0) return false;
            held[control] = value;
            return true;
        }

        public static void ReleaseAll() => held.Clear();

        internal static void BeginFrame()
        {
            previous = current;
            current = new Dictionary<string, Vector2>(held);
        }

        internal static void Reset()
        {
            held.Clear();
            current.Clear();
            previous.Clear();
        }

        internal static Vector2 Read(string path, bool lastFrame = false) =>
            (lastFrame ? previous : current).TryGetValue(path.Substring(path.IndexOf('/') + 1), out var v) ? v : Vector2.zero;
    }

    public class InputAction
    {
        readonly string path;
        bool enabled;

        public InputAction(string name = null, string binding = null) { path = binding; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public T ReadValue<T>() where T : struct => (T)(object)(enabled ? Gamepad.Read(path) : Vector2.zero);

        // a button is down from half way
        public bool IsPressed() => enabled && Gamepad.Read(path).magnitude >= 0.5f;

        public bool WasPressedThisFrame() => IsPressed() && Gamepad.Read(path, true).magnitude < 0.5f;
    }
}
