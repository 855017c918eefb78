/*
 * Drives the main menu by object name through the Game helpers, with no other access to the game.
 * Each check reads one of four things: the texts on screen, PlayerPrefs, the profile from a fresh
 * Data, or the captured log. Several tests call Restart, which keeps saved preferences, to show
 * what survives a new session. SetName works through a second PlayFab custom id, so that a
 * nickname is already held when the menu tries it. The language test changes the process UI
 * culture and restores it in its finally block.
 */
using System;
using System.Globalization;
using System.IO;
using Battle_Royale;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Lang = Localization.PseudoLanguage;

public class MainMenuTests : Game
{
    /// <summary>
    /// A property, so Boot.Get runs on every use and never holds an old menu.
    /// </summary>
    private static UIMain Main => Boot.Get<UIMain>();

    /// <summary>
    /// Creates a new Data on every read instead of using Boot.Data.
    /// </summary>
    private static Profile Saved => new Data().Profile;

    /// <summary>
    /// Logs in as the given custom id, creating the account, then sets its display name. Only the
    /// name update passes an error callback, and the success callbacks do nothing.
    /// </summary>
    private static void SetName(string id, string name, Action<PlayFabError> error = null)
    {
        PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = id, CreateAccount = true }, r => { }, null);
        PlayFabClientAPI.UpdateUserTitleDisplayName(new UpdateUserTitleDisplayNameRequest { DisplayName = name }, r => { }, error);
    }

    [Fact]
    public void LicenceBoxTextsLinkAndDelayedAccept()
    {
        Start();
        Assert.Equal("Please read and accept the licence agreement to play.", TextOf("mainText"));
        Assert.Equal("Tap the link to read the full text.", TextOf("secondaryText"));
        Click("link");
        Assert.Contains("OpenURL https://docs.google.com/document/d/", Log);

        // With loading over and 4 s gone by, the licence box stays up. The daily reward and the
        // start action wait for acceptance.
        Main.SetLoad(false);
        Player.Run(4);
        Assert.NotNull(Find("licenseAccept"));
        Assert.Null(Find("UIDaily(Clone)"));
        Assert.DoesNotContain("Start Action", Log);

        Click("accept");
        // 0.9 s after accepting, LicenseAccept is still 0 and the box is still shown.
        Player.Run(0.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("LicenseAccept"));
        Assert.NotNull(Find("licenseAccept"));
    }

    [Fact]
    public void SecondStartOfTheDayShowsStarterOffer()
    {
        Start();
        AcceptLicence();
        Player.Run(3);
        // Restart keeps the saved acceptance, so after 3.1 s the second run shows the starter
        // offer and neither the licence box nor the daily reward.
        Restart();
        Player.Run(3.1f);
        Assert.Null(Find("licenseAccept"));
        Assert.Null(Find("UIDaily(Clone)"));
        Assert.Equal("Buy: $1.99", TextOf("specialOfferBuyNow"));
        Assert.Equal("Buy: $4.99", TextOf("specialOfferBuyOld"));

        Click("buySpecialOffer");
        // An unpaid purchase only logs: no af_purchase event, and the money stays 0.
        Assert.Contains("Store: purchase com.lastonestanding.starter_pack not paid", Log);
        Assert.DoesNotContain("af_purchase", Log);
        Assert.Equal(0, Saved.money);
        Click("skipSpecialOffer");
        Assert.Null(Find("popup"));
    }

    [Fact]
    public void NickIsCheckedStrippedAndSaved()
    {
        Start();
        var field = Find("inputNick").GetComponent<InputField>();
        // Setting the text fires only onValueChanged, and that alone shows the error. "a b" has
        // three characters but still fails, so the space is not counted.
        field.text = "a b";
        Assert.Equal("Nickname must be 3 to 12 characters", TextOf("errorNickText"));
        // End-edit on "ab cd" clears the error and saves "abcd" with the space removed.
        Type("inputNick", "ab cd");
        Assert.Null(Find("errorNick"));
        Assert.Equal("abcd", field.text);
        // A too-short entry after a valid one leaves "abcd" in both the field and the profile.
        Type("inputNick", "x");
        Assert.Equal("abcd", field.text);
        Assert.Equal("abcd", Saved.nick);
    }

    [Fact]
    public void InvalidFirstNickIsUnnamedAndTakenNickKeepsItsError()
    {
        Start();
        // With no nickname saved, a too-short first entry becomes UNAMMED, and that name is then
        // held. A second account asking for it gets NameNotAvailable.
        Type("inputNick", "x");
        Assert.Equal("UNAMMED", Find("inputNick").GetComponent<InputField>().text);

        PlayFabErrorCode? error = null;
        SetName("other", "UNAMMED", e => error = e.Error);
        Assert.Equal(PlayFabErrorCode.NameNotAvailable, error);
        // "Taken" is claimed by the other id before the menu tries it.
        SetName("other", "Taken");
        Boot.PlayFabClient.Login();

        Type("inputNick", "Taken");
        Assert.Equal("This nickname is taken", TextOf("errorNickText"));
        // Switching language retranslates the error that is already on screen.
        Boot.Localization.InitLang(Lang.Russian);
        Assert.Equal("Этот ник занят", TextOf("errorNickText"));
    }

    [Fact]
    public void MusicButtonsToggleAndLobbyReadsSavedValue()
    {
        Start();
        var lobby = (MapLobby)Boot.MapMenu;
        // Clicking MusicOn turns the soundtrack off and stores 1 under MusicOn, so 1 means music
        // off despite the key's name. Clicking MusicOff stores 0.
        Click("MusicOn");
        Assert.NotNull(Find("MusicOff"));
        Assert.Null(Find("MusicOn"));
        Assert.False(lobby.SoundTrack.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));

        // Unload then Load rebuilds the lobby from the saved value, so the soundtrack stays off.
        lobby.Unload();
        lobby.Load();
        Assert.False(lobby.SoundTrack.enabled);
        Assert.False(Main.MusicActive);

        Click("MusicOff");
        Assert.True(lobby.SoundTrack.enabled);
        Assert.NotNull(Find("MusicOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
    }

    [Fact]
    public void AdsOfferButtonsCreditOrClose()
    {
        Start();
        Main.ShowSpecialOfferAds(true);
        Assert.Equal("Try our new game", TextOf("specialOfferBuyAds"));
        Assert.Equal("Get 500", TextOf("specialOfferBuyMiniAds"));
        // The main button opens the store page, closes the popup, sets OfferAds to 1 and credits
        // 500.
        Click("buySpecialOfferAds");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", Log);
        Assert.Null(Find("popupAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("OfferAds"));
        Assert.Equal(500, Saved.money);

        Main.ShowSpecialOfferAds(true);
        // The mini button credits another 500: 500 + 500 = 1000 shown.
        Click("buyMiniSpecialOfferAds");
        Assert.Equal("1000", TextOf("textMoney"));
        // Each of the two close paths shuts the popup with no credit, so the money stays 1000.
        foreach (var name in new[] { "closeSpecialOfferAds", "bgSkipSpecialOfferAds" })
        {
            Main.ShowSpecialOfferAds(true);
            Click(name);
            Assert.Null(Find("popupAds"));
        }
        Assert.Equal(1000, Saved.money);
    }

    [Fact]
    public void OfflineLoadAndSkipStates()
    {
        Start();
        Main.SetOffline(true);
        Assert.Equal("Check your internet connection", TextOf("offlineText"));
        // While offline the music button still works, Play is disabled and the leaderboard stays
        // usable.
        Click("MusicOn");
        Assert.True(Main.MusicActive);
        Assert.False(Main.BtnPlay.enabled);
        Assert.True(Main.BtnLeaderBoard.enabled);
        Main.SetOffline(false);
        Assert.Null(Find("offline"));

        Main.SetLoad(true);
        Assert.NotNull(Find("load"));
        // The same MusicOn click is made offline, during loading and after it; only the last
        // leaves MusicActive false.
        Click("MusicOn");
        Assert.True(Main.MusicActive);
        Main.SetLoad(false);
        Assert.Null(Find("load"));
        Click("MusicOn");
        Assert.False(Main.MusicActive);

        // Skip mode hides Play and the nickname field, and leaving it brings Play back.
        Main.SetSkip(true);
        Assert.NotNull(Find("btnSkip"));
        Assert.Null(Find("btnPlay"));
        Assert.Null(Find("inputNick"));
        Main.SetSkip(false);
        Assert.Null(Find("btnSkip"));
        Assert.NotNull(Find("btnPlay"));
    }

    [Fact]
    public void RewardedAdCountsUpThenCredits()
    {
        Start();
        Boot.Data.SetMoney(250);
        Assert.Equal("250", TextOf("textMoney"));
        Click("adsButton");
        Assert.Contains("Ad: rewarded ad watched", Log);
        Assert.Equal("+100", TextOf("textAmount"));
        Click("btnClose");
        Assert.Null(Find("UIMessageFreeCash(Clone)"));

        // The +100 is credited about 8 s after the popup closes. At 7.9 s the saved money is still
        // 250, though the shown figure has begun to change. By 8.5 s both read 350 = 250 + 100.
        Player.Run(7.9f, 1f / 60);
        Assert.Equal(250, Saved.money);
        Assert.NotEqual("250", TextOf("textMoney"));
        Player.Run(0.6f, 1f / 60);
        Assert.Equal(350, Saved.money);
        Assert.Equal("350", TextOf("textMoney"));
    }

    [Fact]
    public void LobbyCharacterSkinsEmojiSceneAndUnload()
    {
        Start();
        var map = (MapLobby)Boot.MapMenu;
        var lobby = map.GetComponentInChildren<LobbyObjectEventController>(false);
        var skin = map.CharSlot.GetComponentInChildren<CharSkin>(false);
        var view = skin.View.transform;
        // Exactly one lobby controller exists, and it drives the character shown in the slot.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<LobbyObjectEventController>());
        Assert.Same(skin.View, lobby.Main_person);
        Assert.Equal("Soldier", view.GetChild(0).name);

        // Builds the left-arm joint chain under the view so that ItemToHand has a Hand_Left_jnt to
        // hold the item. The loop leaves hand at that deepest joint.
        var hand = view;
        foreach (var joint in "Hips_jnt/Spine_jnt/Spine_jnt 1/Chest_jnt/Shoulder_Left_jnt/Arm_Left_jnt/Forearm_Left_jnt/Hand_Left_jnt".Split('/'))
        {
            var t = new GameObject(joint).transform;
            t.SetParent(hand, false);
            hand = t;
        }
        Boot.Get<UISkins>().Activate();
        // Choosing a skin saves it and replaces the model child under the view.
        Click("Ninja");
        Assert.Equal("Ninja", Saved.skin);
        Assert.NotNull(view.Find("Ninja"));
        Assert.Null(view.Find("Soldier"));

        Boot.Get<UIEmodji>().Activate();
        Click("Dance");
        Assert.True(skin.Animator.GetBool("Emodji") && skin.Animator.GetBool("Dance"));
        // Select clears Emodji and sets the CancelEmodji trigger, which the stub's GetBool reports
        // as true.
        Click("btnSelect");
        Assert.False(skin.Animator.GetBool("Emodji"));
        Assert.True(skin.Animator.GetBool("CancelEmodji"));

        int calls = 0;
        map.StartRandomScene(() => calls++);
        Assert.True(lobby.GetComponent<Animator>().GetBool("Lobby_action"));
        lobby.ChangeParent();
        Assert.Equal("ThiefPerson", view.parent.name);
        lobby.AnimatorAction();
        Assert.True(skin.Animator.GetBool("Lobby_action"));
        lobby.ItemToHand();
        Assert.Equal("ItemForHand", hand.GetChild(0).name);
        view.localPosition = Vector3.up;
        // Called twice, yet the callback runs once and the view returns to local zero.
        lobby.EndLobbyAction();
        lobby.EndLobbyAction();
        Assert.Equal(1, calls);
        Assert.Equal(Vector3.zero, view.localPosition);

        // After Unload the slot's skin is gone, but choosing Pilot is still saved to the profile.
        map.Unload();
        Click("Pilot");
        Assert.True(skin == null);
        Assert.Equal("Pilot", Saved.skin);
    }

    [Fact]
    public void LanguageFromMachineOrProfileAndSwitchRetexts()
    {
        // CurrentUICulture is process-wide, so the finally block restores it for later tests.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // it-IT maps to Italian in the stub, and the menu still shows English.
            CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
            Start();
            Assert.Equal("Play", TextOf("btnPlayText"));
            Boot.Localization.InitLang(Lang.Russian);
            Assert.Equal("Играть", TextOf("btnPlayText"));
            Assert.Equal("Принять", TextOf("acceptBtnText"));
            Assert.Equal("Бесплатные деньги", TextOf("FreeCashText"));
            // Restart keeps Russian. Each later case deletes preferences first, so that the
            // machine culture decides.
            Restart();
            Assert.Equal("Играть", TextOf("btnPlayText"));

            PlayerPrefs.DeleteAll();
            CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
            Restart();
            Assert.Equal(Lang.Russian, Boot.Localization.CurrentLang);

            PlayerPrefs.DeleteAll();
            // zh-CN gives ChineseSimplified in the stub, which the game maps to ChineseCN.
            CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
            Restart();
            Assert.Equal(Lang.ChineseCN, Boot.Localization.CurrentLang);
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void LookupFallsBackAndReplacesTags()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "test_loc.txt");
        // Rows hold key, English and Russian; onlyEn has an empty Russian cell.
        File.WriteAllText(file, "key\tEnglish\tRussian\nonlyEn\tEn\t\ntagged\t%tag beat %tag2\t%tag бьёт %tag2\n");
        Start();
        var loc = Boot.Localization;
        loc.Load("test_loc", () => { });
        // The file is deleted as soon as Load returns, so Load must have read it by then.
        File.Delete(file);
        loc.SetLanguage(Lang.Russian);
        // An empty Russian cell falls back to English, and an unknown key returns the key itself.
        Assert.Equal("En", loc.Get("onlyEn"));
        Assert.Equal("missing", loc.Get("missing"));
        // Arguments fill %tag then %tag2 in order. Since %tag is a prefix of %tag2, a plain
        // replace would give "A2", not "B".
        Assert.Equal("A бьёт B", loc.Get("tagged", "A", "B"));
        Assert.Equal("ru", loc.GetLocale(Lang.Russian));
    }
}
