/*
 * Plain holder for one leaderboard row; every value is a string that starts out empty.
 */
namespace Battle_Royale
{
    public class LeaderboardData
    {
        public string id = string.Empty;
        public string name = string.Empty;
        public string rate = string.Empty;
        public string position = string.Empty;
    }
}
