using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Battle_Royale
{
    /// <summary>
    /// Battle map that collects spawns, bot waypoints, lobby waypoints and vehicles from child
    /// objects on load.
    /// </summary>
    public class MapBattle : BaseMap
    {
        [SerializeField] private Transform playerSpawnsObj = default;
        private List<PlayerSpawn> playerSpawns = new List<PlayerSpawn>();
        [SerializeField] private Transform botWaypointsParent = default;
        [SerializeField] private Transform lobbyBotWaypointsParent = default;

        [SerializeField] private Transform carsParent;

        public List<PlayerSpawn> PlayerSpawns => playerSpawns;
        public List<ITarget> Cars => _vehicles;

        private List<Transform> _botWaypoints;
        private List<Transform> _lobbyBotWaypoints;
        private bool[] _occupiedPoints;
        private List<ITarget> _vehicles;
        protected override void OnLoad()
        {
            // Only active PlayerSpawn components are collected, including one on playerSpawnsObj
            // itself.
            playerSpawnsObj.GetComponentsInChildren(playerSpawns);

            _botWaypoints = new List<Transform>();
            // Child order fixes each waypoint's index, which _occupiedPoints mirrors.
            for (int i = 0; i < botWaypointsParent.childCount; i++)
            {
                _botWaypoints.Add(botWaypointsParent.GetChild(i));
            }

            _lobbyBotWaypoints = new List<Transform>();
            for (int i = 0; i < lobbyBotWaypointsParent.childCount; i++)
            {
                _lobbyBotWaypoints.Add(lobbyBotWaypointsParent.GetChild(i));
            }

            _vehicles = new List<ITarget>();
            if (carsParent != null)
            {
                for (int i = 0; i < carsParent.childCount; i++)
                {
                    // A child without BaseVehicle adds a null entry.
                    _vehicles.Add(carsParent.GetChild(i).gameObject.GetComponent<BaseVehicle>());
                }
            }

            // One occupancy flag per bot waypoint, indexed like _botWaypoints.
            _occupiedPoints = new bool[_botWaypoints.Count];
            ClearPointsOccupation();
        }

        protected override void OnUnload() { }

        /// <summary>
        /// Возвращает список точек, которые вне зоны риска
        /// </summary>
        /// <param name="dist">запасной допуск в метрах который нужно покрыть точкой должно быть больше нуля</param>
        public List<Transform> PointsInZone(float dist)
        {
            List<Transform> outer = new List<Transform>();
            _botWaypoints.ForEach((p) =>
            {
                Vector2 pos = new Vector2(p.position.x, p.position.z);
                // Tested in the XZ plane: a point is kept when it lies more than dist inside the
                // zone edge. Example: radius 100, point 90 from the center, dist 5 gives 10 > 5,
                // so the point is kept.
                if (Boot.Stager.ZRadius - Vector2.Distance(pos, Boot.Stager.ZCenter) > dist)
                    outer.Add(p);
            });
            // If no point qualifies, one random waypoint is returned, so the list is never empty
            // as long as waypoints exist.
            if (outer.Count == 0)
            {
                int idx = UnityEngine.Random.Range(0, _botWaypoints.Count);
                outer.Add(_botWaypoints[idx]);
            }
            return outer;
        }

        /// <summary>
        /// Uses squared planar distance, which ignores height and keeps the same ordering. There
        /// must be at least one waypoint.
        /// </summary>
        public Transform XZClosestPoint(Vector3 pos)
        {
            Transform result = _botWaypoints[0];
            float minDist = float.MaxValue;
            foreach (Transform t in _botWaypoints)
            {
                float dist = Utils.PlaneDistSquared(t.position, pos);
                if (dist < minDist)
                {
                    result = t;
                    minDist = dist;
                }
            }

            return result;
        }

        /// <summary>
        /// Reserves the nearest free waypoint so that bots land at different points. When every
        /// point is taken, it returns the first waypoint without reserving it.
        /// </summary>
        public Transform GetBotLandingPoint(Vector3 pos)
        {
            Transform result = _botWaypoints[0];
            float minDist = float.MaxValue;
            int resultIndex = -1;

            for (var i = 0; i < _botWaypoints.Count; i++)
            {
                var t = _botWaypoints[i];
                if (_occupiedPoints[i])
                    continue;
                float dist = Utils.PlaneDistSquared(t.position, pos);
                if (dist < minDist)
                {
                    result = t;
                    minDist = dist;
                    resultIndex = i;
                }
            }

            if (resultIndex >= 0)
                _occupiedPoints[resultIndex] = true;

            return result;
        }

        /// <summary>
        /// Makes every landing point free again.
        /// </summary>
        public void ClearPointsOccupation()
        {
            for (int i = 0; i < _occupiedPoints.Length; i++)
            {
                _occupiedPoints[i] = false;
            }
        }

        public Transform RandomLobbyWaypoint()
        {
            return _lobbyBotWaypoints.RandomElement();
        }
    }
}
