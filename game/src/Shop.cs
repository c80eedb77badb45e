/*
 * Represents one 10-pixel tile of the mall grid, whose type decides its image, border colour and
 * purchase rules. UpdateSurface takes the tile's image from a static set loaded on first use and
 * draws a border line on each side where the neighbour's type differs. It then redraws the four
 * neighbours once so their borders match. ChangeType is the click path: it either buys a new type
 * for a tile or turns a wall into floor and grows new walls around it. Neighbours are found
 * through Game.Mall's ShopsArray, so the grid must exist before any non-Nothing tile is drawn.
 */
using System;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Core;
using SdlDotNet.Graphics.Primitives;
using System.Drawing;

namespace game
{
    public class Shop : Sprite
    {
        public ShopType ShopType;
        /// <summary>
        /// Shared by all tiles, filled once by LoadSurfaces, and indexed by the numeric value of
        /// ShopType.
        /// </summary>
        static SurfaceCollection ShopSurfaceCollection;

        public Shop(Point coordinates, ShopType shopType)
        {
            ShopType = shopType;
            Position = coordinates;
            UpdateSurface(true);
        }

        /// <summary>
        /// Colour of the border lines that UpdateSurface draws; Floor and any type not listed both
        /// give black.
        /// </summary>
        public static Color ShopColor(ShopType shopType)
        {
            switch (shopType)
            {
                case ShopType.Clothing:
                    return Color.Red;
                case ShopType.Electronics:
                    return Color.White;
                case ShopType.Food:
                    return Color.Orange;
                case ShopType.Floor:
                    return Color.Black;
                case ShopType.Wall:
                    return Color.Brown;

                default:
                    return Color.Black;
            }
        }

        public static Color ShopBGColor(ShopType shopType)
        {
            switch (shopType)
            {
                case ShopType.Clothing:
                    return Color.Magenta;
                case ShopType.Electronics:
                    return Color.Black;
                case ShopType.Food:
                    return Color.Yellow;
                case ShopType.Floor:
                    return Color.White;
                case ShopType.Wall:
                    return Color.Brown;

                default:
                    return Color.Black;
            }
        }

        public override void Update(TickEventArgs args)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }
            base.Update(args);
        }

        /// <summary>
        /// Nothing tiles never change. A non-wall tile takes the selected type if it differs and
        /// the cost can be paid. A wall is charged the floor cost, becomes floor and turns
        /// bordering Nothing tiles into walls, so the mall grows outward.
        /// </summary>
        public void ChangeType()
        {
            if (ShopType != ShopType.Nothing)
            {
                // The && chain stops before TakeOffMoney when the tile is a wall or already has
                // the selected type, so money is charged only for a real change.
                if (ShopType != ShopType.Wall && ShopType != ShopType.Nothing && Game.ShopTypeButton.ShopType != ShopType && Mall.TakeOffMoney(Game.ShopTypeButton.ShopType))
                {
                    ShopType = Game.ShopTypeButton.ShopType;
                    UpdateSurface(true);
                }
                // Only a wall grows the mall: a tile bought above, or already floor, is not charged
                // again.
                if (ShopType == ShopType.Wall)
                {
                    
                    // Walls are excluded above, so a wall reaches this block unchanged; it is
                    // charged the Floor price of 2000, and nothing happens if that cannot be paid.
                    if (Mall.TakeOffMoney(ShopType.Floor))
                    {
                        Mall.ShopsInMall.Add(this);
                        // The type selector is switched to Floor as well.
                        Game.ShopTypeButton.SetShopType(ShopType.Floor);
                        ShopType = ShopType.Floor;
                        // Each bordering Nothing tile becomes a wall and joins ShopsInMall;
                        // neighbours of any other type are left alone.
                        if (LeftShop != null && LeftShop.ShopType == ShopType.Nothing)
                        {
                            LeftShop.ShopType = ShopType.Wall;
                            LeftShop.UpdateSurface(true);
                            Mall.ShopsInMall.Add(LeftShop);
                        }
                        if (RightShop != null && RightShop.ShopType == ShopType.Nothing)
                        {
                            RightShop.ShopType = ShopType.Wall;
                            RightShop.UpdateSurface(true);
                            Mall.ShopsInMall.Add(RightShop);
                        }
                        if (UpShop != null && UpShop.ShopType == ShopType.Nothing)
                        {
                            UpShop.ShopType = ShopType.Wall;
                            UpShop.UpdateSurface(true);
                            Mall.ShopsInMall.Add(UpShop);
                        }
                        if (DownShop != null && DownShop.ShopType == ShopType.Nothing)
                        {
                            DownShop.ShopType = ShopType.Wall;
                            DownShop.UpdateSurface(true);
                            Mall.ShopsInMall.Add(DownShop);
                        }

                        // Redraws this tile as floor; goDeep also redraws the neighbours,
                        // including the new walls, so their shared borders update.
                        UpdateSurface(true);                        
                    }
                }
            }
        }

        public Mall Mall
        {
            get { return Game.Mall; }
        }

        public Shop LeftShop
        {
            // The neighbour getters expect Position to be a multiple of 10, so X/10 and Y/10 are
            // grid indices; for example, a tile at (120, 40) has its LeftShop at [11, 4]. At the
            // edges 0, 790 and 540 they return null.
            get { if (X != 0) return Mall.ShopsArray[X/10 - 1,Y/10]; else return null; }
        }

        public Shop RightShop
        {
            get { if (X != 790) return Mall.ShopsArray[X / 10 + 1, Y / 10]; else return null; }
        }

        public Shop UpShop
        {
            get { if (Y != 0) return Mall.ShopsArray[X / 10, Y / 10 - 1]; else return null; }
        }

        public Shop DownShop
        {
            get { if (Y != 540) return Mall.ShopsArray[X / 10, Y / 10 + 1]; else return null; }
        }

        void LoadSurfaces()
        { 
            ShopSurfaceCollection = new SurfaceCollection();
            // The images are added in the order Nothing, Wall, Floor, Food, Clothing, Electronics,
            // which must match ShopType's numeric values for the cast in UpdateSurface; yellow
            // pixels in the Nothing image are drawn transparent.
            Surface nothingS = new Surface(ShopType.Nothing.ToString() + ".png");
            nothingS.TransparentColor = Color.Yellow;
            nothingS.Transparent = true;
            nothingS.Update();
            ShopSurfaceCollection.Add(nothingS);
            ShopSurfaceCollection.Add(new Surface(ShopType.Wall.ToString() + ".png"));
            ShopSurfaceCollection.Add(new Surface(ShopType.Floor.ToString() + ".png"));
            ShopSurfaceCollection.Add(new Surface(ShopType.Food.ToString() + ".png"));
            ShopSurfaceCollection.Add(new Surface(ShopType.Clothing.ToString() + ".png"));
            ShopSurfaceCollection.Add(new Surface(ShopType.Electronics.ToString() + ".png"));
        }

        public void UpdateSurface(bool goDeep)
        {
            if (ShopSurfaceCollection == null)
            {
                LoadSurfaces();
            }

            Surface = new Surface(ShopSurfaceCollection[(int)ShopType]);

            // Nothing tiles get no borders and never read their neighbours, which lets
            // InitializeShops create them while later grid cells are still null.
            if (ShopType != ShopType.Nothing)
            {
                // A side gets a line in this tile's colour when the neighbour's type differs; for
                // example, a Food tile with Floor to its left gets an orange line along x = 0.
                if (LeftShop != null && LeftShop.ShopType != ShopType)
                {
                    Surface.Draw(new Line(new Point(0, 0), new Point(0, 9)), ShopColor(ShopType));
                }
                if (RightShop != null && RightShop.ShopType != ShopType)
                {
                    Surface.Draw(new Line(new Point(9, 0), new Point(9, 9)), ShopColor(ShopType));
                }
                if (UpShop != null && UpShop.ShopType != ShopType)
                {
                    Surface.Draw(new Line(new Point(0, 0), new Point(9, 0)), ShopColor(ShopType));
                }
                if (DownShop != null && DownShop.ShopType != ShopType)
                {
                    Surface.Draw(new Line(new Point(0, 9), new Point(9, 9)), ShopColor(ShopType));
                }

                // Neighbours are redrawn with goDeep false, so the refresh reaches one tile out
                // and stops there instead of spreading across the grid.
                if (goDeep)
                {
                    if (LeftShop != null)
                    { LeftShop.UpdateSurface(false); }
                    if (RightShop != null)
                    { RightShop.UpdateSurface(false); }
                    if (UpShop != null)
                    { UpShop.UpdateSurface(false); }
                    if (DownShop != null)
                    { DownShop.UpdateSurface(false); }
                }                
            }
        }
    }
}
