/*
 * Labels remote players with their owner's Photon nickname, blue for team 0 and red for any other
 * team; the local player's own tag is left unset.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class PlayerNameTag : MonoBehaviourPun
{
    [SerializeField] private Text nameText;

    // Start is called before the first frame update
    void Start()
    {
        if (!photonView.IsMine)
        {
            setName();
        }
    }

    void setName()
    {
        nameText.text = photonView.Owner.NickName;
        if((int)photonView.Owner.CustomProperties["team"] == 0)
        {
            nameText.color = Color.blue;
        }
        else
        {
            nameText.color = Color.red;
        }
    }
}
