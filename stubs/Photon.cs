// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon) and for the
// game's Photon server: one server in this process, this process one client; other clients are
// played by the host through PhotonServer. Callbacks and events are queued and dispatched on the
// next frame, as PUN delivers them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }

    public class EventData
    {
        public byte Code;
        public object CustomData;
        public int Sender;
    }

    public struct SendOptions
    {
        public bool Reliability;
    }
}

namespace Photon.Realtime
{
    public class Player
    {
        internal Room room;
        public int ActorNumber { get; internal set; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; set; } = new Hashtable();
        public bool IsLocal => this == Pun.PhotonNetwork.LocalPlayer;

        /// <summary>Merges the changes, then tells everyone in the room.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            var changes = new Hashtable();
            foreach (var pair in propertiesToSet) CustomProperties[pair.Key] = changes[pair.Key] = pair.Value;
            if (room != null && room == Pun.PhotonNetwork.CurrentRoom)
                Pun.PhotonNetwork.Callback(cb => cb.OnPlayerPropertiesUpdate(this, changes));
            return true;
        }

        public override string ToString() => $"#{ActorNumber} '{NickName}'";
    }

    public class RoomInfo
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public byte MaxPlayers { get; set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        public bool RemovedFromList { get; internal set; }
    }

    public class Room : RoomInfo
    {
        bool isOpen = true;
        internal string[] lobbyKeys = new string[0];
        internal int nextActor = 1;
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public bool IsOpen { get => isOpen; set { isOpen = value; Pun.PhotonServer.SendRoomList(null); } }

        internal RoomInfo ForLobby(bool removed)
        {
            var info = new RoomInfo { Name = Name, PlayerCount = Players.Count, MaxPlayers = MaxPlayers, RemovedFromList = removed };
            foreach (string key in lobbyKeys)
                if (CustomProperties.ContainsKey(key)) info.CustomProperties[key] = CustomProperties[key];
            return info;
        }
    }

    public class RoomOptions
    {
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties = new Hashtable();
        public string[] CustomRoomPropertiesForLobby = new string[0];
        public bool BroadcastPropsChangeToAll = true;
    }

    public enum ReceiverGroup { Others, All, MasterClient }

    public class RaiseEventOptions
    {
        public ReceiverGroup Receivers;
    }

    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    [AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }

    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public class PhotonStream
    {
        readonly List<object> data;
        public bool IsWriting { get; }

        /// <summary>Host side: a writing stream appends to data, a reading one takes from its front.</summary>
        public PhotonStream(bool isWriting, List<object> data)
        {
            IsWriting = isWriting;
            this.data = data;
        }

        public void SendNext(object obj) => data.Add(obj);

        public object ReceiveNext()
        {
            object next = data[0];
            data.RemoveAt(0);
            return next;
        }
    }

    public class PhotonView : MonoBehaviour
    {
        internal static Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        int viewId;
        public int ViewID { get => viewId; set { viewId = value; views[value] = this; } }
        public Player Owner { get; internal set; }
        public bool IsMine => Owner == PhotonNetwork.LocalPlayer;
        public object[] InstantiationData { get; internal set; }

        public static PhotonView Find(int viewID) => views.TryGetValue(viewID, out PhotonView view) && view ? view : null;

        /// <summary>Runs the [PunRPC] method of this object's scripts here at once.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetCustomAttribute<PunRPC>() != null);
                if (method == null) continue;
                try { method.Invoke(script, parameters); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            }
        }
    }

    public static class PhotonViewExtensions
    {
        public static PhotonView GetPhotonView(this GameObject gameObject) => gameObject.GetComponent<PhotonView>();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        PhotonView view;
        public PhotonView photonView => view ? view : view = GetComponentInParent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
    }

    public static class PhotonNetwork
    {
        static readonly List<object> targets = new List<object>();
        internal static List<Action> queue = new List<Action>();
        internal static bool inLobby;
        internal static Dictionary<int, int> instantiated = new Dictionary<int, int>();
        static double nextSerialize;

        static PhotonNetwork()
        {
            EngineLoop.updaters.Add(Dispatch);
            EngineLoop.updaters.Add(SerializeViews);
        }

        public static Player LocalPlayer { get; internal set; } = new Player { NickName = "" };
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static bool IsConnected { get; internal set; }
        public static Room CurrentRoom => LocalPlayer.room;
        public static bool AutomaticallySyncScene { get; set; }
        public static Player[] PlayerList => CurrentRoom?.Players.Values.OrderBy(p => p.ActorNumber).ToArray() ?? new Player[0];
        public static bool IsMasterClient => CurrentRoom != null && PhotonServer.Master(CurrentRoom) == LocalPlayer;

        public static void AddCallbackTarget(object target) { if (!targets.Contains(target)) targets.Add(target); }
        public static void RemoveCallbackTarget(object target) => targets.Remove(target);

        internal static void Callback(Action<MonoBehaviourPunCallbacks> callback) =>
            queue.Add(() => Deliver<MonoBehaviourPunCallbacks>(callback));

        internal static void Event(EventData data) => queue.Add(() => Deliver<IOnEventCallback>(t => t.OnEvent(data)));

        static void Deliver<T>(Action<T> action)
        {
            foreach (object target in targets.ToArray())
                if (target is T t && targets.Contains(target))
                {
                    try { action(t); }
                    catch (Exception e) { Debug.LogError(e); }
                }
        }

        static void Dispatch()
        {
            Action[] now = queue.ToArray();
            queue.Clear();
            foreach (Action a in now) a();
        }

        /// <summary>Ten times a second each live view's IPunObservable scripts write what this client owns
        /// (the server keeps it) or read what another client last sent for its view.</summary>
        static void SerializeViews()
        {
            if (EngineLoop.now < nextSerialize - 1e-6) return;
            nextSerialize = EngineLoop.now + 0.1;
            foreach (PhotonView view in PhotonView.views.Values.ToArray())
            {
                if (!view || !view.gameObject.activeInHierarchy) continue;
                List<object> data;
                if (view.IsMine) PhotonServer.sent[view.ViewID] = data = new List<object>();
                else if (PhotonServer.sent.TryGetValue(view.ViewID, out List<object> last)) data = last.ToList();
                else continue;
                var stream = new PhotonStream(view.IsMine, data);
                foreach (IPunObservable script in view.gameObject.components.OfType<IPunObservable>().ToArray())
                {
                    try { script.OnPhotonSerializeView(stream, new PhotonMessageInfo()); }
                    catch (Exception e) { Debug.LogError(e); }
                }
            }
        }

        public static bool ConnectUsingSettings()
        {
            if (IsConnected) return false;
            IsConnected = true;
            Callback(cb => cb.OnConnectedToMaster());
            return true;
        }

        public static void Disconnect()
        {
            if (CurrentRoom != null) PhotonServer.Remove(LocalPlayer);
            IsConnected = inLobby = false;
        }

        public static bool JoinLobby()
        {
            if (!IsConnected) return false;
            inLobby = true;
            Callback(cb => cb.OnJoinedLobby());
            PhotonServer.SendRoomList(null);
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!IsConnected || CurrentRoom != null) return false;
            if (PhotonServer.rooms.Any(r => r.Name == roomName))
            {
                Callback(cb => cb.OnCreateRoomFailed(32766, "A room with this name already exists."));
                return true;
            }
            inLobby = false;
            PhotonServer.Open(roomName, roomOptions, LocalPlayer);
            Callback(cb => cb.OnCreatedRoom());
            Callback(cb => cb.OnJoinedRoom());
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!IsConnected || CurrentRoom != null) return false;
            Room room = PhotonServer.rooms.FirstOrDefault(r => r.Name == roomName);
            short code = room == null ? (short)32758 : !room.IsOpen ? (short)32764 : room.MaxPlayers > 0 && room.Players.Count >= room.MaxPlayers ? (short)32765 : (short)0;
            if (code != 0)
            {
                string message = code == 32758 ? "Room does not exist." : code == 32764 ? "Room is closed." : "Room is full.";
                Callback(cb => cb.OnJoinRoomFailed(code, message));
                return true;
            }
            inLobby = false;
            PhotonServer.Enter(room, LocalPlayer);
            Callback(cb => cb.OnJoinedRoom());
            return true;
        }

        public static bool LeaveRoom()
        {
            if (CurrentRoom == null) return false;
            PhotonServer.Remove(LocalPlayer);
            Callback(cb => cb.OnLeftRoom());
            Callback(cb => cb.OnConnectedToMaster());
            return true;
        }

        public static void LoadLevel(int levelNumber) => UnityEngine.SceneManagement.SceneManager.LoadScene(levelNumber);

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null) =>
            PhotonServer.Instantiate(LocalPlayer, prefabName, position, rotation, data);

        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);

        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            ReceiverGroup to = raiseEventOptions?.Receivers ?? ReceiverGroup.Others;
            if (to == ReceiverGroup.All || (to == ReceiverGroup.MasterClient && IsMasterClient))
                Event(new EventData { Code = eventCode, CustomData = eventContent, Sender = LocalPlayer.ActorNumber });
            return true;
        }
    }

    /// <summary>Host side: the server's rooms, and the other clients that play in them.</summary>
    public static class PhotonServer
    {
        internal static List<Room> rooms = new List<Room>();
        internal static Dictionary<int, List<object>> sent = new Dictionary<int, List<object>>();

        internal static Player Master(Room room) => room.Players.Count == 0 ? null : room.Players[room.Players.Keys.Min()];

        internal static void SendRoomList(Room removed)
        {
            if (!PhotonNetwork.inLobby) return;
            var list = rooms.Select(r => r.ForLobby(false)).ToList();
            if (removed != null) list.Add(removed.ForLobby(true));
            PhotonNetwork.Callback(cb => cb.OnRoomListUpdate(list));
        }

        internal static Room Open(string name, RoomOptions options, Player creator)
        {
            var room = new Room { Name = name, MaxPlayers = options.MaxPlayers, lobbyKeys = options.CustomRoomPropertiesForLobby ?? new string[0] };
            foreach (var pair in options.CustomRoomProperties ?? new Hashtable()) room.CustomProperties[pair.Key] = pair.Value;
            rooms.Add(room);
            Enter(room, creator);
            return room;
        }

        /// <summary>Another client's arrival or departure reaches this client's room with its callback, not before.</summary>
        static void Change(Room room, Player player, Action change)
        {
            if (player.IsLocal || PhotonNetwork.CurrentRoom != room) change();
            else PhotonNetwork.queue.Add(change);
        }

        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = room.nextActor++;
            player.room = room;
            Change(room, player, () =>
            {
                room.Players[player.ActorNumber] = player;
                room.PlayerCount = room.Players.Count;
                SendRoomList(null);
            });
            if (!player.IsLocal && PhotonNetwork.CurrentRoom == room) PhotonNetwork.Callback(cb => cb.OnPlayerEnteredRoom(player));
        }

        internal static void Remove(Player player)
        {
            Room room = player.room;
            bool inMine = !player.IsLocal && PhotonNetwork.CurrentRoom == room;
            player.room = null;
            Change(room, player, () =>
            {
                bool wasMaster = Master(room) == player;
                room.Players.Remove(player.ActorNumber);
                room.PlayerCount = room.Players.Count;
                if (wasMaster && inMine) PhotonNetwork.Callback(cb => cb.OnMasterClientSwitched(Master(room)));
                if (room.Players.Count == 0) rooms.Remove(room);
                SendRoomList(room.Players.Count == 0 ? room : null);
            });
            if (inMine) PhotonNetwork.Callback(cb => cb.OnPlayerLeftRoom(player));
        }

        public static Room CreateRoom(string nickName, string roomName, RoomOptions options) =>
            Open(roomName, options, new Player { NickName = nickName });

        public static Player Join(string nickName, string roomName)
        {
            var player = new Player { NickName = nickName };
            Enter(rooms.First(r => r.Name == roomName), player);
            return player;
        }

        public static void Leave(Player player) => Remove(player);

        public static void RaiseEvent(Player sender, byte code, object content, ReceiverGroup receivers)
        {
            if (PhotonNetwork.CurrentRoom == null || sender.room != PhotonNetwork.CurrentRoom) return;
            if (receivers != ReceiverGroup.MasterClient || PhotonNetwork.IsMasterClient)
                PhotonNetwork.Event(new EventData { Code = code, CustomData = content, Sender = sender.ActorNumber });
        }

        /// <summary>Another client sends its view's values; this client reads them at its next serialisation.</summary>
        public static void Serialize(PhotonView view, params object[] values) => sent[view.ViewID] = values.ToList();

        /// <summary>Copies the Resources prefab inactive, gives its view an id and owner, then activates it.</summary>
        public static GameObject Instantiate(Player owner, string path, Vector3 position, Quaternion rotation, object[] data = null)
        {
            GameObject go = UnityEngine.Object.CopyAt(Resources.Load<GameObject>(path), position, rotation);
            PhotonView view = go.GetComponent<PhotonView>();
            PhotonNetwork.instantiated.TryGetValue(owner.ActorNumber, out int n);
            PhotonNetwork.instantiated[owner.ActorNumber] = ++n;
            view.ViewID = owner.ActorNumber * 1000 + n;
            view.Owner = owner;
            view.InstantiationData = data;
            go.SetActive(true);
            return go;
        }

        /// <summary>For tests: no rooms, a new local player, nothing queued.</summary>
        public static void Reset()
        {
            rooms.Clear();
            sent.Clear();
            PhotonNetwork.queue.Clear();
            PhotonNetwork.instantiated.Clear();
            PhotonView.views.Clear();
            PhotonNetwork.IsConnected = PhotonNetwork.inLobby = PhotonNetwork.AutomaticallySyncScene = false;
            PhotonNetwork.LocalPlayer = new Player { NickName = "" };
        }
    }
}
