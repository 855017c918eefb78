namespace Battle_Royale
{
    public class Starter
    {
        // "Map_Battle" is the standard map.
        public string mapBattleName = "Map_Battle";
    }
}
