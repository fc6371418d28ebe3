/*
 * Keeps the lobby's room list in step with Photon's updates, with one RoomListing row per room
 * name. A client joining someone else's room is routed either to the password menu or straight to
 * the room lobby.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;

public class RoomListingMenu : MonoBehaviourPunCallbacks
{
    [SerializeField] private Transform _content;
    [SerializeField] private RoomListing _roomlisting;
    private List<RoomListing> _listings = new List<RoomListing>();

    // The lobby sends every room when it is joined, then only the rooms that change.
    public override void OnJoinedLobby()
    {
        refreshRoom();
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        foreach (RoomInfo info in roomList)
        {
            // Rows are matched by room name: a removed room loses its row, a known room has its
            // row refreshed in place and a new room gets a new row.
            int index = _listings.FindIndex(x => x.RoomInfo.Name == info.Name);
            if (info.RemovedFromList)
            {
                if (index != -1)
                {
                    Destroy(_listings[index].gameObject);
                    _listings.RemoveAt(index);
                }
            }
            else
            {
                RoomListing listing = index != -1 ? _listings[index] : Instantiate(_roomlisting, _content);
                if (listing != null)
                {
                    listing.SetRoomInfo(info);
                    Debug.Log("Kode Room " + info.CustomProperties["password"]);
                    if (index == -1) _listings.Add(listing);
                }
            }           
            
        }
        Debug.Log("Jumlah room dari roomList" + roomList.Count);
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();

        if (!PhotonNetwork.IsMasterClient)
        {
            // Only clients other than the master are routed here. A non-empty password leads to
            // the password menu unless GUIController.instance.isCodeRoom is set; otherwise the
            // client goes to the room lobby.
            if ((string)PhotonNetwork.CurrentRoom.CustomProperties["password"] != "" && !GUIController.instance.isCodeRoom)
            {
                MenuManager.Instance.OpenMenu("PasswordMenu");
                Debug.Log("DEBUG 1 = " + PhotonNetwork.CurrentRoom.CustomProperties["password"]);
            }
            else
            {
                MenuManager.Instance.OpenMenu("LobbyRoomMenu");
            }

        }
    }

    /// <summary>
    /// Destroys every child under _content, not just tracked rows, so the full list sent after
    /// joining the lobby fills an empty panel.
    /// </summary>
    private void refreshRoom()
    {
        foreach(Transform trans in _content)
        {
            Destroy(trans.gameObject);
        }
        _listings.Clear();
    }
}
