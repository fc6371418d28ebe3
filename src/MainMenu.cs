/*
 * Shows or hides one named menu panel, keeping its open flag in step with the GameObject's active
 * state.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public string menuName;
    public bool open;
    public void Open()
    {
        open = true;
        gameObject.SetActive(true);
    }
    public void Close()
    {
        open=false;
        gameObject.SetActive(false);
    }
}
