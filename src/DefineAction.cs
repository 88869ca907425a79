/*
 * Builds one input action map, ControlAgent, in code: a movement value made from W, S, A and D,
 * and three buttons on E, Q and Space. The actions exist once the object is constructed, but
 * Enable must be called before they report any keys, because actions of a disabled map read as
 * idle.
 */
using UnityEngine.InputSystem;

/// <summary>
/// Input actions of the DefineAction asset: one map, ControlAgent.
/// </summary>
public class DefineAction
{
    public readonly ControlAgentActions ControlAgent = new ControlAgentActions();

    public void Enable()
    {
        ControlAgent.map.Enable();
    }

    public class ControlAgentActions
    {
        internal readonly InputActionMap map = new InputActionMap("ControlAgent");
        public readonly InputAction MotCont;
        public readonly InputAction SpeedAdd;
        public readonly InputAction SpeedReduce;
        public readonly InputAction StartGame;

        public ControlAgentActions()
        {
            MotCont = map.AddAction("MotCont", InputActionType.Value);
            // Mode 1 is the composite's Digital mode, so each axis reads -1, 0 or 1 and a diagonal
            // gives (1, 1) rather than a normalized vector.
            MotCont.AddCompositeBinding("2DVector(mode=1)")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            SpeedAdd = map.AddAction("SpeedAdd", InputActionType.Button, "<Keyboard>/e");
            SpeedReduce = map.AddAction("SpeedReduce", InputActionType.Button, "<Keyboard>/q");
            StartGame = map.AddAction("StartGame", InputActionType.Button, "<Keyboard>/space");
        }
    }
}
