// Stand-in for the Rewired input library (not available here): controllers with their
// connection state, last active time and, for a DualShock 4 joystick, the light-bar extension.
using UnityEngine;

namespace Rewired
{
    public class Controller
    {
        internal double lastActive;
        readonly object extension;

        internal Controller(ControllerType type, int id, object extension = null)
        {
            this.type = type;
            this.id = id;
            this.extension = extension;
        }

        public ControllerType type { get; }
        public int id { get; }
        public bool isConnected { get; internal set; } = true;

        /// <summary>ReInput.time.unscaledTime of the last use; 0 if never used.</summary>
        public double GetLastTimeActive() => lastActive;

        /// <summary>The extension of that kind, or null if this controller has none.</summary>
        public T GetExtension<T>() where T : class => extension as T;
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
        internal Joystick(int id, bool dualShock4)
            : base(ControllerType.Joystick, id, dualShock4 ? new ControllerExtensions.DualShock4Extension() : null) { }
    }
}

namespace Rewired.ControllerExtensions
{
    public interface IDualShock4Extension
    {
        void SetLightColor(Color color);
    }

    public sealed class DualShock4Extension : IDualShock4Extension
    {
        internal DualShock4Extension() { }

        /// <summary>The colour last sent to the light bar (black until set).</summary>
        public Color lightColor { get; private set; } = new Color(0f, 0f, 0f, 1f);

        public void SetLightColor(Color color) => lightColor = color;
    }
}
