/*
 * Counts down the active player's turn on that player's fill image. StartTimer empties all images
 * and sets the remaining seconds from the server deadline. Update then drains the fill until the
 * count drops below zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Timer : MonoBehaviour
{
    public static Timer Instance;
    [SerializeField] private Image[] timerImage;
    long nextTime;

    float timer;
    int currentActivePlayer;
    long maxTime = 19;
    public static long GetUnixTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (timer < 0) return;
        timer -= Time.deltaTime;
        timerImage[currentActivePlayer].fillAmount = timer / maxTime;
    }

    public void StartTimer(long nextTime, int playerIndex)
    {
        print("myunix time : " + GetUnixTime() + " ServerUnixTime : " + nextTime);

        currentActivePlayer = playerIndex;
        foreach (var item in timerImage)
        {
            item.fillAmount = 0;
        }
        this.nextTime = nextTime;
        // A deadline 20 seconds after local time gives 19 seconds, a full bar against maxTime of
        // 19.
        timer = nextTime - GetUnixTime() - 1;
    }
    public long GetNextTime()
    {
        // Twenty seconds from now, the deadline that yields a full bar above.
        return GetUnixTime() + 20;
    }
}
