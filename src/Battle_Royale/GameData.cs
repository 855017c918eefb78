/*
 * Fixed game tables: skin and emoji names, the ad reward and the enemy bar time. Helpers look
 * names up and spawn the explosion prefab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class GameData
    {
        public const string DefaultSkin = "Soldier";

        // Coins for one rewarded ad.
        public int adRewardMoney = 100;
        public float enemyBarTime = 3f;

        /// <summary>
        /// List order sets the order of the skin buttons UISkins creates.
        /// </summary>
        private readonly List<string> skins = new List<string> { DefaultSkin, "Ninja", "Pilot" };
        private readonly List<string> emodji = new List<string> { "Wave", "Dance", "Laugh" };

        public List<string> Skins => skins;
        public List<string> Emodji => emodji;

        /// <summary>
        /// An unknown id gives the default skin.
        /// </summary>
        public string GetSkin(string id)
        {
            // Unknown ids fall back, e.g. GetSkin("Robot") gives "Soldier".
            return skins.Contains(id) ? id : DefaultSkin;
        }

        public string GetEmodji(int id)
        {
            // Indexes directly, so an id outside 0..2 throws ArgumentOutOfRangeException.
            return emodji[id];
        }

        public void SpawnExplosion(Vector3 position, Vector3 normal)
        {
            // Loads the "Explosion" prefab from Resources on every call.
            GameObject explosion = Object.Instantiate(Resources.Load<GameObject>("Explosion"));
            explosion.transform.position = position;
        }
    }
}
