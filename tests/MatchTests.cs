// The match's jobs (G1-G15) and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MatchTests : Play
{
    /// <summary>
    /// Wraps GameObject.Find, which returns only active objects, so the asserts that expect null
    /// here also pass when a panel is merely deactivated rather than destroyed.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name);
    /// <summary>
    /// Looks up a player record by name with First, so it throws rather than returning null when
    /// the name is not in allPlayers.
    /// </summary>
    static PlayerInfo Info(string name) => MatchHandler.instance.allPlayers.First(p => p.name == name);

    [Fact]
    public void G1_SpawnAtTheTeamSlotAndAgainOnDie()
    {
        // The position is moved to the origin before Die so that the later assert can only pass if
        // the new controller was placed at the slot by the respawn.
        PlayerController me = Match("Dewi");
        Vector3 slot = MatchHandler.instance.BluePos[0].transform.position;
        Assert.Equal(slot, me.transform.position);
        me.transform.position = Vector3.zero;
        PlayerSpawner.instance.Die();
        Frames();
        // Unity's bool conversion on a destroyed object is false, so this checks that Die removed
        // the old controller, and the lookup below fetches the replacement.
        Assert.False(me);
        Assert.Equal(slot, Get<PlayerController>("PlayerController(Clone)").transform.position);
    }

    [Fact]
    public void G2_MasterKeepsTheListOfPlayersAndTheirViews()
    {
        PlayerController me = Match("Dewi");
        Spawn("Dewi");
        // The local player is expected first as actor 1 on team 0, and the spawned Dewi as actor 2
        // on team 1.
        Assert.Equal(new[] { (PhotonNetwork.NickName, 1, 0), ("Dewi", 2, 1) },
            MatchHandler.instance.allPlayers.Select(p => (p.name, p.actor, p.team)));
        // Event code 4 carries actor number 2 and view ID 2001, and the assert expects the master
        // to store that ID on Dewi's record.
        PhotonServer.RaiseEvent(Remote("Dewi"), 4, new object[] { 2, 2001 }, Photon.Realtime.ReceiverGroup.All);
        Frames();
        Assert.Equal(2001, Info("Dewi").idpv);
    }

    [Fact]
    public void G3_PreparationCountsDownThenFreesMovement()
    {
        Match();
        // Preparation starts at 10 and shows neither team caption when the count begins.
        Assert.Equal("10", Text("countTimeText"));
        Assert.Null(Find("DescTeamCaption0"));
        Assert.Null(Find("DescTeamCaption1"));
        Wait(5);
        Assert.Equal("5", Text("countTimeText"));
        Assert.False(PlayerController.canMove);
        // 5 s plus 6.1 s makes 11.1 s in total, just past the 10-second count plus the following
        // second, by which time movement is free and the timer panel is gone.
        Wait(6.1f);
        Assert.True(PlayerController.canMove);
        Assert.Null(Find("panelCountTimer"));
        // Calling Preparation with team 1 shows only that team's caption.
        UIController.instance.Preparation(1);
        Assert.NotNull(Find("DescTeamCaption1"));
        Assert.Null(Find("DescTeamCaption0"));
    }

    [Fact]
    public void G4_MoveSprintAndJump()
    {
        PlayerController me = Match();
        Wait(11.1f);
        Physics.Touch(me.gameObject, Find("Ground"));
        Input.SetAxis("Vertical", 1);
        Wait(1);
        // One second at full Vertical input is expected to move the player to a z between -8.5 and
        // -7.5.
        Assert.InRange(me.transform.position.z, -8.5f, -7.5f);
        Input.Press(KeyCode.LeftShift);
        Wait(1);
        // One second of sprint leaves about 80 of 100 stamina, so the asserts expect a drain of
        // about 20 per second.
        Assert.InRange(PlayerController.currentStamina, 79, 81);
        Wait(2.6f);
        // After 3.6 s of sprint, stamina is down to about 28, and the bar colour is expected to be
        // red at that level.
        Assert.Equal(Color.red, Get<Image>("staminaBarColor").color);
        Input.Release(KeyCode.LeftShift);
        Wait(3.4f);
        float rested = PlayerController.currentStamina;
        Wait(1);
        // Only the gain over a single second after resting is measured, and about 10 per second of
        // regeneration is expected.
        Assert.InRange(PlayerController.currentStamina - rested, 9, 11);
        Input.Press(KeyCode.Space);
        Wait(0.2f);
        Input.Release(KeyCode.Space);
        // The jump is expected to set the vertical velocity to exactly 4, while the Grounded
        // animator flag still reads true at this moment.
        Assert.Equal(4f, me.GetComponent<Rigidbody>().velocity.y);
        Assert.True(me.GetComponent<Animator>().GetBool("Grounded"));
    }

    [Fact]
    public void StaminaStopsAtZero()
    {
        Match();
        Wait(11.1f);
        Input.Press(KeyCode.LeftShift);
        Wait(6);
        // Six seconds at about 20 per second would go below zero, so the range checks that stamina
        // is clamped near 0 instead.
        Assert.InRange(PlayerController.currentStamina, 0, 1.4f);
    }

    [Fact]
    public void G5_CameraOrbitsAndNameTagsFaceTheScreen()
    {
        PlayerController me = Match("Dewi");
        Transform cam = me.GetComponentInChildren<Camera>().transform;
        Input.SetAxis("Mouse Y", -100);
        Input.SetAxis("Mouse X", 1);
        Frames();
        // A Mouse Y of -100 is expected to leave the pitch at 50 degrees, which suggests the pitch
        // is clamped.
        Assert.Equal(50f, cam.eulerAngles.x, 1);
        // One frame with Mouse X set to 1 turns the yaw by 8 degrees at the default sensitivity.
        Assert.Equal(8f, cam.eulerAngles.y, 1);
        PlayerPrefs.SetFloat("sens", 0.5f);
        Frames();
        // With sens at 0.5, the next frame adds only 4 degrees, so the yaw goes from 8 to 12 and
        // the turn scales with the stored sensitivity.
        Assert.Equal(12f, cam.eulerAngles.y, 1);
        Assert.Equal(2f, Vector3.Distance(cam.position, me.transform.position), 3);
        // The local name tag is expected to face the same way as the camera, within 0.001.
        Assert.True(Vector3.Distance(cam.forward, me.nametagBillboard.transform.forward) < 0.001f);
        Text tag = Spawn("Dewi").nametagBillboard.GetComponentInChildren<Text>();
        Assert.Equal("Dewi", tag.text);
        // Dewi's tag is expected to show the name in red.
        Assert.Equal(Color.red, tag.color);
    }

    [Fact]
    public void G6_ZonesDrainAndRegenerateImmunity()
    {
        PlayerController me = Match();
        Physics.Touch(me.gameObject, Find("Arena"));
        Wait(2);
        // Two seconds in the Arena take 100 down to 95, about 2.5 per second.
        Assert.InRange(me.currentImmun, 94.9f, 95.1f);
        Physics.Untouch(me.gameObject, Find("Arena"));
        Physics.Touch(me.gameObject, Find("BlueArea"));
        Wait(0.5f);
        // Half a second in BlueArea brings 95 back up to 97.5, about 5 per second.
        Assert.InRange(me.currentImmun, 97.4f, 97.6f);
        Physics.Untouch(me.gameObject, Find("BlueArea"));
        Physics.Touch(me.gameObject, Find("RedArea"));
        Wait(2);
        // Two seconds in RedArea take 97.5 down to 92.5, the same 2.5 per second as the Arena.
        Assert.InRange(me.currentImmun, 92.4f, 92.6f);
        // About 92.5 is expected to show as 92 in the text.
        Assert.Equal("92/100", Text("ImmunBarText"));
    }

    [Fact]
    public void G7_OrbsGiveTheirEffectAndComeBack()
    {
        PlayerController me = Match();
        Physics.Touch(me.gameObject, Find("Arena"));
        Wait(1);
        Physics.Touch(me.gameObject, Find("OrbImmun"));
        Assert.NotNull(Find("OrbInfoPress"));
        Press(KeyCode.F);
        // Using the immunity orb with F refills immunity to 100, hides the orb and starts the Orb
        // sound.
        Assert.Equal(100f, me.currentImmun);
        Assert.Null(Find("OrbImmun"));
        Assert.Equal("IMUNITAS KEBAL AKTIF 3s", Text("OrbAbilitiesInfo"));
        Assert.True(AudioManager.instance.sounds.First(s => s.name == "Orb").source.isPlaying);
        Wait(3.5f);
        // Immunity is expected to stay at 100 through the 3-second effect, checked at 3.5 s, and
        // to drain again by 4.5 s.
        Assert.Equal(100f, me.currentImmun);
        Wait(1);
        Assert.True(me.currentImmun < 100);
        Assert.Equal(1, Info(PhotonNetwork.NickName).orb);
        Physics.Touch(me.gameObject, Find("OrbPower"));
        Press(KeyCode.F);
        Assert.Equal("KEKUATAN LARI AKTIF 5s", Text("OrbAbilitiesInfo"));
        Wait(11);
        // The immunity orb is expected back within 15.5 s of its pickup (3.5 + 1 + 11).
        Assert.NotNull(Find("OrbImmun"));
    }

    [Fact]
    public void AHiddenOrbGivesNothing()
    {
        PlayerController me = Match();
        Wait(11.1f);
        Physics.Touch(me.gameObject, Find("OrbStamina"));
        Input.Press(KeyCode.LeftShift);
        Wait(1);
        Input.Release(KeyCode.LeftShift);
        Press(KeyCode.F);
        // The first F while touching the stamina orb refills stamina to 100 after one second of
        // sprint.
        Assert.Equal(100f, PlayerController.currentStamina);
        Input.Press(KeyCode.LeftShift);
        Wait(1);
        Press(KeyCode.F);
        // A second F on the same orb, now hidden, must not refill, and the orb stat stays at 1.
        Assert.True(PlayerController.currentStamina < 100);
        Frames();
        Assert.Equal(1, Info(PhotonNetwork.NickName).orb);
    }

    [Fact]
    public void G8_TaggingAnEnemyBustsThem()
    {
        PlayerController me = Match("Dewi");
        PlayerController dewi = Spawn("Dewi");
        // Dewi's owner sends an immunity of 40, which makes Dewi weaker than the local player at
        // 100 before the touch.
        PhotonServer.Serialize(dewi.PV, 40);
        Wait(0.1f);
        Physics.Touch(me.gameObject, dewi.gameObject);
        Frames(2);
        Assert.True(dewi.imgBusted.activeSelf);
        // A tagged red player is moved to BustedBluePos[0], and its view ID goes into
        // HostageIDRed.
        Assert.Equal(MatchHandler.instance.BustedBluePos[0].transform.position, dewi.transform.position);
        Assert.Equal(new[] { dewi.PV.ViewID }, MatchHandler.instance.HostageIDRed);
        // The tag adds one to the tagger's touch count and one to Dewi's busted count.
        Assert.Equal(1, Info(PhotonNetwork.NickName).touch);
        Assert.Equal(1, Info("Dewi").busted);

        PhotonServer.Serialize(dewi.PV, 100);
        Physics.Touch(me.gameObject, Find("Arena"));
        Wait(1);
        // Dewi is now at 100 and the local player has drained for about 1 s, yet a touch seen only
        // on this client adds no hostage. The tag counts only after it arrives through Program.Tag
        // from Dewi's side.
        Physics.Touch(dewi.gameObject, me.gameObject);
        Frames(2);
        Assert.Empty(MatchHandler.instance.HostageIDBlue);
        Program.Tag(Remote("Dewi"), dewi.gameObject, me.gameObject);
        Frames(2);
        Assert.Equal(new[] { me.PV.ViewID }, MatchHandler.instance.HostageIDBlue);
        Assert.Equal(1, Info(PhotonNetwork.NickName).busted);
    }

    [Fact]
    public void NoTagWhenTheEnemyIsNotWeaker()
    {
        PlayerController me = Match("Dewi");
        PlayerController dewi = Spawn("Dewi");
        Physics.Touch(me.gameObject, dewi.gameObject);
        Frames(2);
        // With both players at 100 immunity, the touch does not tag, no hostage is stored and the
        // touch count stays at 0.
        Assert.False(dewi.imgBusted.activeSelf);
        Assert.Empty(MatchHandler.instance.HostageIDRed);
        Assert.Equal(0, Info(PhotonNetwork.NickName).touch);
    }

    [Fact]
    public void G9_FreeingHostagesSendsThemToTheirSlots()
    {
        PlayerController me = Match("Dewi", "Eko");
        PlayerController dewi = Spawn("Dewi"), eko = Spawn("Eko");
        PhotonServer.Serialize(eko.PV, 40);
        Physics.Touch(me.gameObject, Find("Arena"));
        Wait(1);
        Program.Tag(Remote("Dewi"), dewi.gameObject, me.gameObject);
        Program.Tag(Remote("Dewi"), dewi.gameObject, eko.gameObject);
        Assert.Equal(MatchHandler.instance.BustedRedPos[0].transform.position, me.transform.position);
        // Hostages are stored in the order they were tagged, and the first one is placed at
        // BustedRedPos[0].
        Assert.Equal(new[] { me.PV.ViewID, eko.PV.ViewID }, MatchHandler.instance.HostageIDBlue);
        Physics.Touch(me.gameObject, Find("FreeBlue"));
        Assert.NotNull(Find("FreeInfoPress"));
        Press(KeyCode.F);
        Frames();
        Assert.Equal(MatchHandler.instance.BluePos[0].transform.position, me.transform.position);
        // Freeing sends each hostage to the team slot matching its place in the list, so the first
        // goes to BluePos[0] and Eko to BluePos[1]. It also clears the list and adds one to the
        // freer's freeHostage count.
        Assert.Equal(MatchHandler.instance.BluePos[1].transform.position, eko.transform.position);
        Assert.False(me.imgBusted.activeSelf);
        Assert.False(eko.imgBusted.activeSelf);
        Assert.Empty(MatchHandler.instance.HostageIDBlue);
        Assert.Equal(1, Info(PhotonNetwork.NickName).freeHostage);
    }

    [Fact]
    public void G10_GoalsScoreRoundsAndEndTheMatch()
    {
        PlayerController me = Match("Dewi");
        Spawn("Dewi");
        Physics.Touch(me.gameObject, Find("RedGoal"));
        Frames(2);
        Assert.Equal("1", Text("ScoreTeam0"));
        Assert.Equal("10", Text("countTimeText"));
        Assert.NotNull(Find("DescTeamCaption0"));
        // The goal respawns the controller, so the old reference is no longer valid and the new
        // one is fetched by name.
        me = Get<PlayerController>("PlayerController(Clone)");
        Assert.Equal(MatchHandler.instance.BluePos[0].transform.position, me.transform.position);
        Physics.Touch(me.gameObject, Find("RedGoal"));
        Frames(2);
        // The second goal ends the match at 2-0, fills the stats rows and shows the winning
        // caption for team 0.
        Assert.Equal("2-0", Text("txtScore"));
        Assert.Equal(PhotonNetwork.NickName, Text("TxtStatsBlue5"));
        Assert.NotNull(Find("DescTeamEndCaption0"));
        Wait(6.1f);
        Assert.NotNull(Find("leaderboard"));
        Wait(11);
        // The leaderboard appears after about 6 s, the final result panel follows 11 s later, and
        // the cursor is unlocked.
        Assert.NotNull(Find("panelFinalResult"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void TheMatchEndsWhenAllRoundsArePlayed()
    {
        // Setting the round text to 2 before the match starts makes one goal for each side enough
        // to end it.
        GUIController.instance.txtRonde.text = "2";
        PlayerController me = Match("Dewi");
        Spawn("Dewi");
        Physics.Touch(me.gameObject, Find("RedGoal"));
        Frames(2);
        Assert.Null(Find("panelFinalCountDown"));
        // Stat 0 counts as a goal for Dewi's team, which makes the score 1-1. A tie is expected to
        // show neither team's end caption.
        Stat("Dewi", 0);
        Assert.Equal("1-1", Text("txtScore"));
        Assert.Null(Find("DescTeamEndCaption0"));
        Assert.Null(Find("DescTeamEndCaption1"));
    }

    [Fact]
    public void G11_LeaderboardRowsPerTeamWithoutDoubling()
    {
        PlayerController me = Match("Dewi");
        PlayerController dewi = Spawn("Dewi");
        PhotonServer.Serialize(dewi.PV, 40);
        Wait(0.1f);
        Physics.Touch(me.gameObject, dewi.gameObject);
        Frames(2);
        Press(KeyCode.Tab);
        // The local row shows one touch and 40 points, so a tag is worth 40.
        Assert.Equal(new[] { PhotonNetwork.NickName + " 1 0 0 40" }, Rows("LeaderboardBlues"));
        // Dewi's row shows one bust and -30 points.
        Assert.Equal(new[] { "Dewi 0 0 1 -30" }, Rows("LeaderboardReds"));
        Stat("Dewi", 4);
        // Stat 4 adds 5 points, taking Dewi from -30 to -25.
        Assert.Equal(new[] { "Dewi 0 0 1 -25" }, Rows("LeaderboardReds"));
        Press(KeyCode.Tab);
        Assert.Null(Find("leaderboard"));
    }

    [Fact]
    public void PointsCountEveryStat()
    {
        Match("Dewi");
        Spawn("Dewi");
        foreach (int stat in new[] { 0, 1, 1, 2, 3, 4, 4, 4 }) Stat("Dewi", stat);
        // Read in order, stat 0 is worth 100, stat 1 is worth 40 and is sent twice, stat 2 is
        // worth 20, stat 3 is worth -30, and stat 4 is worth 5 and is sent three times.
        Assert.Equal(100 + 2 * 40 + 20 + 3 * 5 - 30, Info("Dewi").point);
    }

    [Fact]
    public void G12_OptionsScreenAndQuit()
    {
        Match();
        Press(KeyCode.Escape);
        Assert.NotNull(Find("optionsScreen"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Get<Settings>("Settings").SetVolume(0.5f);
        Assert.Equal("0.5", Text("VolumeTxt"));
        UIController.instance.txtName.text = "Citra";
        UIController.instance.ChangeNickName();
        // Changing the name stores it under the nickname key in PlayerPrefs.
        Assert.Equal("Citra", PlayerPrefs.GetString("nickname"));
        Press(KeyCode.Escape);
        Assert.Null(Find("optionsScreen"));
        // Escape toggles the options screen and the cursor lock between None and Locked.
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        UIController.instance.QuitGame();
        Frames(2);
        Assert.Null(PhotonNetwork.CurrentRoom);
        // Quitting leaves the room and loads the scene that holds MenuManager.
        Assert.NotNull(Find("MenuManager"));
    }

    [Fact]
    public void G13_ImmunityIsSentByTheOwnerAndShownForOthers()
    {
        PlayerController me = Match("Dewi");
        PlayerController dewi = Spawn("Dewi");
        Physics.Touch(me.gameObject, Find("Arena"));
        Wait(2);
        // Zone drain on this client does not change a remote player's immunity, which changes only
        // when the owner serializes a new value.
        Assert.Equal(100, dewi.currentImmun);
        PhotonServer.Serialize(dewi.PV, 40);
        Wait(0.1f);
        Assert.Equal(40, dewi.currentImmun);
        Assert.Equal(40, Get<Slider>("ImmunBarOther").value);
        // After about 2.1 s in the Arena, at 2.5 per second, the local value is about 94.75.
        Assert.InRange(me.currentImmun, 94.7f, 94.8f);
    }

    [Fact]
    public void G14_RoundBannersWithThePlayerManager()
    {
        // The PlayerManager prefab and the PlayerController resource are registered so that the
        // menu and game scenes can instantiate them by path.
        GameObject managerPrefab = new GameObject("PlayerManager", typeof(PhotonView), typeof(PlayerManager));
        Resources.Add("PhotonPrefabs/PlayerManager", managerPrefab);
        Resources.Add("PhotonPrefabs/PlayerController", Resources.Load<GameObject>("PlayerController"));
        SceneManager.Add(0, "MainMenu", () => { Scenes.MainMenuScene(); new GameObject("RoomManagers").AddComponent<RoomManagers>(); });
        Image banner = null;
        SceneManager.Add(1, "Game", () =>
        {
            Scenes.GameScene();
            Find("PlayerSpawner").SetActive(false);
            GameObject root = new GameObject("Rounds");
            // The root stays inactive while fields are set, because Unity runs Awake and OnEnable
            // only when the object becomes active. The handler is also disabled, so its Start and
            // Update wait until it is enabled later in this test.
            root.SetActive(false);
            GameHandler handler = root.AddComponent<GameHandler>();
            handler.enabled = false;
            handler.BluePos = MatchHandler.instance.BluePos;
            handler.RedPos = MatchHandler.instance.RedPos;
            GameObject panel = Scenes.Obj("roundPanel", root.transform, true, typeof(Image));
            banner = panel.GetComponent<Image>();
            Scenes.Set(handler, "panelCountTimer", panel);
            Scenes.Set(handler, "countTimeText", Scenes.Label<TextMeshProUGUI>("roundTimeText", panel.transform));
            Scenes.Set(handler, "txtDescRound", Scenes.Label<TextMeshProUGUI>("txtDescRound", panel.transform));
            Scenes.Set(handler, "panelCountEnd", Scenes.Obj("panelCountEnd", root.transform, false));
            root.SetActive(true);
        });
        Load(0);
        Load(0);
        PlayerController me = Match("Dewi");
        // The menu scene is loaded twice, but only one PlayerManager is expected among view IDs
        // 1001 to 1010.
        Assert.Equal(1, Enumerable.Range(1001, 10).Count(id => PhotonView.Find(id)?.GetComponent<PlayerManager>() != null));
        Assert.Equal(MatchHandler.instance.BluePos[0].transform.position, me.transform.position);
        PlayerManager.instance.Die();
        Frames();
        Assert.False(me);
        Assert.NotNull(Find("PlayerController(Clone)"));

        GameHandler.Instance.enabled = true;
        Frames();
        Assert.Equal("Permainan dimulai dalam", Text("txtDescRound"));
        // Once enabled, the round count starts at 5 and shows Mulai at 0.
        Assert.Equal("5", Text("roundTimeText"));
        Wait(5);
        Assert.Equal("Mulai", Text("roundTimeText"));
        Wait(1);
        // Movement is free one second after Mulai, and the panel is gone one second after that.
        Assert.True(PlayerController.canMove);
        Wait(1);
        Assert.Null(Find("roundPanel"));

        GameHandler.Instance.PlayRound(true, 0);
        Assert.Equal("Biru Menang ! Mulai Persiapan", Text("txtDescRound"));
        // A blue win tints the banner to RGB 0x38, 0x5C, 0xBF at alpha 0.1.
        Assert.Equal(new Color(0x38 / 255f, 0x5C / 255f, 0xBF / 255f, 0.1f), banner.color);
        Wait(5.1f);
        Assert.Equal("Siap", Text("roundTimeText"));
        Wait(1);
        Assert.Equal("Permainan dimulai dalam", Text("txtDescRound"));

        GameHandler.Instance.EndRound(0);
        Assert.Null(Find("HUD"));
        Assert.NotNull(Find("leaderboard"));
        // Ending the round hides the HUD and shows the leaderboard and the end panel, and the end
        // button then leaves the room.
        Assert.NotNull(Find("panelCountEnd"));
        GameHandler.Instance.BtnEndRound();
        Frames(2);
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.NotNull(Find("MenuManager"));
    }

    [Fact]
    public void G15_CharacterControllerRigAndFreeLookAxis()
    {
        GameObject root = new GameObject("Rig");
        root.SetActive(false);
        Camera cam = Scenes.Make<Camera>("RigCamera", root.transform);
        GameObject body = Scenes.Obj("Body", root.transform, true, typeof(CharacterController), typeof(Animator));
        Scenes.Obj("RigGround", root.transform, true, typeof(Collider)).layer = 8;
        TPMovement move = body.AddComponent<TPMovement>();
        move.cam = cam.transform;
        move.camMain = cam;
        move.groundCheck = body.transform;
        // The mask holds only layer 8, which matches the ground object's layer.
        move.groundMask = 1 << 8;
        // A groundDistance of 100 makes the ground check always pass for the first part of the
        // test.
        move.groundDistance = 100;
        TPCamAxis axis = Scenes.Make<TPCamAxis>("FreeLook", root.transform);
        axis.cameraLook = axis.gameObject.AddComponent<CinemachineFreeLook>();
        root.SetActive(true);
        Frames();

        Input.SetAxis("Vertical", 1);
        Wait(1);
        // One second at full Vertical input moves the body about 6 units along z.
        Assert.InRange(body.transform.position.z, 5.8f, 6.2f);
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        Wait(1);
        // With the camera turned 90 degrees in yaw, the same input moves the body along x, so
        // movement follows the camera.
        Assert.InRange(body.transform.position.x, 5.8f, 6.2f);
        cam.transform.rotation = Quaternion.identity;
        float y = body.transform.position.y;
        Press(KeyCode.Space);
        Frames();
        Assert.True(body.transform.position.y > y + 0.3f);
        Press(KeyCode.LeftShift);
        // LeftShift drops the controller height to 1, and it returns to 2 after about 2 s.
        Assert.Equal(1f, body.GetComponent<CharacterController>().height);
        Wait(2.1f);
        Assert.Equal(2f, body.GetComponent<CharacterController>().height);
        Input.SetAxis("Vertical", 0);
        move.groundDistance = 0.1f;
        body.transform.position = new Vector3(0, 50, 0);
        Wait(0.5f);
        y = body.transform.position.y;
        Press(KeyCode.Space);
        // With a groundDistance of 0.1 at a height of 50, the body is in the air, so Space does
        // not jump and the body keeps falling.
        Assert.True(body.transform.position.y < y);

        Input.SetMouseButton(1, true);
        Frames();
        Assert.Equal("Mouse X", axis.cameraLook.m_XAxis.m_InputAxisName);
        Input.SetMouseButton(1, false);
        Frames();
        // Holding the right mouse button sets the free-look X axis to Mouse X, and releasing it
        // clears both axis names.
        Assert.Equal("", axis.cameraLook.m_XAxis.m_InputAxisName);
        Assert.Equal("", axis.cameraLook.m_YAxis.m_InputAxisName);
    }
}
