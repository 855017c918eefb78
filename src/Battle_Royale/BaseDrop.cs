/*
 * A networked item drop that holds a list of ItemData and tells characters when they walk onto or
 * off its trigger. Spawning hooks up the trigger and, if set, starts a lifetime countdown;
 * despawning unhooks it and clears the data. NetWorldItemData checks a flat int array to see
 * whether the drop still holds anything. It destroys the drop if not, and otherwise sends the
 * array as a buffered RPC that each client parses into data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine;

namespace Battle_Royale
{
	public class BaseDrop : PhotonObj, IWorldItem
	{
		[SerializeField]
		private ColliderTrigger _trigger;
		/// <summary>
		/// Seconds before the master destroys the drop; zero or a negative value skips the
		/// countdown.
		/// </summary>
		[SerializeField]
		private float LiveTime = -1;

		protected List<ItemData> data = new List<ItemData>();
		private static WaitForSeconds delay = new WaitForSeconds(1);

        public List<ItemData> Data
		{
			get { return data; }
		}

		protected override void OnPhotonDespawn()
		{
			_trigger.TriggerEnter -= OnTriggerEnterEvent;
			_trigger.TriggerExit -= OnTriggerExitEvent;
			_trigger.gameObject.SetActive(false);
			data.Clear();
		}

		protected override void OnPhotonSpawn()
		{
			_trigger.TriggerEnter += OnTriggerEnterEvent;
			_trigger.TriggerExit += OnTriggerExitEvent;
			_trigger.gameObject.SetActive(true);
			photonView = GetComponent<PhotonView>();
			data.Clear();
			if (LiveTime > 0)
				StartCoroutine(waitForDespawn());
		}

		/// <summary>
		/// Counts whole one-second waits, so a fractional LiveTime rounds up: 2.5 gives three
		/// waits, because 0, 1 and 2 are all below 2.5.
		/// </summary>
		IEnumerator waitForDespawn()
		{
			var currentLiveTime = 0f;
			while (currentLiveTime < LiveTime)
			{
				yield return delay;
				currentLiveTime++;
			}
			if (IsMaster)
				PhotonNetwork.Destroy(gameObject);
		}

		/// <summary>
		/// Reads raw as (type, a1, a2) triplets and ignores one or two trailing values. empty turns
		/// false if a weapon has a2 &gt;= 0 or a medkit or jacket has a1 &gt; 0; any other type
		/// throws.
		/// </summary>
		public static void NetWorldItemDataBase(int[] raw, out bool empty)
		{
			empty = true;
			int cnt = raw.Length / 3;
			for (var i = 0; i < cnt; i++)
			{
				var type = (ItemType)raw[i * 3 + 0];
				var a1 = raw[i * 3 + 1];
				var a2 = raw[i * 3 + 2];
				switch (type)
				{
					case ItemType.Weapon:
						if (a2 >= 0)
						{
							empty = false;
						}
						break;

					case ItemType.Medkit:
						if (a1 > 0)
						{
							empty = false;
						}
						break;

					case ItemType.Jacket:
						if (a1 > 0)
						{
							empty = false;
						}
						break;
					default:
						throw new Exception("Unsupported Item Type " + type);
				}
			}
		}

		public void NetWorldItemData(int[] raw)
		{
			bool empty = raw.Length == 0;
			if (!empty)
				NetWorldItemDataBase(raw, out empty);
			if (empty)
			{
				PhotonNetwork.Destroy(photonView);
			}
			else
			{
				// Buffered via the server so that clients joining later also receive the item
				// data.
				photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw);
			}
		}

		[PunRPC]
		public void RpcWorldItemData(int[] raw)
		{
			DataUtils.ParseRawItemsData(raw, data);
		}

		void OnTriggerEnterEvent(object sender, EventArgsGeneric<Collider> e)
		{
            var character = e.SomeObject.GetComponent<Character>();
            if (character == null)
                return;
            character.Pickup.StepOnWorldItem(this);
            character.Pickup.UpdatePickup();
        }

		void OnTriggerExitEvent(object sender, EventArgsGeneric<Collider> e)
		{
            var character = e.SomeObject.GetComponent<Character>();
            if (character == null)
                return;
            character.Pickup.StepOutWorldItem(this);
            character.Pickup.UpdatePickup();
        }

        public int OwnerId {get { return photonView != null ? photonView.ownerId : -1; }}
        public int ViewId { get { return photonView != null ? photonView.viewID : -1; }}
    }
}
