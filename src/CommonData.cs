/*
 * Static game-wide state: the game-over flag, the chosen animal and three upgrade levels.
 */
namespace MiniGames.AnimalChecker
{
    public static class CommonData
    {
        public static bool IsGameOver;
        public static int CurAnimalId;
        public static int GoldLevel;
        public static int SpeedLevel;
        public static int ExpLevel;
    }
}
