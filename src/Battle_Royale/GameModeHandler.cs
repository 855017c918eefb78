/*
 * Holds the chosen game mode, which starts as Solo, the enum's default.
 */
namespace Battle_Royale
{
    public enum GameMode
    {
        Solo,
        Group,
        Zombies
    }

    public class GameModeHandler
    {
        public GameMode GameMode { get; set; }
    }
}
