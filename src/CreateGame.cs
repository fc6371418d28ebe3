/*
 * Builds a Photon room from the menu's inputs and switches to the room lobby menu once the room is
 * created or joined. CreateRoom turns the mode label into a player cap. It packs the round count,
 * start flags and password into custom room properties, and the Photon callbacks then open the
 * lobby menu.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CreateGame : MonoBehaviourPunCallbacks
{
    [SerializeField] private TMP_InputField roomName;
    [SerializeField] private TextMeshProUGUI numMode;
    [SerializeField] private TextMeshProUGUI numRonde;
    [SerializeField] private TMP_InputField roomPass;
    public static CreateGame Instance;
    private void Awake()
    {
        Instance = this;
    }

    public void CreateRoom()
    {
        // Without a room name or a connection the call returns silently, so the button does
        // nothing in those cases.
        if (string.IsNullOrEmpty(roomName.text) || !PhotonNetwork.IsConnected)
        {
            return;
        }

        RoomOptions roomOptions = new RoomOptions();
        Hashtable roomProperties = new Hashtable();

        roomProperties.Add("ronde", numRonde.text);
        roomProperties.Add("teamConfig", 0);
        roomProperties.Add("isStart", 0);
        // password is always present as a string, empty for an open room, because joiners compare
        // it against the empty string.
        if (!roomPass.text.Equals(""))
        {
            roomProperties.Add("password", roomPass.text);
        } else
        {
            roomProperties.Add("password", "");
        }
        // The lobby sees only whether a room is locked, never its password.
        roomProperties.Add("locked", !roomPass.text.Equals(""));
        
        roomOptions.BroadcastPropsChangeToAll = true;
        roomOptions.MaxPlayers = MaxPlayerMode(numMode.text);
        roomOptions.CustomRoomProperties = roomProperties;
        roomOptions.CustomRoomPropertiesForLobby = new string[1] { "locked" };
        Debug.Log("DEBUG RONDE " + roomOptions.CustomRoomProperties["ronde"]);
        PhotonNetwork.CreateRoom(roomName.text, roomOptions);

        Debug.Log("Created Room");
    }

    public override void OnCreatedRoom()
    {
        MenuManager.Instance.OpenMenu("LobbyRoomMenu");
        Debug.Log("OnCreated Room");
    }

    public override void OnJoinedRoom()
    {
        MenuManager.Instance.OpenMenu("LobbyRoomMenu");
        roomName.text = PhotonNetwork.CurrentRoom.Name;
    }

    /// <summary>
    /// Maps the mode label to a player cap: "1v1" gives 2, "2v2" gives 4, "3v3" gives 6, and any
    /// other text gives 0.
    /// </summary>
    private byte MaxPlayerMode(string mode)
    {
        byte maxPlayer = 0;
        if (mode == "2v2")
        {
            maxPlayer = 4;
        } else if (mode == "3v3")
        {
            maxPlayer = 6;
        } else if (mode == "1v1")
        {
            maxPlayer = 2;
        }

        return maxPlayer;
    }
}
