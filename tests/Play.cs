// Shared steps: a fresh engine and server for each test, the main menu loaded, and the moves a
// player makes through the scenes as example/Scenes.cs joins them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected Play()
    {
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid());
        PhotonServer.Reset();
        PlayerController.canMove = false;
        Scenes.Register();
        Load(0);
    }

    public void Dispose()
    {
        foreach (MonoBehaviour kept in new MonoBehaviour[] { AudioManager.instance, RoomManagers.Instance })
            if (kept) Object.Destroy(kept.gameObject);
        foreach (string axis in new[] { "Vertical", "Horizontal", "Mouse X", "Mouse Y" }) Input.SetAxis(axis, 0);
        foreach (KeyCode key in Enum.GetValues<KeyCode>()) Input.Release(key);
        Input.SetMouseButton(1, false);
        EngineLoop.Step();
        File.Delete(PlayerPrefs.Path);
    }

    protected static void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Frames(2);
    }

    protected static void Frames(int count = 1)
    {
        for (int i = 0; i < count; i++) EngineLoop.Step();
    }

    protected static void Wait(float seconds) => EngineLoop.Run(seconds);

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static string Text(string name)
    {
        GameObject go = GameObject.Find(name);
        return go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>().text;
    }

    protected static bool IsOpen(string menu) => GameObject.Find(menu)?.GetComponent<MainMenu>()?.open == true;

    /// <summary>The texts of each active row under a list's content, one string a row.</summary>
    protected static List<string> Rows(string content)
    {
        var rows = new List<string>();
        foreach (Transform row in GameObject.Find(content).transform)
            if (row.gameObject.activeSelf)
                rows.Add(string.Join(" ", row.Cast<Transform>().Where(t => t.gameObject.activeSelf)
                    .Select(t => t.GetComponent<TMP_Text>()?.text).Where(t => t != null)));
        return rows;
    }

    protected static void Online()
    {
        Get<Launcher>("Launcher").PlayGame();
        Frames(3);
    }

    protected static Room RemoteRoom(string nick, string name, byte max, string password = "") =>
        PhotonServer.CreateRoom(nick, name, new RoomOptions
        {
            MaxPlayers = max,
            CustomRoomPropertiesForLobby = new[] { "locked" },
            CustomRoomProperties = new Hashtable { { "ronde", "3" }, { "password", password }, { "locked", password != "" } }
        });

    protected static void Host(string room, string password = "")
    {
        Get<MenuManager>("MenuManager").OpenMenu("CreateRoomMenu");
        Get<TMP_InputField>("roomName").text = room;
        Get<TMP_InputField>("roomPass").text = password;
        Get<CreateGame>("CreateGame").CreateRoom();
        Frames(2);
    }

    /// <summary>Hosts "Arena" (2v2, 3 rounds), lets the others join, starts; returns this player's controller.</summary>
    protected static PlayerController Match(params string[] others)
    {
        Online();
        Host("Arena");
        foreach (string nick in others) PhotonServer.Join(nick, "Arena");
        Frames(2);
        Get<Launcher>("Launcher").StartGame();
        Frames(3);
        return Get<PlayerController>("PlayerController(Clone)");
    }

    protected static Player Remote(string nick) => PhotonNetwork.PlayerList.First(p => p.NickName == nick);

    /// <summary>Another client's match starts: it announces itself to the master, its player appears and sends its immunity.</summary>
    protected static PlayerController Spawn(string nick)
    {
        GameObject go = Program.Spawn(Remote(nick));
        go.name = nick;
        Wait(0.1f);
        return go.GetComponent<PlayerController>();
    }

    /// <summary>A stat change another client sends to everyone.</summary>
    protected static void Stat(string nick, int stat, int amount = 1)
    {
        PhotonServer.RaiseEvent(Remote(nick), 2, new object[] { Remote(nick).ActorNumber, stat, amount }, ReceiverGroup.All);
        Frames(2);
    }

    /// <summary>A key down for one frame, then the next frame, whose physics step gets a latched press.</summary>
    protected static void Press(KeyCode key)
    {
        Input.Press(key);
        Input.Release(key);
        Frames(2);
    }
}
