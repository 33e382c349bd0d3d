// Stand-in for UnityEngine.Input (Unity is not available here): keys and the mouse position as
// the host sets them between frames, with Unity's once-per-press GetKeyDown.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        struct Key { public bool held; public int downFrame; }

        static readonly Dictionary<KeyCode, Key> keys = new Dictionary<KeyCode, Key>();
        static int resetFrame = -1;

        /// <summary>Screen pixels, origin at the bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>True while held, and in the frame of a press even if it was already released.</summary>
        public static bool GetKey(KeyCode key) =>
            resetFrame != Time.frameCount && keys.TryGetValue(key, out Key k) && (k.held || k.downFrame == Time.frameCount);

        /// <summary>True only in the frame that sees the press.</summary>
        public static bool GetKeyDown(KeyCode key) =>
            resetFrame != Time.frameCount && keys.TryGetValue(key, out Key k) && k.downFrame == Time.frameCount;

        /// <summary>For the rest of this frame no key reads as held or pressed; held keys read held again next frame.</summary>
        public static void ResetInputAxes() => resetFrame = Time.frameCount;

        /// <summary>Host: holds or releases a key; a press is seen by the next frame stepped and marks the Rewired keyboard active.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            keys.TryGetValue(key, out Key k);
            if (held && !k.held) k.downFrame = Time.frameCount + 1;
            k.held = held;
            keys[key] = k;
            if (held) Rewired.ReInput.MarkActive(Rewired.ReInput.players.GetPlayer(Rewired.ReInput.KeyboardMousePlayerId), Rewired.ReInput.keyboard);
        }

        /// <summary>Host: moves the mouse to a screen position and marks the Rewired mouse active.</summary>
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
            Rewired.ReInput.MouseMoved();
        }
    }
}
