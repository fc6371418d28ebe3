/*
 * Creates the local player's networked avatar at a team spawn point and recreates it on Die; the
 * static instance lets PlayerController reach it.
 */
using UnityEngine;
using Photon.Pun;

public class PlayerSpawner : MonoBehaviourPunCallbacks
{
    public static PlayerSpawner instance;
    public GameObject playerPrefab;
    public float respawnTime = 5f;

    GameObject player;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        if (PhotonNetwork.IsConnected)
        {
            SpawnPlayer((int)PhotonNetwork.LocalPlayer.CustomProperties["team"]);

        }
    }

    public void SpawnPlayer(int team)
    {   
        //Tergantung TEAM
        if (team == 0)
        {
            // The player's "spawn" property indexes BluePos or RedPos, chosen by team.
            GameObject Pos = MatchHandler.instance.BluePos[(int)PhotonNetwork.LocalPlayer.CustomProperties["spawn"]];
            player = PhotonNetwork.Instantiate(playerPrefab.name, Pos.transform.position, Pos.transform.rotation, 0);
        }
        else
        {
            GameObject Pos = MatchHandler.instance.RedPos[(int)PhotonNetwork.LocalPlayer.CustomProperties["spawn"]];
            player = PhotonNetwork.Instantiate(playerPrefab.name, Pos.transform.position, Pos.transform.rotation, 0);
        }
    }
    public void Die()
    {
        // PhotonNetwork.Destroy removes the avatar on every client before a fresh one is
        // instantiated at the same spawn point.
        PhotonNetwork.Destroy(player);
        player = null;
        SpawnPlayer((int)PhotonNetwork.LocalPlayer.CustomProperties["team"]);
    }
}
