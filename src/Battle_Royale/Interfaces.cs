/*
 * Contracts shared across the game. ITarget and IAttacker describe what can be hit and who hits;
 * Character implements both. The other interfaces cover vehicle enter and exit events, item lists
 * on world objects, analytics calls and leaderboard queries. Several of them are empty markers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public interface ICameraConfig { }

    public interface ICameraHolder { }

    public interface IBaseVehicleController { }

    public interface IJacketHandler { }

    public enum TargetType
    {
        Character,
        Car
    }

    public interface ITarget
    {
        TargetType Type { get; }
        int ViewId { get; }
        int MaxHealth { get; }
        void TakeDamage(IAttacker attacker, int damage);
        /// <summary>
        /// Named transform in lower case to match Component.transform, so MonoBehaviours meet it
        /// without extra code.
        /// </summary>
        Transform transform { get; }
    }

    public interface IAttacker
    {
        bool IsBot { get; }
        int ViewId { get; }
        /// <summary>
        /// Photon owner id, as Character reads it from its PhotonView.
        /// </summary>
        int OwnerId { get; }
    }

    public interface IVehicle
    {
        event EventHandler InVehicle;
        event EventHandler OutVehicle;
    }

    public interface IWorldItem
    {
        /// <summary>
        /// The items a world object holds; Pickup gathers these lists.
        /// </summary>
        List<ItemData> Data { get; }
    }

    public interface IAnalyticsService
    {
        void Event(string eventName);
        void Event(string eventName, string eventParam);
        void Purchase(string currency, string revenue);
        void Flush();
    }

    public interface ILeaderboardManager
    {
        event EventHandler PlayersStatistics;
        void UpdatePlayerStatistics(int val, string statisticName);
        void QueryPlayersStatisticsWins(int position);
        void QueryPlayersStatisticsKills(int position);
        List<LeaderboardData> GetDataWins();
        LeaderboardData GetCurrentUserDataWins();
        List<LeaderboardData> GetDataKills();
        LeaderboardData GetCurrentUserDataKills();
    }
}
