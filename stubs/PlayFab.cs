// Stand-in for the PlayFab client SDK: an in-memory title with players, display names and
// statistics, and one cloud script (UpdateStatistics). Answers through the callbacks at once.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    public enum PlayFabErrorCode { NotAuthenticated, AccountNotFound, NameNotAvailable, CloudScriptNotFound }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }

    public static class PlayFabClientAPI
    {
        private class Player
        {
            public string Id, CustomId, DisplayName;
            public readonly Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        private static readonly List<Player> players = new List<Player>();
        private static Player session;
        private static int lastId;

        /// <summary>Empties the title.</summary>
        public static void ForgetAllCredentials()
        {
            // Also drops every player and statistic, unlike the SDK, where this only clears the
            // client's own login credentials.
            players.Clear();
            session = null;
        }

        private static bool Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message)
        {
            errorCallback?.Invoke(new PlayFabError { Error = code, ErrorMessage = message });
            return false;
        }

        private static bool LoggedIn(Action<PlayFabError> errorCallback) =>
            session != null || Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            // CreateAccount is ignored, so an unknown custom ID always gets a new player here,
            // whereas the real service fails with AccountNotFound unless CreateAccount is true.
            session = players.FirstOrDefault(p => p.CustomId == request.CustomId);
            if (session == null)
                players.Add(session = new Player { Id = (++lastId).ToString("X16"), CustomId = request.CustomId });
            resultCallback(new LoginResult { PlayFabId = session.Id });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!LoggedIn(errorCallback))
                return;
            if (players.Any(p => p != session && p.DisplayName == request.DisplayName))
            {
                Fail(errorCallback, PlayFabErrorCode.NameNotAvailable, "Name not available");
                return;
            }
            session.DisplayName = request.DisplayName;
            resultCallback(new UpdateUserTitleDisplayNameResult { DisplayName = request.DisplayName });
        }

        private static List<PlayerLeaderboardEntry> Board(string statistic) =>
            players.Where(p => p.Statistics.ContainsKey(statistic)).OrderByDescending(p => p.Statistics[statistic])
                .Select((p, i) => new PlayerLeaderboardEntry { PlayFabId = p.Id, DisplayName = p.DisplayName, Position = i, StatValue = p.Statistics[statistic] })
                .ToList();

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (LoggedIn(errorCallback))
                resultCallback(new GetLeaderboardResult { Leaderboard = Board(request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount).ToList() });
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (!LoggedIn(errorCallback))
                return;
            // A null PlayFabId gives AccountNotFound here, while the real call then centres on the
            // logged-in player.
            var player = players.FirstOrDefault(p => p.Id == request.PlayFabId);
            if (player == null)
            {
                Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "User not found");
                return;
            }
            var board = Board(request.StatisticName);
            var own = board.FindIndex(e => e.PlayFabId == player.Id);
            if (own < 0)
                board.Add(new PlayerLeaderboardEntry { PlayFabId = player.Id, DisplayName = player.DisplayName, Position = own = board.Count });
            // The window starts at the player rather than being centred on them as in the real
            // service: a player at position 5 with MaxResultsCount 3 gets positions 5, 6 and 7.
            resultCallback(new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(own).Take(request.MaxResultsCount).ToList() });
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!LoggedIn(errorCallback))
                return;
            if (request.FunctionName != "UpdateStatistics")
            {
                Fail(errorCallback, PlayFabErrorCode.CloudScriptNotFound, "Cloud script not found: " + request.FunctionName);
                return;
            }
            foreach (var update in (List<StatisticUpdate>)request.FunctionParameter)
                session.Statistics[update.StatisticName] = (session.Statistics.TryGetValue(update.StatisticName, out var value) ? value : 0) + update.Value;
            resultCallback(new ExecuteCloudScriptResult { FunctionName = request.FunctionName });
        }
    }
}

namespace PlayFab.ClientModels
{
    public class LoginWithCustomIDRequest { public string CustomId; public bool CreateAccount; }
    public class LoginResult { public string PlayFabId; }
    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int MaxResultsCount; }
    public class GetLeaderboardAroundPlayerRequest { public string PlayFabId; public string StatisticName; public int MaxResultsCount; }
    public class PlayerLeaderboardEntry { public string PlayFabId; public string DisplayName; public int Position; public int StatValue; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class ExecuteCloudScriptRequest { public string FunctionName; public object FunctionParameter; }
    public class ExecuteCloudScriptResult { public string FunctionName; }
}
