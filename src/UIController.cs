/*
 * Runs the in-match HUD: an options screen that Escape toggles and that frees the cursor, a
 * team-size label, and volume and sensitivity values restored from PlayerPrefs. Preparation shows
 * a team description and a 10 s countdown while PlayerController.canMove is false. PreparationEnd
 * fills in the end-of-round stats, then chained coroutines show a 5 s final countdown and a 10 s
 * leaderboard before the final result panel, with the cursor freed. Panels slide in and out with
 * LeanTween moves.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to whichever UIController woke last.
    /// </summary>
    public static UIController instance;

    [SerializeField] public Slider Volume, Sens;
    [SerializeField] public Text VolumeTxt, SensTxt;
    [SerializeField] public GameObject optionsScreen;
    public GameObject leaderboard;
    public LeaderboardPlayer leaderboardPlayerDisplayBlue;
    public LeaderboardPlayer leaderboardPlayerDisplayRed;

    [SerializeField] public TextMeshProUGUI txtName;
    [SerializeField] public Text[] ScoreTeam;
    [SerializeField] public Text ModeTxt;

    [Header("Round Game")]
    [SerializeField] Text countTimeText;
    [SerializeField] GameObject panelCountTimer;
    [SerializeField] GameObject[] DescTeam;

    [Header("End Round")]
    [SerializeField] Text[] TxtStatsBlue, TxtStatsRed;
    [SerializeField] Text txtScore;
    [SerializeField] GameObject panelFinalResult, panelFinalCountDown, HUDGame;
    [SerializeField] GameObject[] DescTeamEnd;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Half the room size on each side: MaxPlayers 6 gives "3v3".
        ModeTxt.text = (PhotonNetwork.CurrentRoom.MaxPlayers / 2).ToString() +
            "v" + (PhotonNetwork.CurrentRoom.MaxPlayers / 2).ToString();

        // Restores saved values only when the keys exist; otherwise the sliders keep their
        // inspector values.
        if (PlayerPrefs.HasKey("volume")) { 
            Volume.value = PlayerPrefs.GetFloat("volume");
            VolumeTxt.text = (Mathf.Round(Volume.value * 100) / 100f).ToString();
        }
        if (PlayerPrefs.HasKey("sens"))
        {
            Sens.value = PlayerPrefs.GetFloat("sens");
            SensTxt.text = (Mathf.Round(Sens.value * 100) / 100f).ToString();
        }

        //defaultnya mouse di lock
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowHideOptions();
        }

        //cursor mouse
        if (optionsScreen.activeInHierarchy == true) //cursor visible
        {
            if (Cursor.lockState != CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    //buat in game
    public void ShowHideOptions()
    {
        if (optionsScreen.activeInHierarchy == false)
        {
            optionsScreen.SetActive(true);            
        }
        else
        {
            optionsScreen.SetActive(false);

            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }        
    }

    public void ChangeNickName()
    {
        PlayerPrefs.SetString("nickname", txtName.text);
    }

    /// <summary>
    /// Team 0 and 1 show their own description and team 2 hides both; other values leave both as
    /// they were.
    /// </summary>
    public void Preparation(int team)
    {
        panelCountTimer.SetActive(false);
        PlayerController.canMove = false;
        // Slides the panel to one eighth of the screen height above its local origin over 0.5 s.
        panelCountTimer.transform.LeanMoveLocalY(Screen.height / 8, 0.5f);
        panelCountTimer.SetActive(true);

        countTimeText.gameObject.SetActive(true);

        switch (team)
        {
            case 0:
                DescTeam[1].SetActive(false);
                DescTeam[0].SetActive(true);
                break;
            case 1:
                DescTeam[0].SetActive(false);
                DescTeam[1].SetActive(true);
                break;
            case 2:
                DescTeam[1].SetActive(false);
                DescTeam[0].SetActive(false);
                break;
        }
        StartCoroutine(PreparationIE(10));
    }

    /// <summary>
    /// Shows 10 down to 1 at one-second steps, then "0" for another second, so players can move
    /// again after about 11 s.
    /// </summary>
    private IEnumerator PreparationIE(int countDown)
    {
        while (countDown > 0)
        {
            countTimeText.text = countDown.ToString();
            yield return new WaitForSeconds(1);
            countDown--;
        }
        countTimeText.text = "0";
        yield return new WaitForSeconds(1);
        panelCountTimer.transform.LeanMoveLocalY(-Screen.height, 0.5f).setEaseInExpo().setOnComplete(CloseRoundPrep);
        PlayerController.canMove = true;
        panelCountTimer.SetActive(false);
    }

    private void CloseRoundPrep()
    {
        panelCountTimer.SetActive(false);
    }

    /// <summary>
    /// Expects at least five entries in each stats array and six text fields per team. Entry 0 is
    /// the score, so blue 3 and red 2 show as "3-2".
    /// </summary>
    public void PreparationEnd(int[] statsblue, int[] statsRed, string heroBlue, string heroRed,  int teamWinner) //end round
    {
        for (int i = 0; i < 5; i++)
        {
            TxtStatsBlue[i].text = statsblue[i].ToString();
            TxtStatsRed[i].text = statsRed[i].ToString();
        }
        TxtStatsBlue[5].text = heroBlue;
        TxtStatsRed[5].text = heroRed;
        txtScore.text = TxtStatsBlue[0].text + "-" + TxtStatsRed[0].text;

        panelFinalCountDown.SetActive(true);

        PlayerController.canMove = false;

        switch (teamWinner)
        {
            case 0:
                DescTeamEnd[0].SetActive(true);
                DescTeamEnd[1].SetActive(false);
                break;
            case 1:
                DescTeamEnd[0].SetActive(false);
                DescTeamEnd[1].SetActive(true);
                break;
        }

        panelFinalCountDown.transform.LeanMoveLocalY(Screen.height / 8, 0.5f);
        panelFinalCountDown.SetActive(true);

        StartCoroutine(EndRoundPhase1(5));
    }

    /// <summary>
    /// Waits countDown plus one seconds (6 s for 5), then hides the countdown and shows the
    /// leaderboard.
    /// </summary>
    private IEnumerator EndRoundPhase1(int countDown)
    {
        while (countDown > 0)
        {
            yield return new WaitForSeconds(1);
            countDown--;
        }
        yield return new WaitForSeconds(1);

        panelFinalCountDown.transform.LeanMoveLocalY(-Screen.height, 0.5f).setEaseInExpo().setOnComplete(CloseRoundPrep);
        panelFinalCountDown.SetActive(false);

        MatchHandler.instance.ShowLeaderboard();//yang bagian ini buat tampil leaderboard
        // Places the leaderboard one screen height below the view and slides it up to 0 after a
        // 0.1 s delay.
        leaderboard.transform.localPosition = new Vector2(0, -Screen.height);
        leaderboard.transform.LeanMoveLocalY(0f, .5f).setEaseOutExpo().delay = .1f;
        leaderboard.SetActive(true);

        StartCoroutine(EndRoundPhaseLeaderBoard(10));
    }

    /// <summary>
    /// After countDown plus one seconds, hides the leaderboard and HUD, slides in the final result
    /// panel, and frees the cursor so its buttons can be clicked.
    /// </summary>
    private IEnumerator EndRoundPhaseLeaderBoard(int countDown)
    {
        while (countDown > 0)
        {
            yield return new WaitForSeconds(1);
            countDown--;
        }
        yield return new WaitForSeconds(1);

        leaderboard.transform.LeanMoveLocalY(-Screen.height, 0.5f).setEaseInExpo().setOnComplete(CloseRoundLead);

        HUDGame.SetActive(false);
        panelFinalResult.SetActive(true);
        panelFinalResult.transform.localPosition = new Vector2(0, -Screen.height);
        panelFinalResult.transform.LeanMoveLocalY(0f, .5f).setEaseOutExpo().delay = .1f;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    private void CloseRoundLead()
    {
        leaderboard.SetActive(false);
    }

    /// <summary>
    /// Leaves the Photon room.
    /// </summary>
    public void QuitGame()
    {
        PhotonNetwork.LeaveRoom();
    }
}
