// Stand-in for the Rewired input library (not available here): controllers with their
// connection state and last active time; none has an extension.
using UnityEngine;

namespace Rewired
{
    public class Controller
    {
        internal double lastActive;

        internal Controller(ControllerType type, int id)
        {
            this.type = type;
            this.id = id;
        }

        public ControllerType type { get; }
        public int id { get; }
        public bool isConnected { get; internal set; } = true;

        /// <summary>ReInput.time.unscaledTime of the last use; 0 if never used.</summary>
        public double GetLastTimeActive() => lastActive;

        /// <summary>The extension of that kind: null, as no controller here has one.</summary>
        public T GetExtension<T>() where T : class => null;
    }

    public sealed class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0) { }
    }

    public sealed class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0) { }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id) : base(ControllerType.Joystick, id) { }
    }
}

namespace Rewired.ControllerExtensions
{
    public interface IDualShock4Extension
    {
        void SetLightColor(Color color);
    }
}
