/*
 * Builds a debug list of preset match states and unlocks its panel with a password. Start clones
 * the template button once per CustomDataSO as a sibling of the template, activates it and labels
 * it with the asset name. Click compares plain strings, so the panel opens only on an exact,
 * case-sensitive match.
 */
using Nakama.Helpers;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CustomDataManager : MonoBehaviour
{
    public static CustomDataManager instance;
    [SerializeField] private string password = "pass";
    [SerializeField] private List<CustomDataSO> customDatas = new List<CustomDataSO>();
    [SerializeField] private CustomDataButton customDataButton = null;
    [SerializeField] private TMP_InputField passwordInput = null;
    [SerializeField] private GameObject panel = null;
    private List<CustomDataButton> buttonList = new List<CustomDataButton>();
    void Start()
    {
        instance = this;
        foreach (var item in customDatas)
        {
            var newOne = Instantiate(customDataButton, customDataButton.transform.parent);
            newOne.gameObject.SetActive(true);
            newOne.Init(item, item.name);
        }
    }

    public void Click()
    {
        if (password == passwordInput.text)
        {
            panel.SetActive(true);
        }
    }
}
