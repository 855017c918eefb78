/*
 * A networked vehicle that carries one driving character, tracks health, and shows a get-in
 * indicator and a health bar. The owning client streams health and wheel rotations to the others.
 * Taking the seat goes through ownership, with the owner broadcasting RpcCarSetChar, and leaving
 * is broadcast as RpcCarLeaveChar. Damage from ramming characters, from being outside the zone, or
 * from other callers is applied only on the master client, which broadcasts the new health and, at
 * zero, the death. Stick input reaches the BaseVehicleController only while the local player's
 * character is driving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class BaseVehicle : Photon.PunBehaviour, IPunObservable, ITarget, IVehicle, ICameraHolder
	{
		[SerializeField]
		private Transform uiPos;
		[SerializeField]
		private Transform getOutPos;
		[SerializeField]
		private Transform _carInfoParent;
		[SerializeField]
		private int maxHealth = 1000;
		/// <summary>
		/// Below this speed in km/h, a collision deals no damage.
		/// </summary>
		[SerializeField]
		private float hitSpeedKPH = 20;
		/// <summary>
		/// Fraction of the victim's max health dealt per hit: 100 max health at 0.5 deals 50.
		/// </summary>
		[Range(0, 1)]
		[SerializeField]
		private float hitHealthMul = 0.5f;
		/// <summary>
		/// Seconds during which the same victim cannot be hit again.
		/// </summary>
		[SerializeField]
		private float hitTimeout = 1;
		[SerializeField]
		private VehicleType _vehicleType;

		protected BaseVehicleController controller;
		private CarAudio carAudio;
		public event Action<IVehicle> OnStateChanged = a => { };

        public event EventHandler OutVehicle;
        public event EventHandler InVehicle;
        public virtual bool IsShowReticle { get { return false; } }

        public Transform UIPos {get { return uiPos; }}
		public Transform GetOutPos {get { return getOutPos; }}
		public Transform CarInfoParent
		{
			get { return _carInfoParent; }
		}

		public Transform Transform
		{
			get { return transform; }
		}

		public virtual bool CanShot { get { return false; } }

        public virtual Vector3 GunPosition { get { return transform.position; } }
        public virtual Vector3 GunForward { get { return transform.forward; } }
        public virtual Vector3 TurretForward { get { return Vector3.forward; } }

        private Character _character;
        public Character Character { get { return _character; } }
        public bool HasChar { get { return _character != null; } }
        public bool LackChar { get { return _character == null; } }

		private UIGetIn uiGetIn;
		public UIGetIn UIGetIn { get { return uiGetIn; } }

		private UIEnemyEx _uiEnemy;
        public UIEnemyEx UIEnemyEx { get { return _uiEnemy; } }

        public Vector3 Forward { get; set; }

        /// <summary>
        /// Maps a victim view id to the PhotonNetwork.time before which further hits on that victim
        /// are ignored.
        /// </summary>
        protected Dictionary<int, double> timeouts = new Dictionary<int, double>();

		private int health;
		public int Health { get { return health; } }

		public int MaxHealth { get { return maxHealth; } }

		public bool IsCharacter { get { return false; } }

        public VehicleType VehicleType { get { return _vehicleType; } }

        /// <summary>
        /// Skipped when Boot.NotOk. Otherwise it spawns the get-in indicator, attaches a health bar
        /// under _carInfoParent, starts at full health and subscribes to the stick; OnDestroy
        /// undoes the subscription and the UI.
        /// </summary>
        void Awake()
		{
			if (Boot.NotOk)
				return;

			controller = GetComponent<BaseVehicleController>();
			carAudio = GetComponent<CarAudio>();

			uiGetIn = Boot.Spawn<UIGetIn>(Boot.UIRoot.Indicators.transform);
			uiGetIn.SetVehicle(this);
			 GameObject barPrefab = Resources.Load<GameObject>("UIEnemyVehicle");
			var carBar = Instantiate(barPrefab);
			carBar.transform.SetParent(_carInfoParent, false);
			_uiEnemy = carBar.GetComponent<UIEnemyEx>();
            health = maxHealth;
            _uiEnemy.SetHealth((float)health / maxHealth);

            Boot.UIRoot.Stick.StickChanged += OnStickChanged;
		}



		void OnDestroy()
		{
			if (Boot.UIRoot && Boot.UIRoot.Stick != null)
				Boot.UIRoot.Stick.StickChanged -= OnStickChanged;
			if(_uiEnemy != null)
				_uiEnemy.Deactivate();
			uiGetIn.SetVehicle(null);
			uiGetIn.Despawn();
			uiGetIn = null;
		}

		/// <summary>
		/// Reads must follow the write order: health, front wheel Euler angles, then rear wheel X
		/// angle.
		/// </summary>
		public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
		{
			if (stream.isWriting)
			{
				stream.SendNext(health);
				stream.SendNext(controller.FrontWheelsRot);
				stream.SendNext(controller.RearWheelsRot);
			}
			else
			{
				health = (int)stream.ReceiveNext();
				controller.SetFrontWheelsRot((Vector3)stream.ReceiveNext());
				controller.SetRearWheelsRot((float)stream.ReceiveNext());
			}
		}

        public bool IsMine { get { return photonView.isMine; } }
        public bool NotMine { get { return !IsMine; } }
        public bool IsMeInCar { get { return HasChar && IsMine; } }
        public bool NotMeInCar { get { return !IsMeInCar; } }

        public virtual void DoFire()
        {

        }

        public virtual void SetWeapon()
        {

        }

        /// <summary>
        /// A non-owner only requests ownership here, and OnOwnershipTransfered then claims the
        /// seat. InVehicle is raised only when the caller already owned the vehicle.
        /// </summary>
        public void GetIn()
		{
			if (IsMine)
			{
                NetSetSelfChar();
                if (InVehicle != null)
                    InVehicle(this, EventArgs.Empty);

            }
			else
			{
				photonView.RequestOwnership();
			}
		}

		public void GetOut()
		{
			photonView.RPC("RpcCarLeaveChar", PhotonTargets.All);
            if (OutVehicle != null)
                OutVehicle(this, EventArgs.Empty);
		}

		public virtual ICameraConfig GetConfig()
		{
			return Boot.CameraCarConfig;
		}

		private void NetSetSelfChar()
		{
			photonView.RPC("RpcCarSetChar", PhotonTargets.All, Boot.NetGame.SelfPlayer.Character.ViewId);
		}

		[PunRPC]
        public void RpcCarLeaveChar()
        {
            // Exit handling runs only on the owning client, and a vehicle that is not a Car also
            // clears the character's weapon slot. Every client then clears the driver and resets
            // throttle and revs.
            if (Character != null && IsMine)
            {
                Character.OnGetOutCar(this);
                if (!(this is Car))
                    Character.Weapon.RemoveWeaponFromSlot();
            }

            _character = null;
			controller.ResetAccelInput();
			controller.ResetRevs();
			if(_uiEnemy != null)
				_uiEnemy.Deactivate();
        }

        [PunRPC]
		public void RpcCarSetChar(int charViewId)
		{
			Debug.LogFormat("CAR RpcCarSetChar {0} {1}", photonView.viewID, charViewId);
			// Every client records the driver, but only the character's own client runs the get-in
			// handling and shows the vehicle's health on its HUD.
			var charView = PhotonView.Find(charViewId);
			var character = charView.GetComponent<Character>();
			_character = character;
            if (character.IsMine)
            {
                character.OnGetInVehicle(this);
                if (IsMeInCar)
                {
                    Boot.UIRoot.Player.SetHealth((float)health / maxHealth);
                }
            }

            SetWeapon();

			OnStateChanged(this);
            
		}

		/// <summary>
		/// Raised for any ownership change, so views other than this one are ignored.
		/// </summary>
		public override void OnOwnershipTransfered(object[] viewAndPlayers)
		{
			var view = (viewAndPlayers[0] as PhotonView);
			if (view.viewID != photonView.viewID)
				return;
			if (IsMine)
			{
				NetSetSelfChar();
			}
		}

        private float zoneTime;
        
        /// <summary>
        /// Counts down about one second between checks; when it expires outside the zone, the
        /// vehicle takes Boot.Stager.ZHealth damage.
        /// </summary>
        void UpdateZone()
		{
			if (zoneTime >= 0)
				zoneTime -= Time.deltaTime;
			else
			{
                zoneTime = 1;

                if (Boot.Stager != null && !Boot.Stager.IsInZone(transform.position))
                    TakeDamage(null, Boot.Stager.ZHealth);

			}
		}

		float _showUIEnemyTime;
		void Update()
		{
			UpdateZone();

			// Set by Point; the bar hides once this runs out.
			if (_showUIEnemyTime > 0)
			{
				_showUIEnemyTime -= Time.deltaTime;
				if(_showUIEnemyTime <= 0)
					_uiEnemy.Deactivate();
			}
        }

		/// <summary>
		/// Damages only characters other than the driver, only at or above hitSpeedKPH, and at most
		/// once per victim per hitTimeout.
		/// </summary>
		protected virtual void OnCollisionEnter(Collision collision)
		{
			if (controller == null)
				return;
            if (controller.SpeedKPH < hitSpeedKPH)
				return;
			var ignoreViewId = LackChar ? -1 : _character.ViewId;
			var target = Utils.FindTarget(ignoreViewId, collision.collider);
			if (target == null)
				return;
			if (target.Type != TargetType.Character)
				return;
			double timeout = 0;
			timeouts.TryGetValue(target.ViewId, out timeout);
			if (timeout > PhotonNetwork.time)
				return;
			NetCarHit(target);
		}

		public void NetCarHit(ITarget target)
		{
			timeouts[target.ViewId] = PhotonNetwork.time + hitTimeout;
			// Damage is floored, and the attacker id is the driver's view id, or -1 when the seat
			// is empty.
			photonView.RPC("RpcCarHit", PhotonTargets.All, target.ViewId, Mathf.FloorToInt(target.MaxHealth * hitHealthMul), HasChar ? _character.ViewId : -1);
		}

		[PunRPC]
		public void RpcCarHit(int victimId, int damage, int attackerId)
		{
			var victimView = PhotonView.Find(victimId);
			if (victimView != null)
			{
				var victim = victimView.GetComponent<ITarget>();
				var attackerView = PhotonView.Find(attackerId);
				IAttacker attacker = null;
				// With id -1 or an unknown view, the victim is damaged with no attacker.
				if (attackerId >= 0 && attackerView != null)
				{
					attacker = attackerView.GetComponent<IAttacker>();
				}
				if (victim != null)
					victim.TakeDamage(attacker, damage);
			}
		}

		#region Move
		private void OnStickChanged(object sender, EventArgs e)
		{
			if (LackChar || Boot.NetGame.SelfPlayer.Character != _character)
                return;

			if (IsDead)
				return;

            // Stick Y is passed as both accel and footbrake. The controller keeps only its
            // positive part as throttle and its negative part as brake or reverse, so pushing up
            // drives and pulling down brakes; handbrake stays zero.
            controller.Move(Boot.UIRoot.Stick.Input.x, Boot.UIRoot.Stick.Input.y, Boot.UIRoot.Stick.Input.y, 0);

        }
		#endregion

		public void Point(Character charWhoAim)
		{
			if (!charWhoAim.CanTakeVehicle())
				return;
			if (_character == charWhoAim)
				return;
			// Red when the driver is in another group, blue when in the same group, and green when
			// the seat is empty.
			var barColor = CanBeAttacked(charWhoAim) ? Color.red : Color.blue;
			if (_character == null)
				barColor = Color.green;
			_uiEnemy.SetProgressColor(barColor);
			_uiEnemy.Activate();
			_showUIEnemyTime = Boot.Data.Game.enemyBarTime;
		}

        public int OwnerId { get { return photonView.ownerId; } }
        public int ViewId { get { return photonView.viewID; } }

        public bool IsBot { get { return false; } }

        bool dead;
        public bool IsDead { get { return dead; } }

        public bool IsHostile { get { return HasChar; } }
	    /// <summary>
	    /// Runs only on the master client and stops at zero: 30 health taking 50 damage becomes 0.
	    /// That marks the vehicle dead, ejects the driver and reports a killer id: the view id for
	    /// a bot, the owner id for a player, or -1.
	    /// </summary>
	    public void TakeDamage(IAttacker attacker, int damage)
	    {
	        if (!PhotonNetwork.isMasterClient)
	            return;
		    if (IsDead)
			    return;
	        health = Mathf.Max(0, health - damage);
	        photonView.RPC("RpcHealth", PhotonTargets.All, health);
	        if (health == 0)
	        {
		        dead = true;
				GetOut();
	            photonView.RPC("RpcDeath", PhotonTargets.All, attacker != null ? (attacker.IsBot ? attacker.ViewId : attacker.OwnerId) : -1);
	        }
	    }

        [PunRPC]
        public void RpcHealth(int val)
        {
            health = val;
            _uiEnemy.SetHealth((float)health / maxHealth);
            if (IsMeInCar)
            {
                Boot.UIRoot.Player.SetHealth((float)health / maxHealth);
            }
        }

        [PunRPC]
        public void RpcDeath(int killer)
        {
            // On every client, hides the vehicle, spawns an explosion and disables the get-in
            // indicator.
            dead = true;
            gameObject.SetActive(false);
            Boot.Data.Game.SpawnExplosion(transform.position, Vector3.up);
			uiGetIn.SetEnabled(false);
        }

        public TargetType Type { get { return TargetType.Car; } }

        public void Reset()
        {
            _character = null;
            uiGetIn.SetVehicle(null);
        }

        /// <summary>
        /// An empty vehicle is never a valid target; otherwise the driver's group must differ from
        /// the character's.
        /// </summary>
        public bool CanBeAttacked(Character character)
        {
            if (_character == null)
                return false;
            return _character.GroupID != character.GroupID;
        }

        Transform ITarget.transform
        {
            get { return transform; }
        }
    }
}
