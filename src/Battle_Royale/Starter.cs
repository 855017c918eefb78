/*
 * Holds the name of the battle map, "Map_Battle" by default.
 */
namespace Battle_Royale
{
    public class Starter
    {
        public string mapBattleName = "Map_Battle";
    }
}
