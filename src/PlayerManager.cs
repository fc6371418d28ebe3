/*
 * Spawns the local player's networked character through Photon. The owning client reads its "team"
 * and "spawn" custom properties and takes a spawn point from GameHandler's BluePos or RedPos list.
 * It then instantiates the PlayerController prefab there, passing this view's ID as instantiation
 * data. Die destroys that character and spawns a new one the same way.
 */
using Photon.Pun;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour
{
    PhotonView PV;
    GameObject player;
    public static PlayerManager instance;
    int idxPosRed = 0, idxPosBlue = 0;

    void Awake()
    {
        instance = this;
        PV = GetComponent<PhotonView>();
    }

    private void Start()
    {
        // Only the owning client spawns, so each player's manager creates one character for that
        // player.
        if (PV.IsMine)
        {            
            PlayerSpawn((int)PV.Owner.CustomProperties["team"]);            
        }
    }

    void PlayerSpawn(int team) //PENTING
    {
        // Team 0 uses the blue spawn list and any other team the red one. The "spawn" property
        // picks the index within that list.
        if (team == 0)
        {
            GameObject position = GameHandler.Instance.BluePos[(int)PV.Owner.CustomProperties["spawn"]];
            player = PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PlayerController"), position.transform.position, position.transform.rotation, 0, new object[] { PV.ViewID });

            Debug.Log("BEFORE " + position.transform.position);
        }
        else
        {
            GameObject position = GameHandler.Instance.RedPos[(int)PV.Owner.CustomProperties["spawn"]];
            player = PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PlayerController"), position.transform.position, position.transform.rotation, 0, new object[] { PV.ViewID });
        }
            
        
    }

    public void Die()
    {
        Debug.LogError("MASUK die()+ "+PV.IsMine);        
        // Only the owner destroys and respawns, because PhotonNetwork.Destroy applies to the
        // character this client instantiated.
        if (PV.IsMine)
        {
            PhotonNetwork.Destroy(player);

            PlayerSpawn((int)PV.Owner.CustomProperties["team"]);
        }
    }
}
