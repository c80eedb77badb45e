/*
 * Loads terrain, item and monster templates from objects.xml, builds an 80 by 100 grid of regions
 * from the characters in map.txt, opens a Blitz3D display and then runs a turn loop. InitGame must
 * run before Play, and within it LoadObjects must come before LoadMap, because map characters are
 * matched against the loaded template lists. Each turn draws the screen window around the hero and
 * reads one key. The hero then moves or acts through ProcessInput and TakeAction, and awake
 * monsters act through MoveMonsters and TakeActionMonster. All of these share RegionMap and the
 * hero's coordinates, which ProcessInput keeps pointing at the region that holds the hero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace SimpleDungeon
{
    class Game
    {
        #region Private Attributes
        /// <summary>
        /// Indexed [x, y] with x in 0..79 and y in 0..99, the reverse of the [row, column] order of
        /// the character grid read from map.txt.
        /// </summary>
        private Region[,] RegionMap;
        private List<Terrain> Terrains;
        private List<Monster> Monsters;
        private List<Item> Items;

        /// <summary>
        /// The hero starts at column 0 of the last row, so map.txt must place the hero's monster
        /// character at that cell, or the first dereference in Play fails.
        /// </summary>
        private int player_loc_x = 0;
        private int player_loc_y = 99;
        #endregion

        #region Constructor
        // initialize engine components
        public Game()
        {
            // The template lists start empty and are filled only by LoadObjects, so the search
            // methods return null for every character until it has run.
            Terrains = new List<Terrain>();
            Monsters = new List<Monster>();
            Items = new List<Item>();
            RegionMap = new Region[80, 100];
        }
        #endregion

        #region Initializtion Methods
        // initialize oter game components
        public void InitGame()
        {
            // load basic Engine resources
            LoadObjects();

            // load map
            LoadMap();

            // setup graphics
            InitGraphics();
        }
        // load map resources
        private void LoadMap()
        {
            // initialize local map from text file
            char[,] GameMap = new char[100, 80];
            // The file must have at most 100 lines of at most 80 characters each, or the GameMap
            // index throws; cells past a short line or past the last line keep the default '\0'
            // character.
            using (StreamReader sr = File.OpenText("map.txt"))
            {
                int i = 0;
                // Peek returns -1 at end of file, which ends the loop.
                while (sr.Peek() > 0)
                {
                    string map_line = sr.ReadLine();
                    int j = 0;
                    foreach (char indicator in map_line)
                    {
                        GameMap[i, j] = indicator;
                        j++;
                    }
                    i++; 
                }
            }

            // Conversion happens after the reader is disposed, so the file is closed before any
            // template lookup runs.
            ConvertMapToRegions(GameMap);
        }
        // convert contents of text-based map to regions objects
        private void ConvertMapToRegions(char[,] GameMap)
        {
            // i walks rows and j walks columns of the text grid, and each result is stored at
            // RegionMap[j, i], turning a row and column into x and y.
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 80; j++)
                {
                    // Lookup priority is monster, then item, then terrain, so a character defined
                    // in more than one list resolves to the first kind that matches.
                    Monster m = SearchMonstersByIndicator(GameMap[i, j]);
                    if (m != null)
                    {
                        // Monster and item cells are given the terrain named "Dirt" underneath; if
                        // no terrain has that name, the region is built with a null terrain.
                        Terrain t = SearchTerrainsByName("Dirt");
                        Region r = new Region(t, m, null);
                        RegionMap[j, i] = r;
                    }
                    else 
                    {
                        Item x = SearchItemsByIndicator(GameMap[i, j]);
                        if (x != null)
                        {
                            Terrain t = SearchTerrainsByName("Dirt");
                            Region r = new Region(t, null, x);
                            RegionMap[j, i] = r;
                        }
                        else
                        {
                            Terrain t = SearchTerrainsByIndicator(GameMap[i, j]);
                            if (t != null)
                            {
                                Region r = new Region(t, null, null);
                                RegionMap[j, i] = r;
                            }
                            else
                            {
                                // A character that matches nothing leaves the cell without a
                                // region, and MoveMonsters and DrawRegions dereference cells
                                // without a null check.
                                RegionMap[j, i] = null;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns Copy() of the first terrain whose indicator matches, so with duplicate
        /// indicators the earlier entry in objects.xml wins; null when none match.
        /// </summary>
        private Terrain SearchTerrainsByIndicator(char indicator)
        {
            foreach (Terrain t in Terrains)
            {
                if (indicator == t.GetIndicator())
                {
                    return t.Copy();
                }
            }
            return null;
        }
        /// <summary>
        /// Same first-match rule as the terrain search, applied to the item list.
        /// </summary>
        private Item SearchItemsByIndicator(char indicator)
        {
            foreach (Item x in Items)
            {
                if (indicator == x.GetIndicator())
                {
                    return x.Copy();
                }
            }
            return null;
        }
        /// <summary>
        /// Matches on the exact, case-sensitive name; used only to find the "Dirt" terrain for
        /// monster and item cells.
        /// </summary>
        private Terrain SearchTerrainsByName(string name)
        {
            foreach (Terrain t in Terrains)
            {
                if (name == t.GetName())
                {
                    return t.Copy();
                }
            }
            return null;
        }
        /// <summary>
        /// Same first-match rule as the other searches; the map's hero character must resolve here
        /// so that a monster is placed at the hero's starting cell.
        /// </summary>
        private Monster SearchMonstersByIndicator(char indicator)
        {
            foreach (Monster m in Monsters)
            {
                if (indicator == m.GetIndicator())
                {
                    return m.Copy();
                }
            }
            return null;
        }

        // setup graphics environment
        private void InitGraphics()
        {
            // Blitz3D must be started before Graphics opens the 800 by 600 display, and CleanUp
            // ends it after the game loop.
            Blitz3DSDK.BeginBlitz3D();
            Blitz3DSDK.Graphics(800, 600, 0, 1);
        }
        // load from objects.xml
        private void LoadObjects()
        {
            DataSet objects = new DataSet();
            // ReadXml infers the tables and the parent-child relations from the file, and the
            // relation names used below follow its Parent_Child naming.
            objects.ReadXml("objects.xml");


            // Table indices 0, 2 and 4 are taken to be the container tables, each with a single
            // row whose child rows are the entries. Terrains load first, then items, then
            // monsters.
            DataRow[] terrains = objects.Tables[0].Rows[0].GetChildRows("TERRAINS_TERRAIN");
            LoadTerrain(terrains);

            DataRow[] items = objects.Tables[2].Rows[0].GetChildRows("ITEMS_ITEM");
            LoadItems(items);

            DataRow[] monsters = objects.Tables[4].Rows[0].GetChildRows("MONSTERS_MONSTER");
            LoadMonsters(monsters);
            
        }
        // load all monsters from xml
        private void LoadMonsters(DataRow[] monsters)
        {
            // monster
            foreach (DataRow row in monsters)
            {

                string name = row["NAME"].ToString();
                // Only the first character of INDICATOR is kept, and an empty value throws when
                // indexed.
                char indicator = row["INDICATOR"].ToString().ToCharArray()[0];
                // Convert.ToInt32 throws a FormatException on a non-numeric field, which aborts
                // loading.
                int move = Convert.ToInt32(row["MOVEMENT"].ToString());
                int offense = Convert.ToInt32(row["OFFENSE"].ToString());
                int defense = Convert.ToInt32(row["DEFENSE"].ToString());
                int view = Convert.ToInt32(row["VIEW_RANGE"].ToString());
                string filename = row["FILENAME"].ToString();
                string desc = row["DESC"].ToString();

                Monster m = new Monster(name, indicator, move, offense, defense, view, filename, desc);
                Monsters.Add(m);
            }

        }
        // load all items from xml
        private void LoadItems(DataRow[] items)
        {
            
            // item
            foreach (DataRow row in items)
            {
            
                string name = row["NAME"].ToString();
                char indicator = row["INDICATOR"].ToString().ToCharArray()[0];
                // Convert.ToBoolean accepts "True" or "False" in any letter case and throws on
                // anything else.
                bool usable = Convert.ToBoolean(row["USABLE"].ToString());
                string power = row["POWER"].ToString();
                int points = Convert.ToInt32(row["POINTS"].ToString());
                string filename = row["FILENAME"].ToString();
                string desc = row["DESC"].ToString();

                Item x = new Item(name, indicator, usable, power, points, filename, desc);
                Items.Add(x);
            }
           
        }
        // load all terrain from xml
        private void LoadTerrain(DataRow[] terrains)
        {
            
            // terrain
            foreach (DataRow row in terrains)
            {
                string name = row["NAME"].ToString();
                char indicator = row["INDICATOR"].ToString().ToCharArray()[0];
                // The two OBSTRUCT flags and BREAKABLE are passed to Terrain, and isPassable later
                // uses the terrain to decide whether a move is allowed.
                bool path = Convert.ToBoolean(row["OBSTRUCT_PATH"].ToString());
                bool view = Convert.ToBoolean(row["OBSTRUCT_VIEW"].ToString());
                bool breakable = Convert.ToBoolean(row["BREAKABLE"].ToString());
                string filename = row["FILENAME"].ToString();
                string desc = row["DESC"].ToString();

                Terrain t = new Terrain(name, indicator, path, view, breakable, filename, desc);
                Terrains.Add(t);                
            }
        }
        #endregion

        #region Game Play Methods
        // enter gamplay loop
        public void Play()
        {
            // The note is shown after the stats on the scoreboard, so it serves as the first
            // message the player sees.
            RegionMap[player_loc_x, player_loc_y].GetMonster().SetNote("Simple Dungeon : Save the Princess");

            // The loop runs until KeyHit(1) reports a hit, the hero's defense drops to zero or
            // below, or the hero has won.
            while (Blitz3DSDK.KeyHit(1) == 0)
            {
                // determine section of map to view and display
                Section viewableSection = GetViewableSection(player_loc_x, player_loc_y);
                // The screen window is 15 by 15 cells and the viewable window is 5 by 5, both
                // roughly centred on the hero.
                Section screenSection = GetScreenSection(player_loc_x, player_loc_y);

                // Draw all regions of map within the screen
                DrawRegions(viewableSection, screenSection);

                // draw scoreboard for game
                DrawScoreboard();

                //  process input if not game over, otherwise leave the loop
                if (RegionMap[player_loc_x, player_loc_y].GetMonster().GetDefense() > 0 && !RegionMap[player_loc_x, player_loc_y].GetMonster().HasWon())
                {
                    // WaitKey blocks until a key is pressed. Codes 28, 29, 31 and 30 are
                    // translated to the codes ProcessInput handles, which move y down, y up, x
                    // down and x up respectively.
                    int key = Blitz3DSDK.WaitKey();
                    if (key == 28)
                    {
                        ProcessInput(200);
                    }
                    else
                    {
                        if (key == 29)
                        {
                            ProcessInput(208);
                        }
                        else
                        {
                            if (key == 31)
                            {
                                ProcessInput(203);
                            }
                            else
                            {
                                if (key == 30)
                                {
                                    ProcessInput(205);
                                }
                            }
                        }
                    }
                    // Monsters act after every key press, including keys that map to no move, so
                    // any other key passes the hero's turn.
                    MoveMonsters();
                }
                else
                {
                    // Leaving here skips the Flip below and goes straight to CleanUp.
                    break;
                }

                // graphics refresh cycle
                Blitz3DSDK.Flip(1);
                // Cls clears the back buffer so the next frame is drawn from nothing; explored
                // cells are redrawn each frame by DrawRegions.
                Blitz3DSDK.Cls();
            }
            
            // clean up for quiting engine
            CleanUp();
        }
        // processes movement of monster objects in game engine
        public void MoveMonsters()
        {
            // The whole map is scanned each turn. A null region here throws, so every map cell
            // must resolve to a region. A monster that has moved down or right is not moved again
            // when the scan reaches its new cell.
            List<Monster> moved = new List<Monster>();
            for (int i = 0; i < 100; i++)
            {
                for (int j = 0; j < 80; j++)
                {
                    // if there is a monster there
                    if (RegionMap[j, i].GetMonster() != null)
                    {
                        // and if it is awake
                        if (RegionMap[j, i].GetMonster().isAwake() && !RegionMap[j, i].GetMonster().isHero() && !moved.Contains(RegionMap[j, i].GetMonster()))
                        {
                            // The monster is recorded before it acts, so a later cell holding the
                            // same monster after a move down or right is skipped.
                            moved.Add(RegionMap[j, i].GetMonster());
                            // ask the monster if the hero can be seen
                            int dir = RegionMap[j, i].GetMonster().Move(player_loc_x, player_loc_y, j, i);
                            // Move returns 1 for y minus one, 2 for x plus one, 3 for y plus one
                            // and 4 for x minus one; any other value leaves the monster in place.
                            // The monster is moved only when TakeActionMonster returns true.
                            if (dir == 1)
                            {
                                if (TakeActionMonster(j, i - 1, RegionMap[j, i].GetMonster()))
                                {
                                    Monster x = RegionMap[j, i].GetMonster();
                                    RegionMap[j, i].SetMonster(null);
                                    RegionMap[j, i - 1].SetMonster(x);
                                }
                            }
                            if (dir == 2)
                            {
                                if (TakeActionMonster(j + 1, i, RegionMap[j, i].GetMonster()))
                                {
                                    Monster x = RegionMap[j, i].GetMonster();
                                    RegionMap[j, i].SetMonster(null);
                                    RegionMap[j + 1, i].SetMonster(x);
                                }
                            }
                            if (dir == 3)
                            {
                                if (TakeActionMonster(j, i + 1, RegionMap[j, i].GetMonster()))
                                {
                                    Monster x = RegionMap[j, i].GetMonster();
                                    RegionMap[j, i].SetMonster(null);
                                    RegionMap[j, i + 1].SetMonster(x);
                                }
                            }
                            if (dir == 4)
                            {
                                if (TakeActionMonster(j - 1, i, RegionMap[j, i].GetMonster()))
                                {
                                    Monster x = RegionMap[j, i].GetMonster();
                                    RegionMap[j, i].SetMonster(null);
                                    RegionMap[j - 1, i].SetMonster(x);
                                }
                            }
                        }
                    }
                }
            }
        }
        // display scores, messages and other information
        private void DrawScoreboard()
        {
            string output = string.Empty;
            // For a hero with offense 3, defense 10 and the opening note, the line reads "o:3 d:10
            // :Simple Dungeon : Save the Princess".
            output = output + "o:" + RegionMap[player_loc_x, player_loc_y].GetMonster().GetOffense().ToString();
            output = output + " d:" + RegionMap[player_loc_x, player_loc_y].GetMonster().GetDefense().ToString() + " :" + RegionMap[player_loc_x, player_loc_y].GetMonster().GetNote();
            // Drawn 5 pixels from the left and 20 pixels above the bottom edge of the display.
            Blitz3DSDK.Text(5, Blitz3DSDK.GraphicsHeight() - 20, output, 0, 0);
        }
        // send user input to game engine
        private void ProcessInput(int key)
        {
            // move the hero around and dont let him move what isn't pass-able
            if (key == 200)
            {
                // Each branch checks the grid bound first, so the hero never indexes outside 0..79
                // by 0..99. It moves only when TakeAction allows entry, and the monster reference
                // is shifted and the coordinates updated together.
                if (player_loc_y > 0)
                {
                    if (TakeAction(player_loc_x, player_loc_y - 1))
                    {
                        Monster x;
                        x = RegionMap[player_loc_x, player_loc_y].GetMonster();
                        RegionMap[player_loc_x, player_loc_y].SetMonster(null);
                        RegionMap[player_loc_x, player_loc_y - 1].SetMonster(x);
                        player_loc_y--;
                    }
                }
            }
            if (key == 208)
            {
                if (player_loc_y < 99)
                {
                    if (TakeAction(player_loc_x, player_loc_y + 1))
                    {
                        Monster x;
                        x = RegionMap[player_loc_x, player_loc_y].GetMonster();
                        RegionMap[player_loc_x, player_loc_y].SetMonster(null);
                        RegionMap[player_loc_x, player_loc_y + 1].SetMonster(x);
                        player_loc_y++;
                    }
                }
            }
            if (key == 203)
            {
                if (player_loc_x > 0)
                {
                    if (TakeAction(player_loc_x - 1, player_loc_y))
                    {
                        Monster x;
                        x = RegionMap[player_loc_x, player_loc_y].GetMonster();
                        RegionMap[player_loc_x, player_loc_y].SetMonster(null);
                        RegionMap[player_loc_x - 1, player_loc_y].SetMonster(x);
                        player_loc_x--;
                    }
                }
            }
            if (key == 205)
            {
                if (player_loc_x < 79)
                {
                    if (TakeAction(player_loc_x + 1, player_loc_y))
                    {
                        Monster x;
                        x = RegionMap[player_loc_x, player_loc_y].GetMonster();
                        RegionMap[player_loc_x, player_loc_y].SetMonster(null);
                        RegionMap[player_loc_x + 1, player_loc_y].SetMonster(x);
                        player_loc_x++;
                    }
                }
            }
        }
        // handles actions when monsters confront a region on the map
        private bool TakeActionMonster(int x, int y, Monster mon)
        {
            // Returns true only when the monster may step into the cell. A bump into the hero
            // triggers an attack and the monster stays, another monster blocks, an item cell is
            // always enterable, and otherwise the terrain decides.
            if (RegionMap[x, y].hasMonster())
            {
                if (RegionMap[x, y].GetMonster().isHero())
                {
                    RegionMap[x, y].attackPlayer(ref mon);
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (RegionMap[x, y].hasItem())
                {
                    return true;
                }
                else
                {
                    if (RegionMap[x, y].hasTerrain())
                    {
                        return RegionMap[x, y].isPassable(ref mon);
                    }
                    else
                        return false;
                }
            }
        }
        // set hero to take action on the map's region in every game cycle
        private bool TakeAction(int x, int y)
        {
            // Returns true only when the hero should step into the cell. Attacking a monster keeps
            // the hero in place, an item is used and then entered, and otherwise the terrain's
            // isPassable decides for the hero's monster.
            if (RegionMap[x, y].hasMonster())
            {
                if (RegionMap[x, y].GetMonster().isHero())
                {
                    return false;
                }
                else
                {
                    // The attack receives the hero's whole region, so the target region can reach
                    // the hero's monster.
                    Region hero = RegionMap[player_loc_x, player_loc_y];
                    RegionMap[x, y].attackMonster(ref hero);
                    return false;
                }
            }
            else
            {
                if (RegionMap[x, y].hasItem())
                {
                    Region hero = RegionMap[player_loc_x, player_loc_y];
                    // The item is used before the hero moves, while the hero's coordinates still
                    // point at the source region.
                    RegionMap[x, y].useItem(ref hero);
                    return true;
                }
                else
                {
                    if (RegionMap[x, y].hasTerrain())
                    {
                        Monster m = RegionMap[player_loc_x, player_loc_y].GetMonster();
                        return RegionMap[x, y].isPassable(ref m);
                    }
                    else
                        return false;
                }
            }
        }

        // draw regions on the game screen
        private void DrawRegions(Section viewableSection, Section screenSection)
        {
            // Loops over the 15 by 15 screen window. A cell is drawn if it is inside the 5 by 5
            // viewable window or has been seen before, and it is drawn at coordinates relative to
            // the window's top-left corner, 0 to 14.
            for (int i = screenSection.x1; i <= screenSection.x2; i++)
            {
                for (int j = screenSection.y1; j <= screenSection.y2; j++)
                {
                    // if it's viewable or already explored, draw it
                    if (RegionMap[i, j].isExplored() || (i >= viewableSection.x1 && i <= viewableSection.x2 && j >= viewableSection.y1 && j <= viewableSection.y2))
                    {
                        RegionMap[i, j].Draw(i - screenSection.x1, j - screenSection.y1);
                        // Marking a cell explored keeps it drawn after the hero walks away.
                        RegionMap[i, j].Explored();
                        if (RegionMap[i, j].hasMonster())
                        {
                            // Only monsters that have been seen are awakened, and MoveMonsters
                            // moves only awake monsters.
                            RegionMap[i, j].GetMonster().Awaken();
                        }
                    }
                }
            }
        }
        // calculate rectangle shown on the screen
        private Section GetScreenSection(int x, int y)
        {
            int x_viewable = x;
            int y_viewable = y;

            // The centre is clamped to 7..72 and 7..92 so the 15-cell window stays inside the 80
            // by 100 grid. For the start position (0, 99) the centre becomes (7, 92) and the
            // window spans x 0..14 and y 85..99.
            if (x < 7)
                x_viewable = 7;
            if (x > 72)
                x_viewable = 72;
            if (y < 7)
                y_viewable = 7;
            if (y > 92)
                y_viewable = 92;

            return new Section(x_viewable - 7, y_viewable - 7, x_viewable + 7, y_viewable + 7);
        }
        // calculate rectangle viewable by player
        private Section GetViewableSection(int x, int y)
        {
            int x_viewable = x;
            int y_viewable = y;

            // The centre is clamped to 2..77 and 2..97, so near an edge the 5 by 5 window shifts
            // inward instead of shrinking. At (0, 99) it spans x 0..4 and y 95..99.
            if (x < 2)
                x_viewable = 2;
            if (x > 77)
                x_viewable = 77;
            if (y < 2)
                y_viewable = 2;
            if (y > 97)
                y_viewable = 97;

            return new Section(x_viewable - 2, y_viewable - 2, x_viewable + 2, y_viewable + 2);
        }
        // do cleanup on game engine on quit event
        private void CleanUp()
        {
            // Called once after the game loop exits, closing the display opened in InitGraphics.
            Blitz3DSDK.EndBlitz3D();
        }
        #endregion
    }
}
