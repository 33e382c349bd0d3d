// Stand-in for the Rewired input library (not available here): a player's buttons and axes as
// the host sets them, its controllers and the keyboard's default key map for prompts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        struct Button { public bool held; public int downFrame; }

        readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal readonly List<Controller> owned = new List<Controller>();
        internal Controller lastActive;

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper(this);
        }

        public int id { get; }
        public ControllerHelper controllers { get; }

        /// <summary>True while held, and in the frame of a press even if it was already released.</summary>
        public bool GetButton(string actionName) =>
            buttons.TryGetValue(actionName, out Button b) && (b.held || b.downFrame == Time.frameCount);

        /// <summary>True only in the frame that sees the press.</summary>
        public bool GetButtonDown(string actionName) =>
            buttons.TryGetValue(actionName, out Button b) && b.downFrame == Time.frameCount;

        public Vector2 GetAxis2D(string xAxisActionName, string yAxisActionName) =>
            new Vector2(Axis(xAxisActionName), Axis(yAxisActionName));

        /// <summary>No input event delegates can be added here, so there is nothing to remove.</summary>
        public void ClearInputEventDelegates() { }

        /// <summary>Host: holds or releases an action; a press is seen by the next frame stepped.</summary>
        public void SetButton(string action, bool held)
        {
            buttons.TryGetValue(action, out Button b);
            if (held && !b.held) b.downFrame = Time.frameCount + 1;
            b.held = held;
            buttons[action] = b;
            bool mouseButton = ControllerMap.KeyboardDefault.TryGetValue(action, out string key) && key.EndsWith("Mouse Button");
            ReInput.MarkActive(this, id == ReInput.KeyboardMousePlayerId ? (mouseButton ? ReInput.mouse : ReInput.keyboard) : Pad());
        }

        /// <summary>Host: sets an axis ("hori", "vert", "horiright", "vertright") to a value in -1..1.</summary>
        public void SetAxis(string axis, float value)
        {
            axes[axis] = Mathf.Clamp(value, -1f, 1f);
            ReInput.MarkActive(this, id == ReInput.KeyboardMousePlayerId ? ReInput.keyboard : Pad());
        }

        float Axis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0f;

        Controller Pad() => owned.OfType<Joystick>().FirstOrDefault();

        public sealed class ControllerHelper
        {
            readonly Player player;

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(player);
            }

            public MapHelper maps { get; }
            public IEnumerable<Controller> Controllers => player.owned;
            public IEnumerable<Joystick> Joysticks => player.owned.OfType<Joystick>();

            /// <summary>The player's controller used last, or null before any use.</summary>
            public Controller GetLastActiveController() => player.lastActive;

            public sealed class MapHelper
            {
                readonly Player player;

                internal MapHelper(Player player) { this.player = player; }

                /// <summary>Only the keyboard has a map here, ("Default", "Default"); anything else gives null.</summary>
                public ControllerMap GetMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName)
                {
                    bool found = controllerType == ControllerType.Keyboard && categoryName == "Default" && layoutName == "Default"
                        && player.owned.Any(c => c.type == controllerType && c.id == controllerId);
                    return found ? new ControllerMap(ControllerMap.KeyboardDefault) : null;
                }
            }
        }
    }

    public sealed class ControllerMap
    {
        /// <summary>The keyboard's default binding of each action to the name of its key.</summary>
        internal static readonly Dictionary<string, string> KeyboardDefault = new Dictionary<string, string>
        {
            { "jump", "Space" }, { "dash", "Left Shift" }, { "shoot", "Left Mouse Button" }, { "drop", "E" },
            { "select", "Enter" }, { "cancel", "Backspace" }, { "pause", "Escape" },
        };

        readonly Dictionary<string, string> bindings;

        internal ControllerMap(Dictionary<string, string> bindings) { this.bindings = bindings; }

        public IEnumerable<ActionElementMap> ElementMapsWithAction(string actionName)
        {
            if (actionName != null && bindings.TryGetValue(actionName, out string element))
                yield return new ActionElementMap(element);
        }
    }

    public sealed class ActionElementMap
    {
        internal ActionElementMap(string elementIdentifierName) { this.elementIdentifierName = elementIdentifierName; }

        public bool enabled => true;
        public string elementIdentifierName { get; }
    }
}
