/*
 * One button per preset match state; Init must run before Click, which pushes the stored preset
 * through CustomServerApplyer.
 */
using TMPro;
using UnityEngine;

public class CustomDataButton : MonoBehaviour
{
    private CustomDataSO data;
    [SerializeField] private TextMeshProUGUI nameText = null;

    public void Init(CustomDataSO data, string name)
    {
        this.data = data;
        nameText.text = name;
    }

    public void Click()
    {
        CustomServerApplyer.Apply(data);
    }
}
