/*
 * Runs the on-screen round flow. A countdown panel blocks player movement, counts down, then
 * slides away and frees movement. PlayRound chooses between a plain countdown and a winner
 * announcement that tints the panel by team and then chains into the plain countdown.
 * PlayerController.canMove is the shared flag: PlayRound clears it, and only the end of the plain
 * countdown sets it again. EndRound swaps the HUD for the leaderboard and end panel, and
 * BtnEndRound leaves the room for scene 0.
 */
using System.Collections;
using UnityEngine;
using Photon.Pun;
using TMPro;
using Cinemachine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
public class GameHandler : MonoBehaviourPunCallbacks
{
    public static GameHandler Instance;
    [SerializeField] private TextMeshProUGUI countTimeText; //text counter down
    [SerializeField] private GameObject panelCountTimer; //panel counter down start game round
    [SerializeField] private GameObject panelCountBlue; //panel blue
    [SerializeField] private GameObject panelCountRed;//panel red
    [SerializeField] private GameObject panelCountEnd;//panel end
    [SerializeField] public GameObject[] BluePos;
    [SerializeField] public GameObject[] RedPos;
    [SerializeField] public GameObject[] BustedBluePos;
    [SerializeField] public GameObject[] BustedRedPos;
    [SerializeField] private TextMeshProUGUI txtDescRound;
    Color tempColor;
    Image tempImage;
    int idxPosRed = 0;
    int idxPosBlue = 0;
    void Awake()
    {
        Instance = this;
    }
    private void Start()
    {
        // The plain path reads neither tempColor nor tempImage, so this call can come before the
        // two lines that set them.
        PlayRound(false, 0);
        tempColor = panelCountTimer.GetComponent<Image>().color;
        tempImage = panelCountTimer.GetComponent<Image>();
    }

    public void PlayRound(bool newRound, int team)
    {
        PlayerController.canMove = false;
        panelCountTimer.SetActive(true);
        if (newRound)
        {
            panelCountTimer.transform.LeanMoveLocalY(Screen.height / 8, 0.5f); //move panel to down
            if (team == 0)
            {
                txtDescRound.text = "Biru Menang ! Mulai Persiapan";
                if (ColorUtility.TryParseHtmlString("#385CBF", out tempColor))
                {
                    tempImage.color = tempColor;
                    // Keeps the parsed team colour's RGB but forces alpha to 0.1, so the panel
                    // stays mostly see-through.
                    tempImage.color = new Color(tempImage.color.r, tempImage.color.g, tempImage.color.b, 0.1f);
                }
            }
            else
            {
                txtDescRound.text = "Merah Menang ! Mulai Persiapan";
                if (ColorUtility.TryParseHtmlString("#BD3939", out tempColor))
                {
                    tempImage.color = tempColor;
                    tempImage.color = new Color(tempImage.color.r, tempImage.color.g, tempImage.color.b, 0.1f);
                }
            }
            // Movement comes back only after both counts: five seconds plus the ready word, then
            // the plain count's five seconds plus the start word, about twelve seconds in all.
            StartCoroutine(PlayTimerNewRound(5));
        }
        else
        {
            StartCoroutine(PlayTimerRound(5));
        }
        // StartCoroutine returns at the coroutine's first yield, so this runs straight away, not
        // after the countdown.
        PlayerController.instance.nametagBillboard.enabled = true;
    }
    public void EndRound(int team)
    {
        PlayerController.instance.panelHUD.SetActive(false);
        MatchHandler.instance.ShowLeaderboard();
        panelCountEnd.SetActive(true);
    }

    public void BtnEndRound()
    {
        // With sync off, scene loads by the master no longer pull this client along while it
        // leaves.
        PhotonNetwork.AutomaticallySyncScene = false;
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LoadLevel(0);
    }
    
    public override void OnLeftRoom()
    {
        // The client returns to scene 0 itself once Photon confirms it has left.
        SceneManager.LoadScene(0);
    }

    void CloseRound()
    {
        panelCountTimer.SetActive(false);
    }

    IEnumerator PlayTimerRound(int countDown)
    {
        panelCountTimer.SetActive(true);
        txtDescRound.text = "Permainan dimulai dalam";
        // With countDown 5 the text shows 5, 4, 3, 2, 1 one second apart, then the start word for
        // one more second: six seconds.
        while (countDown > 0)
        {
            countTimeText.text = countDown.ToString();
            yield return new WaitForSeconds(1f);
            countDown--;
        }

        countTimeText.text = "Mulai";
        yield return new WaitForSeconds(1f);

        // CloseRound hides the panel when the slide ends, but movement is freed at once, without
        // waiting for the tween.
        panelCountTimer.transform.LeanMoveLocalY(-Screen.height, 0.5f).setEaseInExpo().setOnComplete(CloseRound); //move panel to down
        PlayerController.canMove = true;
    }
    IEnumerator PlayTimerNewRound(int countDown)
    {
        panelCountTimer.SetActive(true);
        while (countDown > 0)
        {
            countTimeText.text = countDown.ToString();
            yield return new WaitForSeconds(1f);
            countDown--;
        }
        countTimeText.text = "Siap";
        yield return new WaitForSeconds(1f);
        // Replaces the winner tint with a fixed colour at the same 0.1 alpha before the plain
        // countdown starts.
        tempImage.color = new Color(207f / 255f, 153f / 255f, 70f / 255f, 0.1f);

        StartCoroutine(PlayTimerRound(5));
    }
}
