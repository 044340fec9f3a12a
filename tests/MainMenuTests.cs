using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Balance label in the top bar; tests compare it with coin counts as plain strings.
    /// </summary>
    const string Balance = "Canvas/TopBar/Balance/Amount";
    const string Pieces = "Canvas/Shop/Pieces";
    /// <summary>
    /// Prefix of a dice item path; callers append the item index, as in Dice + "1/Buy".
    /// </summary>
    const string Dice = "Canvas/Shop/Dice/Items/DiceItem(Clone)#";

    /// <summary>
    /// Read on each use, so it reflects playerData after every server reply.
    /// </summary>
    static PlayerData Player => MultiplayerManager.Instance.playerData;

    /// <summary>Signs in, takes the daily reward and waits until the coins have landed (the daily reward test checks the amount).</summary>
    static void OnlineWithReward()
    {
        Game.Online();
        Game.TakeDailyReward();
        // The label matches Player.coin only once the flying coins have landed, so tests start
        // from a settled 1100.
        Game.Until(() => Game.Text(Balance) == Player.coin.ToString());
    }

    static void Open(string button)
    {
        Game.Do("click Canvas/FirstMenu/" + button);
        // Opened screens come up behind the loading panel; waiting for it to hide lets callers
        // assert on the screen.
        Game.Until(() => !Game.Shows("ServerObjects/Loading/Panel"));
    }

    static void OpenShop(string tab)
    {
        Open("Shop");
        // The first ring item showing proves the shop list is built before the tab switch.
        Assert.True(Game.Shows(Pieces + "/Rings/Piece(Clone)#0"));
        Game.Do("click Canvas/Shop/Tabs/" + tab);
    }

    static void BuyDice(int k, int coins)
    {
        Game.Do($"click {Dice}{k}/Buy");
        // Waits for both the Equipped mark and the new balance, so callers read the state after
        // the purchase reply.
        Game.Until(() => Game.Shows($"{Dice}{k}/Equipped") && Game.Text(Balance) == coins.ToString());
    }

    static void BuyNextPair(int coins)
    {
        Game.Do($"click {Pieces}/RingRight");
        Game.Do($"click {Pieces}/MiddleRight");
        // One step right on rings and on middles lands on an unowned pair, priced 150 each, 300
        // together.
        Assert.Equal("خرید با 300", Game.Text(Pieces + "/Apply/Text"));
        Game.Do($"click {Pieces}/Apply");
        Game.Until(() => Game.Shows(Pieces + "/Chosen") && Game.Text(Balance) == coins.ToString());
    }

    [Fact]
    public void FirstMenuShowsNameBalanceAndSkins()
    {
        Game.Online();
        Assert.Equal(MultiplayerManager.Instance.playerData.displayName, Game.Text("Canvas/FirstMenu/Name"));
        Assert.False(string.IsNullOrEmpty(Game.Text("Canvas/FirstMenu/Name")));
        Assert.Contains("[ring1]", Game.Do("show Canvas/FirstMenu/Avatar/Ring"));
        Assert.Contains("[middle1]", Game.Do("show Canvas/FirstMenu/Avatar/Middle"));
        // 1000 is the starting balance before the daily reward.
        Game.Until(() => Game.Text("Canvas/TopBar/Balance/Amount") == "1000");
    }

    [Fact]
    public void DailyRewardFliesCoinsToTheBalanceOncePerDay()
    {
        Game.Online();
        // The popup appears while the label still shows 1000, so the reward is counted only after
        // Submit.
        Game.Until(() => Game.Shows(Game.Popup + "/Submit") && Game.Text(Balance) == "1000");
        Assert.Equal("جایزه روزانه", Game.Text(Game.Popup + "/Title"));
        Assert.Equal("100 سکه دریافت شد", Game.Text(Game.Popup + "/Content"));
        Game.Do($"click {Game.Popup}/Submit");
        Assert.False(Game.Shows(Game.Popup));
        Game.Wait(0.4f);
        // Twenty coin objects, #0 to #19, are flying 0.4 s after Submit and gone half a second
        // after the label reads 1100.
        Assert.True(Game.Shows("Canvas/Coins/Coin(Clone)#0"));
        Assert.True(Game.Shows("Canvas/Coins/Coin(Clone)#19"));
        Game.Until(() => Game.Text(Balance) == "1100");
        Game.Wait(0.5f);
        Assert.False(Game.Shows("Canvas/Coins/Coin(Clone)#0"));
        Assert.Equal(1100, Player.coin);
        // Back to the first menu: the reward is asked again, but today's is taken, so no popup.
        Game.Do("click Canvas/FirstMenu/Profile");
        Game.Do("click Canvas/Profile/Back");
        Game.Wait(1);
        Assert.False(Game.Shows(Game.Popup));
        Assert.Equal("1100", Game.Text(Balance));
        // A reward smaller than the coin pool flies one coin a coin.
        MainMenuManager.Instance.balance.UpdateBalance(1105);
        Game.Wait(3);
        Assert.Equal("1105", Game.Text(Balance));
    }

    [Fact]
    public void ScreensTabsEscapePopupUrlAndExit()
    {
        OnlineWithReward();
        // Each button opens its screen in place of the first menu, and that screen's Back button
        // brings the first menu back.
        foreach (var (button, screen) in new[] { ("PlayOffline", "OfflineMenu"), ("PlayOnline", "OnlineMenu"), ("PlayWithFriends", "PlayWithFriends"),
                     ("Profile", "Profile"), ("Leaderboard", "Leaderboard"), ("News", "News"), ("Shop", "Shop") })
        {
            Open(button);
            Assert.True(Game.Shows("Canvas/" + screen));
            Assert.False(Game.Shows("Canvas/FirstMenu"));
            Game.Do($"click Canvas/{screen}/Back");
            Assert.False(Game.Shows("Canvas/" + screen));
            Assert.True(Game.Shows("Canvas/FirstMenu"));
        }
        Game.Do("click Canvas/FirstMenu/Setting");
        Assert.True(Game.Shows("Canvas/Setting"));
        Game.Do("click Canvas/Setting/Back");
        Assert.False(Game.Shows("Canvas/Setting"));

        OpenShop("Dice");
        Assert.True(Game.Shows("Canvas/Shop/Dice"));
        Assert.False(Game.Shows(Pieces));
        // The show command reports image state tags, so tab highlighting reads as [tabActive] or
        // [tabIdle].
        Assert.Contains("[tabActive]", Game.Do("show Canvas/Shop/Tabs/Dice"));
        Assert.Contains("[tabIdle]", Game.Do("show Canvas/Shop/Tabs/Pieces"));
        Game.Do("click Canvas/Shop/Tabs/Coins");
        Assert.True(Game.Shows("Canvas/Shop/Coins"));
        Assert.False(Game.Shows("Canvas/Shop/Dice"));
        // Escape closes the shop from its Coins tab straight to the first menu; it does the same
        // below for Leaderboard and News.
        Game.Do("key escape");
        Assert.False(Game.Shows("Canvas/Shop"));
        Assert.True(Game.Shows("Canvas/FirstMenu"));

        Open("Leaderboard");
        Assert.True(Game.Shows("Canvas/Leaderboard/Weekly"));
        Game.Do("click Canvas/Leaderboard/Tabs/Global");
        Assert.True(Game.Shows("Canvas/Leaderboard/Global"));
        Assert.False(Game.Shows("Canvas/Leaderboard/Weekly"));
        Game.Do("key escape");
        Assert.True(Game.Shows("Canvas/FirstMenu"));
        Open("News");
        Game.Do("click Canvas/News/Tabs/Messages");
        Assert.True(Game.Shows("Canvas/News/Messages"));
        Assert.False(Game.Shows("Canvas/News/News"));
        Game.Do("key escape");
        Assert.False(Game.Shows("Canvas/News"));

        // Tournament opens only a popup; Website logs its OpenURL call and Exit sets
        // EngineHost.QuitRequested.
        Game.Do("click Canvas/FirstMenu/Tournament");
        Assert.Equal("به زودی", Game.Text(Game.Popup + "/Title"));
        Game.Do($"click {Game.Popup}/Submit");
        Assert.False(Game.Shows(Game.Popup));
        Game.Do("click Canvas/FirstMenu/Website");
        Assert.True(Game.Logged("OpenURL: https://example.com/ludo"));
        Game.Do("click Canvas/FirstMenu/Exit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SettingsApplyKeepAndRestartWithTheSoundOff()
    {
        // AudioListener.volume is global engine state, so the finally block sets it back to 1 even
        // when a check fails, and later tests start with sound on.
        try
        {
            OnlineWithReward();
            Game.Do("click Canvas/FirstMenu/Setting");
            Assert.Equal("On", Game.Text("Canvas/Setting/Sound/Status"));
            Assert.Equal("فارسی", Game.Text("Canvas/Setting/Language/Status"));
            Game.Do("toggle Canvas/Setting/Sound");
            Game.Do("toggle Canvas/Setting/Language");
            // The checks run after half a second of play, giving the toggles time to update their
            // labels and handle image.
            Game.Wait(0.5f);
            Assert.Equal("Off", Game.Text("Canvas/Setting/Sound/Status"));
            Assert.Contains("[handleOff]", Game.Do("show Canvas/Setting/Sound/Handle"));
            Assert.Equal("English", Game.Text("Canvas/Setting/Language/Status"));
            Game.Do("click Canvas/Setting/Apply");
            Assert.False(Game.Shows("Canvas/Setting"));
            Assert.Equal(0, AudioListener.volume);
            // Apply stores both choices as 0 in PlayerPrefs and mutes at once.
            Assert.Equal(0, PlayerPrefs.GetInt("SoundSetting", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("LanguageSetting", 1));

            Game.Do("click Canvas/TopBar/Sound");
            Assert.Equal(1, AudioListener.volume);
            Assert.Contains("[soundOn]", Game.Do("show Canvas/TopBar/Sound"));
            Game.Do("click Canvas/TopBar/Sound");
            Assert.Equal(0, AudioListener.volume);
            Assert.Contains("[soundOff]", Game.Do("show Canvas/TopBar/Sound"));

            // The same device starts again: GameSetting applies the kept setting, the screen shows the kept choices.
            AudioListener.volume = 1;
            // Passing the current LUDO_DATA_DIR keeps the same data folder, so this is the same
            // device started anew.
            Game.Start(Game.Server.Port, dataDir: Environment.GetEnvironmentVariable("LUDO_DATA_DIR"));
            Game.Until(() => Game.Scene == 1 && Game.Shows("Canvas/FirstMenu"));
            Assert.Equal(0, AudioListener.volume);
            Game.Do("click Canvas/FirstMenu/Setting");
            Game.Wait(0.2f);
            Assert.Equal("Off", Game.Text("Canvas/Setting/Sound/Status"));
            Assert.Equal("English", Game.Text("Canvas/Setting/Language/Status"));
        }
        finally { AudioListener.volume = 1; }
    }

    [Fact]
    public void SettingsBackWithoutApplyKeepsTheSavedChoice()
    {
        OnlineWithReward();
        Game.Do("click Canvas/FirstMenu/Setting");
        Game.Do("toggle Canvas/Setting/Sound");
        Game.Do("click Canvas/Setting/Back");
        Assert.Equal(1, AudioListener.volume);
        // -1 is the default handed to GetInt, so reading it back proves Back stored nothing.
        Assert.Equal(-1, PlayerPrefs.GetInt("SoundSetting", -1));
        Game.Do("click Canvas/FirstMenu/Setting");
        // Reopening resets the toggle to the saved choice, on.
        Assert.True(Commands.Find("Canvas/Setting/Sound").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Game.Wait(0.5f);
        Assert.Equal("On", Game.Text("Canvas/Setting/Sound/Status"));
    }

    [Fact]
    public void ProfileShowsSkinsAndRecordAndRenames()
    {
        OnlineWithReward();
        Game.Do("click Canvas/FirstMenu/Profile");
        Assert.Contains("[ring1]", Game.Do("show Canvas/Profile/Avatar/Ring"));
        Assert.Contains("[middle1]", Game.Do("show Canvas/Profile/Avatar/Middle"));
        // A new player owns one dice, so the profile lists a single child under Dice.
        Assert.Equal(1, Commands.Find("Canvas/Profile/Dice").transform.childCount);
        Assert.Equal("0", Game.Text("Canvas/Profile/Wins"));
        Assert.Equal("0", Game.Text("Canvas/Profile/Losses"));
        Assert.Contains($"[input \"{Player.displayName}\"]", Game.Do("show Canvas/Profile/Name"));
        Game.Do("click Canvas/Profile/Edit");
        // The first Edit click switches the button label and opens the field; the second sends the
        // typed name, and the label changes back once the reply arrives.
        Assert.Equal("تایید", Game.Text("Canvas/Profile/Edit/Text"));
        Game.Do("type Canvas/Profile/Name Ludo Star");
        Game.Do("click Canvas/Profile/Edit");
        Game.Until(() => Game.Text("Canvas/Profile/Edit/Text") == "ویرایش");
        Assert.Equal("Ludo Star", Player.displayName);
        Assert.False(Commands.Find("Canvas/Profile/Name").GetComponent<TMPro.TMP_InputField>().interactable);
        Game.Do("click Canvas/Profile/Back");
        Assert.Equal("Ludo Star", Game.Text("Canvas/FirstMenu/Name"));
    }

    [Fact]
    public void TooShortNameIsRefusedWithoutACallAndKeepsEditing()
    {
        OnlineWithReward();
        string name = Player.displayName;
        Game.Do("click Canvas/FirstMenu/Profile");
        Game.Do("click Canvas/Profile/Edit");
        // The typed name is two letters with spaces around them.
        Game.Do("type Canvas/Profile/Name  ab  ");
        Game.Do("click Canvas/Profile/Edit");
        // After a second the field is still open, no error panel shows and the name is unchanged.
        Game.Wait(1);
        Assert.Equal("تایید", Game.Text("Canvas/Profile/Edit/Text"));
        Assert.True(Commands.Find("Canvas/Profile/Name").GetComponent<TMPro.TMP_InputField>().interactable);
        Assert.False(Game.Shows("Canvas/ErrorPanel"));
        Assert.Equal(name, Player.displayName);
    }

    [Fact]
    public void LeaderboardRowsOwnRowAndRemainingTime()
    {
        OnlineWithReward();
        Game.Do("click Canvas/FirstMenu/Leaderboard");
        const string weekly = "Canvas/Leaderboard/Weekly/";
        Game.Until(() => Game.Shows(weekly + "OwnRow(Clone)"));
        Assert.Equal("1", Game.Text(weekly + "Row(Clone)#0/Rank"));
        // Whatever ring the top player wears, the last token of the show output must start with a
        // ring tag.
        Assert.Matches(@"^\[ring\d\]", Game.Do($"show {weekly}Row(Clone)#0/Ring").Split(' ').Last());
        Assert.Equal(Player.displayName, Game.Text(weekly + "OwnRow(Clone)/Name"));
        Assert.Equal("0", Game.Text(weekly + "OwnRow(Clone)/Score"));
        Assert.Contains("[ring1]", Game.Do($"show {weekly}OwnRow(Clone)/Ring"));
        Assert.Contains("[middle1]", Game.Do($"show {weekly}OwnRow(Clone)/Middle"));
        // Ranks count from 1 and rows from 0, so rank r must sit on row #(r - 1), which carries
        // the player's name.
        int rank = int.Parse(Game.Text(weekly + "OwnRow(Clone)/Rank"));
        Assert.Equal(Player.displayName, Game.Text($"{weekly}Row(Clone)#{rank - 1}/Name"));

        // Days, hours and minutes are each optional; N returns 0 for a missing part.
        var m = Regex.Match(Game.Text("Canvas/Leaderboard/RemainingTime"), @"^(?:(\d+) روز و)?(?:(\d+) ساعت و)?(?:(\d+) دقیقه)?$");
        Assert.True(m.Success && m.Length > 0);
        int N(int g) => m.Groups[g].Success ? int.Parse(m.Groups[g].Value) : 0;
        var now = DateTime.UtcNow;
        // Minutes until the next Monday 00:00 UTC: (DayOfWeek + 6) % 7 counts days since Monday,
        // so on a Wednesday at 12:00 it is 2, the target is midnight plus 5 days and left is 4.5
        // days, 6480 minutes.
        double left = (now.Date.AddDays(7 - ((int)now.DayOfWeek + 6) % 7) - now).TotalMinutes;
        // The shown total may be up to two minutes under left or one over.
        Assert.InRange(N(1) * 1440 + N(2) * 60 + N(3), left - 2, left + 1);

        Game.Do("click Canvas/Leaderboard/Tabs/Global");
        Game.Until(() => Game.Shows("Canvas/Leaderboard/Global/OwnRow(Clone)"));
        // The remaining time belongs to the weekly board only and hides on the Global tab.
        Assert.False(Game.Shows("Canvas/Leaderboard/RemainingTime"));
        Assert.False(Game.Shows(weekly + "OwnRow(Clone)"));
        Assert.Equal("1", Game.Text("Canvas/Leaderboard/Global/Row(Clone)#0/Rank"));
    }

    [Fact]
    public void NewsItemsShowDateTitleTextAndClose()
    {
        OnlineWithReward();
        Game.Do("click Canvas/FirstMenu/News");
        const string item = "Canvas/News/News/Massage(Clone)#";
        Game.Until(() => Game.Shows(item + "1"));
        Assert.Equal("20261215", Game.Text(item + "0/Date"));
        Assert.Equal("به‌روزرسانی جدید", Game.Text(item + "0/Title"));
        Assert.Equal("مهره‌ها و تاس‌های تازه در فروشگاه منتظر شما هستند.", Game.Text(item + "0/Text"));
        Assert.Equal("جایزه روزانه", Game.Text(item + "1/Title"));
        // Closing hides only item 0; after leaving and reopening, the list again holds exactly two
        // items and item 0 shows once more.
        Game.Do($"click {item}0/Close");
        Assert.False(Game.Shows(item + "0"));
        Assert.True(Game.Shows(item + "1"));
        Game.Do("click Canvas/News/Back");
        Game.Do("click Canvas/FirstMenu/News");
        Game.Until(() => Game.Shows(item + "0"));
        Assert.Equal(2, Commands.Find("Canvas/News/News").transform.childCount);
        Assert.True(Game.Shows(item + "1"));
    }

    [Fact]
    public void PieceShopBuysAPairThenEquipsAnOwnedOne()
    {
        OnlineWithReward();
        OpenShop("Pieces");
        // The equipped pair shows Chosen instead of Apply, and an owned item shows no price.
        Assert.True(Game.Shows(Pieces + "/Chosen"));
        Assert.False(Game.Shows(Pieces + "/Apply"));
        Assert.Contains("[ring1]", Game.Do($"show {Pieces}/Preview/Ring"));
        Assert.False(Game.Shows(Pieces + "/Rings/Piece(Clone)#0/Price"));
        Assert.Equal("150", Game.Text(Pieces + "/Rings/Piece(Clone)#1/Price/Text"));
        Game.Do($"click {Pieces}/RingRight");
        Assert.Contains("[ring2]", Game.Do($"show {Pieces}/Preview/Ring"));
        Assert.Equal("خرید با 150", Game.Text(Pieces + "/Apply/Text"));
        Game.Do($"click {Pieces}/MiddleRight");
        Assert.Contains("[middle2]", Game.Do($"show {Pieces}/Preview/Middle"));
        Assert.Equal("خرید با 300", Game.Text(Pieces + "/Apply/Text"));
        Game.Do($"click {Pieces}/Apply");
        // 1100 - 300 = 800, and the bought ring and middle become active ids 2 and 2.
        Game.Until(() => Game.Shows(Pieces + "/Chosen") && Game.Text(Balance) == "800");
        Assert.False(Game.Shows(Pieces + "/Rings/Piece(Clone)#1/Price"));
        Assert.Equal((2, 2), (Player.active_RingId, Player.active_MiddleId));

        // Ring 1 is already owned, so applying it costs nothing: the ids become 1 and 2 and the
        // balance stays 800.
        Game.Do($"click {Pieces}/RingLeft");
        Assert.Equal("تایید", Game.Text(Pieces + "/Apply/Text"));
        Game.Do($"click {Pieces}/Apply");
        Game.Until(() => Game.Shows(Pieces + "/Chosen"));
        Assert.Equal((1, 2), (Player.active_RingId, Player.active_MiddleId));
        Assert.Equal("800", Game.Text(Balance));
        Game.Do("click Canvas/Shop/Back");
        Game.Do("click Canvas/FirstMenu/Profile");
        Assert.Contains("[ring1]", Game.Do("show Canvas/Profile/Avatar/Ring"));
        Assert.Contains("[middle2]", Game.Do("show Canvas/Profile/Avatar/Middle"));
    }

    [Fact]
    public void NotEnoughCoinsForTheSelectionShowsThePopup()
    {
        OnlineWithReward();
        OpenShop("Dice");
        // Two dice at 150 bring 1100 to 800; two pairs at 300 bring it to 500 and then 200, too
        // little for a third pair.
        BuyDice(1, 950);
        BuyDice(2, 800);
        Game.Do("click Canvas/Shop/Tabs/Pieces");
        BuyNextPair(500);
        BuyNextPair(200);
        Game.Do($"click {Pieces}/RingRight");
        Game.Do($"click {Pieces}/MiddleRight");
        Game.Do($"click {Pieces}/Apply");
        Game.Until(() => Game.Shows(Game.Popup));
        Assert.Equal("ناموفق", Game.Text(Game.Popup + "/Title"));
        // The failure popup offers only Cancel; nothing is charged and the pair bought second, ids
        // 3 and 3, stays active.
        Assert.False(Game.Shows(Game.Popup + "/Submit"));
        Game.Do($"click {Game.Popup}/Cancel");
        Assert.False(Game.Shows(Game.Popup));
        Assert.Equal("200", Game.Text(Balance));
        Assert.Equal((3, 3), (Player.active_RingId, Player.active_MiddleId));
    }

    [Fact]
    public void DiceShopBuysEquipsInspectsAndScales()
    {
        OnlineWithReward();
        OpenShop("Dice");
        // Item k is dice id k + 1: buying item 1 makes active_DiceId 2, and selecting item 0 again
        // sets 1 at no cost.
        Assert.True(Game.Shows(Dice + "0/Equipped"));
        Assert.False(Game.Shows(Dice + "0/Buy"));
        Assert.Equal("150", Game.Text(Dice + "1/Buy/Text"));
        Assert.False(string.IsNullOrEmpty(Game.Text(Dice + "1/Name")));
        BuyDice(1, 950);
        Assert.Equal(2, Player.active_DiceId);
        Assert.True(Game.Shows(Dice + "0/Buy"));
        Assert.Equal("انتخاب", Game.Text(Dice + "0/Buy/Text"));
        Assert.Equal("انتخاب", Game.Text(Dice + "1/Buy/Text"));
        Game.Do($"click {Dice}0/Buy");
        Game.Until(() => Game.Shows(Dice + "0/Equipped"));
        Assert.Equal(1, Player.active_DiceId);
        Assert.Equal("950", Game.Text(Balance));

        var model = Commands.Find(Dice + "1/Model").transform.GetChild(0);
        var still = model.rotation;
        // Inspect starts the model turning and a second click stops it, so its rotation changes
        // only in between.
        Game.Do($"click {Dice}1/Inspect");
        Game.Wait(0.5f);
        Assert.NotEqual(still, model.rotation);
        Game.Do($"click {Dice}1/Inspect");
        var stopped = model.rotation;
        Game.Wait(0.5f);
        Assert.Equal(stopped, model.rotation);

        // Dragging the list up shrinks the items towards the top marker.
        Game.Do("drag Canvas/Shop/Dice 0 700");
        Assert.Equal(200, model.localScale.x, 1);
    }

    [Fact]
    public void CoinPackClickEndsInThePurchaseErrorPopup()
    {
        OnlineWithReward();
        OpenShop("Coins");
        // The Coins and Price labels end with a space, so the checks include it.
        Assert.Equal("Small pack", Game.Text("Canvas/Shop/Coins/Pack1/Title"));
        Assert.Equal("500 سکه ", Game.Text("Canvas/Shop/Coins/Pack1/Coins"));
        Assert.Equal("20000 تومان ", Game.Text("Canvas/Shop/Coins/Pack1/Price"));
        Assert.Equal("Big pack", Game.Text("Canvas/Shop/Coins/Pack2/Title"));
        Game.Do("click Canvas/Shop/Coins/Pack2");
        Game.Until(() => Game.Shows(Game.Popup));
        Assert.Equal("خطای خرید", Game.Text(Game.Popup + "/Title"));
        Assert.Equal("مشکلی در ردخواست خرید بوجود آمده", Game.Text(Game.Popup + "/Content"));
        Game.Do($"click {Game.Popup}/Cancel");
        Assert.False(Game.Shows(Game.Popup));
        // After Cancel the loading panel is hidden and the balance label still equals Player.coin.
        Assert.False(Game.Shows("ServerObjects/Loading/Panel"));
        Assert.Equal(Player.coin.ToString(), Game.Text(Balance));
    }
}
