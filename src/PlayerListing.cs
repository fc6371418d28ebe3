/*
 * Fills a roster row with a player's nickname and keeps the Player so the roster can find the row
 * again; HUD_Player appears only on the local player's row.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine.UI;

public class PlayerListing : MonoBehaviourPunCallbacks
{
    [SerializeField] public TextMeshProUGUI _playerName;
    [SerializeField] public GameObject HUD_Player;
    public Player Player { get; private set; }

    public void SetPlayerInfo(Player playerInfo)
    {
        Player = playerInfo;
        _playerName.text = playerInfo.NickName;
        if (playerInfo.IsLocal)
        {
            HUD_Player.SetActive(true);
        }
    }
}
