/*
 * Item lying in the world that characters pick up by walking into its trigger, with its state
 * shared over Photon. Awake checks that the item is a weapon, medkit or jacket and wraps it in a
 * one-element list. Trigger enter and exit tell the character's Pickup component about the item.
 * NetWorldItemData sends a buffered RPC to all clients that either hides the item or replaces its
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class MapItem : Photon.PunBehaviour, IWorldItem
    {
        [SerializeField] private ItemData item = default;

        private Collider coll;
        private List<ItemData> data;
        public PhotonView PhotonView => photonView;
        private void Awake()
        {
            coll = GetComponent<Collider>();
            // Forced to a trigger so characters pass through it and the OnTrigger callbacks fire.
            coll.isTrigger = true;

            // Any other item type throws here, so a misconfigured item fails as soon as it is
            // created.
            switch (item.type)
            {
                case ItemType.Weapon:
                    break;
                case ItemType.Medkit:
                    break;
                case ItemType.Jacket:
                    break;
                default:
                    throw new Exception("Unsupported Item Type " + item.type);
            }
            data = new List<ItemData>{ item};
        }

        public List<ItemData> Data => data;

        public void NetWorldItemData(int[] raw)
        {
            // An empty array means nothing is left; otherwise BaseDrop decides from the raw data
            // whether the item is gone.
            bool destroy = raw.Length == 0;
            if (!destroy)
            {
                BaseDrop.NetWorldItemDataBase(raw, out destroy);
            }
            if (destroy)
            {
                // Buffered via the server, so players who join later also receive the last state.
                photonView.RPC("RpcDisableMapItem", PhotonTargets.AllBufferedViaServer);
            }
            else
            {
                photonView.RPC("RpcWorldItemData", PhotonTargets.AllBufferedViaServer, raw);
            }
        }

        [PunRPC]
        public void RpcDisableMapItem()
        {
            gameObject.SetActive(false);
        }

        [PunRPC]
        public void RpcWorldItemData(int[] raw)
        {
            // Parses into the existing list, so references handed out through Data see the update.
            DataUtils.ParseRawItemsData(raw, data);
        }

        void OnTriggerEnter(Collider other)
        {
            Character character = other.GetComponent<Character>();
            if (character == null)
                return;

            // The character's pickup state is updated right after this item is registered or
            // removed.
            character.Pickup.StepOnWorldItem(this);
            character.Pickup.UpdatePickup();
        }

        void OnTriggerExit(Collider other)
        {
            Character character = other.GetComponent<Character>();
            if (character == null)
                return;

            character.Pickup.StepOutWorldItem(this);
            character.Pickup.UpdatePickup();
        }

        /// <summary>
        /// Both ids are -1 when there is no PhotonView.
        /// </summary>
        public int OwnerId
        {
            get
            {
                if (photonView != null)
                    return photonView.ownerId;
                return -1;
            }
        }
        public int ViewId
        {
            get
            {
                if (photonView != null)
                    return photonView.viewID;
                return -1;
            }
        }
    }
}
