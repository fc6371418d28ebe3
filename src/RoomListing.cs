/*
 * Shows one lobby room as a row with its name, its player count as "count/max" (e.g. "3/4") and a
 * status text; clicking the row joins that room by name.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class RoomListing : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _roomName;
    [SerializeField] private TextMeshProUGUI _roomCapacity;
    [SerializeField] private TextMeshProUGUI _roomStatus;
    public RoomInfo RoomInfo { get; private set; }

    public void SetRoomInfo(RoomInfo roomInfo)
    {
        RoomInfo = roomInfo;
        _roomName.text = roomInfo.Name;
        _roomCapacity.text = roomInfo.PlayerCount.ToString() + "/" + roomInfo.MaxPlayers;
        // Every listed room needs a bool "locked" property, which CreateRoom always publishes to
        // the lobby.
        if ((bool)roomInfo.CustomProperties["locked"])
        {
            _roomStatus.text = "Terkunci";
        } else
        {
            _roomStatus.text = "Publik";
        }
    }

    public void OnClick_Button()
    {
        
        Debug.Log(RoomInfo.Name);
        PhotonNetwork.JoinRoom(RoomInfo.Name);        
    }
}
