/*
 * Tests MiniMall's game against SDL's dummy video driver, with the working folder set to the test
 * binaries so mall.png loads by its relative name. The game and the tests share static state
 * (Game.Mall, Game.ShopTypeButton and the static Events handlers), so parallel runs are turned off
 * and each test starts from NewMall or a new Game. One test drives the real loop by pushing SDL
 * events from a Tick handler. The rest call ChangeType, TakeOffMoney, the type button or a
 * shopper's Update directly, and the Tick helper steps every shopper without the event loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using game;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using Tao.Sdl;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before every test and Dispose
/// after it.
/// </summary>
public class MiniMallTests : IDisposable
{
    public MiniMallTests()
    {
        // SDL reads this when it starts video, which lets SetVideoMode work with no display, so it
        // has to be set before the first SDL_Init.
        Environment.SetEnvironmentVariable("SDL_VIDEODRIVER", "dummy");
        Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
    }

    // Shoppers left from a test would go on walking and paying whenever Events raises Tick.
    public void Dispose()
    {
        if (Game.Mall != null)
        {
            foreach (Sprite shopper in Game.Mall.Minimalists.Cast<Sprite>().ToList())
                shopper.Kill();
        }
    }

    /// <summary>
    /// Replaces the static mall and type button so nothing from an earlier test carries over; the
    /// tests vary only the starting money.
    /// </summary>
    static Mall NewMall(decimal money)
    {
        Game.Mall = new Mall("Test Mall", money, new Surface("mall.png"), new Point(0, 0), new Size(200, 200));
        Game.Mall.InitializeShops();
        Game.ShopTypeButton = new ShopTypeButton(new Point(50, 10));
        return Game.Mall;
    }

    static void Push(Sdl.SDL_Event sdlEvent)
    {
        // SDL_PushEvent gives 0 once the event is queued, so a full queue fails the test here
        // instead of silently losing the event.
        Assert.Equal(0, Sdl.SDL_PushEvent(out sdlEvent));
    }

    static void PushClick(short x, short y)
    {
        Sdl.SDL_Event down = new Sdl.SDL_Event();
        // Both type fields are set because the stub's Dispatch switches on the event's type but
        // reads button.type to tell a press from a release. Only a press is pushed.
        down.type = Sdl.SDL_MOUSEBUTTONDOWN;
        down.button.type = Sdl.SDL_MOUSEBUTTONDOWN;
        down.button.button = Sdl.SDL_BUTTON_LEFT;
        down.button.x = x;
        down.button.y = y;
        Push(down);
    }

    static void Tick(int ticks)
    {
        // The loop stops early once every shopper has gone, so the count is an upper bound rather
        // than a number of ticks that must pass.
        for (int i = 0; i < ticks && Game.Mall.Minimalists.Count > 0; i++)
        {
            // The shoppers are updated from a copied list because those that leave during Update
            // drop out of Minimalists.
            foreach (Minimalist shopper in Game.Mall.Minimalists.Cast<Minimalist>().ToList())
                shopper.Update(new TickEventArgs());
        }
    }

    [Fact]
    public void RunningGameBuildsTheClickedTileStepsTheTypeButtonAndEndsWhenTheWindowCloses()
    {
        Game.game = new Game();
        int ticks = 0;
        // The clicks pushed in tick 1 are polled and dispatched before tick 2. The quit pushed in
        // tick 3 is polled on the next pass, and quitting then stops the loop before a fourth tick
        // is raised.
        Events.Tick += delegate
        {
            ticks++;
            if (ticks == 1)
            {
                // (405, 305) falls in cell (40, 30) of the 10-pixel grid and is built as Clothing
                // for 500, which leaves 9500. (60, 565) steps the type button on to Electronics.
                PushClick(405, 305);
                PushClick(60, 565);
            }
            if (ticks == 3)
            {
                Sdl.SDL_Event close = new Sdl.SDL_Event();
                close.type = Sdl.SDL_QUIT;
                Push(close);
            }
        };

        Game.game.Run();

        Assert.Equal(3, ticks);
        Assert.Equal(ShopType.Clothing, Game.Mall.ShopsArray[40, 30].ShopType);
        Assert.Equal(9500m, Game.Mall.Money);
        Assert.Equal(ShopType.Electronics, Game.ShopTypeButton.ShopType);
        // Cells that were not clicked keep the layout the new game starts with.
        Assert.Equal(ShopType.Floor, Game.Mall.ShopsArray[35, 25].ShopType);
        Assert.Equal(ShopType.Wall, Game.Mall.ShopsArray[30, 25].ShopType);
        Assert.Equal(ShopType.Nothing, Game.Mall.ShopsArray[30, 29].ShopType);
    }

    // Runs the event loop after the key, ending it at the first tick if the key did not.
    static bool KeyEndsTheLoopBeforeATick(Game game, Key key)
    {
        // QuitButtons runs before Run, so a quitting key has already set the flag and Run's loop
        // ends without raising Tick. Run clears the flag on its way out, so each call starts
        // fresh. Otherwise stop quits at the first tick, and ticked records that.
        bool ticked = false;
        EventHandler<TickEventArgs> stop = delegate { ticked = true; Events.QuitApplication(); };
        game.QuitButtons(null, new KeyboardEventArgs(key));
        Events.Tick += stop;
        Events.Run();
        // Removing stop keeps it from ending later runs of the loop.
        Events.Tick -= stop;
        return !ticked;
    }

    [Fact]
    public void EscapeAndQEndTheGameAndOtherKeysDoNot()
    {
        Game game = new Game();

        Assert.True(KeyEndsTheLoopBeforeATick(game, Key.Escape));
        Assert.True(KeyEndsTheLoopBeforeATick(game, Key.Q));
        Assert.False(KeyEndsTheLoopBeforeATick(game, (Key)'a'));
    }

    [Fact]
    public void TakeOffMoneyChargesTheTypesCostOnlyWhenItCanBePaid()
    {
        // With 700, Electronics costs more and is refused with the money unchanged, Food takes 600
        // and leaves 100, and a wall costs nothing.
        Mall mall = NewMall(700);

        Assert.False(mall.TakeOffMoney(ShopType.Electronics));
        Assert.Equal(700m, mall.Money);
        Assert.True(mall.TakeOffMoney(ShopType.Food));
        Assert.Equal(100m, mall.Money);
        Assert.True(mall.TakeOffMoney(ShopType.Wall));
        Assert.Equal(100m, mall.Money);
        Assert.Equal(2000m, mall.GetShopCost(ShopType.Floor));
        Assert.Equal(500m, mall.GetShopCost(ShopType.Clothing));
    }

    [Fact]
    public void ChangeTypeGrowsTheMallFromAWallAndKeepsATileWhenMoneyFallsShort()
    {
        Mall mall = NewMall(2400);
        Shop wall = mall.ShopsArray[35, 20];
        int inMall = mall.ShopsInMall.Count;

        // The wall at (35, 20) becomes floor for 2000, so 2400 leaves 400. A new wall appears
        // above it, two tiles join ShopsInMall and the button switches to Floor.
        wall.ChangeType();

        Assert.Equal(ShopType.Floor, wall.ShopType);
        Assert.Equal(ShopType.Wall, wall.UpShop.ShopType);
        Assert.Equal(ShopType.Floor, Game.ShopTypeButton.ShopType);
        Assert.Equal(inMall + 2, mall.ShopsInMall.Count);
        Assert.Equal(400m, mall.Money);
        Assert.Equal(552m, mall.GetShopTypeValue(ShopType.Floor));

        // With Floor chosen, a shop turns back into floor for one floor cost and a floor is free.
        mall.Money = 4000;
        Shop food = mall.ShopsArray[41, 30];
        food.ShopType = ShopType.Food;
        food.ChangeType();
        mall.ShopsArray[42, 30].ChangeType();
        Assert.Equal(ShopType.Floor, food.ShopType);
        Assert.Equal(2000m, mall.Money);
        Assert.Equal(inMall + 2, mall.ShopsInMall.Count);
        mall.Money = 400;

        Game.ShopTypeButton.SetShopType(ShopType.Clothing);
        Shop floor = mall.ShopsArray[40, 30];
        // Clothing costs 500 and only 400 is held, so the tile stays floor and no money is taken.
        floor.ChangeType();
        Assert.Equal(ShopType.Floor, floor.ShopType);
        Assert.Equal(400m, mall.Money);

        // Cell (10, 10) lies outside the mall and stays Nothing.
        mall.ShopsArray[10, 10].ChangeType();
        Assert.Equal(ShopType.Nothing, mall.ShopsArray[10, 10].ShopType);
    }

    [Fact]
    public void TypeButtonWrapsAroundTheBuildableTypes()
    {
        NewMall(0);
        ShopTypeButton button = Game.ShopTypeButton;

        // From Clothing, forward goes to Electronics and then to Floor, and backwards returns to
        // Electronics.
        button.GoForward();
        Assert.Equal(ShopType.Electronics, button.ShopType);
        button.GoForward();
        Assert.Equal(ShopType.Floor, button.ShopType);
        button.GoBackwards();
        Assert.Equal(ShopType.Electronics, button.ShopType);
    }

    [Fact]
    public void EnteringShopperWalksAroundTheWallToTheClosestEntrance()
    {
        Mall mall = NewMall(0);
        Minimalist shopper = new Minimalist(MinimalistType.Male, 200, new Point(300, 150));
        // Adding the shopper picks its entrance, the tile at pixel (310, 290), which is cell (31,
        // 29).
        mall.AddMinimalist(shopper);
        Shop entrance = shopper.DestinationShop;
        Assert.Equal(new Point(310, 290), entrance.Position);

        List<Point> cells = new List<Point>();
        // The loop takes at most 200 steps while the shopper is Entering, and each position
        // becomes a grid cell by dividing by 10.
        for (int i = 0; i < 200 && shopper.MinimalistState == MinimalistState.Entering; i++)
        {
            shopper.Update(new TickEventArgs());
            cells.Add(new Point(shopper.X / 10, shopper.Y / 10));
        }

        Assert.Same(entrance, shopper.ShopsBeenTo[1]);
        // No visited cell is a wall, and some lie left of column 30 with Y above 20, so the path
        // goes round the wall.
        Assert.DoesNotContain(cells, cell => mall.ShopsArray[cell.X, cell.Y].ShopType == ShopType.Wall);
        Assert.Contains(cells, cell => cell.X < 30 && cell.Y > 20);
    }

    [Fact]
    public void ShoppersPayForTheirStayAndLeaveWhereTheyCameIn()
    {
        Mall mall = NewMall(0);
        // A 4 by 4 block of Clothing at cells 40-43 and 25-28 gives the five shoppers, who enter
        // at (0, 290), somewhere to shop.
        for (int x = 40; x < 44; x++)
        {
            for (int y = 25; y < 29; y++)
                mall.ShopsArray[x, y].ShopType = ShopType.Clothing;
        }
        for (int i = 0; i < 5; i++)
            mall.AddMinimalist(new Minimalist(MinimalistType.Female, 200, new Point(0, 290)));

        Tick(5000);

        Assert.Equal(0, mall.Minimalists.Count);
        Assert.True(mall.Money > 0);
        // Each payment is 40, so the total must be a whole multiple of 40. There is one goodbye
        // message per shopper.
        Assert.Equal(0m, mall.Money % 40);
        List<string> texts = mall.TextMessages.Cast<TextMessage>().Select(message => message.Text).ToList();
        Assert.Contains("$40", texts);
        Assert.Equal(5, texts.Count(text => text == "Bye!" || text == "Cya!"));
    }

    [Fact]
    public void ClickInsideAShopperSaysOw()
    {
        Mall mall = NewMall(0);
        Minimalist shopper = new Minimalist(MinimalistType.Female, 200, new Point(100, 100));

        // A click at x 100 misses and one at x 105 hits. The shopper is never added to the mall,
        // yet its message still lands in Game.Mall.
        shopper.Update(new MouseButtonEventArgs(MouseButton.PrimaryButton, true, 100, 105));
        Assert.Equal(0, mall.TextMessages.Count);
        shopper.Update(new MouseButtonEventArgs(MouseButton.PrimaryButton, true, 105, 105));
        Assert.Equal("Ow!", mall.TextMessages.Cast<TextMessage>().Single().Text);
    }
}
