/*
 * Category heading for the chat menu; Init writes the given name into its label.
 */
using TMPro;
using UnityEngine;

public class MenuTitle : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI title;

    public void Init(string title)
    {
        this.title.text = title;
    }
}
