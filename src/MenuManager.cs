/*
 * Keeps a fixed set of menu panels so that opening one, by name or by reference, closes the
 * others. menuActive remembers the last opened menu other than the loading and error screens.
 */
using UnityEngine;


public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance;

    [SerializeField] private MainMenu[] menus;
    public string menuActive;
        private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// One pass opens every menu whose name matches and closes any other open one, so an unknown
    /// name just closes all menus.
    /// </summary>
    public void OpenMenu (string menuName)
    {
        for (int i = 0; i < menus.Length; i++)
        {
            if(menus[i].menuName == menuName)
            {
                menus[i].Open();
                if (!menus[i].menuName.Equals("LoadingMenu") && !menus[i].menuName.Equals("ErrorMenu"))
                {
                    menuActive = menus[i].menuName;
                }              
            }
            else if (menus[i].open)
            {
                CloseMenu(menus[i]);
            }
        }
    }

    public void OpenMenu(MainMenu menu)
    {
       
         for(int i = 0; i < menus.Length; i++)
        {
            if(menus[i].open)
            {
                CloseMenu(menus[i]);
            }
        }
        menu.Open();
        if (!menu.menuName.Equals("LoadingMenu") && !menu.menuName.Equals("ErrorMenu"))
        {
            menuActive = menu.menuName;
        }
    }

   public void CloseMenu (MainMenu menu)
    {
        menu.Close();
    }
}
