/*
 * A seat's speech bubble: Start registers it with Chatbox under its index, and Show fills the text
 * and opens the panel, which a coroutine closes one second later; a newer Show does not cancel an
 * older timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatBubble : MonoBehaviour
{
    [SerializeField]
    private int index;
    [SerializeField]
    private PanelScript panel;
    [SerializeField]
    private TMPro.TextMeshProUGUI text;

    private void Start()
    {
        Chatbox.AddChatBubble(index, this);
    }

    public void Show(Chatbox.Message message)
    {
        text.text=message.text;
        panel.SetActive(true);
        StartCoroutine(disable());
    }

    IEnumerator disable()
    {
        yield return new WaitForSeconds(1);
        panel.SetActive(false);
    }
}
