using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class MapLobby : MapMenu
    {
        #region Fields	

        [SerializeField] private List<GameObject> _objects = new List<GameObject>();
        [SerializeField] private AudioSource soundTrack = default;

        [SerializeField] private string NameIntLobbyObjectAnimator = "Lobby_choice";

        private LobbyObjectEventController _lb_object;

        private int _random;

        private Animator _am_skin;

        public AudioSource SoundTrack => soundTrack;
        #endregion

        protected override void OnLoad()
        {
            soundTrack.enabled = Boot.Get<UIMain>().MusicActive;

            // The random index also selects the animator state through Lobby_choice, so the order
            // of _objects must match the animator.
            _random = UnityEngine.Random.Range(0, _objects.Count);
            _lb_object = _objects[_random].GetComponent<LobbyObjectEventController>();
            for (int i = 0; i < _objects.Count; i++)
            {
                _objects[i].SetActive(false);
            }
            _lb_object.gameObject.SetActive(true);

            // _lb_object is set before base.OnLoad, because that call triggers UpdateSkin and then
            // InitSkin, which read it.
            base.OnLoad();

            // PlayerPrefs returns 0 for an unset key, so a stored 0 and a missing value both turn
            // music on.
            Boot.Get<UIMain>().SetMusicActive(PlayerPrefs.GetInt("MusicOn") == 0);
        }

        #region private methods		

        protected override void OnUpdateSkin()
        {
            InitSkin();
        }

        private void InitSkin()
        {
            // Null after OnUnload.
            if (_lb_object == null)
                return;

            _am_skin = skin.Animator;
            _am_skin.SetBool("InGame", false);
            _am_skin.SetInteger(NameIntLobbyObjectAnimator, _random);

            _lb_object.SetMain_Person(skin.View);
            // Re-initialized on each skin change so that the hand path and Animator are read from
            // the current view.
            _lb_object.Init();
        }
        #endregion
        protected override void OnUnload()
        {
            _am_skin = null;
            _random = 0;
            _lb_object = null;

            base.OnUnload();
        }

        #region public methods	

        public void StartRandomScene(Action callback)
        {
            _lb_object.LobbyAnimatorAction(callback);
        }

        public void SkipScene()
        {
        }
        #endregion
    }
}
