// Stands in for SdlDotNet's event loop, over Tao.Sdl: only the members MiniMall calls.
using System;
using System.Threading;
using SdlDotNet.Input;
using Tao.Sdl;

namespace SdlDotNet.Core
{
    public class TickEventArgs : EventArgs
    {
    }

    public class QuitEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Run polls SDL's events, hands each to its listeners and raises Tick at a steady rate until
    /// QuitApplication is called.
    /// </summary>
    public static class Events
    {
        const int TicksPerSecond = 30;
        static bool quitting;

        public static event EventHandler<TickEventArgs> Tick;
        public static event EventHandler<QuitEventArgs> Quit;
        public static event EventHandler<KeyboardEventArgs> KeyboardDown;
        internal static event EventHandler<MouseButtonEventArgs> MouseButtonDown;
        internal static event EventHandler<MouseButtonEventArgs> MouseButtonUp;
        internal static event EventHandler<MouseMotionEventArgs> MouseMotion;

        public static void Run()
        {
            while (!quitting)
            {
                int start = Environment.TickCount;
                Sdl.SDL_Event sdlEvent;
                while (!quitting && Sdl.SDL_PollEvent(out sdlEvent) != 0)
                {
                    Dispatch(sdlEvent);
                }
                if (!quitting && Tick != null)
                {
                    Tick(null, new TickEventArgs());
                }
                int wait = 1000 / TicksPerSecond - (Environment.TickCount - start);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }
            quitting = false;
        }

        public static void QuitApplication()
        {
            quitting = true;
        }

        /// <summary>
        /// Only quit, key-down, mouse button and mouse motion events reach listeners in this stub,
        /// and other SDL events, such as key releases, are dropped, while SdlDotNet also raises
        /// events for them, such as KeyboardUp.
        /// </summary>
        static void Dispatch(Sdl.SDL_Event sdlEvent)
        {
            switch (sdlEvent.type)
            {
                case Sdl.SDL_QUIT:
                    Raise(Quit, new QuitEventArgs());
                    break;
                case Sdl.SDL_KEYDOWN:
                    Raise(KeyboardDown, new KeyboardEventArgs((Key)sdlEvent.key.keysym.sym));
                    break;
                case Sdl.SDL_MOUSEBUTTONDOWN:
                case Sdl.SDL_MOUSEBUTTONUP:
                    Sdl.SDL_MouseButtonEvent button = sdlEvent.button;
                    bool pressed = button.type == Sdl.SDL_MOUSEBUTTONDOWN;
                    Raise(pressed ? MouseButtonDown : MouseButtonUp, new MouseButtonEventArgs((MouseButton)button.button, pressed, button.x, button.y));
                    break;
                case Sdl.SDL_MOUSEMOTION:
                    Sdl.SDL_MouseMotionEvent motion = sdlEvent.motion;
                    MouseButton held = (motion.state & Sdl.SDL_BUTTON_LMASK) != 0 ? MouseButton.PrimaryButton
                        : (motion.state & Sdl.SDL_BUTTON_RMASK) != 0 ? MouseButton.SecondaryButton : MouseButton.None;
                    Raise(MouseMotion, new MouseMotionEventArgs(held, motion.x, motion.y));
                    break;
            }
        }

        static void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
        {
            if (handler != null)
            {
                handler(null, args);
            }
        }
    }
}
