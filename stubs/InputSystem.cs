// Stand-in for the engine's input system: actions that read a stand-in keyboard whose keys a caller holds down.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    /// <summary>
    /// The keys held down, named as a binding names them after "&lt;Keyboard&gt;/": "w", "space".
    /// </summary>
    public static class Keyboard
    {
        public static readonly HashSet<string> held = new HashSet<string>();
    }

    public class InputActionMap
    {
        internal bool enabled;

        public InputActionMap(string name)
        {
        }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            InputAction action = new InputAction(this);
            if (binding != null)
            {
                action.bindings[""] = binding;
            }
            return action;
        }

        public void Enable() => enabled = true;
    }

    public class InputAction
    {
        private readonly InputActionMap map;
        // Binding paths by composite part; "" for a plain binding.
        internal readonly Dictionary<string, string> bindings = new Dictionary<string, string>();

        internal InputAction(InputActionMap map) => this.map = map;

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        /// <summary>
        /// Reads the composite as "2DVector(mode=1)" does: each component is -1, 0 or 1.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)new Vector2(Held("Right") - Held("Left"), Held("Up") - Held("Down"));

        public bool IsPressed() => Held("") == 1f;

        private float Held(string part) => map.enabled && bindings.TryGetValue(part, out string path) && Keyboard.held.Contains(path.Substring(path.IndexOf('/') + 1)) ? 1f : 0f;
    }

    public struct CompositeSyntax
    {
        private readonly InputAction action;

        internal CompositeSyntax(InputAction action) => this.action = action;

        public CompositeSyntax With(string name, string binding)
        {
            action.bindings[name] = binding;
            return this;
        }
    }
}
