/*
 * Shows the current room's players in two team columns and keeps them current through Photon
 * callbacks. Each player's team lives under "team" in the player's custom properties: 0 means the
 * blue column and anything else means the red one. Players without a team get one chosen to even
 * out the counts. _listings holds every row created, so a row can be found by player and destroyed
 * when that player changes team, or all rows destroyed when someone leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlayerListingsMenu : MonoBehaviourPunCallbacks
{
    [SerializeField] private Transform _contentBlue;
    [SerializeField] private Transform _contentRed;
    [SerializeField] private PlayerListing _playerlistingBlue;
    [SerializeField] private PlayerListing _playerlistingRed;
    [SerializeField] private TextMeshProUGUI txtMode;
    [SerializeField] private GameObject startButton;
    private List<PlayerListing> _listings = new List<PlayerListing>();
    private int team = 0;

    /// <summary>
    /// Runs each time the panel becomes active: it sets the mode label, shows the start button only
    /// for the master client and builds rows for everyone already in the room.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        UIConfig();
        if (PhotonNetwork.IsMasterClient)
        {
            startButton.SetActive(true);
        } else
        {
            startButton.SetActive(false);
        }
        getCurrentPlayer();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    private void UIConfig()
    {
        // Integer division of the player cap, e.g. 6 players gives "3" and the label "3v3".
        string valMode = (PhotonNetwork.CurrentRoom.MaxPlayers / 2).ToString();
        txtMode.text = valMode + "v" + valMode;
    }

    private void getCurrentPlayer()
    {
        if (!PhotonNetwork.IsConnected) return;
        if (PhotonNetwork.CurrentRoom == null || PhotonNetwork.CurrentRoom.Players == null) return;

        Player[] players = PhotonNetwork.PlayerList;
        for (int i = 0; i < players.Length; i++)
        {
            AddListingPlayer(players[i]);
        }
    }

    public override void OnLeftRoom()
    {
        foreach (PlayerListing _listing in _listings)
        {
            Destroy(_listing.gameObject);
        }

        _listings.Clear();

        MenuManager.Instance.OpenMenu("ListRoomMenu");
    }

    public void OnClickLeftRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        CheckConditionTeam();
        AddListingPlayer(newPlayer);
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        PhotonNetwork.LeaveRoom();
        if (PhotonNetwork.IsMasterClient)
        {
            startButton.SetActive(true);
        }
        else
        {
            startButton.SetActive(false);
        }
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        
        CheckConditionTeam();
        // The leaver's row is dropped by rebuilding from scratch: every row is destroyed, then
        // rows are made again from the current player list.
        refreshPlayer();
        getCurrentPlayer();
    }

    private void refreshPlayer()
    {
        if (PhotonNetwork.CurrentRoom == null) return;

        foreach (PlayerListing _listing in _listings)
        {
            Destroy(_listing.gameObject);
        }

        _listings.Clear();
    }

    /// <summary>
    /// A player seen without a team is given one here, and that choice is also sent to the server,
    /// so the int cast below always finds a value.
    /// </summary>
    private void AddListingPlayer(Player player)
    {
        if (!player.CustomProperties.ContainsKey("team"))
        {

            player = ChangeAndJoinTeam(player, "");
        }

        if ((int)player.CustomProperties["team"] == 0)
        {
            PlayerListing listing = Instantiate(_playerlistingBlue, _contentBlue);
            if (listing != null)
            {
                listing.SetPlayerInfo(player);
                _listings.Add(listing);
            }
        }
        else
        {
            PlayerListing listing = Instantiate(_playerlistingRed, _contentRed);
            if (listing != null)
            {
                listing.SetPlayerInfo(player);
                _listings.Add(listing);
            }
        }
    }

    private Player ChangeAndJoinTeam(Player player, string team)
    {
        if (!team.Equals(""))
        {
            player.CustomProperties["team"] = team;
        }
        else
        {
            // The local copy of the properties is replaced as well as sent, so the caller can read
            // "team" right away.
            Hashtable hash = new Hashtable();
            hash["team"] = CheckConditionTeam();
            hash["spawn"] = 0;
            player.CustomProperties = hash;
            player.SetCustomProperties(hash);
        }


        return player;
    }

    /// <summary>
    /// Picks a newcomer's team by counting players that already have "team". It returns 1 only when
    /// team 0 has strictly more members: teams 0, 0, 1 give 2 against 1 and return 1, while teams 0
    /// and 1, or no players with a team, return 0.
    /// </summary>
    private int CheckConditionTeam()
    {
        int totalRed = 0;
        int totalBlue = 0;
        Player[] players = PhotonNetwork.PlayerList;
        for (int i = 0; i < players.Length; i++)
        {
            if (players[i].CustomProperties.ContainsKey("team"))
            {
                if ((int)players[i].CustomProperties["team"] == 0)
                {
                    totalRed++;
                }
                else
                {
                    totalBlue++;
                }
            }
        }

        if (totalRed > totalBlue)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sends only the "team" key, which Photon merges into the player's existing properties.
    /// Nothing happens before the player has a team, and the row moves when the update comes back
    /// through OnPlayerPropertiesUpdate.
    /// </summary>
    public void JoinTeam(int team)
    {
        if (PhotonNetwork.LocalPlayer.CustomProperties.ContainsKey("team"))
        {

            Hashtable hash = new Hashtable();
            hash["team"] = team;
            PhotonNetwork.LocalPlayer.SetCustomProperties(hash);

        }
    }

    /// <summary>
    /// Runs only while the room is open. The changed player's row is destroyed and rebuilt in the
    /// column given by the new "team" value; players without a row are ignored.
    /// </summary>
    public override void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
    {
        if (PhotonNetwork.CurrentRoom.IsOpen)
        {
            base.OnPlayerPropertiesUpdate(targetPlayer, changedProps);

            int index = _listings.FindIndex(x => x.Player == targetPlayer);
            if (index != -1)
            {
                Destroy(_listings[index].gameObject);
                _listings.RemoveAt(index);

                if ((int)changedProps["team"] == 0)
                {
                    PlayerListing listing = Instantiate(_playerlistingBlue, _contentBlue);
                    if (listing != null)
                    {
                        listing.SetPlayerInfo(targetPlayer);
                        _listings.Add(listing);
                    }
                }
                else
                {
                    PlayerListing listing = Instantiate(_playerlistingRed, _contentRed);
                    if (listing != null)
                    {
                        listing.SetPlayerInfo(targetPlayer);
                        _listings.Add(listing);
                    }
                }
            }

        }
    }
}
