// Stand-in for the Unity engine: Input, keys and mouse button 0 set by the host for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool pendingHeld;
        static Vector3 pendingPosition;
        static bool held;
        static bool wasHeld;
        static Vector3 m_MousePosition;

        // Host: GetKeyDown(key) is true during the next Step only.
        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        // Host: mouse button 0 held or not and the pointer position, from the next Step on.
        public static void SetMouse(bool held, Vector3 screenPosition)
        {
            pendingHeld = held;
            pendingPosition = screenPosition;
        }

        internal static void BeginFrame()
        {
            keysDown = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();
            wasHeld = held;
            held = pendingHeld;
            m_MousePosition = pendingPosition;
        }

        internal static void Reset()
        {
            pendingKeys = new HashSet<KeyCode>();
            keysDown = new HashSet<KeyCode>();
            pendingHeld = held = wasHeld = false;
            pendingPosition = m_MousePosition = Vector3.zero;
        }

        public static Vector3 mousePosition { get { return m_MousePosition; } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
    }
}
