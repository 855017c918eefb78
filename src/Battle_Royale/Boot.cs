/*
 * Sets the game up in Awake and exposes its services as static properties. Data is built first and
 * Localization is initialised next. The plain services follow, then the PlayFab login starts, then
 * UIRoot builds the screens, and finally the lobby map loads. Spawn instantiates a Resources
 * prefab named after the type and calls its Spawn hook. WaitTime runs delayed actions as
 * coroutines on this object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// The start: sets the game going and gives static access to its parts.
    /// </summary>
    public class Boot : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; WaitTime needs it, and NotOk reads it to tell whether Boot has woken.
        /// </summary>
        private static Boot instance;

        public static Data Data { get; private set; }
        public static Localization Localization { get; private set; }
        public static IAnalyticsService Analytics { get; private set; }
        public static UIRoot UIRoot { get; private set; }
        public static MapMenu MapMenu { get; private set; }
        public static AdsManager AdsManager { get; private set; }
        public static Purchaser Purchaser { get; private set; }
        public static PlayFabClient PlayFabClient { get; private set; }
        public static GameModeHandler GameModeHandler { get; private set; }
        public static Starter Starter { get; private set; }
        /// <summary>
        /// The only property with a public setter; Awake resets it to null.
        /// </summary>
        public static Stager Stager { get; set; }
        public static NetGame NetGame { get; private set; }
        public static ICameraConfig CameraCarConfig { get; private set; }

        public static bool NotOk => instance == null;

        private void Awake()
        {
            instance = this;
            Stager = null;
            // Built before any spawn, because screens such as UISkins read Boot.Data in their
            // OnSpawn.
            Data = new Data();

            Localization = Spawn<Localization>(transform);
            Localization.Init();

            Analytics = Spawn<AppsFlyerAnalyticsService>(transform);
            AdsManager = new AdsManager();
            Purchaser = new Purchaser();
            GameModeHandler = new GameModeHandler();
            Starter = new Starter();
            NetGame = new NetGame();
            CameraCarConfig = new CameraConfig();

            PlayFabClient = new PlayFabClient();
            // Login answers later through callbacks, so the code below doesn't wait for it.
            PlayFabClient.Login();

            // A null parent puts the UI at the scene root. Boot.UIRoot is assigned only after
            // Spawn returns, so no screen's OnSpawn can use Boot.Get.
            UIRoot = Spawn<UIRoot>(null);
            // The screens subscribed after Init's language change: text them now.
            Localization.SetLanguage(Localization.CurrentLang);

            MapMenu = Spawn<MapLobby>(null);
            MapMenu.Load();

            UIMain main = Get<UIMain>();
            // The main screen shows loading until login succeeds. If login has already answered,
            // WhenLoggedIn clears it at once.
            main.SetLoad(true);
            PlayFabClient.WhenLoggedIn(() => main.SetLoad(false));
        }

        public static T Spawn<T>(Transform parent) where T : BaseObj
        {
            // The prefab must sit at the root of a Resources folder under the class's exact name,
            // e.g. "UIMain".
            T obj = Instantiate(Resources.Load<T>(typeof(T).Name), parent);
            obj.Spawn();
            return obj;
        }

        public static T Create<T>(Transform parent) where T : BaseObj => Spawn<T>(parent);

        /// <summary>
        /// Passing true also searches inactive children, so hidden screens are found; the first
        /// match is returned.
        /// </summary>
        public static T Get<T>() where T : BaseUI => UIRoot.GetComponentInChildren<T>(true);

        public static void WaitTime(float seconds, Action action)
        {
            // The coroutine belongs to the Boot object, so it stops if that object is destroyed.
            instance.StartCoroutine(Wait(seconds, action));
        }

        private static IEnumerator Wait(float seconds, Action action)
        {
            // WaitForSeconds counts scaled time, so the delay stretches when Time.timeScale is
            // lowered.
            yield return new WaitForSeconds(seconds);
            action();
        }
    }
}
