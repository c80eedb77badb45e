// Stands in for SdlDotNet's graphics classes, over Tao.Sdl (SDL, SDL_image, SDL_ttf and SDL_gfx):
// only the members MiniMall calls.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Runtime.InteropServices;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Graphics.Sprites;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    public static class Video
    {
        public static Surface SetVideoMode(int width, int height)
        {
            if (Sdl.SDL_WasInit(Sdl.SDL_INIT_VIDEO) == 0 && Sdl.SDL_Init(Sdl.SDL_INIT_VIDEO) != 0)
            {
                throw new InvalidOperationException(Sdl.SDL_GetError());
            }
            return new Surface(Surface.Check(Sdl.SDL_SetVideoMode(width, height, 0, Sdl.SDL_SWSURFACE)), false);
        }

        public static string WindowCaption
        {
            set { Sdl.SDL_WM_SetCaption(value, value); }
        }
    }

    /// <summary>
    /// Wraps a native SDL surface. Surfaces the program makes are freed by Dispose, or once no
    /// longer used; the screen belongs to SDL and is only shown by Update.
    /// </summary>
    public class Surface : IDisposable
    {
        internal readonly IntPtr Handle;
        readonly bool owned;
        readonly long bytes;
        bool disposed;

        public Surface(string file) : this(Check(SdlImage.IMG_Load(file)), true)
        {
        }

        public Surface(int width, int height)
            : this(Check(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, width, height, 32, 0xFF0000, 0xFF00, 0xFF, 0)), true)
        {
        }

        public Surface(Size size) : this(size.Width, size.Height)
        {
        }

        public Surface(Surface surface)
            : this(Check(Sdl.SDL_ConvertSurface(surface.Handle, surface.Format, surface.Flags)), true)
        {
        }

        internal Surface(IntPtr handle, bool owned)
        {
            Handle = handle;
            this.owned = owned;
            if (owned)
            {
                bytes = (long)Pitch * Size.Height;
                GC.AddMemoryPressure(bytes);
            }
        }

        ~Surface()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (owned && !disposed)
            {
                Sdl.SDL_FreeSurface(Handle);
                GC.RemoveMemoryPressure(bytes);
            }
            disposed = true;
            GC.SuppressFinalize(this);
        }

        internal static IntPtr Check(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
            {
                throw new InvalidOperationException(Sdl.SDL_GetError());
            }
            return handle;
        }

        // SDL_Surface's fields are read at their native offsets: Tao.Sdl's struct is packed for
        // 32-bit machines.
        int Flags
        {
            get { return Marshal.ReadInt32(Handle); }
        }

        IntPtr Format
        {
            get { return Marshal.ReadIntPtr(Handle, IntPtr.Size); }
        }

        public Size Size
        {
            get { return new Size(Marshal.ReadInt32(Handle, 2 * IntPtr.Size), Marshal.ReadInt32(Handle, 2 * IntPtr.Size + 4)); }
        }

        int Pitch
        {
            get { return (ushort)Marshal.ReadInt16(Handle, 2 * IntPtr.Size + 8); }
        }

        public Rectangle Rectangle
        {
            get { return new Rectangle(Point.Empty, Size); }
        }

        public Color TransparentColor { get; set; }

        /// <summary>
        /// True makes TransparentColor SDL's colour key, so its pixels are left out of blits.
        /// </summary>
        public bool Transparent
        {
            set { Sdl.SDL_SetColorKey(Handle, value ? Sdl.SDL_SRCCOLORKEY : 0, Map(TransparentColor)); }
        }

        int Map(Color color)
        {
            return Sdl.SDL_MapRGB(Format, color.R, color.G, color.B);
        }

        public void Fill(Color color)
        {
            Sdl.SDL_Rect all = new Sdl.SDL_Rect(0, 0, (short)Size.Width, (short)Size.Height);
            Sdl.SDL_FillRect(Handle, ref all, Map(color));
        }

        public void Draw(Line line, Color color)
        {
            SdlGfx.lineRGBA(Handle, (short)line.Start.X, (short)line.Start.Y, (short)line.End.X, (short)line.End.Y, color.R, color.G, color.B, 255);
        }

        /// <summary>
        /// Returns the part of this surface that was drawn on, after clipping.
        /// </summary>
        public Rectangle Blit(Surface source, Point destination)
        {
            Sdl.SDL_Rect from = new Sdl.SDL_Rect(0, 0, (short)source.Size.Width, (short)source.Size.Height);
            Sdl.SDL_Rect to = new Sdl.SDL_Rect((short)destination.X, (short)destination.Y, 0, 0);
            Sdl.SDL_BlitSurface(source.Handle, ref from, Handle, ref to);
            return new Rectangle(to.x, to.y, to.w, to.h);
        }

        public Rectangle Blit(Surface source, Rectangle destination)
        {
            return Blit(source, destination.Location);
        }

        public Rectangle Blit(Sprite sprite)
        {
            return Blit(sprite.Surface, sprite.Position);
        }

        public Collection<Rectangle> Blit(SpriteCollection sprites)
        {
            Collection<Rectangle> drawn = new Collection<Rectangle>();
            foreach (Sprite sprite in sprites)
            {
                drawn.Add(Blit(sprite));
            }
            return drawn;
        }

        /// <summary>
        /// Shows the screen's contents in the window; on other surfaces there is nothing to show.
        /// </summary>
        public void Update()
        {
            if (!owned)
            {
                Sdl.SDL_UpdateRect(Handle, 0, 0, 0, 0);
            }
        }

        public void Update(Collection<Rectangle> rectangles)
        {
            foreach (Rectangle rectangle in rectangles)
            {
                if (!owned && rectangle.Width > 0 && rectangle.Height > 0)
                {
                    Sdl.SDL_UpdateRect(Handle, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                }
            }
        }

        public Surface CreateStretchedSurface(Size size)
        {
            IntPtr zoomed = SdlGfx.zoomSurface(Handle, (double)size.Width / Size.Width, (double)size.Height / Size.Height, 0);
            return new Surface(Check(zoomed), true);
        }
    }

    /// <summary>
    /// Surfaces kept in the order they are added.
    /// </summary>
    public class SurfaceCollection : Collection<Surface>
    {
    }

    /// <summary>
    /// A TrueType font opened with SDL_ttf, closed once no longer used.
    /// </summary>
    public class Font
    {
        internal readonly IntPtr Handle;

        public Font(string fileName, int pointSize)
        {
            if (SdlTtf.TTF_WasInit() == 0 && SdlTtf.TTF_Init() != 0)
            {
                throw new InvalidOperationException(Sdl.SDL_GetError());
            }
            Handle = Surface.Check(SdlTtf.TTF_OpenFont(fileName, pointSize));
        }

        ~Font()
        {
            if (Handle != IntPtr.Zero)
            {
                SdlTtf.TTF_CloseFont(Handle);
            }
        }
    }
}

namespace SdlDotNet.Graphics.Primitives
{
    public class Line
    {
        public Line(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; private set; }
        public Point End { get; private set; }
    }
}

namespace SdlDotNet.Windows
{
    /// <summary>
    /// MiniMall names this namespace but uses nothing in it.
    /// </summary>
    internal static class Unused
    {
    }
}
