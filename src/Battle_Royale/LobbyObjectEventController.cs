/*
 * Drives one lobby scene object whose animation involves the player's character, called the main
 * person here. The lobby map sets the main person and calls Init, which caches that character's
 * transform, animator and left hand bone. LobbyAnimatorAction stores a callback and fires this
 * object's own trigger. The other public methods act on the cached main person: reparenting,
 * firing its trigger, attaching an item to its hand. EndLobbyAction resets its local pose and runs
 * the stored callback once.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class LobbyObjectEventController : MonoBehaviour
    {
        #region Fields	

        /// <summary>
        /// Path is resolved under the main person's root by Transform.Find in Init.
        /// </summary>
        [SerializeField] private string PathToHand = "Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt";
        [SerializeField] private Transform ThiefPerson;
        [SerializeField] private Transform ItemForHand;
        [SerializeField] private Vector3 LocalPositionItemForHand;
        [SerializeField] private Vector3 LocalRotationItemForHand;
        [SerializeField] private string NameTriggerMainPersonAnimator = "Lobby_action";

        private GameObject main_person;
        private Transform _tr_main_person;
        private Animator _ar_main_person;
        private Transform _left_hand_main_person;
        private Animator _ar;
        private Action _callback;

        #endregion

        public GameObject Main_person => main_person;

        public void SetMain_Person(GameObject val) { main_person = val; }

        private void Awake()
        {
            _ar = GetComponent<Animator>();
        }

        /// <summary>
        /// Must run after SetMain_Person; every other method except LobbyAnimatorAction and
        /// StartLobbyAction uses the fields cached here.
        /// </summary>
        public void Init()
        {
            _tr_main_person = main_person.transform;
            _left_hand_main_person = main_person.transform.Find(PathToHand);
            _ar_main_person = main_person.GetComponent<Animator>();
        }

        public void ChangeParent()
        {
            // worldPositionStays is true, so the character keeps its world pose while changing
            // parent.
            _tr_main_person.SetParent(ThiefPerson, true);
        }

        public void LobbyAnimatorAction(Action callback)
        {
            _callback = callback;

            // Without an Animator the trigger is skipped, but the callback stays stored until
            // EndLobbyAction runs.
            if (_ar)
            {
                _ar.SetTrigger(AnimHash.Lobby_action);
            }
        }

        public void AnimatorAction()
        {
            _ar_main_person.SetTrigger(NameTriggerMainPersonAnimator);
        }

        public void ItemToHand()
        {
            // The item follows the hand bone from now on; the serialized local offsets place it in
            // the palm.
            ItemForHand.SetParent(_left_hand_main_person);
            ItemForHand.localPosition = LocalPositionItemForHand;
            ItemForHand.localRotation = Quaternion.Euler(LocalRotationItemForHand);
            ItemForHand.gameObject.SetActive(true);
        }

        public void StartLobbyAction()
        {
        }

        public void EndLobbyAction()
        {
            _tr_main_person.localPosition = Vector3.zero;
            _tr_main_person.localRotation = Quaternion.identity;

            // The field is cleared before the call, so the callback runs at most once even if it
            // starts a new action that stores another one.
            var callback = _callback;
            _callback = null;
            if (callback != null)
                callback();
        }
    }
}
