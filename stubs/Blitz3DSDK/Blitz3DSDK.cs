// A stand-in for the Blitz3D SDK, a Windows 3D renderer that is not rebuilt here: it runs
// SimpleDungeon's calls in a terminal. The screen's pixels map to text cells of 10x20, so 800x600
// is 80 by 30 characters, placed with ANSI cursor codes.
using System;

public static class Blitz3DSDK
{
    const int CellWidth = 10;
    const int CellHeight = 20;
    const int Escape = 27;

    static int graphicsHeight;
    static int escapeHits;

    public static void BeginBlitz3D()
    {
    }

    public static void Graphics(int width, int height, int depth, int mode)
    {
        graphicsHeight = height;
        Cls();
    }

    public static int GraphicsHeight()
    {
        return graphicsHeight;
    }

    /// <summary>
    /// Leaves the cursor below the last screen line.
    /// </summary>
    public static void EndBlitz3D()
    {
        Console.Write("\x1b[{0};1H\n", graphicsHeight / CellHeight + 1);
        Console.Out.Flush();
    }

    public static void Text(int x, int y, string text, int centreX, int centreY)
    {
        Console.Write("\x1b[{0};{1}H{2}", y / CellHeight + 1, x / CellWidth + 1, text);
    }

    public static void Cls()
    {
        Console.Write("\x1b[2J\x1b[H");
    }

    public static void Flip(int vwait)
    {
        Console.Out.Flush();
    }

    /// <summary>
    /// How often the key with this scan code was pressed since the last call; only Escape
    /// (scan code 1) is counted.
    /// </summary>
    public static int KeyHit(int scanCode)
    {
        int hits = scanCode == 1 ? escapeHits : 0;
        escapeHits = 0;
        return hits;
    }

    /// <summary>
    /// Returns Blitz's character for the key: 28 up, 29 down, 30 right, 31 left, 27 Escape.
    /// </summary>
    public static int WaitKey()
    {
        Console.Out.Flush();
        int key = Console.IsInputRedirected ? ReadPiped() : ReadTerminal();
        if (key == Escape)
        {
            escapeHits++;
        }
        return key;
    }

    static int ReadTerminal()
    {
        ConsoleKeyInfo info = Console.ReadKey(true);
        switch (info.Key)
        {
            case ConsoleKey.UpArrow: return 28;
            case ConsoleKey.DownArrow: return 29;
            case ConsoleKey.RightArrow: return 30;
            case ConsoleKey.LeftArrow: return 31;
            case ConsoleKey.Escape: return Escape;
        }
        return info.KeyChar;
    }

    /// <summary>
    /// Reads what a terminal sends: ESC [ A to D for the arrows, a lone ESC for Escape. The end of
    /// the input counts as Escape.
    /// </summary>
    static int ReadPiped()
    {
        int c = Console.In.Read();
        if (c == -1)
        {
            return Escape;
        }
        if (c == Escape && Console.In.Peek() == '[')
        {
            Console.In.Read();
            int arrow = Console.In.Read() - 'A';
            if (arrow >= 0 && arrow < 4)
            {
                return 28 + arrow;
            }
        }
        return c;
    }
}
