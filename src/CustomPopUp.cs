/*
 * Fills a reusable popup panel with a title, text and up to two buttons, and runs the chosen
 * button's callback after hiding the panel. isActive records whether a popup is open.
 */
using TMPro;
using UnityEngine;

public class CustomPopUp : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI title;
    [SerializeField] public TextMeshProUGUI content;
    [SerializeField] public TextMeshProUGUI submitText;
    [SerializeField] public TextMeshProUGUI cancleText;
    [SerializeField] public GameObject sobmitBtn;
    [SerializeField] public GameObject cancleBtn;

    [HideInInspector] public bool isActive;

    System.Action onSubmit;
    System.Action onCancel;

    #region Public methods
    /// <summary>
    /// A button shows only when its label is not empty. When it is hidden, its stored callback is
    /// left unchanged.
    /// </summary>
    public void init(string title, string content, string cancleText, string submitText, System.Action submit = null, System.Action cancle = null)
    {
        isActive = true;
        GetComponent<PanelScript>().SetActive(true);
        this.title.text = title;
        this.content.text = content;
        this.submitText.text = submitText;
        this.cancleText.text = cancleText;

        if (!string.IsNullOrEmpty(submitText))
        {
            sobmitBtn.SetActive(true);
            onSubmit = submit;
        }
        else
        {
            sobmitBtn.SetActive(false);
        }

        if (!string.IsNullOrEmpty(cancleText))
        {
            cancleBtn.SetActive(true);
            onCancel = cancle;
        }
        else
        {
            cancleBtn.SetActive(false);
        }
    }

    /// <summary>
    /// The panel hides and isActive clears before the callback, so a callback that opens a new
    /// popup leaves it active.
    /// </summary>
    public void Submit()
    {
        GetComponent<PanelScript>().SetActive(false);
        isActive = false;
        onSubmit?.Invoke();
    }

    public void Cancle()
    {
        GetComponent<PanelScript>().SetActive(false);
        isActive = false;
        onCancel?.Invoke();
    }
    #endregion 
}
