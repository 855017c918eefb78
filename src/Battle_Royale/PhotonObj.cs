/*
 * Base for networked objects: OnSpawn caches the PhotonView and then calls OnPhotonSpawn. Unity's
 * OnDestroy calls OnPhotonDespawn.
 */
namespace Battle_Royale
{
    public class PhotonObj : BaseObj
    {
        /// <summary>
        /// Null until Spawn runs, so subclasses shouldn't read it in Awake.
        /// </summary>
        protected PhotonView photonView;

        public bool IsMaster => PhotonNetwork.isMasterClient;

        protected override void OnSpawn()
        {
            photonView = GetComponent<PhotonView>();
            OnPhotonSpawn();
        }

        private void OnDestroy()
        {
            OnPhotonDespawn();
        }

        protected virtual void OnPhotonSpawn() { }

        protected virtual void OnPhotonDespawn() { }
    }
}
