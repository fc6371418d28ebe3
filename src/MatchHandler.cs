/*
 * Keeps the player list and team scores of a match in step across Photon clients through raised
 * events. On Start each client sends its own entry to the master client, which adds it and
 * broadcasts the full list so every client rebuilds allPlayers. Stat changes go to all clients and
 * are applied locally; a capture raises the team score and runs ScoreCheck, which broadcasts the
 * scores and then either starts the next round's preparation or ends the match with summed team
 * totals. OnEvent routes incoming events by code, and the Tab key toggles a leaderboard rebuilt
 * from allPlayers.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchHandler : MonoBehaviourPunCallbacks, IOnEventCallback
{
    public static MatchHandler instance;
    public int killsToWin = 3;
    /// <summary>
    /// Every ListPlayers event replaces this list, so each client ends up holding the master's
    /// entries in the master's order.
    /// </summary>
    public List<PlayerInfo> allPlayers = new List<PlayerInfo>();
    private List<LeaderboardPlayer> lboardPlayersBlue = new List<LeaderboardPlayer>();
    private List<LeaderboardPlayer> lboardPlayersRed = new List<LeaderboardPlayer>();
    /// <summary>
    /// Position of the local player in allPlayers, set in ListPlayersReceive.
    /// </summary>
    private int index;
    public List<int> HostageIDRed = new List<int>();
    public List<int> HostageIDBlue = new List<int>();
    private float currentMatchTime;
    private float sendTimer;
    /// <summary>
    /// The byte values 0 to 4 are the event codes sent over the network, so every client must share
    /// this order.
    /// </summary>
    public enum EventCodes:byte
    {
        NewPlayer,
        ListPlayers,
        UpdateStat,
        ScoreSync,
        UpdatePV
    }
    public enum GameState
    {
        Waiting,
        Playing,
        Respawning,
        Ending
    }

    public GameState state = GameState.Waiting;

    public int spawnIndexBlue, spawnIndexRed;

    /// <summary>
    /// Index 0 holds the score of team 0, which the leaderboard shows as blue; index 1 holds the
    /// other team's score.
    /// </summary>
    public int[] scoreTeam = new int[2];
    public bool isScoring;
    [SerializeField] public GameObject[] BluePos;
    [SerializeField] public GameObject[] RedPos;
    [SerializeField] public GameObject[] BustedBluePos;
    [SerializeField] public GameObject[] BustedRedPos;

    private void Awake() 
    {
        instance = this;
    }

    private void Start()
    {
        if (!PhotonNetwork.IsConnected)
        {
            SceneManager.LoadScene(0);
        }
        else
        {
            NewPlayerSend(PhotonNetwork.NickName);
            state = GameState.Respawning;
            UIController.instance.Preparation(2);
            // Non-master clients show scoreTeam here; it holds zeros until a ScoreSync event
            // arrives.
            if(!PhotonNetwork.IsMasterClient)
            {
                UpdateScoreBoardDisplay();
            }
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Tab))
        {
            if(UIController.instance.leaderboard.activeInHierarchy)
            {
                UIController.instance.leaderboard.SetActive(false);
            }
            else
            {
                ShowLeaderboard();
            }
        }
    }

    public void OnEvent(EventData photonEvent)
    {
        // Photon reserves codes from 200 upward for its own events, so only lower codes are cast
        // to EventCodes; each payload used here is an object array.
        if(photonEvent.Code < 200)
        {
            EventCodes EC = (EventCodes)photonEvent.Code;
            object[] o = (object[])photonEvent.CustomData;

            switch(EC)
            {
                case EventCodes.NewPlayer:
                    NewPlayerReceive(o);
                    break;
                case EventCodes.ListPlayers:
                    ListPlayersReceive(o);
                    break;
                case EventCodes.UpdateStat:
                    UpdateStatsReceive(o);
                    break;
                case EventCodes.ScoreSync:
                    ScoreBoardReceive(o);
                    break;
                case EventCodes.UpdatePV:
                    ReceivePVCode(o);
                    break;
            }
        }
    }

    /// <summary>
    /// Registering in OnEnable and removing in OnDisable means OnEvent fires only while this
    /// component is enabled.
    /// </summary>
    public override void OnEnable()
    {
        PhotonNetwork.AddCallbackTarget(this);
    }

    public override void OnDisable()
    {
        PhotonNetwork.RemoveCallbackTarget(this);
    }

    public void NewPlayerSend(string username)
    {
        // Same layout as ListPlayersSend and the PlayerInfo constructor: name, actor, capture,
        // touch, busted, point, team, freeHostage, orb, idpv. A new player starts with every stat
        // at zero and the team from their custom properties.
        object[] package = new object[10];
        package[0] = username;
        package[1] = PhotonNetwork.LocalPlayer.ActorNumber;
        package[2] = 0;
        package[3] = 0;
        package[4] = 0;
        package[5] = 0;
        package[6] = PhotonNetwork.LocalPlayer.CustomProperties["team"];
        package[7] = 0;
        package[8] = 0;
        package[9] = 0;

        // Only the master client receives this, so the master's list is the one later broadcast to
        // everyone.
        PhotonNetwork.RaiseEvent(
            (byte)EventCodes.NewPlayer,
            package,
            new RaiseEventOptions { Receivers = ReceiverGroup.MasterClient },
            new SendOptions { Reliability = true }
            );
    }

    public void NewPlayerReceive(object[] dataReceived)
    {
        PlayerInfo player = new PlayerInfo((string)dataReceived[0],(int)dataReceived[1],
            (int)dataReceived[2],(int)dataReceived[3],(int)dataReceived[4],(int)dataReceived[5],
            (int)dataReceived[6],(int)dataReceived[7],(int)dataReceived[8],(int)dataReceived[9]);

        // The entry is appended as received, then the whole list is rebroadcast to all clients.
        allPlayers.Add(player);
        ListPlayersSend();
    }

    public void ListPlayersSend()
    {
        // Slot 0 carries the game state and each later slot one ten-element piece per player, so
        // three players are sent as four objects.
        object[] package = new object[allPlayers.Count + 1];

        package[0] = state;

        for(int i=0; i < allPlayers.Count; i++)
        {
            object[] piece = new object[10];
            piece[0] = allPlayers[i].name;
            piece[1] = allPlayers[i].actor;
            piece[2] = allPlayers[i].capture;
            piece[3] = allPlayers[i].touch;
            piece[4] = allPlayers[i].busted;
            piece[5] = allPlayers[i].point;
            piece[6] = allPlayers[i].team;
            piece[7] = allPlayers[i].freeHostage;
            piece[8] = allPlayers[i].orb;
            piece[9] = allPlayers[i].idpv;
            
            package[i + 1] = piece;
        }

        PhotonNetwork.RaiseEvent(
            (byte)EventCodes.ListPlayers,
            package,
            new RaiseEventOptions { Receivers = ReceiverGroup.All },
            new SendOptions { Reliability = true }
            );
    }

    public void ListPlayersReceive(object[] dataReceived)
    {
        // The list is rebuilt from scratch; index is i - 1 because slot 0 of the payload holds the
        // state.
        allPlayers.Clear();

        state = (GameState)dataReceived[0];

        for (int i=1; i < dataReceived.Length; i++)
        {
            object[] piece = (object[])dataReceived[i];

            PlayerInfo player = new PlayerInfo(
                (string)piece[0],
                (int)piece[1],
                (int)piece[2],
                (int)piece[3],
                (int)piece[4],
                (int)piece[5],
                (int)piece[6],
                (int)piece[7],
                (int)piece[8],
                (int)piece[9]
                );
            allPlayers.Add(player);

            if (PhotonNetwork.LocalPlayer.ActorNumber == player.actor)
            {
                index = i - 1;
            }
        }
        StateCheck();
    }

    /// <summary>
    /// statToUpdate picks the field: 0 capture, 1 touch, 2 busted, 3 freed hostages, 4 orbs. The
    /// event goes to all clients, the sender included, and each applies it to its own list.
    /// </summary>
    public void UpdateStatsSend(int actorSending, int statToUpdate, int amountToChange)
    {
        object[] package = new object[] { actorSending, statToUpdate, amountToChange };

        PhotonNetwork.RaiseEvent(
            (byte)EventCodes.UpdateStat,
            package,
            new RaiseEventOptions { Receivers = ReceiverGroup.All },
            new SendOptions { Reliability = true }
            );
    }

    public void UpdateStatsReceive(object[] dataReceived)
    {
        int actor = (int)dataReceived[0];
        int stat = (int)dataReceived[1];
        int amount = (int)dataReceived[2];

        // Only the first entry with the actor is changed; if none has it, nothing changes.
        for(int i=0; i < allPlayers.Count; i++) 
        {
            if(allPlayers[i].actor == actor)
            {
                switch(stat)
                {
                    case 0: // Capture
                            // A capture adds exactly one to the player's team score whatever the
                            // amount, then runs ScoreCheck on this client.
                            if (allPlayers[i].team == 0)
                            {
                                scoreTeam[0]++;
                            }
                            else
                            {
                                scoreTeam[1]++;
                            }
                        allPlayers[i].capture += amount;
                        ScoreCheck(allPlayers[i].team);
                        break;
                    case 1: // Touch
                        allPlayers[i].touch += amount;
                        break;
                    case 2: // Busted
                        allPlayers[i].busted += amount;
                        break;
                    case 3: // Hostage
                        allPlayers[i].freeHostage += amount;
                        break;
                    case 4: // Orb
                        allPlayers[i].orb += amount;
                        break;
                }

                // Points are recomputed from the totals on every update: 1 capture, 2 touches, 1
                // hostage, 4 orbs and 1 busted give 100 + 80 + 20 + 20 - 30 = 190. Busted counts
                // can make points negative.
                allPlayers[i].point = allPlayers[i].capture * 100 + allPlayers[i].touch * 40 + allPlayers[i].freeHostage * 20 + allPlayers[i].orb * 5 - allPlayers[i].busted * 30;

                // An open leaderboard is rebuilt so it shows the new points.
                if (UIController.instance.leaderboard.activeInHierarchy)
                {
                    ShowLeaderboard();
                }
                break;
            }
        }
    }

    public void UpdateScoreBoardDisplay()
    {
        UIController.instance.ScoreTeam[0].text = scoreTeam[0].ToString();
        UIController.instance.ScoreTeam[1].text = scoreTeam[1].ToString();
    }

    public void ScoreBoardSend(int teamWinner)
    {
        // Payload order is blue score, red score, state, then the team argument, and
        // ScoreBoardReceive reads it in that order.
        object[] package = new object[] { scoreTeam[0], scoreTeam[1], state ,teamWinner};

        PhotonNetwork.RaiseEvent(
            (byte)EventCodes.ScoreSync,
            package,
            new RaiseEventOptions { Receivers = ReceiverGroup.All },
            new SendOptions { Reliability = true }
            );
    }

    public void ScoreBoardReceive(object[] dataReceived)
    {
        scoreTeam[0] = (int)dataReceived[0];
        scoreTeam[1] = (int)dataReceived[1];
        state = (GameState)dataReceived[2];
        UpdateScoreBoardDisplay();
        // The score labels are switched on by the first ScoreSync a client receives.
        UIController.instance.ScoreTeam[0].gameObject.SetActive(true);
        UIController.instance.ScoreTeam[1].gameObject.SetActive(true);
        StateCheck((int)dataReceived[3]);
    }

    public void SendPVCode(int actor, int pv)
    {
        object[] package = new object[] { actor, pv };

        PhotonNetwork.RaiseEvent(
            (byte)EventCodes.UpdatePV,
            package,
            new RaiseEventOptions { Receivers = ReceiverGroup.All },
            new SendOptions { Reliability = true }
            );
    }

    /// <summary>
    /// Stores the id on the first entry with the actor; unknown actors are ignored.
    /// </summary>
    public void ReceivePVCode(object[] dataReceived)
    {
        foreach (PlayerInfo p in allPlayers)
        {
            if (p.actor == (int)dataReceived[0])
            {
                p.idpv = (int)dataReceived[1];
                break;
            }
        }
    }

    /// <summary>
    /// Existing rows are destroyed and both template rows hidden first, so repeated calls don't
    /// stack rows. Each player then gets a clone of the blue template for team 0 or of the red
    /// template for any other team, placed under that template's parent.
    /// </summary>
    public void ShowLeaderboard()
    {
        UIController.instance.leaderboard.SetActive(true);
        foreach (LeaderboardPlayer lp in lboardPlayersBlue)
        {
            Destroy(lp.gameObject);
        }
        lboardPlayersBlue.Clear();
        UIController.instance.leaderboardPlayerDisplayBlue.gameObject.SetActive(false);

        foreach (LeaderboardPlayer lp in lboardPlayersRed)
        {
            Destroy(lp.gameObject);
        }
        lboardPlayersRed.Clear();
        UIController.instance.leaderboardPlayerDisplayRed.gameObject.SetActive(false);

        foreach (PlayerInfo player in allPlayers)
        {
            if (player.team == 0)
            {
                LeaderboardPlayer newPlayerDisplay = Instantiate(UIController.instance.leaderboardPlayerDisplayBlue, UIController.instance.leaderboardPlayerDisplayBlue.transform.parent);
                newPlayerDisplay.SetDetails(player.name, player.touch, player.capture, player.busted, player.point);
                newPlayerDisplay.gameObject.SetActive(true);
                lboardPlayersBlue.Add(newPlayerDisplay);
            }
            else
            {
                LeaderboardPlayer newPlayerDisplay = Instantiate(UIController.instance.leaderboardPlayerDisplayRed, UIController.instance.leaderboardPlayerDisplayRed.transform.parent);
                newPlayerDisplay.SetDetails(player.name, player.touch, player.capture, player.busted, player.point);
                newPlayerDisplay.gameObject.SetActive(true);
                lboardPlayersBlue.Add(newPlayerDisplay);
            }
        }
    }

    /// <summary>
    /// Leaving the room loads the first scene in the build order.
    /// </summary>
    public override void OnLeftRoom() // Membatalkan Join MultiPlayer
    {
        base.OnLeftRoom();

        SceneManager.LoadScene(0);
    }

    private void StateCheck(int team)
    {
        if (state == GameState.Respawning)
        {
        }
    }

    private void StateCheck()
    {
        if (state == GameState.Respawning)
        {
        }
    }



    /// <summary>
    /// Sets the state to Respawning and shows and broadcasts the scores along with the scoring team
    /// before checking whether the match is over.
    /// </summary>
    private void ScoreCheck(int team)
    {
        state = GameState.Respawning;
        UpdateScoreBoardDisplay();
        ScoreBoardSend(team);

        bool noticeWinner = false;

        // Integer division gives half the round count rounded down: with "ronde" 5, targetRonde is
        // 2, so a team wins on reaching 3. With an even count such as 4, a 2-2 score ends the
        // match through the total check and gives WinnerTeam 2.
        int targetRonde = int.Parse(PhotonNetwork.CurrentRoom.CustomProperties["ronde"].ToString()) / 2;

        if (scoreTeam[0] == targetRonde + 1|| scoreTeam[1] == targetRonde + 1)
        {
            noticeWinner = true;
        }
        else
        {
            if(scoreTeam[0] + scoreTeam[1] == int.Parse(PhotonNetwork.CurrentRoom.CustomProperties["ronde"].ToString()))
            {
                noticeWinner = true;
            }
            else
            {
                noticeWinner = false;
            }
        }

        if (noticeWinner)
        {
            // Team totals are kept in the order capture, touch, freed hostages, busted, orbs.
            int[] statsAkhirBlue = new int[5];

            int[] statsAkhirRed = new int[5];

            // A team's top player is the first one with the highest points above zero; if nobody
            // on the team is above zero, the name stays empty.
            int topPointBlue = 0;
            int topPointRed = 0;

            string topNameBlue = "";
            string topNameRed = "";

            foreach (PlayerInfo pi in allPlayers)
            {
                if (pi.team == 0)
                {
                    statsAkhirBlue[0] += pi.capture;
                    statsAkhirBlue[1] += pi.touch;
                    statsAkhirBlue[2] += pi.freeHostage;
                    statsAkhirBlue[3] += pi.busted;
                    statsAkhirBlue[4] += pi.orb;

                    if (pi.point > topPointBlue)
                    {
                        topPointBlue = pi.point;
                        topNameBlue = pi.name;
                    }
                }
                else
                {
                    statsAkhirRed[0] += pi.capture;
                    statsAkhirRed[1] += pi.touch;
                    statsAkhirRed[2] += pi.freeHostage;
                    statsAkhirRed[3] += pi.busted;
                    statsAkhirRed[4] += pi.orb;

                    if (pi.point > topPointRed)
                    {
                        topPointRed = pi.point;
                        topNameRed = pi.name;
                    }
                }
            }

            int WinnerTeam = 0;

            if (scoreTeam[0] > scoreTeam[1])
            {
                WinnerTeam = 0;
            }
            else if (scoreTeam[1] > scoreTeam[0])
            {
                WinnerTeam = 1;
            }
            else
            {
                WinnerTeam = 2; // a draw: neither team's banner
            }
            UIController.instance.PreparationEnd(statsAkhirBlue, statsAkhirRed, topNameBlue, topNameRed, WinnerTeam);
            state = GameState.Ending;
        }
        else
        {
            // Without a winner, preparation for the next round starts with the scoring team.
            UIController.instance.Preparation(team);
        }
    }

    /// <summary>
    /// Marks the match as ending, passes the winning team to GameHandler and frees the cursor.
    /// </summary>
    private void WinRound(int team)
    {
        state = GameState.Ending;
        GameHandler.Instance.EndRound(team);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    /// <summary>
    /// Hostage ids are kept per team: team 0 in the blue list, any other team in the red list;
    /// ClearIDHostage empties the list chosen the same way.
    /// </summary>
    public void AddIDHostage(int id,int team)
    {
        if(team == 0)
        {
            HostageIDBlue.Add(id);
        }
        else
        {
            HostageIDRed.Add(id);
        }
    }

    public void ClearIDHostage(int team)
    {
        if (team == 0)
        {
            HostageIDBlue.Clear();
        }
        else
        {
            HostageIDRed.Clear();
        }
    }
}
