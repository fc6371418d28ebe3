// The tutorial's jobs (T1-T2).
using UnityEngine;
using Xunit;

/// <summary>
/// Opens the tutorial from the menu and drives its checklist by touching named objects with the
/// tutorial player and pressing keys. A task counts as ticked when its caption object, indexed from
/// zero, can be found. Touches made out of order tick nothing and leave the first description
/// unchanged.
/// </summary>
public class TutorialTests : Play
{
    public TutorialTests()
    {
        GUIController.instance.openHowToPlay();
        // Two frames let the tutorial scene load before any lookup.
        Frames(2);
    }

    static GameObject Player => GameObject.Find("PlayerControllerSG");
    static void Touch(string name) => Physics.Touch(Player, GameObject.Find(name));
    static bool Ticked(int task) => GameObject.Find("ChecklistTutorCaption" + (task - 1)) != null;

    [Fact]
    public void T1_TasksTickInTurn()
    {
        Touch("Yellow");
        Frames();
        Assert.True(Ticked(1));
        Assert.Null(GameObject.Find("Yellow"));
        Touch("BlueArea");
        Frames();
        Assert.True(Ticked(2));
        Touch("OrbStamina");
        // Orbs and freeing need F after the touch. Press steps two frames so the physics step sees
        // the latched press.
        Press(KeyCode.F);
        Assert.True(Ticked(3));
        Touch("FreeBlue");
        Press(KeyCode.F);
        Assert.True(Ticked(4));
        Vector3 freed = GameObject.Find("location0").transform.position;
        // The freed friend appears at location0, and touching it moves it to location1.
        Assert.Equal(freed, GameObject.Find("friend").transform.position);
        Touch("friend");
        Assert.True(Ticked(5));
        Assert.Equal(GameObject.Find("location1").transform.position, GameObject.Find("friend").transform.position);
        Touch("RedGoal");
        Assert.True(Ticked(6));
        Assert.Equal("Selesai", Text("descTutorCaption6"));
    }

    [Fact]
    public void TasksOutOfOrderDoNothing()
    {
        Touch("RedGoal");
        Touch("friend");
        Touch("FreeBlue");
        Touch("OrbPower");
        Press(KeyCode.F);
        for (int task = 1; task <= 6; task++) Assert.False(Ticked(task));
        Assert.Equal("Tugas 1", Text("descTutorCaption0"));
    }

    [Fact]
    public void T2_OptionsAndBackToTheMenu()
    {
        // Escape opens options and unlocks the cursor.
        Press(KeyCode.Escape);
        Assert.NotNull(GameObject.Find("optionsScreen"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        GameObject.Find("Settings").GetComponent<Settings>().SetSens(0.5f);
        Assert.Equal("0.5", Text("SensTxt"));
        UIControllerSG.instance.openMainMenu();
        Frames();
        Assert.NotNull(GameObject.Find("MenuManager"));
    }
}
