/*
 * Fetches weekly or global leaderboard records and shows them under separate parents, reusing row
 * objects between refreshes. Each fetch turns the loading indicator on, awaits GetLeaderboard with
 * an RPC name, passes the result to ShowData and turns the indicator off. A ServerException,
 * including any failure inside ShowData, hides the indicator and goes to ErrorHandler. The
 * remaining-time label and the self-rank row are shared by both tabs, so the latest fetch decides
 * them.
 */
using DG.Tweening;
using Nakama;
using RTLTMPro;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    [SerializeField] private LeaderboardItem leaderboardItem = null;
    [SerializeField] private LeaderboardItem selfRankMudel = null;

    [SerializeField] private RTLTextMeshPro remainigTime = null;
    [SerializeField] private Transform weeklyPlaceHolder = null;
    [SerializeField] private Transform globalPlaceHolder = null;


    [Header("Tab Group")]
    [SerializeField] private TabGroup TabGroup;

    /// <summary>
    /// Live rows per tab; ShowData grows or shrinks these in place so existing rows are refilled
    /// rather than rebuilt.
    /// </summary>
    List<LeaderboardItem> _weekly = new List<LeaderboardItem>();
    List<LeaderboardItem> _global = new List<LeaderboardItem>();

    /// <summary>
    /// Row for the player's own record, destroyed and rebuilt on every ShowData.
    /// </summary>
    private LeaderboardItem _selfRank;

    public void OnEnable()
    {
        TabGroup.Show();
    }

    public async void FetchWeekly()
    {
        try
        {
            Loading.Instance.ActiveLoading(true);
            var result = await MultiplayerManager.Instance.GetLeaderboard("get_weekly_records");
            ShowData(result, _weekly, weeklyPlaceHolder);
            Loading.Instance.ActiveLoading(false);
        }
        catch (ServerException e)
        {
            Loading.Instance.ActiveLoading(false);
            ErrorHandler.Instance.ShowError(e);
        }
    }

    public async void FetchGlobal()
    {
        try
        {
            Loading.Instance.ActiveLoading(true);
            var result = await MultiplayerManager.Instance.GetLeaderboard("get_global_records");
            ShowData(result, _global, globalPlaceHolder);
            Loading.Instance.ActiveLoading(false);
        }
        catch (ServerException e)
        {
            Loading.Instance.ActiveLoading(false);
            ErrorHandler.Instance.ShowError(e);
        }
    }

    private void ShowData(LeaderboardData result, List<LeaderboardItem> items, Transform itemsTransform)
    {
        try
        {
            // A zero endTime hides the countdown label.
            if (result.endTime != 0)
            {
                remainigTime.gameObject.SetActive(true);
                remainigTime.text = fixTimeFormat(result.endTime);
            }
            else
            {
                remainigTime.gameObject.SetActive(false);
            }
            if (_selfRank != null)
            {
                Destroy(_selfRank.gameObject);
            }
            // Shrink case, for example 5 rows and 3 records: rows 0 to 2 are refilled, then rows 3
            // and 4 are destroyed by repeatedly removing index 3.
            if (result.userBucketRecords.Count < items.Count)
            {
                //remove prefabs
                int i;
                for (i = 0; i < result.userBucketRecords.Count; i++)
                {
                    items[i].init(result.userBucketRecords[i]);
                }
                int iterationStarts = i;
                while (items.Count > iterationStarts)
                {
                    Destroy(items[iterationStarts].gameObject);
                    items.RemoveAt(iterationStarts);
                }
            }
            else
            {
                //add prefabs
                var i = 0;
                for (; i < items.Count; i++)
                {
                    items[i].init(result.userBucketRecords[i]);
                }
                for (; i < result.userBucketRecords.Count; i++)
                {
                    var item = Instantiate(leaderboardItem, itemsTransform);
                    item.init(result.userBucketRecords[i]);
                    items.Add(item);
                }
            }
            // Only the first owner record is used, and it is instantiated last so it sits after
            // the listed rows.
            if (!result.ownerBucketRecords.IsNullOrEmpty())
            {
                _selfRank = Instantiate(selfRankMudel, itemsTransform);
                _selfRank.init(result.ownerBucketRecords[0]);
            }
        }
        catch (Exception)
        {
            // Any failure here, such as a null record list, surfaces as a ServerException so the
            // fetch methods' catch handles it.
            throw new ServerException(ServerException.ErrorCode.GetLeaderbord, "خطا در دریافت اطلاعات");
        }
    }

    /// <summary>
    /// Splits a count of seconds into days, hours and minutes, appending each nonzero unit with its
    /// label and dropping leftover seconds. For example, 90061 gives 1501 minutes, then 25 hours
    /// and 1 minute, then 1 day and 1 hour, so all three units read 1. A value under 60 gives an
    /// empty string.
    /// </summary>
    private string fixTimeFormat(int unixTime)
    {
        string finalTime = "";
        int time = unixTime / 60;
        int hours = time / 60;
        time = time % 60;
        int days = hours / 24;
        hours = hours % 24;
        if (days != 0)
        {
            finalTime += (days) + " روز و";
        }
        if (hours != 0)
        {
            finalTime += (hours) + " ساعت و";
        }
        if (time != 0)
        {
            finalTime += (time) + " دقیقه";
        }
        return finalTime;
    }
}
