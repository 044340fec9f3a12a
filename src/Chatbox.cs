/*
 * Builds the quick-chat menu and shows chat bubbles. Init creates a title and a button list for
 * each inspector category, flattening all messages into one list so that each button's index is
 * its position across the categories in order. ChatBubbles register by seat index through
 * AddChatBubble. SendMessage shows the phrase in the sender's own bubble, sends it as a match
 * message in online games, then closes the panel; ShowMessage looks up the bubble and the message
 * by index and logs an analytics design event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanlaVex;
using Newtonsoft.Json;
using Nakama;

public class Chatbox : MonoBehaviour
{
    [System.Serializable]
    public class Message
    {
        public string text;
        public AudioClip clip;
    }

    [System.Serializable]
    public class Category
    {
        public string name;
        public Message[] messages;
    }

    //----------------------------------------------//

    [SerializeField]
    private List<Category> categories = new List<Category>();
    private List<Message> messages = new List<Message>();

    private Dictionary<int, ChatBubble> chatBubbles = new Dictionary<int, ChatBubble>();

    [SerializeField]
    private PanelScript panel;
    [SerializeField]
    private Transform contetnParent;
    [SerializeField]
    private MenuTitle menuTitle;
    [SerializeField]
    private Transform messageListParent;
    [SerializeField]
    private MessageBtn messageBtn;

    //----------------------------------------------//

    public static Chatbox Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Init();
    }

    //----------------------------------------------//

    private void Init()
    {
        foreach (Category category in categories)
        {
            Instantiate(menuTitle, contetnParent).Init(category.name);

            var tempMessageListParent = Instantiate(messageListParent, contetnParent);
            foreach (Message message in category.messages)
            {
                Instantiate(messageBtn, tempMessageListParent).Init(messages.Count, message.text);
                messages.Add(message);
            }
        }
    }
    
    //----------------------------------------------//


    public static void AddChatBubble(int index,ChatBubble chatBubble)
    {
        // Dictionary Add throws if a bubble is already registered for that seat.
        Instance.chatBubbles.Add(index,chatBubble);
    }

    public static void ShowChatBoxPanel()
    {
        Instance.panel.SetActive(true);
        // Forces layout now so the newly shown list has correct sizes on its first frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Instance.contetnParent.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Being async void, it can't be awaited by callers; online, the panel closes only after the
    /// send completes.
    /// </summary>
    public static async void SendMessage(int msgIndex)
    {
            
        ShowMessage(LudoClient.instance.server.myIndex, msgIndex);
        MultiplayerManager.MessageData data = new MultiplayerManager.MessageData();
        data.message=msgIndex;
        data.playerIndex = LudoClient.instance.server.myIndex;
        if (!LudoClient.instance.isLocalGame)
        {
            await MultiplayerManager.Instance.SendMatchMessage(JsonUtility.ToJson(data), MultiplayerManager.OpCode.Message);
        }
        Instance.panel.SetActive(false);
    }

    public static void ShowMessage(int senderIndex, int messageIndex)
    {
        // Throws KeyNotFoundException when no bubble is registered for the sender's seat.
        Instance.chatBubbles[senderIndex].Show(Instance.messages[messageIndex]);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Chat:msg" + messageIndex);
    }
}
