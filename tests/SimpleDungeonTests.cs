/*
 * Tests SimpleDungeon in two ways. Play writes objects.xml and a 100-row map into a fresh
 * temporary folder, points the console at a string of keys and at a StringWriter, and runs Game as
 * Program does. The Blitz3DSDK stub then reads those keys as terminal input, and its cursor codes
 * land in the returned text. The other tests build Region, Monster, Terrain and Item objects in
 * code and call them directly. With the hero in the bottom rows, cell (x, y) is drawn at screen
 * row 2(y - 85) + 1 and column 4x + 3.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleDungeon;
using Xunit;

public class SimpleDungeonTests
{
    /// <summary>
    /// The arguments follow the TERRAIN fields in Row: name, symbol, blocks path, blocks view,
    /// breakable, file and description. The door's path flag is false, and its view and breakable
    /// flags are true.
    /// </summary>
    static readonly Terrain Dirt = new Terrain("Dirt", '.', false, false, false, "", "Dirt floor.");
    static readonly Terrain Wall = new Terrain("Wall", '#', true, true, false, "", "A stone wall.");
    static readonly Terrain Door = new Terrain("Door", 'd', false, true, true, "", "An old door.");

    static Monster Hero()
    {
        // The arguments follow the MONSTER field order: movement 1, offense 1000, defense 50, view
        // range 2 and no file.
        return new Monster("Hero", '@', 1, 1000, 50, 2, "", "It is you.");
    }

    /// <summary>
    /// Builds one XML element whose child tags are named by the section. fields must hold one value
    /// per name: 7 for TERRAIN and ITEM, 8 otherwise.
    /// </summary>
    static string Row(string section, params string[] fields)
    {
        string[] names = section == "TERRAIN"
            ? new[] { "NAME", "INDICATOR", "OBSTRUCT_PATH", "OBSTRUCT_VIEW", "BREAKABLE", "FILENAME", "DESC" }
            : section == "ITEM"
            ? new[] { "NAME", "INDICATOR", "USABLE", "POWER", "POINTS", "FILENAME", "DESC" }
            : new[] { "NAME", "INDICATOR", "MOVEMENT", "OFFENSE", "DEFENSE", "VIEW_RANGE", "FILENAME", "DESC" };
        return "<" + section + ">" + string.Concat(names.Select((name, i) => "<" + name + ">" + fields[i] + "</" + name + ">")) + "</" + section + ">";
    }

    // Plays a game as Program does, in a folder holding a map whose last rows start with rows,
    // the last one with "@", walls all round, and returns what it drew.
    static string Play(int heroDefense, string keys, out string unread, params string[] rows)
    {
        // A GUID-named folder keeps runs from sharing files, and the finally block deletes it.
        string folder = Path.Combine(Path.GetTempPath(), "dungeon" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "objects.xml"), "<OBJECTS><TERRAINS>"
            + Row("TERRAIN", "Dirt", ".", "False", "False", "False", "", "Dirt floor.")
            + Row("TERRAIN", "Wall", "#", "True", "True", "False", "", "A stone wall.")
            + Row("TERRAIN", "Door", "d", "False", "True", "True", "", "An old door.")
            + Row("TERRAIN", "Water", "w", "False", "False", "False", "", "Shallow water.")
            + "</TERRAINS><ITEMS>"
            + Row("ITEM", "Shield", "]", "True", "DEFENSE", "10", "", "You found a shield.")
            + "</ITEMS><MONSTERS>"
            + Row("MONSTER", "Hero", "@", "1", "1000", heroDefense.ToString(), "2", "", "It is you.")
            + Row("MONSTER", "Rat", "r", "1", "40", "1", "2", "", "A rat.")
            + Row("MONSTER", "Queen", "Q", "1", "40", "1", "2", "", "The queen.")
            + "</MONSTERS></OBJECTS>");
        // The map is 100 rows of 80 characters: walls fill the top and each given row is padded
        // with '#' to 80, so a row longer than 80 throws. With "d]wrQ" and "@", the hero stands at
        // (0, 99), with door, shield, water, rat and queen along row 98.
        File.WriteAllText(Path.Combine(folder, "map.txt"), string.Concat(Enumerable.Repeat(new string('#', 80) + "\n", 100 - rows.Length))
            + string.Concat(rows.Select(row => row + new string('#', 80 - row.Length) + "\n")));

        string working = Directory.GetCurrentDirectory();
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        StringReader keyboard = new StringReader(keys);
        StringWriter screen = new StringWriter();
        // The console and the folder are restored in finally, so a failing game doesn't leave
        // later tests reading the fake keyboard or writing into the StringWriter.
        try
        {
            Directory.SetCurrentDirectory(folder);
            Console.SetIn(keyboard);
            Console.SetOut(screen);
            Game game = new Game();
            game.InitGame();
            game.Play();
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
            Directory.SetCurrentDirectory(working);
            Directory.Delete(folder, true);
        }
        // The keys the game never read show how early it stopped.
        unread = keyboard.ReadToEnd();
        return screen.ToString();
    }

    /// <summary>
    /// These are the terminal escape sequences for the arrows, which the stub's piped reader turns
    /// into Blitz's codes 28 to 31.
    /// </summary>
    const string Up = "\x1b[A", Down = "\x1b[B", Right = "\x1b[C", Left = "\x1b[D";

    [Fact]
    public void HeroWalksPicksUpKillsAndWinsTheGame()
    {
        string unread;
        // Up moves onto the door, then Right crosses the shield, the water, the rat and the queen.
        // Killing the queen ends the game with arrows still unread.
        string screen = Play(50, Up + string.Concat(Enumerable.Repeat(Right, 20)), out unread, "d]wrQ", "@");

        Assert.StartsWith("\x1b[2J\x1b[H", screen);
        // The hero at (0, 99) is drawn at row 29, column 3. Row 30 is the status line, and the end
        // of the game leaves the cursor on row 31, which is 600 / 20 + 1.
        Assert.Contains("\x1b[29;3H@", screen);
        Assert.Contains("\x1b[30;1Ho:1000 d:50 :Simple Dungeon : Save the Princess", screen);
        Assert.Contains(":An old door.", screen);
        Assert.Contains(":You found a shield.", screen);
        Assert.Contains(":Rat has been killed.", screen);
        Assert.EndsWith(":You win.\x1b[31;1H\n", screen);
        Assert.NotEqual("", unread);
    }

    [Fact]
    public void EdgeAndWallsStopTheHeroAndEscapeEndsTheGame()
    {
        string unread;
        // Left and Down push against the map's edge, and Right pushes against the wall at (1, 99).
        // The lone ESC is followed by Up's own ESC, not '[', so it is read as Escape and only Up
        // is left unread.
        string screen = Play(50, Left + Down + Right + "\x1b" + Up, out unread, "d]wrQ", "@");

        string[] frames = screen.Split(new[] { "\x1b[2J" }, StringSplitOptions.None);
        // The first piece of the split is empty because the output starts with a clear. The test
        // checks the frame before the last one.
        string lastFrame = frames[frames.Length - 2];
        Assert.Contains("\x1b[29;3H@", lastFrame);
        // Row 21, column 19 is cell (4, 95), drawn as wall; cell (5, 95), at column 23, is not
        // drawn at all.
        Assert.Contains("\x1b[21;19H#", lastFrame);
        Assert.DoesNotContain("\x1b[21;23H", lastFrame);
        Assert.Contains(":A stone wall.", lastFrame);
        Assert.Equal(Up, unread);
    }

    [Fact]
    public void AwakeMonsterAttacksTheHeroBesideItAndTheGameEndsAtZeroDefense()
    {
        string unread;
        // With hero defense 1, Up moves onto the door and Right onto the water beside the rat at
        // (2, 98), which attacks. Defense 0 ends the game, and the x keys stay unread.
        string screen = Play(1, Up + Right + "xxxxx", out unread, "dwr", "@");

        Assert.EndsWith(" d:0 :Shallow water.\x1b[31;1H\n", screen);
        Assert.NotEqual("", unread);
    }

    [Fact]
    public void AChasingMonsterMovesOneCellATurn()
    {
        // The hero comes in by the door. The rat wakes in the room's top left corner, two cells
        // from him, and chases him down and right to the bottom right corner; the screen shows
        // rows 85 to 99 and columns 0 to 14.
        string[] room = new[] { "#r......" }.Concat(Enumerable.Repeat("#.......", 8)).Concat(new[] { "@d" }).ToArray();
        // Right moves onto the door (1, 99), Up and two Rights reach (3, 98), and six Ups reach
        // (3, 92). Four Right-Down pairs and two Downs then end at the corner (7, 98). The x keys
        // and Escape fill out the remaining turns.
        string keys = Right + Up + Right + Right + string.Concat(Enumerable.Repeat(Up, 6))
            + string.Concat(Enumerable.Repeat(Right + Down, 4)) + Down + Down + "xxxxxxxxxxxxxxx\x1b";
        string unread;
        string screen = Play(50, keys, out unread, room);

        int lastX = -1, lastY = -1, moves = 0;
        foreach (string frame in screen.Split(new[] { "\x1b[2J" }, StringSplitOptions.None))
        {
            // Finds the first 'r' drawn right after a cursor code and turns its row and column
            // back into a cell.
            Match rat = Regex.Match(frame, "\x1b\\[(\\d+);(\\d+)Hr");
            int x = rat.Success ? (int.Parse(rat.Groups[2].Value) - 3) / 4 : -1;
            int y = rat.Success ? (int.Parse(rat.Groups[1].Value) - 1) / 2 + 85 : -1;
            // Frames without the rat reset the tracking, so a gap is never counted as a move. Each
            // counted move must be one step along a row or column, never diagonal and never
            // longer.
            if (lastX >= 0 && x >= 0 && (x != lastX || y != lastY))
            {
                moves++;
                Assert.Equal(1, Math.Abs(x - lastX) + Math.Abs(y - lastY));
            }
            lastX = x;
            lastY = y;
        }
        Assert.True(moves >= 3);
    }

    [Fact]
    public void AttackMonsterNotesItKillsItAtZeroDefenseAndWinsOnQ()
    {
        Region hero = new Region(Dirt, Hero(), null);
        Region orc = new Region(Dirt, new Monster("Orc", 'o', 1, 40, 100000, 2, "", "An orc."), null);
        Region rat = new Region(Dirt, new Monster("Rat", 'r', 1, 40, 1, 2, "", "A rat."), null);
        Region queen = new Region(Dirt, new Monster("Queen", 'Q', 1, 40, 1, 2, "", "The queen."), null);

        // The orc's 100000 defense survives the hero's 1000 offense, so the orc stays and the
        // hero's note becomes its description.
        orc.attackMonster(ref hero);
        Assert.True(orc.hasMonster());
        Assert.Equal("An orc.", hero.GetMonster().GetNote());

        // The rat and the queen have defense 1 and are removed, but only the queen sets HasWon.
        rat.attackMonster(ref hero);
        Assert.False(rat.hasMonster());
        Assert.Equal("Rat has been killed.", hero.GetMonster().GetNote());
        Assert.False(hero.GetMonster().HasWon());

        queen.attackMonster(ref hero);
        Assert.False(queen.hasMonster());
        Assert.Equal("You win.", hero.GetMonster().GetNote());
        Assert.True(hero.GetMonster().HasWon());
    }

    [Fact]
    public void AMonsterUnder17OffenseStillHitsForOneAndABeatenHeroTakesNoMoreAttacks()
    {
        Monster weak = new Monster("Rat", 'r', 1, 16, 1, 2, "", "");
        // Offense 16 still gives 1 damage.
        Assert.Equal(1, weak.GetAttackDamage());

        Region hero = new Region(Dirt, new Monster("Hero", '@', 1, 1000, 0, 2, "", ""), null);
        // Against a hero at defense 0, the call leaves the defense at 0, and the rat's offense
        // reads 15 afterwards.
        hero.attackPlayer(ref weak);
        Assert.Equal(new[] { 15, 0 }, new[] { weak.GetOffense(), hero.GetMonster().GetDefense() });
    }

    [Fact]
    public void UseItemRaisesTheStatsOfItsPowerAndIsUsedUp()
    {
        Monster monster = new Monster("Hero", '@', 1, 100, 20, 2, "", "");
        Region hero = new Region(Dirt, monster, null);
        Region sword = new Region(Dirt, null, new Item("Sword", '/', true, "OFFENSE", 5, "", "A sword."));

        // Each item adds its 5 points to the stat its power names: OFFENSE takes 100 to 105,
        // DEFENSE takes 20 to 25, and ALL raises both. The sword's description becomes the note,
        // and the region loses the item.
        sword.useItem(ref hero);
        Assert.Equal(new[] { 105, 20 }, new[] { monster.GetOffense(), monster.GetDefense() });
        Assert.Equal("A sword.", monster.GetNote());
        Assert.False(sword.hasItem());

        new Region(Dirt, null, new Item("Shield", ']', true, "DEFENSE", 5, "", "")).useItem(ref hero);
        Assert.Equal(new[] { 105, 25 }, new[] { monster.GetOffense(), monster.GetDefense() });

        new Region(Dirt, null, new Item("Elixir", '!', true, "ALL", 5, "", "")).useItem(ref hero);
        Assert.Equal(new[] { 110, 30 }, new[] { monster.GetOffense(), monster.GetDefense() });
    }

    [Fact]
    public void DoorsLetOnlyTheHeroByAndWallsStopEveryone()
    {
        Monster hero = Hero();
        Monster rat = new Monster("Rat", 'r', 1, 40, 1, 2, "", "");

        // Passing a door or meeting a wall sets the hero's note to that terrain's description.
        Assert.True(Door.isPassable(hero));
        Assert.Equal("An old door.", hero.GetNote());
        Assert.False(Wall.isPassable(hero));
        Assert.Equal("A stone wall.", hero.GetNote());

        // The rat is stopped by the door as well as the wall, and its note stays empty.
        Assert.False(Door.isPassable(rat));
        Assert.True(Dirt.isPassable(rat));
        Assert.False(Wall.isPassable(rat));
        Assert.Equal("", rat.GetNote());
    }

    [Fact]
    public void AwakeMonsterBesideTheHeroTurnsToHimAndASleepingOneStays()
    {
        Monster rat = new Monster("Rat", 'r', 1, 40, 1, 2, "", "");
        // While the monster is asleep, Move gives 0.
        Assert.Equal(0, rat.Move(5, 5, 6, 5));

        rat.Awaken();
        // Once it is awake, Move gives 4, 2, 1 and 3 when the second point lies one cell right of,
        // left of, one row below and one row above the first.
        Assert.Equal(4, rat.Move(5, 5, 6, 5));
        Assert.Equal(2, rat.Move(5, 5, 4, 5));
        Assert.Equal(1, rat.Move(5, 5, 5, 6));
        Assert.Equal(3, rat.Move(5, 5, 5, 4));
    }
}
