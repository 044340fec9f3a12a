/*
 * Keeps a set of TabButtons and their pages so that one selected tab is shown. Selecting deselects
 * the previous tab, gives the new one the active sprite, resets the others to idle and activates
 * only the matching page. Pointer exit resets unselected tabs to idle, and pointer enter also
 * gives the entered tab the hover sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabGroup : MonoBehaviour
{
  public List<TabButton> tabButtons;
  public List<GameObject> Pages;
  public Sprite tabIdle;
  public Sprite tabHover;
  public Sprite tabActive;
  private TabButton SelectedTab;

  public void Show()
    {
        gameObject.SetActive(true);
        OnTabSelect(tabButtons[0]);
    }
  public void Add(TabButton button)
    {
        if (tabButtons == null)
        {
            tabButtons = new List<TabButton>();
        }

        tabButtons.Add(button);
    }


  public void OnTabEnter(TabButton button)
    {
        ResetTabs();
        // The hover sprite appears only once some tab has been selected.
        if(SelectedTab != null && button != SelectedTab)
        {
            button.backGround.sprite = tabHover;
        }


    }

  public void OnTabExit(TabButton button)
    {
        ResetTabs();
    }

   
    public void OnTabSelect(TabButton button)
    {

        if (SelectedTab != null)
        {
            SelectedTab.DeSelect();
        }

        SelectedTab = button;
        SelectedTab.Select();
        ResetTabs();
        button.backGround.sprite = tabActive;
        // The page is picked by the button's sibling index, not its list position. Tab order under
        // the parent must therefore match Pages order, and Pages needs at least as many entries as
        // tabButtons.
        int index = button.transform.GetSiblingIndex();
        for (int i = 0; i < tabButtons.Count; i++)
            {
            if (i == index)
            {
                Pages[i].SetActive(true);
            }
            else
            {
                Pages[i].SetActive(false);
            }
        }

    }

    public void ResetTabs()
    {
        foreach (TabButton button in tabButtons)
        {
            if (SelectedTab != null && button == SelectedTab) { continue; }
            button.backGround.sprite = tabIdle;
        }
    }

}
