/*
 * Animates a dialog box: on enable it starts one screen height below and eases up into place, and
 * CloseDialog eases it back down before deactivating the object.
 */
using UnityEngine;

public class TweenManage : MonoBehaviour
{
    public Transform box;
    void OnEnable()
    {
        box.localPosition = new Vector2(0, -Screen.height);
        box.LeanMoveLocalY(0, .5f).setEaseOutExpo().delay = 0.1f;
    }

    public void CloseDialog()
    {
        box.LeanMoveLocalY(-Screen.height, .5f).setEaseInExpo().setOnComplete(onComplete);
       
    }

    void onComplete()
    {
        this.gameObject.SetActive(false);
    }
}
