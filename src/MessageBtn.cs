/*
 * Chat menu button that keeps the message index given to Init and, when clicked, sends that index
 * through Chatbox.SendMessage.
 */
using TMPro;
using UnityEngine;

public class MessageBtn : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI messageText;

    private int index;

    public void Init(int index, string text)
    {
        this.index = index;
        messageText.text = text;
    }

    public void Click()
    {
        Chatbox.SendMessage(index);
    }
}
