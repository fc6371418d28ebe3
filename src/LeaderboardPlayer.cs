/*
 * Fills one leaderboard row: SetDetails writes a name and four integer stats into its text fields
 * as plain strings.
 */
using TMPro;
using UnityEngine;

public class LeaderboardPlayer : MonoBehaviour
{
    public TMP_Text playerNameText;
    public TMP_Text TouchText;
    public TMP_Text CaptureText;
    public TMP_Text BustedText;
    public TMP_Text PointText;

    public void SetDetails(string name, int touch, int capture, int busted, int point)
    {
        playerNameText.text = name;
        TouchText.text = touch.ToString();
        CaptureText.text = capture.ToString();
        BustedText.text = busted.ToString();
        PointText.text = point.ToString();
    }
}
