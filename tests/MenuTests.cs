// The main menu's jobs (M1-M12) and the branches they rest on.
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the main menu through each job against the in-process Photon server that Play resets,
/// looking up scene objects by name. Each test starts from scene 0, which the Play constructor has
/// just loaded. Most tests go online through Online, then host or join rooms and step frames so
/// callbacks and list refreshes land before asserting. PhotonServer supplies remote rooms and
/// players, so list rows, team columns and a master leaving can be driven without a second client.
/// Row assertions compare the strings Rows builds, each row's active TMP texts joined by spaces.
/// </summary>
public class MenuTests : Play
{
    [Fact]
    public void M1_ThemePlaysWithVariedVolumeAndOneAudioManagerLives()
    {
        // Held before the reload so Assert.Same can prove the reload kept this instance and made
        // no second AudioManager.
        AudioManager first = AudioManager.instance;
        Sound theme = first.sounds.First(s => s.name == "Theme");
        Assert.True(theme.source.isPlaying);
        // Any volume from 0.72 to 0.88 passes, as the theme's volume varies.
        Assert.InRange(theme.source.volume, 0.72f, 0.88f);
        // A name with no matching sound must not throw; the test simply carries on past it.
        first.Play("Nope");
        Load(0);
        // A destroyed Unity object converts to false, so this shows the manager survived the scene
        // load.
        Assert.True(first);
        Assert.Same(first, Object.FindObjectOfType<AudioManager>());
    }

    [Fact]
    public void M2_SlidersAreSavedShownAndRestored()
    {
        Get<Settings>("Settings").SetVolume(0.333f);
        Get<Settings>("Settings").SetSens(0.5f);
        Assert.Equal(0.333f, PlayerPrefs.GetFloat("volume"));
        Assert.Equal(0.333f, AudioListener.volume);
        // The label shows at most two decimals: 0.333 shows as "0.33", while 0.5 shows as "0.5"
        // with no trailing zero.
        Assert.Equal("0.33", Text("VolumeTxt"));
        Assert.Equal("0.5", Text("SensTxt"));
        // Reloading scene 0 rebuilds the sliders, so the values read back come from the saved
        // preferences.
        Load(0);
        Assert.Equal(0.333f, GUIController.instance.Volume.value);
        Assert.Equal("0.33", Text("VolumeTxt"));
        Assert.Equal(0.5f, GUIController.instance.Sens.value);
    }

    [Fact]
    public void M3_NicknameIsSavedShownAndUsed()
    {
        GUIController.instance.txtName.text = "Andi";
        GUIController.instance.ChangeNickName();
        Assert.Equal("Andi", Text("txtNameUI"));
        // Find skips inactive objects, so null here means saving a name hid uiDetailName.
        Assert.Null(GameObject.Find("uiDetailName"));
        // A standalone picker is built. ChangeName gets two nulls, so the name it saves comes only
        // from txtCG.
        var picker = new GameObject("CGBackNext").AddComponent<CGBackNext>();
        picker.txtCG = new GameObject("txtCG").AddComponent<TextMeshProUGUI>();
        picker.txtCG.text = "Budi";
        picker.ChangeName(null, null);
        // The later pick "Budi" must win over "Andi" once connected.
        Online();
        Assert.Equal("Budi", PhotonNetwork.NickName);
    }

    [Fact]
    public void M4_PickersCycleBothWays()
    {
        GUIController gui = GUIController.instance;
        // From the default, one Next gives 3v3 and a second wraps to 1v1.
        gui.Next("mode"); Assert.Equal("3v3", gui.txtMode.text);
        gui.Next("mode"); Assert.Equal("1v1", gui.txtMode.text);
        // Three Backs walk a full cycle of the three modes and land on 1v1 again.
        gui.Back("mode"); gui.Back("mode"); gui.Back("mode"); Assert.Equal("1v1", gui.txtMode.text);
        // From the default, two Nexts give 7, a third wraps to 3, and a Back from 3 wraps to 7.
        gui.Next("ronde"); gui.Next("ronde"); Assert.Equal("7", gui.txtRonde.text);
        gui.Next("ronde"); Assert.Equal("3", gui.txtRonde.text);
        gui.Back("ronde"); Assert.Equal("7", gui.txtRonde.text);

        // This picker starts from whatever its label holds, so each case seeds txtCG first.
        var picker = new GameObject("CGBackNext").AddComponent<CGBackNext>();
        picker.txtCG = new GameObject("txtCG").AddComponent<TextMeshProUGUI>();
        picker.optionsChange = "ronde";
        picker.txtCG.text = "1";
        picker.Next(); picker.Next(); Assert.Equal("3", picker.txtCG.text);
        picker.Next(); picker.Back(); Assert.Equal("3", picker.txtCG.text);
        picker.optionsChange = "mode";
        picker.txtCG.text = "2v2";
        picker.Back(); Assert.Equal("1v1", picker.txtCG.text);
        picker.Next(); picker.Next(); Assert.Equal("3v3", picker.txtCG.text);
    }

    [Fact]
    public void M5_PlayConnectsToTheLobbyWithASavedNameAndDisconnectReturns()
    {
        Get<Launcher>("Launcher").PlayGame();
        Frames();
        Assert.True(IsOpen("LoadingMenu"));
        // One frame in, the loading menu is open and the spinner has turned to 4 degrees on z,
        // compared to two decimal places.
        Assert.Equal(4f, GameObject.Find("LoadingSpinner").transform.eulerAngles.z, 2);
        // Two more frames let the connection callbacks arrive and the room list open.
        Frames(2);
        Assert.True(IsOpen("ListRoomMenu"));
        // Preferences are fresh for each test, so a name is generated, "Player" plus one to three
        // digits, and saved under "nickname".
        Assert.Matches(@"^Player\d{1,3}$", PhotonNetwork.NickName);
        Assert.Equal(PhotonNetwork.NickName, PlayerPrefs.GetString("nickname"));
        Get<Launcher>("Launcher").OnClickDisconnect();
        Assert.True(IsOpen("MainMenu"));
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void M6_CreateRoomWithModeRoundsAndPassword()
    {
        Online();
        // Mode 3v3 gives the 6 max players below, and one round Next gives "5".
        GUIController.instance.Next("mode");
        GUIController.instance.Next("ronde");
        Host("Arena", "kunci");
        Assert.True(IsOpen("LobbyRoomMenu"));
        Assert.Equal("Arena", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(6, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal("5", PhotonNetwork.CurrentRoom.CustomProperties["ronde"]);
        Assert.Equal("kunci", PhotonNetwork.CurrentRoom.CustomProperties["password"]);

        // Dewi keeps the room alive after this client leaves, so the list shows it at 1/6 with
        // "Terkunci" for its password.
        PhotonServer.Join("Dewi", "Arena");
        Frames();
        Get<PlayerListingsMenu>("LobbyRoomMenu").OnClickLeftRoom();
        Frames(3);
        Assert.Equal(new[] { "Arena 1/6 Terkunci" }, Rows("RoomListContent"));
        // The lobby's copy of the room must not carry the password that the room itself holds.
        Assert.Null(Get<RoomListing>("RoomListing(Clone)").RoomInfo.CustomProperties["password"]);
    }

    [Fact]
    public void CreateRoomNeedsANameAndAConnection()
    {
        // Before Online there is no connection, so no room is made. After connecting, an empty
        // name is refused and the create menu stays open.
        Host("Arena");
        Assert.Null(PhotonNetwork.CurrentRoom);
        Online();
        Host("");
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.True(IsOpen("CreateRoomMenu"));
    }

    [Fact]
    public void FailuresReachTheErrorMenuAndConfirmGoesBack()
    {
        Online();
        // A remote Arena already exists, so creating another Arena fails.
        RemoteRoom("Budi", "Arena", 4);
        MenuManager menus = Get<MenuManager>("MenuManager");
        // OpenMenu gets a MainMenu found among the Canvas children instead of a name.
        menus.OpenMenu(GameObject.Find("Canvas").transform.Cast<Transform>().Select(t => t.GetComponent<MainMenu>()).First(m => m && m.menuName == "CreateRoomMenu"));
        Get<TMP_InputField>("roomName").text = "Arena";
        Get<CreateGame>("CreateGame").CreateRoom();
        Frames();
        Assert.True(IsOpen("ErrorMenu"));
        Assert.StartsWith("Gagal membuat ruang: ", Text("errorText"));
        // ConfirmError returns to the menu open before the error. The loop below checks the same
        // for ListRoomMenu.
        Get<Launcher>("Launcher").ConfirmError();
        Assert.True(IsOpen("CreateRoomMenu"));

        // Three join failures: Penuh is full at one player, Tutup is closed, and Hilang does not
        // exist.
        RemoteRoom("Sari", "Penuh", 1);
        RemoteRoom("Dewi", "Tutup", 4).IsOpen = false;
        menus.OpenMenu("ListRoomMenu");
        foreach (string room in new[] { "Penuh", "Tutup", "Hilang" })
        {
            PhotonNetwork.JoinRoom(room);
            Frames();
            Assert.True(IsOpen("ErrorMenu"));
            Assert.StartsWith("Gagal bergabung ke ruang: ", Text("errorText"));
            Get<Launcher>("Launcher").ConfirmError();
            Assert.True(IsOpen("ListRoomMenu"));
        }
    }

    [Fact]
    public void M7_RoomListShowsEachRoomAndDropsOneThatGoes()
    {
        Online();
        // A row reads name, players/max, then "Terkunci" when a password is set or "Publik" when
        // not.
        RemoteRoom("Budi", "Benteng", 4, "rahasia");
        // Sari is kept so her leaving empties Lapang and its row must vanish.
        var sari = RemoteRoom("Sari", "Lapang", 2).Players.Values.First();
        Frames();
        Assert.Equal(new[] { "Benteng 1/4 Terkunci", "Lapang 1/2 Publik" }, Rows("RoomListContent"));
        PhotonServer.Leave(sari);
        Frames(2);
        Assert.Equal(new[] { "Benteng 1/4 Terkunci" }, Rows("RoomListContent"));
    }

    [Fact]
    public void M8_JoinPublicAndLockedRooms()
    {
        Online();
        RemoteRoom("Sari", "Lapang", 2);
        RemoteRoom("Budi", "Benteng", 4, "rahasia");
        Frames();
        Transform rows = GameObject.Find("RoomListContent").transform;
        // Rows follow room creation order, as M7 also shows, so First is Lapang and Last is the
        // locked Benteng.
        rows.Cast<Transform>().First().GetComponent<RoomListing>().OnClick_Button();
        Frames();
        Assert.True(IsOpen("LobbyRoomMenu"));
        Assert.Equal("Lapang", PhotonNetwork.CurrentRoom.Name);

        Get<PlayerListingsMenu>("LobbyRoomMenu").OnClickLeftRoom();
        Frames(3);
        rows.Cast<Transform>().Last().GetComponent<RoomListing>().OnClick_Button();
        Frames();
        // A locked room opens the password menu first. PasswordInput checks the typed text, read
        // from a legacy UI Text.
        Assert.True(IsOpen("PasswordMenu"));
        Get<UnityEngine.UI.Text>("txtPassword").text = "rahasia";
        GUIController.instance.PasswordInput();
        Assert.True(IsOpen("LobbyRoomMenu"));
    }

    [Fact]
    public void AWrongPasswordLeavesTheRoom()
    {
        Online();
        RemoteRoom("Budi", "Benteng", 4, "rahasia");
        // This joins a locked room directly by name. A wrong password must take the client out of
        // the room and back to the list.
        PhotonNetwork.JoinRoom("Benteng");
        Frames();
        Get<UnityEngine.UI.Text>("txtPassword").text = "salah";
        GUIController.instance.PasswordInput();
        Frames(3);
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.True(IsOpen("ListRoomMenu"));
    }

    [Fact]
    public void M9_LobbyRoomListsPlayersByTeam()
    {
        Online();
        GUIController.instance.Next("mode");
        Host("Arena");
        Assert.Equal("3v3", Text("txtMode"));
        Assert.NotNull(GameObject.Find("startButton"));
        string me = PhotonNetwork.NickName;
        // The host lands in Blue with a trailing " *". Dewi, joining next, goes to Red.
        Assert.Equal(new[] { me + " *" }, Rows("BlueContent"));
        var dewi = PhotonServer.Join("Dewi", "Arena");
        Frames(2);
        Assert.Equal(new[] { "Dewi" }, Rows("RedContent"));
        // JoinTeam(1) moves this client to Red, listed after Dewi.
        Get<PlayerListingsMenu>("LobbyRoomMenu").JoinTeam(1);
        Frames(2);
        Assert.Equal(new[] { "Dewi", me + " *" }, Rows("RedContent"));
        PhotonServer.Leave(dewi);
        Frames(2);
        Assert.Equal(new[] { me + " *" }, Rows("RedContent"));
        Get<PlayerListingsMenu>("LobbyRoomMenu").OnClickLeftRoom();
        Frames(3);
        Assert.True(IsOpen("ListRoomMenu"));
    }

    [Fact]
    public void ANewcomerGoesToTheSmallerTeam()
    {
        Online();
        Host("Arena");
        PhotonServer.Join("Dewi", "Arena");
        PhotonServer.Join("Eko", "Arena");
        PhotonServer.Join("Fani", "Arena");
        Frames(2);
        // PlayerList order: the host gets 0 and Dewi, with counts 1/0, gets 1. At 1/1 the tie
        // gives Eko 0, and at 2/1 Fani gets 1.
        Assert.Equal(new[] { 0, 1, 0, 1 }, PhotonNetwork.PlayerList.Select(p => (int)p.CustomProperties["team"]));
    }

    [Fact]
    public void WhenTheMasterLeavesTheOthersLeaveToo()
    {
        Online();
        var budi = RemoteRoom("Budi", "Lapang", 4).Players.Values.First();
        PhotonNetwork.JoinRoom("Lapang");
        Frames();
        // A non-master has no start button. When master Budi leaves, this client must leave too.
        Assert.Null(GameObject.Find("startButton"));
        PhotonServer.Leave(budi);
        Frames(3);
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.True(IsOpen("ListRoomMenu"));
    }

    [Fact]
    public void M10_StartClosesTheRoomNumbersSlotsPerTeamAndLoadsTheMatch()
    {
        Online();
        Host("Arena");
        PhotonServer.Join("Dewi", "Arena");
        PhotonServer.Join("Eko", "Arena");
        Frames(2);
        Get<Launcher>("Launcher").StartGame();
        Frames();
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        // Slots count within each team. Teams are host 0, Dewi 1 and Eko 0, so the host and Dewi
        // take slot 0 and Eko takes slot 1 of team 0.
        Assert.Equal(new[] { 0, 0, 1 }, PhotonNetwork.PlayerList.Select(p => (int)p.CustomProperties["spawn"]));
        Assert.True(MatchHandler.instance);
    }

    [Fact]
    public void M11_OneMenuOpensAndTheDialogSlides()
    {
        MenuManager menus = Get<MenuManager>("MenuManager");
        menus.OpenMenu("CreateRoomMenu");
        menus.OpenMenu("LoadingMenu");
        // Opening LoadingMenu over CreateRoomMenu keeps exactly one menu open, and menuActive
        // stays CreateRoomMenu.
        Assert.Single(GameObject.Find("Canvas").transform.Cast<Transform>().Select(t => t.GetComponent<MainMenu>()), m => m && m.open);
        Assert.Equal("CreateRoomMenu", menus.menuActive);
        menus.OpenMenu("ErrorMenu");
        Transform dialog = GameObject.Find("ErrorDialog").transform;
        // The dialog starts at -1080 and slides to 0 within a second. CloseDialog slides it back
        // and deactivates it.
        Assert.Equal(-1080f, dialog.localPosition.y);
        Wait(1);
        Assert.Equal(0f, dialog.localPosition.y);
        dialog.GetComponent<TweenManage>().CloseDialog();
        Wait(1);
        Assert.Equal(-1080f, dialog.localPosition.y);
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void M12_HowToPlayAndExit()
    {
        bool quit = false;
        // ExitGame's quit is observed through this event.
        Application.quitting += () => quit = true;
        GUIController.instance.openHowToPlay();
        Frames();
        // The tutorial's UIControllerSG exists once openHowToPlay has loaded it. Scene 0 is
        // reloaded so ExitGame has a menu.
        Assert.True(UIControllerSG.instance);
        Load(0);
        GUIController.instance.ExitGame();
        Assert.True(quit);
    }
}
