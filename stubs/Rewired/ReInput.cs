// Stand-in for the Rewired input library (not available here): five players, 4 owning the
// keyboard and mouse, 0-3 one joystick each, fed by the host between frames.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public static class ReInput
    {
        /// <summary>The player that owns the keyboard and the mouse.</summary>
        public const int KeyboardMousePlayerId = 4;

        static readonly Player[] all = Enumerable.Range(0, 5).Select(i => new Player(i)).ToArray();
        internal static readonly Keyboard keyboard = new Keyboard();
        internal static readonly Mouse mouse = new Mouse();
        static int nextJoystickId;

        static ReInput()
        {
            all[KeyboardMousePlayerId].owned.Add(keyboard);
            all[KeyboardMousePlayerId].owned.Add(mouse);
        }

        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static TimeHelper time { get; } = new TimeHelper();

        /// <summary>Host: gives player 0-3 a joystick, or reconnects its old one.</summary>
        public static Joystick ConnectJoystick(int playerId)
        {
            Player player = all[playerId];
            Joystick joystick = player.owned.OfType<Joystick>().FirstOrDefault();
            if (joystick == null)
            {
                joystick = new Joystick(nextJoystickId++);
                player.owned.Add(joystick);
            }
            joystick.isConnected = true;
            return joystick;
        }

        /// <summary>Host: unplugs player 0-3's joystick; it stays in the player's list with isConnected false.</summary>
        public static void DisconnectJoystick(int playerId)
        {
            foreach (Joystick joystick in all[playerId].owned.OfType<Joystick>())
                joystick.isConnected = false;
        }

        internal static void MarkActive(Player player, Controller controller)
        {
            if (controller == null || !controller.isConnected) return;
            controller.lastActive = UnityEngine.Time.unscaledTime;
            player.lastActive = controller;
            controllers.lastActive = controller;
        }

        internal static void MouseMoved() => MarkActive(all[KeyboardMousePlayerId], mouse);

        public sealed class PlayerHelper
        {
            internal PlayerHelper() { }

            /// <summary>Players 0-4; any other id gives null.</summary>
            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < all.Length ? all[playerId] : null;
        }

        public sealed class ControllerHelper
        {
            internal Controller lastActive;

            internal ControllerHelper() { }

            public Mouse Mouse => mouse;
            public int joystickCount => all.Sum(p => p.owned.Count(c => c is Joystick && c.isConnected));

            /// <summary>The type of the controller used last by anyone; Keyboard before any use.</summary>
            public ControllerType GetLastActiveControllerType() => lastActive?.type ?? ControllerType.Keyboard;
        }

        public sealed class TimeHelper
        {
            internal TimeHelper() { }

            public float unscaledTime => UnityEngine.Time.unscaledTime;
        }
    }

    public sealed class InputMapper
    {
        public static InputMapper Default { get; } = new InputMapper();

        /// <summary>Nothing can be remapped here: an empty context names no action to listen for.</summary>
        public bool Start(Context context) => false;

        public sealed class Context
        {
        }
    }
}
