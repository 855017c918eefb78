using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Runs one callback chain: the top 30 by wins, then the local player's wins entry, then the
    /// same two for kills, and finally PlayersStatistics. An error anywhere stops the chain, and
    /// the event is then not raised.
    /// </summary>
    public class LeaderboardManager : ILeaderboardManager
    {
        #region Fields	

        private const int maxResultCount = 30;

        public const string StatisticsNameWinners = "winners";
        public const string StatisticsNameKills = "kills";

        private List<LeaderboardData> _dataWins = new List<LeaderboardData>();
        private LeaderboardData _currentUserDataWins = new LeaderboardData();

        private List<LeaderboardData> _dataKills = new List<LeaderboardData>();
        private LeaderboardData _currentUserDataKills = new LeaderboardData();

        public event EventHandler PlayersStatistics;

        #endregion

        #region Statistics		

        /// <summary>
        /// Runs the UpdateStatistics cloud script with the statistic's name and value as its parameter.
        /// Errors are logged; success is ignored.
        /// </summary>
        public void UpdatePlayerStatistics(int val, string statisticName)
        {
            List<StatisticUpdate> list = new List<StatisticUpdate>()
            {
                new StatisticUpdate() { StatisticName = statisticName, Value = val },
            };

            var cloudScriptRequest = new ExecuteCloudScriptRequest()
            {
                FunctionName = "UpdateStatistics",
                FunctionParameter = list,
            };

            PlayFabClientAPI.ExecuteCloudScript(
                cloudScriptRequest,
                (result) => { },
                (error) => { if (error != null) Debug.Log(error.ErrorMessage); },
            null, null);
        }

        /// <summary>
        /// Entry point for the full chain. The page always starts at rank 0.
        /// </summary>
        public void QueryPlayersStatisticsWins(int position)
        {
            // Results are appended in the callback, so the list is cleared first to avoid
            // duplicate rows on repeated queries. If the request fails, the list stays empty.
            _dataWins.Clear();

            GetLeaderboardRequest request = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameWinners
            };

            PlayFabClientAPI.GetLeaderboard(
            request,
            OnResultLeaderboardWins,
            er => { Debug.Log("Error " + er.ErrorMessage); });
        }

        /// <summary>
        /// Second half of the chain. Called on its own, it refreshes only the kills data but still
        /// raises PlayersStatistics at the end.
        /// </summary>
        public void QueryPlayersStatisticsKills(int position)
        {
            _dataKills.Clear();

            GetLeaderboardRequest request = new GetLeaderboardRequest
            {
                MaxResultsCount = maxResultCount,
                StartPosition = 0,
                StatisticName = StatisticsNameKills
            };

            PlayFabClientAPI.GetLeaderboard(
            request,
            OnResultLeaderboardKills,
            er => { Debug.Log("Error " + er.ErrorMessage); });
        }

        /// <summary>
        /// An empty result leaves the previous current-user values in place.
        /// </summary>
        private void OnCurrentResultWins(GetLeaderboardAroundPlayerResult res)
        {
            if (res.Leaderboard.Count > 0)
            {
                PlayerLeaderboardEntry leaderboardEntry = res.Leaderboard[0];

                _currentUserDataWins.id = leaderboardEntry.PlayFabId;
                _currentUserDataWins.name = leaderboardEntry.DisplayName;
                // PlayFab positions are zero-based, so +1 gives the shown rank, e.g. position 0
                // becomes "1".
                _currentUserDataWins.position = (leaderboardEntry.Position + 1).ToString();
                _currentUserDataWins.rate = leaderboardEntry.StatValue.ToString();
            }

            // Kills are fetched only after both wins requests finish, so the final event sees both
            // boards filled.
            QueryPlayersStatisticsKills(0);
        }

        private void OnResultLeaderboardWins(GetLeaderboardResult res)
        {
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                PlayerLeaderboardEntry leaderboardEntry = res.Leaderboard[i];

                LeaderboardData newData = new LeaderboardData();

                newData.name = leaderboardEntry.DisplayName;
                newData.rate = leaderboardEntry.StatValue.ToString();
                newData.id = leaderboardEntry.PlayFabId;
                newData.position = (leaderboardEntry.Position + 1).ToString();

                _dataWins.Add(newData);
            }

            // A single result around the player is the player's own row, read as Leaderboard[0] in
            // OnCurrentResultWins.
            GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameWinners,
            };

            PlayFabClientAPI.GetLeaderboardAroundPlayer(
            request,
            OnCurrentResultWins,
            er => { Debug.LogError("Error 1 " + er.ErrorMessage); });
        }

        private void OnCurrentResultKills(GetLeaderboardAroundPlayerResult res)
        {
            if (res.Leaderboard.Count > 0)
            {
                PlayerLeaderboardEntry leaderboardEntry = res.Leaderboard[0];

                _currentUserDataKills.id = leaderboardEntry.PlayFabId;
                _currentUserDataKills.name = leaderboardEntry.DisplayName;
                _currentUserDataKills.position = (leaderboardEntry.Position + 1).ToString();
                _currentUserDataKills.rate = leaderboardEntry.StatValue.ToString();
            }

            // Raised only here, after both boards and both player entries have been requested.
            if (PlayersStatistics != null)
                PlayersStatistics.Invoke(this, EventArgs.Empty);
        }

        private void OnResultLeaderboardKills(GetLeaderboardResult res)
        {
            for (int i = 0; i < res.Leaderboard.Count; i++)
            {
                PlayerLeaderboardEntry leaderboardEntry = res.Leaderboard[i];

                LeaderboardData newData = new LeaderboardData();

                newData.name = leaderboardEntry.DisplayName;
                newData.rate = leaderboardEntry.StatValue.ToString();
                newData.id = leaderboardEntry.PlayFabId;
                newData.position = (leaderboardEntry.Position + 1).ToString();

                _dataKills.Add(newData);
            }

            GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest
            {
                PlayFabId = Boot.PlayFabClient.PlayFabClientId,
                MaxResultsCount = 1,
                StatisticName = StatisticsNameKills,
            };

            PlayFabClientAPI.GetLeaderboardAroundPlayer(
            request,
            OnCurrentResultKills,
            er => { Debug.LogError("Error 1 " + er.ErrorMessage); });
        }

        /// <summary>
        /// Returns the live list. The next query clears it and refills it in place.
        /// </summary>
        public List<LeaderboardData> GetDataWins()
        {
            return _dataWins;
        }

        /// <summary>
        /// The same instance is overwritten in place on every refresh.
        /// </summary>
        public LeaderboardData GetCurrentUserDataWins()
        {
            return _currentUserDataWins;
        }

        public List<LeaderboardData> GetDataKills()
        {
            return _dataKills;
        }

        public LeaderboardData GetCurrentUserDataKills()
        {
            return _currentUserDataKills;
        }

        #endregion
    }
}
