/*
 * Tests the PlayFab-backed leaderboard and the analytics logging. Each test instance owns a
 * LeaderboardManager whose PlayersStatistics event increments raised. Play logs in through
 * PlayFabClientAPI with a custom id, creating the account, sets a display name and posts one point
 * for each statistic name given. The tests check ranking, the current user's rows, error handling,
 * and the analytics lines written to Log, including one for a purchase.
 */
using System.Linq;
using System.Reflection;
using Battle_Royale;
using PlayFab;
using PlayFab.ClientModels;
using Xunit;

public class ServiceTests : Game
{
    private readonly LeaderboardManager board = new LeaderboardManager();
    private int raised;

    /// <summary>
    /// xUnit builds a new instance for each test, so raised starts at 0 and counts only that test's
    /// events.
    /// </summary>
    public ServiceTests() => board.PlayersStatistics += (s, e) => raised++;

    private void Play(string id, string name, params string[] stats)
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = id, CreateAccount = true }, r => { }, null);
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, r => { }, null);
        // A repeated name posts again, so "winners", "winners" gives a rate of 2.
        foreach (var stat in stats)
            board.UpdatePlayerStatistics(1, stat);
    }

    private static string Rows(LeaderboardData[] rows) =>
        string.Join(" ", rows.Select(r => r.position + ":" + r.name + ":" + r.rate));

    [Fact]
    public void LeaderboardsListWinsAndKillsWithOwnRows()
    {
        Start();
        Play("a", "Ann", "winners", "winners", "kills");
        Play("b", "Bob", "winners", "kills", "kills", "kills");
        // Logs in as the game's own user, who has no display name; that is why its rows show an
        // empty name.
        Boot.PlayFabClient.Login();
        // Two posts of 5 give the own user 10 kills, ahead of Bob's 3 and Ann's 1.
        board.UpdatePlayerStatistics(5, "kills");
        board.UpdatePlayerStatistics(5, "kills");

        board.QueryPlayersStatisticsWins(0);
        // Querying twice raises the event twice, yet each list still holds one row per player, so
        // a query replaces the lists instead of appending.
        board.QueryPlayersStatisticsWins(0);

        Assert.Equal(2, raised);
        Assert.Equal("1:Ann:2 2:Bob:1", Rows(board.GetDataWins().ToArray()));
        Assert.Equal("1::10 2:Bob:3 3:Ann:1", Rows(board.GetDataKills().ToArray()));
        var own = new[] { board.GetCurrentUserDataWins(), board.GetCurrentUserDataKills() };
        // The own user has no wins and shows as position 3 with 0. In kills it leads with 10.
        Assert.Equal("3::0 1::10", Rows(own));
        Assert.All(own, r => Assert.Equal(Boot.PlayFabClient.PlayFabClientId, r.id));
    }

    [Fact]
    public void LeaderboardErrorStopsChainWithoutEvent()
    {
        Play("x", "Xi");
        Start();
        // With credentials forgotten, the update and the query each log a not-logged-in error.
        PlayFabClientAPI.ForgetAllCredentials();
        board.UpdatePlayerStatistics(1, "kills");
        Assert.Contains("Must be logged in to call this method", Log);
        board.QueryPlayersStatisticsWins(0);
        Assert.Contains("Error Must be logged in", Log);

        Play("a", "Ann", "winners", "kills");
        // Logged in as Ann, the chain fills one wins row and then logs "User not found". Kills
        // stay empty, the own row keeps an empty id and the event is never raised.
        board.QueryPlayersStatisticsWins(0);

        Assert.Contains("Error 1 User not found", Log);
        Assert.Single(board.GetDataWins());
        Assert.Empty(board.GetDataKills());
        Assert.Equal("", board.GetCurrentUserDataWins().id);
        Assert.Equal(0, raised);
    }

    [Fact]
    public void AnalyticsStartsWithBootAndTracksEvents()
    {
        Start();
        Assert.Contains("AppsFlyer init YOUR_APPSFLYER_DEV_KEY", Log);

        Boot.Analytics.Event("match_start");
        Boot.Analytics.Event("skin", "red");
        Boot.Analytics.Purchase("EUR", "2.50");

        // An event without a value logs its name, a space and a line break. Carriage returns are
        // stripped so the check holds on either newline style.
        Assert.Contains("AppsFlyer event match_start \n", Log.Replace("\r", ""));
        Assert.Contains("AppsFlyer event skin red", Log);
        Assert.Contains("AppsFlyer event af_purchase_new af_currency=EUR af_revenue=2.50 af_quantity=1", Log);
    }

    [Fact]
    public void PaidPurchaseReachesAnalytics()
    {
        Start();
        // Store.paid is private static state that outlives the test, so finally restores false
        // even if the purchase throws.
        var paid = typeof(Store).GetField("paid", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            paid.SetValue(null, true);
            Boot.Purchaser.BuyProductID("com.lastonestanding.starter_pack");
        }
        finally
        {
            paid.SetValue(null, false);
        }
        // The logged revenue and currency come from the product bought above.
        Assert.Contains("af_purchase_new af_currency=USD af_revenue=1.99 af_quantity=1", Log);
    }
}
