/*
 * Mouse and keyboard queries over OpenTK. Init subscribes to the app mouse's button events, so
 * XenoApp.Instance must be set first, and those handlers keep the last known up or down state of
 * each button. IsMouseDown reads that state. IsKeyDown polls the keyboard at call time, and the
 * position functions read the mouse device directly.
 */
using System;
using System.Collections.Generic;
using OpenTK.Input;

namespace Xeno.Core
{
    public class XenoInput
    {
        private static MouseDevice Mouse = null;
        /// <summary>
        /// A button missing from the map has never been pressed and counts as up.
        /// </summary>
        private static Dictionary<MouseButton, bool> Buttons = new Dictionary<MouseButton, bool>();

        public static void Init()
        {
            Mouse = XenoApp.Instance.Mouse;
            Mouse.ButtonDown += new EventHandler<MouseButtonEventArgs>(ButtonDown);
            Mouse.ButtonUp += new EventHandler<MouseButtonEventArgs>(Mouse_ButtonUp);
        }

        static void Mouse_ButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Dictionary.Add throws on an existing key, so the old entry is removed first.
            // Removing a key that is not there does nothing.
            Buttons.Remove(e.Button);
            Buttons.Add(e.Button, false);
        }

        public static void ButtonDown(object obj, MouseButtonEventArgs evt)
        {
            if (Buttons.ContainsKey(evt.Button))
                Buttons.Remove(evt.Button);
            Buttons.Add(evt.Button, true);
        }

        public static void ButtonUp(object obj, MouseButtonEventArgs evt)
        {
            
        }

        public static bool IsMouseDown(MouseButton button)
        {
            return Buttons.ContainsKey(button) && Buttons[button];
        }

        public static bool IsKeyDown(Key key)
        {
            KeyboardState s = Keyboard.GetState();
            // Codes past Key.LastKey are no key, and KeyboardState throws for some of them.
            return key < Key.LastKey && s.IsKeyDown(key);
        }

        public static float MouseX()
        {
            return Mouse.X;
        }

        public static float MouseY()
        {
            return Mouse.Y;
        }

        public static float MouseXI()
        {
            return Mouse.XDelta;
        }

        public static float MouseYI()
        {
            return Mouse.YDelta;
        }
    }
}
