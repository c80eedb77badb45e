// Stands in for SdlDotNet's sprites, over Tao.Sdl: only the members MiniMall calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Input;
using Tao.Sdl;

namespace SdlDotNet.Graphics.Sprites
{
    /// <summary>
    /// A surface at a position. The Update overloads receive the events of the collections holding
    /// the sprite and do nothing unless overridden.
    /// </summary>
    public class Sprite
    {
        internal readonly List<SpriteCollection> Collections = new List<SpriteCollection>();

        public Sprite()
        {
        }

        public Sprite(Surface surface, Point position)
        {
            Surface = surface;
            Position = position;
        }

        public Surface Surface { get; set; }

        public Point Position { get; set; }

        public int X
        {
            get { return Position.X; }
            set { Position = new Point(value, Position.Y); }
        }

        public int Y
        {
            get { return Position.Y; }
            set { Position = new Point(Position.X, value); }
        }

        public bool BeingDragged { get; set; }

        public bool IntersectsWith(Point point)
        {
            return new Rectangle(Position, Surface.Size).Contains(point);
        }

        /// <summary>
        /// Takes the sprite out of every collection holding it.
        /// </summary>
        public void Kill()
        {
            foreach (SpriteCollection collection in Collections.ToArray())
            {
                collection.Remove(this);
            }
        }

        public virtual void Update(TickEventArgs args)
        {
        }

        public virtual void Update(MouseButtonEventArgs args)
        {
        }

        public virtual void Update(MouseMotionEventArgs args)
        {
        }

        public virtual void Update(KeyboardEventArgs args)
        {
        }
    }

    /// <summary>
    /// Text drawn with a font, drawn again whenever its text or colour is set; the old drawing is
    /// freed then.
    /// </summary>
    public class TextSprite : Sprite
    {
        readonly Font font;
        string text;
        Color color;

        public TextSprite(string text, Font font, Color color, Point position)
        {
            this.text = text;
            this.font = font;
            this.color = color;
            Position = position;
            Render();
        }

        public string Text
        {
            get { return text; }
            set { text = value; Render(); }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; Render(); }
        }

        void Render()
        {
            IntPtr rendered = SdlTtf.TTF_RenderText_Blended(font.Handle, text, new Sdl.SDL_Color(color.R, color.G, color.B));
            if (Surface != null)
            {
                Surface.Dispose();
            }
            Surface = new Surface(Surface.Check(rendered), true);
        }
    }

    /// <summary>
    /// Each Enable method passes that event on to every sprite held at the time it is raised.
    /// </summary>
    public class SpriteCollection : IEnumerable
    {
        readonly List<Sprite> sprites = new List<Sprite>();

        public int Count
        {
            get { return sprites.Count; }
        }

        public void Add(Sprite sprite)
        {
            sprites.Add(sprite);
            sprite.Collections.Add(this);
        }

        /// <summary>
        /// Remove is internal in this stub, so callers can only take a sprite out through
        /// Sprite.Kill, unlike SdlDotNet, whose sprite collection offers removal publicly.
        /// </summary>
        internal void Remove(Sprite sprite)
        {
            sprites.Remove(sprite);
            sprite.Collections.Remove(this);
        }

        public IEnumerator GetEnumerator()
        {
            return sprites.GetEnumerator();
        }

        public void EnableTickEvent()
        {
            Events.Tick += delegate(object sender, TickEventArgs e) { PassOn(sprite => sprite.Update(e)); };
        }

        public void EnableMouseButtonEvent()
        {
            EnableMouseButtonDownEvent();
            Events.MouseButtonUp += delegate(object sender, MouseButtonEventArgs e) { PassOn(sprite => sprite.Update(e)); };
        }

        public void EnableMouseButtonDownEvent()
        {
            Events.MouseButtonDown += delegate(object sender, MouseButtonEventArgs e) { PassOn(sprite => sprite.Update(e)); };
        }

        public void EnableMouseMotionEvent()
        {
            Events.MouseMotion += delegate(object sender, MouseMotionEventArgs e) { PassOn(sprite => sprite.Update(e)); };
        }

        public void EnableKeyboardDownEvent()
        {
            Events.KeyboardDown += delegate(object sender, KeyboardEventArgs e) { PassOn(sprite => sprite.Update(e)); };
        }

        void PassOn(Action<Sprite> update)
        {
            foreach (Sprite sprite in sprites.ToArray())
            {
                update(sprite);
            }
        }
    }
}
