/*
 * Drives the menu screen. On Start it plays the theme through an AudioManager and restores the
 * saved nickname, volume and sensitivity from PlayerPrefs into the UI. Its public methods step the
 * mode and round labels, save a nickname, check a typed password against the current Photon room,
 * load the how-to-play scene, or quit. Awake stores each new instance in the static field, so
 * other code reaches the most recently awakened controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class GUIController : MonoBehaviour
{
    public static GUIController instance;

    [SerializeField] public Slider Volume;
    [SerializeField] public Slider Sens;
    [SerializeField] public TextMeshProUGUI VolumeTxt;
    [SerializeField] public TextMeshProUGUI SensTxt;

    [SerializeField] public TextMeshProUGUI txtMode;
    [SerializeField] public TextMeshProUGUI txtRonde;

    [SerializeField] public TextMeshProUGUI txtName; // ini buat ganti name di input field
    [SerializeField] public TextMeshProUGUI txtNameUI; // ini buat ganti name di ui nya doang
    [SerializeField] public GameObject uiDetailName;

    [SerializeField] private Text txtPassword;
    public bool isCodeRoom;

    private void Awake() 
    {
        instance = this;
    }

    void Start()
    {
        FindObjectOfType<AudioManager>().Play("Theme");
        if(PlayerPrefs.HasKey("nickname")) // kalo udah nyimpen nama, nama nya berubah
        {
            txtNameUI.text = PlayerPrefs.GetString("nickname");
        }

        // Each restore runs only when its key exists, so on a first launch the sliders and labels
        // keep the values set in the scene.
        if(PlayerPrefs.HasKey("volume")) // kalo user udah nyimpen vuolume, vuolume berubah
        {
            Volume.value = PlayerPrefs.GetFloat("volume");
            // The label shows the value rounded to two decimals: 0.456 becomes 45.6, rounds to 46,
            // then divides back to 0.46.
            VolumeTxt.text = (Mathf.Round(Volume.value * 100) / 100f) + "";
        }

        if(PlayerPrefs.HasKey("sens")) // kalo user udah nyimpen sensitivity, sensitivity berubah
        {
            Sens.value = PlayerPrefs.GetFloat("sens");
            SensTxt.text = (Mathf.Round(Sens.value * 100) / 100f) + "";
        }

    }

    /// <summary>
    /// Steps a label forward, mode from 2v2 to 3v3 to 1v1 and back to 2v2, rounds from 3 to 5 to 7
    /// and back to 3; a label with any other text, or any other optionsChange, stays as it is.
    /// </summary>
    public void Next(string optionsChange)
    {
        if(optionsChange == "mode")
        {
            if(txtMode.text == "2v2")
            {
                txtMode.text = "3v3";
            }
            else if(txtMode.text == "3v3") 
            {
                txtMode.text = "1v1";
            }
            else if(txtMode.text == "1v1") 
            {
                txtMode.text = "2v2";
            }
        }
        else if(optionsChange == "ronde")
        {
            if(txtRonde.text == "3")
            {
                txtRonde.text = "5";
            }
            else if(txtRonde.text == "5") 
            {
                txtRonde.text = "7";
            }
            else if(txtRonde.text == "7") 
            {
                txtRonde.text = "3";
            }
        }
    }

    /// <summary>
    /// Walks the same cycles in reverse, so Next followed by Back returns to the starting label.
    /// </summary>
    public void Back(string optionsChange)
    {
        if(optionsChange == "mode")
        {
            if(txtMode.text == "2v2")
            {
                txtMode.text = "1v1";
            }
            else if(txtMode.text == "1v1") 
            {
                txtMode.text = "3v3";
            }
            else if(txtMode.text == "3v3") 
            {
                txtMode.text = "2v2";
            }
        }
        else if(optionsChange == "ronde")
        {
            if(txtRonde.text == "7")
            {
                txtRonde.text = "5";
            }
            else if(txtRonde.text == "5") 
            {
                txtRonde.text = "3";
            }
            else if(txtRonde.text == "3") 
            {
                txtRonde.text = "7";
            }
        }
    }

    public void ChangeNickName()
    {
        // This is the key Start reads, so the name survives a restart; the name panel is then
        // hidden.
        PlayerPrefs.SetString("nickname", txtName.text);

        txtNameUI.text = PlayerPrefs.GetString("nickname");

        uiDetailName.SetActive(false);
    }

    public void PasswordInput()
    {
        string password = PhotonNetwork.CurrentRoom.CustomProperties["password"].ToString();
        var split = txtPassword.text.Split(' ');
        
        Debug.Log(txtPassword.text.Trim().Length);
        Debug.Log(password.Length);

        // Only the text before the first space is compared with the room's password property. A
        // match sets isCodeRoom and opens the lobby room menu; a mismatch leaves the room and
        // shows the room list.
        if (split[0] == PhotonNetwork.CurrentRoom.CustomProperties["password"].ToString()) // kalo kodenya benar
        {
            isCodeRoom = true;
            MenuManager.Instance.OpenMenu("LobbyRoomMenu");
        }
        else
        {
            PhotonNetwork.LeaveRoom();
            MenuManager.Instance.OpenMenu("ListRoomMenu");
        }
    }

    public void openHowToPlay()
    {
        SceneManager.LoadScene("CaraBermain");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

}
