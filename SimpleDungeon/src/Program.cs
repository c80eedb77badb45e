using System;

namespace SimpleDungeon
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // InitGame must run before Play, because it loads definitions, builds the map and
            // opens the graphics window.
            Game CurrentGame = new Game();
            CurrentGame.InitGame();
            CurrentGame.Play();
        }
    }
}
