/*
 * Tutorial driver. It stays alive only while the PlayerPrefs flag "newPlayer" is 1. NextStep takes
 * one step off the front of the level and data lists. ManitorTutorial either shows the current
 * step's level or, once none are left, offers a return to the main menu. The flag is set to 0 when
 * the last step is taken, or when the player chooses the main menu from that popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class OnBoarding : MonoBehaviour
{
    #region Control
    public static OnBoarding instance;

    [SerializeField]
    private GameObject panelParent;

    [SerializeField]
    private List<CustomDataSO> datas;

    [SerializeField]
    private List<GameObject> levels;
    #endregion

    private void Awake()
    {
        // The default of 1 means a missing key counts as a new player. Once the flag is 0, the
        // object destroys itself.
        if (PlayerPrefs.GetInt("newPlayer", 1) == 1)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// levels and datas are used in pairs from index 0, so datas needs at least as many entries as
    /// levels. Example: with 3 levels, the third call empties levels, disables the Image and sets
    /// the flag to 0.
    /// </summary>
    public void NextStep()
    {
        panelParent.SetActive(false);
        levels[0].SetActive(false);
        levels.RemoveAt(0);
        CustomServerApplyer.Apply(datas[0]);
        datas.RemoveAt(0);
        
        if (levels.Count == 0)
        {
            GetComponent<Image>().enabled = false;
            PlayerPrefs.SetInt("newPlayer", 0);
        }
    }

    public void ManitorTutorial()
    {
        if (levels.Count == 0)
        {
            // The callback runs only for the popup's second button. It clears the flag, loads
            // scene 1 and destroys this object.
            CustomPopUpManager.Instance.ShowPopUp("آموزشی", "شما مرحله آموزشی را پشت سر گداشتید آیا مایلید به منوی اصلی برگردید؟", "ادامه بازی", "منوی اصلی", () =>
            {
                
                PlayerPrefs.SetInt("newPlayer", 0);
                SceneManager.LoadScene(1);
                Destroy(gameObject);
            });
        }
        else
        {
            panelParent.SetActive(true);
            // Shows the panel and the front level, which is the next one NextStep will remove.
            levels[0]?.SetActive(true);
        }
    }
}
