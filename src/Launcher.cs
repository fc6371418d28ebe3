/*
 * Handles the menu side of the Photon flow. PlayGame connects and sets a nickname, reusing the one
 * saved in PlayerPrefs or saving a new random one. The connection and lobby callbacks then open
 * the room list through MenuManager. Room failures put their message on the error menu, and
 * ConfirmError reopens the menu MenuManager holds as active. StartGame closes the room and gives
 * each player a spawn index within their team before loading scene 1.
 */
using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine.SceneManagement;

public class Launcher : MonoBehaviourPunCallbacks
{
    public static Launcher Instance;
    [SerializeField] TMP_Text errorText;
    void Awake()
    {
        Instance = this;
    }


    public void PlayGame()
    {
        Debug.Log("Connecting to Master");
        PhotonNetwork.ConnectUsingSettings();

        if (PlayerPrefs.HasKey("nickname"))
        {
            PhotonNetwork.LocalPlayer.NickName = PlayerPrefs.GetString("nickname");
        }
        else
        {
            // Unity's integer Random.Range excludes its upper bound, so names run from Player1 to
            // Player998.
            string randomName = "Player" + Random.Range(1, 999);
            PhotonNetwork.LocalPlayer.NickName = randomName;
            PlayerPrefs.SetString("nickname", randomName);
        }



        MenuManager.Instance.OpenMenu("LoadingMenu"); //loading into multiplayer

    }

    public override void OnConnectedToMaster() //joined master server callback
    {
        Debug.Log("Connected to Master");
        PhotonNetwork.JoinLobby();
        // Set once connected, so the master's later LoadLevel in StartGame carries the other
        // clients in the room along with it.
        PhotonNetwork.AutomaticallySyncScene = true;
    }
    public override void OnJoinedLobby() //joined player to lobby callback
    {
        MenuManager.Instance.OpenMenu("ListRoomMenu");
        Debug.Log("Joined Lobby");
    }

    public void OnClickDisconnect() //BtnExit use for callback disconnect
    {
        PhotonNetwork.Disconnect();
        MenuManager.Instance.OpenMenu("MainMenu");
    }

    public override void OnCreateRoomFailed(short returnCode, string message) //failed create room callback for show to pnlError
    {
        errorText.text = "Gagal membuat ruang: " + message;
        MenuManager.Instance.OpenMenu("ErrorMenu");
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        base.OnJoinRoomFailed(returnCode, message);
        errorText.text = "Gagal bergabung ke ruang: " + message;
        MenuManager.Instance.OpenMenu("ErrorMenu");
    }
    public void StartGame()
    {
        // Only the master client closes the room, which keeps new players from joining once the
        // match is starting.
        if (PhotonNetwork.IsMasterClient)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
        }

        Player[] players = PhotonNetwork.PlayerList;
        int redTeamNumberSpawn = 0;
        int blueTeamNumberSpawn = 0;

        for (int i = 0; i < players.Length; i++)
        {
            // Each player needs an int "team" property, because this unboxing cast throws if the
            // key is missing or holds another type. Team 0 is blue; any other value is red.
            if ((int)players[i].CustomProperties["team"] == 0) //blue team
            {

                // Spawn indexes count separately per team in PlayerList order: blue, red, blue
                // gives spawns 0, 0 and 1.
                Hashtable props = new Hashtable()
                {
                        {"spawn", blueTeamNumberSpawn }
                };
                players[i].SetCustomProperties(props);
                blueTeamNumberSpawn++;
            }
            else //red team
            {
                Hashtable props = new Hashtable()
                {
                    {"spawn", redTeamNumberSpawn }
                };
                players[i].SetCustomProperties(props);
                redTeamNumberSpawn++;
            }
            // The property set above may not be cached yet, so this reads it without a cast.
            Debug.Log (players[i].NickName + " Spawn at" +  players[i].CustomProperties["spawn"]);
        }
        PhotonNetwork.LoadLevel(1);
       
    }
    public void ConfirmError()
    {
        MenuManager.Instance.OpenMenu(MenuManager.Instance.menuActive);
    }
}
