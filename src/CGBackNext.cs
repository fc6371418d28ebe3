/*
 * Cycles a text label through fixed values chosen by optionsChange: "mode" steps through 2v2, 3v3
 * and 1v1, and "ronde" steps through 1, 2 and 3. The label's own text is the only state, so Next
 * and Back read it, find its place in the cycle and overwrite it. ChangeName saves that text as a
 * preference.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CGBackNext : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI txtCG;
    public string optionsChange;
    [SerializeField] private int numMode;
    [SerializeField] private int numRonde;
    // Start is called before the first frame update
    public void Start()
    {
        
    }

    /// <summary>
    /// Advances one step with wrap-around, e.g. "3v3" becomes "1v1" and "3" becomes "1". Text
    /// outside the cycle, or any other optionsChange value, leaves the label unchanged.
    /// </summary>
    public void Next()
    {
        
        if (optionsChange == "mode")
        {
            if (txtCG.text == "2v2")
            {
                txtCG.text = "3v3";
            } else if (txtCG.text == "3v3") {
                txtCG.text = "1v1";
            } else if (txtCG.text == "1v1")
            {
                txtCG.text = "2v2";
            }
        } else if (optionsChange == "ronde")
        {
            if (txtCG.text == "1")
            {
                txtCG.text = "2";
            }
            else if (txtCG.text == "2")
            {
                txtCG.text = "3";
            }
            else if (txtCG.text == "3")
            {
                txtCG.text = "1";
            }
        }
        
    }

    /// <summary>
    /// Steps the reverse way, so Back undoes Next: "2v2" goes to "1v1" and "1" wraps to "3".
    /// </summary>
    public void Back()
    {
        if (optionsChange == "mode")
        {
            if (txtCG.text == "2v2")
            {
                txtCG.text = "1v1";
            }
            else if (txtCG.text == "1v1")
            {
                txtCG.text = "3v3";
            }
            else if (txtCG.text == "3v3")
            {
                txtCG.text = "2v2";
            }
        }
        else if (optionsChange == "ronde")
        {
            if (txtCG.text == "1")
            {
                txtCG.text = "3";
            }
            else if(txtCG.text == "3")
            {
                txtCG.text = "2";
            }
            else if (txtCG.text == "2")
            {
                txtCG.text = "1";
            }
        }
    }

    public void ChangeName(TextMeshProUGUI txtPDName, TextMeshProUGUI txtPName)
    {
        PlayerPrefs.SetString("nickname", txtCG.text);
    }
}
