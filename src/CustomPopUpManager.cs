/*
 * Shows confirmation pop-ups from one scene-wide entry point. It reuses any inactive CustomPopUp
 * already in its pool and creates a new child from the customPopUp prefab only when every pooled
 * one is active.
 */
using UnityEngine;

public class CustomPopUpManager : MonoBehaviour
{
    public static CustomPopUpManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    public CustomPopUp customPopUp;



    public void ShowPopUp(string title, string content, string cancleText, string submitText,
        System.Action submit = null, System.Action cancle = null)
    {
        CustomPopUp popup = null;

        foreach (CustomPopUp cpop in pool)
        {
            if (!cpop.isActive)
            {
                popup = cpop;
                break;
            }
        }

        if (popup == null)
        {
            popup = Instantiate(customPopUp,transform);
            pool.Add(popup);
        }

        popup.init(title, content, cancleText, submitText, submit, cancle);
    }


    /// <summary>
    /// Only the pool's references are dropped here, so ShowPopUp calls after a re-enable start with
    /// an empty pool and create fresh pop-ups.
    /// </summary>
    private void OnDisable()
    {
        pool.Clear();
    }

    System.Collections.Generic.List<CustomPopUp> pool = new System.Collections.Generic.List<CustomPopUp>();
}
