/*
 * Exposes a loading panel through a static Instance that Awake sets, so callers can show or hide
 * it.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    [SerializeField] PanelScript loadingPanel;
    public static Loading Instance { get; private set; }

    void Awake()
    {
        // Set in Awake, so Instance stays null until this object awakes, and the last one awakened
        // replaces any earlier one.
        Instance = this;
    }

    public void ActiveLoading(bool active)
    {
        loadingPanel.SetActive(active);
    }
}
