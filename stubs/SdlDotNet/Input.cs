// Stands in for SdlDotNet's input types, over Tao.Sdl: only the members MiniMall calls.
using System;
using System.Drawing;
using Tao.Sdl;

namespace SdlDotNet.Input
{
    /// <summary>
    /// This stub defines only Escape and Q, whereas SdlDotNet's Key enum names every key SDL knows.
    /// </summary>
    public enum Key
    {
        Escape = Sdl.SDLK_ESCAPE,
        Q = Sdl.SDLK_q,
    }

    public enum MouseButton
    {
        None = 0,
        PrimaryButton = Sdl.SDL_BUTTON_LEFT,
        SecondaryButton = Sdl.SDL_BUTTON_RIGHT,
    }

    public class KeyboardEventArgs : EventArgs
    {
        public KeyboardEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }
    }

    public class MouseButtonEventArgs : EventArgs
    {
        public MouseButtonEventArgs(MouseButton button, bool buttonPressed, int x, int y)
        {
            Button = button;
            ButtonPressed = buttonPressed;
            Position = new Point(x, y);
        }

        public MouseButton Button { get; private set; }
        public bool ButtonPressed { get; private set; }
        public Point Position { get; private set; }
        public int X { get { return Position.X; } }
        public int Y { get { return Position.Y; } }
    }

    /// <summary>
    /// Button is the one held during the motion, None when no button is down.
    /// </summary>
    public class MouseMotionEventArgs : EventArgs
    {
        public MouseMotionEventArgs(MouseButton button, int x, int y)
        {
            Button = button;
            X = x;
            Y = y;
        }

        public MouseButton Button { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
    }
}
