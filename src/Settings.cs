/*
 * Handles slider callbacks: each volume or sensitivity value is saved to PlayerPrefs and shown,
 * rounded to two decimals, on the UI controller that UISettings selects.
 */
using UnityEngine; 

public class Settings : MonoBehaviour
{
    /// <summary>
    /// "MainMenu" selects GUIController, "CB" selects UIControllerSG, and any other value selects
    /// UIController.
    /// </summary>
    public string UISettings;

    public void SetVolume(float volume) 
    { 
        PlayerPrefs.SetFloat("volume", volume); 
        AudioListener.volume = PlayerPrefs.GetFloat("volume");

        if (UISettings == "MainMenu")
        {
            // Rounds to two decimals: 0.756 becomes 75.6, then 76, then 0.76.
            GUIController.instance.VolumeTxt.text = (Mathf.Round(volume * 100) / 100f).ToString();
        }
        else if (UISettings == "CB")
        {
            UIControllerSG.instance.VolumeTxt.text = (Mathf.Round(volume * 100) / 100f).ToString();
        }
        else
        {
            UIController.instance.VolumeTxt.text = (Mathf.Round(volume * 100) / 100f).ToString();
        }
    }

    public void SetSens(float sens) 
    { 
        PlayerPrefs.SetFloat("sens", sens);

        if (UISettings == "MainMenu")
        {
            GUIController.instance.SensTxt.text = (Mathf.Round(sens * 100) / 100f).ToString();
        }
        else if (UISettings == "CB")
        {
            UIControllerSG.instance.SensTxt.text = (Mathf.Round(sens * 100) / 100f).ToString();
        }
        else
        {
            UIController.instance.SensTxt.text = (Mathf.Round(sens * 100) / 100f).ToString();
        }
    }
}
