/*
 * Drives an in-game options screen and a tutorial checklist through a single static instance.
 * Saved volume and sensitivity are restored into their sliders at start. Escape toggles the
 * options screen, and CompleteTask advances the tutorial panels by index.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIControllerSG : MonoBehaviour
{
    public static UIControllerSG instance;
    public GameObject[] descTutor;
    public GameObject[] ChecklistTutor;
    public bool[] ProgressTutor = new bool[6];
    public bool[] CheckBoolTutor = new bool[6];

    [SerializeField] public Slider Volume;
    [SerializeField] public Slider Sens;
    [SerializeField] public Text VolumeTxt;
    [SerializeField] public Text SensTxt;
    [SerializeField] public GameObject optionsScreen;
    [SerializeField] public Text[] ScoreTeam;
    [SerializeField] public Text ModeTxt;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        ModeTxt.text = "2v2";
        if (PlayerPrefs.HasKey("volume"))
        {
            Volume.value = PlayerPrefs.GetFloat("volume");
            // Shown rounded to two decimals, e.g. a saved 0.756 displays as "0.76".
            VolumeTxt.text = (Mathf.Round(Volume.value * 100) / 100f).ToString();
        }

        if (PlayerPrefs.HasKey("sens"))
        {
            Sens.value = PlayerPrefs.GetFloat("sens");
            SensTxt.text = (Mathf.Round(Sens.value * 100) / 100f).ToString();
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowHideOptions();
        }
        
        // Checked every frame, so the cursor stays unlocked while the options screen shows even if
        // something else relocks it.
        if (optionsScreen.activeInHierarchy && Cursor.lockState != CursorLockMode.None)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

    public void ShowHideOptions()
    {
        if (!optionsScreen.activeInHierarchy)
        {
            optionsScreen.SetActive(true);
        }
        else
        {
            optionsScreen.SetActive(false);
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    /// <summary>
    /// idxNextTask must be at least 1 and within the arrays, and task idxNextTask - 1 is marked
    /// done. Only its first completion swaps description panels: CompleteTask(2) hides descTutor[1]
    /// and shows descTutor[2], while later calls only re-show ChecklistTutor[1].
    /// </summary>
    public void CompleteTask(int idxNextTask)
    {
        if (!ProgressTutor[idxNextTask - 1])
        {
            descTutor[idxNextTask - 1].SetActive(false);
            descTutor[idxNextTask].SetActive(true);
        }

        ChecklistTutor[idxNextTask - 1].SetActive(true);

        ProgressTutor[idxNextTask - 1] = true;
        
        
    }

    public void openMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
