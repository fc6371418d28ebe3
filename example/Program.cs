// The start: does Unity's part. Loads the main menu, then reads one command a line from standard
// input (what a person does in Unity) until the input ends or the game quits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;
using Photon.Realtime;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class Program
{
    static readonly Dictionary<string, Player> remotes = new Dictionary<string, Player>();

    public static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        EngineLoop.Step();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            try
            {
                if (!Run(words)) Console.Error.WriteLine("Unknown command: " + line);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    static GameObject Find(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException("Unknown object: " + name);

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    static bool Run(string[] w)
    {
        string rest = string.Join(" ", w.Skip(2));
        switch (w[0])
        {
            case "click": Click(Find(w[1]), w[2], w.Skip(3).ToArray()); break;
            case "type": Type(Find(w[1]), rest); break;
            case "key": Input.Press(Key(w[1])); Input.Release(Key(w[1])); break;
            case "hold": Input.Press(Key(w[1])); break;
            case "release": Input.Release(Key(w[1])); break;
            case "axis": Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Number(w[^1])); break;
            case "touch": Physics.Touch(Find(w[1]), Find(w[2])); break;
            case "untouch": Physics.Untouch(Find(w[1]), Find(w[2])); break;
            case "wait": EngineLoop.Run(Number(w[1])); break;
            case "remote-room":
                var options = new RoomOptions { MaxPlayers = byte.Parse(w[3]), CustomRoomPropertiesForLobby = new[] { "locked" } };
                options.CustomRoomProperties = new Hashtable { { "ronde", "3" }, { "teamConfig", 0 }, { "isStart", 0 }, { "password", w.Length > 4 ? w[4] : "" }, { "locked", w.Length > 4 } };
                Room room = PhotonServer.CreateRoom(w[1], w[2], options);
                remotes[w[1]] = room.Players.Values.First();
                break;
            case "remote-join": remotes[w[1]] = PhotonServer.Join(w[1], w[2]); break;
            case "remote-leave": PhotonServer.Leave(remotes[w[1]]); break;
            case "remote-team": remotes[w[1]].SetCustomProperties(new Hashtable { { "team", int.Parse(w[2]) } }); break;
            case "remote-spawn": Spawn(remotes[w[1]]).name = w[1]; break;
            case "remote-tag": Tag(remotes[w[1]], Find(w[1]), Find(w[2])); break;
            case "remote-immun": PhotonServer.Serialize(Find(w[1]).GetPhotonView(), int.Parse(w[2])); break;
            case "show": Show(); break;
            default: return false;
        }
        return true;
    }

    /// <summary>A button or slider event: Component.Method with the argument converted to the parameter's type.</summary>
    static void Click(GameObject target, string call, string[] args)
    {
        string[] parts = call.Split('.');
        Component component = target.components.FirstOrDefault(c => c.GetType().Name == parts[0])
            ?? throw new ArgumentException(target.name + " has no " + parts[0]);
        MethodInfo method = component.GetType().GetMethods()
            .Where(m => m.Name == parts[1] && m.GetParameters().Length == (args.Length == 0 ? 0 : 1))
            .OrderBy(m => m.GetParameters().Length == 1 && typeof(UnityEngine.Object).IsAssignableFrom(m.GetParameters()[0].ParameterType))
            .FirstOrDefault() ?? throw new ArgumentException("No method " + call);
        object[] values = method.GetParameters().Select(p => Convert(p.ParameterType, string.Join(" ", args))).ToArray();
        method.Invoke(component, values);
    }

    static object Convert(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type == typeof(GameObject)) return Find(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Find(arg).components.First(type.IsInstanceOfType);
        return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    static void Type(GameObject target, string text)
    {
        Component c = target.components.First(x => x is TMP_InputField || x is TMP_Text || x is Text);
        if (c is TMP_InputField input) input.text = text;
        else if (c is TMP_Text tmp) tmp.text = text;
        else ((Text)c).text = text;
    }

    /// <summary>That client's match starts: it announces itself to the master, its player appears here,
    /// and it sends its first values as its PlayerController writes them (its immunity, 100).</summary>
    public static GameObject Spawn(Player owner)
    {
        int team = (int)owner.CustomProperties["team"];
        PhotonServer.RaiseEvent(owner, 0, new object[] { owner.NickName, owner.ActorNumber, 0, 0, 0, 0, team, 0, 0, 0 }, ReceiverGroup.MasterClient);
        GameObject[] slots = team == 0 ? MatchHandler.instance.BluePos : MatchHandler.instance.RedPos;
        Transform slot = slots[(int)(owner.CustomProperties["spawn"] ?? 0)].transform;
        GameObject player = PhotonServer.Instantiate(owner, "PlayerController", slot.position, slot.rotation);
        PhotonServer.Serialize(player.GetPhotonView(), 100);
        return player;
    }

    /// <summary>That client's player touches TARGET and, as its own PlayerController does, sends DealDamage to
    /// everyone; when TARGET is held as a hostage, the touch and busted stats follow from that client.</summary>
    public static void Tag(Player owner, GameObject tagger, GameObject target)
    {
        PhotonView view = tagger.GetPhotonView(), victim = target.GetPhotonView();
        view.RPC("DealDamage", RpcTarget.AllBuffered, view.ViewID, victim.ViewID);
        if (!MatchHandler.instance.HostageIDBlue.Concat(MatchHandler.instance.HostageIDRed).Contains(victim.ViewID)) return;
        PhotonServer.RaiseEvent(owner, 2, new object[] { owner.ActorNumber, 1, 1 }, ReceiverGroup.All);
        PhotonServer.RaiseEvent(owner, 2, new object[] { victim.Owner.ActorNumber, 2, 1 }, ReceiverGroup.All);
    }

    static string Path(GameObject go) => go.transform.parent == null || go.transform.parent.parent == null ? go.name : go.transform.parent.name + "/" + go.name;

    /// <summary>What the screen shows: open panels, active texts, inputs and sliders, and the players.</summary>
    static void Show()
    {
        Console.WriteLine("--");
        foreach (GameObject go in GameObject.all.Where(g => g.activeInHierarchy).ToArray())
        {
            foreach (Component c in go.components)
            {
                if (c is Behaviour b && !b.enabled) continue;
                string line = c switch
                {
                    MainMenu m when m.open => "panel " + m.menuName,
                    TMP_Text t => $"{Path(go)}: {t.text}",
                    Text t => $"{Path(go)}: {t.text}",
                    TMP_InputField i => $"input {go.name}: {i.text}",
                    Slider s => $"slider {go.name}: {s.value.ToString(CultureInfo.InvariantCulture)}",
                    _ => null
                };
                if (line != null) Console.WriteLine(line);
            }
            if (go.tag == "Player") Console.WriteLine($"player {go.name} at {go.transform.position}");
        }
    }
}
