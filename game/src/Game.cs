/*
 * Sets up an 800×600 SDL window, builds the mall grid and the bottom interface bar, then hands
 * control to the SDL event loop. Run wires the quit keys and the per-tick redraw, creates the Mall
 * and fills its tile grid before anything reads it, and registers the interface sprites. Each
 * tick, Tick draws the shop tiles, people and text messages onto an 800×550 play area, redraws the
 * 800×50 bar with its interface sprites, and copies both to the screen. Other classes reach shared
 * state through the static Mall, ShopTypeButton and interface fields.
 */
using System;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using SdlDotNet.Windows;
using System.Collections.ObjectModel;

namespace game
{
    public class Game
    {
        Surface screen;

        /// <summary>
        /// Single mall instance, read by Shop through its Mall property; it stays null until Run
        /// creates it.
        /// </summary>
        public static Mall Mall;
        
        public static SdlDotNet.Graphics.Sprites.SpriteCollection master = new SdlDotNet.Graphics.Sprites.SpriteCollection();
        public static SdlDotNet.Graphics.Sprites.SpriteCollection Interfaces = new SdlDotNet.Graphics.Sprites.SpriteCollection();
        public static bool updateInterface = true;

        public static Game game;
        Collection<Rectangle> rects = new Collection<Rectangle>();

        public static Sprite interfaceBar;
        public static ShopTypeButton ShopTypeButton;

        /// <summary>
        /// Euclidean distance between two points; for example, (0,0) and (3,4) give dx 3 and dy 4,
        /// so the result is sqrt(9 + 16) = 5.
        /// </summary>
        public static double DistanceFrom(Point point1, Point point2)
        {
            int dx = Math.Abs(point1.X - point2.X);
            int dy = Math.Abs(point1.Y - point2.Y);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        [STAThread]
        public static void Main()
        {
            game = new Game();
            game.Run();
        }

        public Game()
        {
            screen = Video.SetVideoMode(800, 600);
            Video.WindowCaption = "MiniMall";
        }

        public void Run()
        {
            Events.Quit += new EventHandler<QuitEventArgs>(Quit);
            Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(QuitButtons);
            Events.Tick += new EventHandler<TickEventArgs>(Tick);

            Surface mallSurface = new Surface("mall.png");
            Mall = new Mall("Norvifen Mall", 10000, mallSurface, new Point(0,0), new Size(200,200));
            // Must run before anything reads ShopsArray, since Shop neighbour lookups index into
            // it.
            Mall.InitializeShops();
            // Adding the mall to master lets the mouse, keyboard and tick events enabled below
            // reach its Update overrides, which paint tiles and spawn people.
            master.Add(Mall);
            
            master.EnableMouseButtonDownEvent();
            master.EnableMouseMotionEvent();
            master.EnableKeyboardDownEvent();
            master.EnableTickEvent();

            Surface interfaceSurface = new Surface("shop.png");
            // The image is stretched to the full window width, and placing it at y 550 makes it
            // fill the strip below the 550-pixel play area.
            interfaceSurface = interfaceSurface.CreateStretchedSurface(new Size(800,50));

            interfaceBar = new Sprite(interfaceSurface , new Point(0,550));
                screen.Blit(interfaceBar);
                screen.Update();

            // Interface
            Interfaces.EnableMouseButtonEvent();
            
            ShopTypeButton = new ShopTypeButton(new Point(50, 10));
            Interfaces.Add(ShopTypeButton);
    
            MoneyText moneyText = new MoneyText(new Point(700, 10));
            Interfaces.Add(moneyText);
                
            CostText costText = new CostText(new Point(150, 10));
            Interfaces.Add(costText);

            Sprite logo = new Sprite(new Surface("logo.png"), new Point(300, 0));
            Interfaces.Add(logo);

            Interfaces.EnableTickEvent();
            
            Mall.Money = 10000;

            Events.Run();
        }
        private void Tick(object sender, TickEventArgs args)
        {
            // The play area is rebuilt from a blank light-gray surface each tick, so sprites that
            // moved leave no trail.
            Surface collageS = new Surface(800, 550);
            collageS.Fill(Color.LightGray);
            collageS.Update();
            
            rects = collageS.Blit(Mall.Shops);
            collageS.Update(rects);

            rects = collageS.Blit(Mall.Minimalists);
            collageS.Update(rects);

            if (Mall.TextMessages.Count > 0)
            {
                rects = collageS.Blit(Mall.TextMessages);
                collageS.Update(rects);
            }

            // Interface update
            Surface interfaceSurface = new Surface("shop.png");
            // The bar surface is rebuilt from the image every tick so old money and cost text does
            // not linger under new text; the old one and the image are freed.
            interfaceBar.Surface.Dispose();
            interfaceBar.Surface = interfaceSurface.CreateStretchedSurface(new Size(800, 50));
            interfaceSurface.Dispose();

            rects = interfaceBar.Surface.Blit(Interfaces);
            interfaceBar.Surface.Update(rects);

            // The play area and the bar are combined off screen and copied to the screen in one
            // blit, and then the temporary surfaces are freed.
            Surface s = new Surface(screen.Size);
            s.Blit(collageS, new Point(0, 0));
            s.Blit(interfaceBar);
            screen.Blit(s, screen.Rectangle);

            screen.Update();
            collageS.Dispose();
            s.Dispose();
        }

        public void QuitButtons(object sender, KeyboardEventArgs e)
        {
            // Escape or Q ends the program the same way as closing the window.
            if (e.Key == Key.Escape || e.Key == Key.Q)
            {
                Events.QuitApplication();
            }
        }

        private void Quit(object sender, QuitEventArgs e)
        {
            Events.QuitApplication();
        }
    }
}
