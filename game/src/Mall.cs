/*
 * Holds the mall's money, an 80 by 55 grid of 10-pixel tiles, and the sprite collections for
 * tiles, people and floating text messages. InitializeShops builds the grid that Shop's neighbour
 * properties index into and marks a walled floor area in the middle. Game.Run must call it after
 * storing the mall in Game.Mall. On each tick, Update may spawn people at the screen edges, and
 * mouse events map pixel positions to tiles and ask those tiles to change type. Purchases go
 * through TakeOffMoney, which prices a type with GetShopCost.
 */
using System;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using System.Drawing;
using SdlDotNet.Core;
using SdlDotNet.Input;
using System.Collections;

namespace game
{
    public class Mall : Sprite
    {
        public string Name;
        public decimal Money;

        public SpriteCollection Shops;
        public ArrayList ShopsInMall;

        public SpriteCollection Minimalists;
        public int Speed = 5;

        public Shop[,] ShopsArray;

        public SpriteCollection TextMessages;
        public bool shopSurfaceUpdated = true;
        public int MaxMinimalists = 100;

        public Mall(string name, decimal money, Surface surface, Point coordinates, Size size)
            : base(surface, coordinates)
        {
            Name = name;
            Money = money;

            Shops = new SpriteCollection();
            Minimalists = new SpriteCollection();
            TextMessages = new SpriteCollection();
            ShopsInMall = new ArrayList();
            // The mall itself has no image; Game draws its tile, people and message collections
            // instead.
            Surface = null;

            Minimalists.EnableTickEvent();
            Minimalists.EnableMouseButtonDownEvent();
            TextMessages.EnableTickEvent();
        }

        public void InitializeShops()
        {
            // The size matches the 800×550 play area in 10-pixel tiles: 80 columns by 55 rows,
            // indexed as [x/10, y/10].
            ShopsArray = new Shop[80, 55];
            for (int i = 0; i < 80; i++)
            {   
                for (int j = 0; j < 55; j++)
                {
                    // Tiles are created column by column, so when a tile's constructor runs, the
                    // cells after it are still null; Nothing tiles skip neighbour lookups, which
                    // lets construction proceed before the grid is full.
                    ShopsArray[i, j] = new Shop(new Point(i * 10, j * 10), ShopType.Nothing);
                    Shops.Add(ShopsArray[i, j]);
                }
            }

            foreach(Shop shop in Shops)
            {
                // The strict bounds make the floor the interior from x 310 to 590 and y 210 to
                // 390, which is 29 by 19 tiles.
                if (shop.X > 300 && shop.X < 600 && shop.Y > 200 && shop.Y < 400)
                {
                    shop.ShopType = ShopType.Floor;
                    shop.UpdateSurface(true);
                    ShopsInMall.Add(shop);
                }
                // The edge tiles of that rectangle become walls; the four corners, such as
                // (300,200), match neither test and stay Nothing.
                if (((shop.X > 300 && shop.X < 600) && (shop.Y == 200 || shop.Y == 400)) 
                    || ((shop.Y > 200 && shop.Y < 400) && (shop.X == 300 || shop.X == 600)))
                {
                    // This leaves a three-tile opening at y 290, 300 and 310 in both the left and
                    // right walls.
                    if ((shop.X == 300 || shop.X == 600) && shop.Y > 280 && shop.Y < 320)
                    { }
                    else
                    {
                        shop.ShopType = ShopType.Wall;
                        shop.UpdateSurface(true);
                    }
                }
            }

            Shops.EnableMouseButtonEvent();
            Shops.EnableMouseMotionEvent();
            Shops.EnableTickEvent();
        }

        public void AddTextMessage(Point point, string text, int size, Color color, int lifeTime)
        {
            TextMessages.Add(new TextMessage(point,text,size,color,lifeTime));
        }

        /// <summary>
        /// Money is charged only when the full cost is available; for example, with 1500,
        /// Electronics (1000) leaves 500 and returns true, and then Floor (2000) returns false and
        /// leaves the money at 500.
        /// </summary>
        public bool TakeOffMoney(ShopType shopType)
        {
            decimal shopCost = GetShopCost(shopType);

            if (Money < shopCost)
            { return false; }

            Money -= shopCost;
            return true;
        }

        public decimal GetShopCost (ShopType shopType)
        {
            // Wall, Nothing and any type not listed fall through the switch and cost 0.
            decimal shopCost = 0;

            switch (shopType)
            {
                case ShopType.Floor:
                    shopCost = 2000;
                    break;
                case ShopType.Clothing:
                    shopCost = 500;
                    break;
                case ShopType.Food:
                    shopCost = 600;
                    break;
                case ShopType.Electronics:
                    shopCost = 1000;
                    break;
            }

            return shopCost;
        }

        public void AddMinimalist(Minimalist newMinimalist)
        {
            Minimalists.Add(newMinimalist);
        }

        /// <summary>
        /// Counts the tiles of the given type across the whole grid and returns the count as a
        /// decimal.
        /// </summary>
        public decimal GetShopTypeValue(ShopType shopType)
        {
            decimal value = 0;

            foreach (Shop shop in Shops)
            {
                if (shop.ShopType == shopType)
                    value ++;
            }

            return value;
        }

        public override void Update(TickEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            base.Update(args);

            Random random = new Random();
            int moneyConst = random.Next(10);

            if (moneyConst < 5)
            {
                // Integer division keeps this small: moneyConst 0 to 2 gives 0, while 3 gives
                // 540000/500000 = 1 and 4 gives 1, so a tick makes at most one spawn attempt, on
                // about 2 ticks in 10.
                int n = ((moneyConst * 300 * 600) / 500000);

                for (int i = 0; i < n; i++)
                {
                    int positionConst = random.Next(4);
                    Point BirthPosition = new Point(0,0);

                    // A positionConst of 0 or 1 picks the left or right edge, and 2 or 3 picks the
                    // top or bottom; the coordinates are rounded down to multiples of 10 so the
                    // point lands on a tile corner.
                    if (positionConst < 2)
                    {
                        // x,y: 0, n*10
                        if (random.Next(2) == 1)
                        {
                            BirthPosition = new Point(0, (random.Next(540) / 10) * 10);
                        }
                        else
                        {
                            BirthPosition = new Point(780, (random.Next(540) / 10) * 10);
                        }
                    }
                    else
                    {
                        // n*10,0
                        if (random.Next(2) == 1)
                        {
                            BirthPosition = new Point((random.Next(780) / 10) * 10, 0);
                        }
                        else
                        {
                            BirthPosition = new Point((random.Next(780) / 10) *10, 540);
                        }
                    }

                    if (Minimalists.Count < MaxMinimalists)
                    {
                        // About 1 spawn in 15 is a couple: a female, plus a male placed on the
                        // tile beside her current tile (to the left if that tile exists, otherwise
                        // to the right), linked through Girlfriend.
                        if (random.Next(15) == 14)
                        {
                            Minimalist girl = new Minimalist(MinimalistType.Female, 200, BirthPosition);
                            Point manPosition = new Point(0, 0);

                            if (girl.CurrentShop.LeftShop != null)
                            {
                                manPosition = girl.CurrentShop.LeftShop.Position;
                            }
                            else
                            {
                                manPosition = girl.CurrentShop.RightShop.Position;
                            }

                            Minimalist man = new Minimalist(MinimalistType.Male, 200, manPosition);
                            man.Girlfriend = girl;

                            AddMinimalist(girl);
                            AddMinimalist(man);
                        }
                        else
                        {
                            Minimalist newMinimalist = new Minimalist((MinimalistType)random.Next(2), 200, BirthPosition);
                            AddMinimalist(newMinimalist);
                        }
                    }
                }
            }
        }

        public override void Update(MouseMotionEventArgs args)
        {
            if (args == null)
            { throw new ArgumentNullException("args"); }
            // Dragging with the primary button changes every tile passed over; X from 1 to 799 and
            // Y from 1 to 549 map to columns 0 to 79 and rows 0 to 54, which stays inside
            // ShopsArray.
            if (args.Button == MouseButton.PrimaryButton && args.X > 0 && args.X < 800 && args.Y > 0 && args.Y < 550)
            {
                ShopsArray[args.X/10, args.Y/10].ChangeType();
            }
        }

        public override void Update(MouseButtonEventArgs args)
        {
            if (args == null)
            { throw new ArgumentNullException("args"); }
            if (args.Button == MouseButton.PrimaryButton)
            { 
                if (args.X > 0 && args.X < 800 && args.Y > 0 && args.Y < 550)
                {
                    ShopsArray[args.X / 10, args.Y / 10].ChangeType();
                }
            }
            else if (args.Button == MouseButton.SecondaryButton)
            {
                // The secondary button steps the type selector back instead of changing a tile.
                Game.ShopTypeButton.GoBackwards();
            }
        }
    }
}
