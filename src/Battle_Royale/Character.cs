/*
 * Keeps a networked character's health, last attacker, vehicle and item state. Its PhotonView
 * gives the ids and ownership that ITarget and IAttacker expose. Damage lowers health down to
 * zero, and the character counts as dead from then on. Vehicles call OnGetInVehicle and
 * OnGetOutCar to set or clear the vehicle it rides.
 */
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// A player or bot in a match. The local player's own character becomes NetGame's SelfPlayer.
    /// </summary>
    public class Character : Photon.PunBehaviour, ITarget, IAttacker
    {
        [SerializeField] private int maxHealth = 100;
        [SerializeField] private bool isBot;
        [SerializeField] private int groupID;

        private readonly Pickup pickup = new Pickup();
        private readonly Weapon weapon = new Weapon();
        private int health;
        private BaseVehicle vehicle;

        public Pickup Pickup => pickup;
        public Weapon Weapon => weapon;
        public BaseVehicle Vehicle => vehicle;
        public IAttacker LastAttacker { get; private set; }

        public TargetType Type => TargetType.Character;
        public int ViewId => photonView.viewID;
        public int OwnerId => photonView.ownerId;
        public bool IsMine => photonView.isMine;
        public bool IsBot => isBot;
        public int GroupID => groupID;
        public int MaxHealth => maxHealth;
        public int Health => health;
        public bool IsDead => health <= 0;

        private void Awake()
        {
            // Every character starts at full health on wake.
            health = maxHealth;
            // Needs Boot.NetGame to exist already; bots and other players' characters don't
            // register.
            if (IsMine && !isBot)
                Boot.NetGame.SelfPlayer.Character = this;
        }

        public void TakeDamage(IAttacker attacker, int damage)
        {
            // Hits on a dead character are ignored, so LastAttacker keeps whoever dealt the
            // killing blow.
            if (IsDead)
                return;

            // Clamped at zero: with 30 health, a 50-point hit gives 0 and not -20.
            health = Mathf.Max(0, health - damage);
            LastAttacker = attacker;
        }

        public bool CanTakeVehicle()
        {
            // A living character can enter only when it isn't already in a vehicle.
            return !IsDead && vehicle == null;
        }

        public void OnGetInVehicle(BaseVehicle val)
        {
            vehicle = val;
        }

        public void OnGetOutCar(BaseVehicle val)
        {
            vehicle = null;
            // Leaving places the character at the vehicle's GetOutPos.
            transform.position = val.GetOutPos.position;
        }
    }
}
