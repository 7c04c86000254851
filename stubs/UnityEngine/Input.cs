// A plain stand-in of the Unity engine: input. What the start presses is down for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow,
        RightArrow,
        DownArrow,
        LeftArrow,
    }

    public static class Input
    {
        private static readonly HashSet<object> itsPressed = new HashSet<object>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Any name counts here, unlike Unity, which throws for a button not set up in its input
        /// settings.
        /// </summary>
        public static bool GetButtonDown(string theName)
        {
            return itsPressed.Contains(theName);
        }

        public static bool GetKeyDown(KeyCode theKey)
        {
            return itsPressed.Contains(theKey);
        }

        public static bool GetMouseButtonDown(int theButton)
        {
            return itsPressed.Contains(theButton);
        }

        public static void PressButton(string theName)
        {
            itsPressed.Add(theName);
        }

        public static void PressKey(KeyCode theKey)
        {
            itsPressed.Add(theKey);
        }

        public static void PressMouseButton(int theButton, Vector3 thePosition)
        {
            itsPressed.Add(theButton);
            mousePosition = thePosition;
        }

        internal static void Release()
        {
            itsPressed.Clear();
        }
    }
}
