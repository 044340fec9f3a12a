// Scene 1 "MainMenu": the first menu and its screens (offline and online play, play with friends,
// shop, profile, leaderboard, news, settings), the balance with its coin animation and the menu's
// error panels.
using System.Collections.Generic;
using DG.Tweening;
using PlayWithFriend;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Build;

public static class MainMenuScene
{
    public static void Build()
    {
        // One Managers object carries the menu's controllers. The panel builders below bind
        // buttons to these exact component instances, so they have to be added before any panel is
        // made.
        var managers = B.Obj("Managers").transform;
        var menu = managers.gameObject.AddComponent<MainMenuManager>();
        var btn = managers.gameObject.AddComponent<BtnFunction>();
        var errors = managers.gameObject.AddComponent<MainMenuErrorHandler>();
        var finding = managers.gameObject.AddComponent<FindingMatchPanel>();
        managers.gameObject.AddComponent<IAPShopManager>();
        var canvas = B.Obj("Canvas").transform;
        // The holder has no parent and is passed false like the inactive template holder in the
        // loading scene. The coin image, piece item, dice item, leaderboard rows and message built
        // under it are handed to their managers as templates.
        var templates = B.Obj("Templates", null, false).transform;

        // Top bar: balance (the coins fly to its icon) and the sound button.
        var top = B.Obj("TopBar", canvas).transform;
        top.gameObject.AddComponent<SafeAreaSeter>();
        // Both the top bar and a separate Notch object get SafeAreaSeter; only the Notch one is
        // marked negative.
        B.Add<SafeAreaSeter>("Notch", canvas).negative = true;
        var balance = B.Add<Balance>("Balance", top);
        B.Set(balance, "Amount", Rtl("Amount", balance.transform));
        var coinIcon = B.Image("CoinIcon", balance.transform, B.Sprite("coin"));
        menu.balance = balance;
        // The sound button is built with no click action. Its SoundOnOrOff is added afterwards and
        // hooked up by hand, starting on the soundOn sprite with soundOff as the other state.
        var sound = Btn("Sound", top, null);
        var soundOnOff = sound.gameObject.AddComponent<SoundOnOrOff>();
        var soundOn = B.Sprite("soundOn");
        sound.GetComponent<Image>().sprite = soundOn;
        B.Set(soundOnOff, "enable", soundOn);
        B.Set(soundOnOff, "disable", B.Sprite("soundOff"));
        B.Set(soundOnOff, "soundBtn", sound.GetComponent<Image>());
        sound.onClick.AddListener(soundOnOff.onClick);

        var coins = B.Add<CoinManager>("Coins", canvas);
        // CoinManager gets its own AudioSource on the same object, alongside the start and end
        // clips set below.
        coins.gameObject.AddComponent<AudioSource>();
        B.Set(coins, "coinPrefab", B.Image("Coin", templates, B.Sprite("coin")).gameObject);
        B.Set(coins, "destination", coinIcon.transform);
        // Coin tuning: travel time from 0.6 to 1.2 seconds, scale from 0.7 to 1.2, spread 100,
        // InOutQuad easing and at most 20 coins, all flying to the balance's coin icon.
        B.Set(coins, "minTravelDuration", 0.6f);
        B.Set(coins, "maxTravelDuration", 1.2f);
        B.Set(coins, "minCoinScale", 0.7f);
        B.Set(coins, "maxCoinScale", 1.2f);
        B.Set(coins, "spread", 100f);
        B.Set(coins, "ease", Ease.InOutQuad);
        B.Set(coins, "maxCoin", 20);
        B.Set(coins, "startCoins", B.Clip("coinsStart"));
        B.Set(coins, "endCoins", B.Clip("coinsEnd"));

        // First menu.
        var first = menu.firstMenu = Panel("FirstMenu", canvas);
        menu.displayName = Rtl("Name", first.transform);
        var avatar = B.Obj("Avatar", first.transform).transform;
        // The profile picture is two stacked images, a ring and a middle, both held by
        // MainMenuManager.
        menu.profilePicture_ring = B.Image("Ring", avatar);
        menu.profilePicture_middle = B.Image("Middle", avatar);
        Btn("PlayOffline", first.transform, btn.OpenOfflineMenu, "Play offline");
        Btn("PlayOnline", first.transform, btn.OpenOnlineMenu, "Play online");
        Btn("PlayWithFriends", first.transform, btn.OpenPlayWithFriends, "Play with friends");
        Btn("Tournament", first.transform, btn.UnderDevelopeWarning, "Tournament");
        Btn("Shop", first.transform, btn.OpenShop, "Shop");
        Btn("Profile", first.transform, btn.OpenProfile, "Profile");
        Btn("Leaderboard", first.transform, btn.OpenLeaderboard, "Leaderboard");
        Btn("News", first.transform, btn.OpenNews, "News");
        Btn("Setting", first.transform, btn.OpenSetting, "Settings");
        Btn("Website", first.transform, () => btn.OpenUrl("https://example.com/ludo"), "Website");
        Btn("Exit", first.transform, btn.CloseGame, "Exit");

        // Offline match: per seat, one of empty / human / robot.
        var offline = menu.offlineMenu = Panel("OfflineMenu", canvas);
        var offlineMatch = offline.gameObject.AddComponent<OfflineMatch>();
        // There are four seats, and each gets three toggles in one ToggleGroup, so at most one of
        // Empty, Human, Robot is on per seat. Toggle index j follows names[j]: 0 is Empty, 1
        // Human, 2 Robot.
        var options = new Option[4];
        var on = B.Sprite("toggleOn");
        var off = B.Sprite("toggleOff");
        for (int i = 0; i < 4; i++)
        {
            var seat = B.Obj("Seat" + i, offline.transform).transform;
            var group = seat.gameObject.AddComponent<ToggleGroup>();
            var toggles = new Toggle[3];
            var names = new[] { "Empty", "Human", "Robot" };
            for (int j = 0; j < 3; j++)
            {
                var t = toggles[j] = B.Toggle(names[j], seat);
                t.group = group;
                var view = t.gameObject.AddComponent<ToggleView>();
                B.Set(view, "Image", t.gameObject.AddComponent<Image>());
                B.Set(view, "Active", on);
                B.Set(view, "NotActive", off);
                // Set(false) gives every toggle the toggleOff look at build time; after that, the
                // listener makes the look follow each value change.
                view.Set(false);
                t.onValueChanged.AddListener(view.Set);
            }
            options[i] = new Option { toggles = toggles };
        }
        B.Set(offlineMatch, "options", options);
        Btn("MatchMake", offline.transform, offlineMatch.MatchMake, "Play");
        var offlineBack = Back(offline.transform, btn.OpenMainMenu);
        // The back and exit buttons both start hidden; OfflineMatch receives them as backBtn and
        // exitBtn.
        offlineBack.gameObject.SetActive(false);
        B.Set(offlineMatch, "backBtn", offlineBack);
        var offlineExit = Btn("Exit", offline.transform, null, "Exit");
        offlineExit.gameObject.SetActive(false);
        // The exit button's onClick has no listener. MainMenuErrorHandler.Restart is bound only
        // through its BackBtnEvent.
        offlineExit.gameObject.AddComponent<BackBtnEvent>().onBackClick.AddListener(errors.Restart);
        B.Set(offlineMatch, "exitBtn", offlineExit);

        // Online match making: a = two players, b and c = four players.
        var online = menu.onlineMenu = Panel("OnlineMenu", canvas);
        // Each mode has a cost and a prize: a costs 100 and pays 180, b costs 100 and pays 350, c
        // costs 2000 and pays 7000. Only matchA's component is kept, because the finding panel's
        // cancel button uses it.
        var matchA = FindMatch("MatchA", online.transform, MultiplayerManager.MatchType.a, 100, 180);
        FindMatch("MatchB", online.transform, MultiplayerManager.MatchType.b, 100, 350);
        FindMatch("MatchC", online.transform, MultiplayerManager.MatchType.c, 2000, 7000);
        Back(online.transform, btn.OpenMainMenu);

        var findingPanel = Panel("FindingMatch", canvas);
        B.Text("Text", findingPanel.transform, "Finding match...");
        // Cancel calls CancleFindingMatch on the MatchA button's component, whichever of the three
        // modes started the search.
        Btn("Cancel", findingPanel.transform, matchA.CancleFindingMatch, "Cancel");
        B.Set(finding, "loadingPanel", findingPanel);

        // These builders need the menu's BtnFunction and the shared templates holder, so they run
        // after both exist.
        menu.playWithFriends = PlayWithFriends(canvas, btn);
        menu.shop = Shop(canvas, templates);
        menu.profile = Profile(canvas, btn);
        menu.leaderboard = Leaderboard(canvas, templates, btn);
        menu.newsAndMassages = News(canvas, templates, btn);
        menu.setting = Setting(canvas);

        var errorPanel = Panel("ErrorPanel", canvas);
        B.Set(errors, "errorPanel", errorPanel);
        B.Set(errors, "errorText", B.Text("Text", errorPanel.transform));
        // Ok only hides the error panel. The restart panel offers no way out except Restart.
        Btn("Ok", errorPanel.transform, () => errorPanel.SetActive(false), "Ok");
        var restartPanel = Panel("RestartPanel", canvas);
        B.Set(errors, "restartPanel", restartPanel);
        B.Set(errors, "RestartPanelText", B.Text("Text", restartPanel.transform));
        Btn("Restart", restartPanel.transform, errors.Restart, "Restart");

        var fps = B.Add<FPScounter>("FPS", canvas);
        // The FPS counter writes into a Text on its own object.
        B.Set(fps, "counter", fps.gameObject.AddComponent<Text>());
    }

    static PanelScript PlayWithFriends(Transform canvas, BtnFunction btn)
    {
        var panel = Panel("PlayWithFriends", canvas);
        var friends = panel.gameObject.AddComponent<PlayWithFriends>();
        // HostOrJoin is the one panel here built active, so the friends screen shows host or join
        // first while the room panel stays hidden.
        var hostOrJoin = friends.hostOrJoin = Panel("HostOrJoin", panel.transform, true);
        Btn("Host", hostOrJoin.transform, friends.HostRoom, "Create room");
        B.Set(friends, "roomCode", B.Input("Code", hostOrJoin.transform));
        Btn("Join", hostOrJoin.transform, friends.JoinRoomByCode, "Join");

        var roomPanel = Panel("Room", panel.transform);
        var room = friends.room = roomPanel.gameObject.AddComponent<Room>();
        B.Set(room, "roomCode", Rtl("Code", roomPanel.transform));
        room.players = new List<Player>();
        // There are four player slots, and room.players keeps them in slot order 0 to 3. Each
        // slot's avatar (with ring and middle images under it) and name start hidden, and every
        // slot gets the shared GameAssets colors.
        for (int i = 0; i < 4; i++)
        {
            var player = B.Add<Player>("Player" + i, roomPanel.transform);
            var avatar = B.Image("Avatar", player.transform, B.Sprite("avatar"));
            avatar.gameObject.SetActive(false);
            B.Set(player, "avatar", avatar);
            B.Set(player, "ring", B.Image("Ring", avatar.transform));
            B.Set(player, "middle", B.Image("Middle", avatar.transform));
            B.Set(player, "colors", GameAssets.Colors);
            var name = Rtl("Name", player.transform);
            name.gameObject.SetActive(false);
            B.Set(player, "userName", name);
            room.players.Add(player);
        }
        var start = Btn("Start", roomPanel.transform, room.StartGame, "Start");
        // The start button is built hidden; Room receives its GameObject as startGameBtn.
        start.gameObject.SetActive(false);
        B.Set(room, "startGameBtn", start.gameObject);
        Btn("Close", roomPanel.transform, room.Close, "Close");
        Back(panel.transform, btn.OpenMainMenu);
        return panel;
    }

    static PanelScript Shop(Transform canvas, Transform templates)
    {
        var panel = Panel("Shop", canvas);
        var shop = panel.gameObject.AddComponent<NakamaShopManager>();
        // Page order matters: Tabs pairs page i with tab i, so index 0 is pieces, 1 is dice and 2
        // is coins. The components below are attached to those indexes.
        var pages = new[] { Panel("Pieces", panel.transform), Panel("Dice", panel.transform), Panel("Coins", panel.transform) };
        // This is an array of three nulls, so selecting a shop tab runs only that tab's ScaleUp
        // and, on the old one, ScaleDown.
        shop.tabGroup = Tabs(panel.transform, pages, new UnityAction[3]);

        // Pieces: ring and middle carousels, the preview, the total price on the apply button.
        var pieces = pages[0].gameObject.AddComponent<Shop_Pieces>();
        var preview = B.Obj("Preview", pages[0].transform).transform;
        B.Set(pieces, "ring", B.Image("Ring", preview));
        B.Set(pieces, "middle", B.Image("Middle", preview));
        var rings = B.Obj("Rings", pages[0].transform).transform;
        rings.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        var middles = B.Obj("Middles", pages[0].transform).transform;
        middles.gameObject.AddComponent<HorizontalLayoutGroup>().spacing = 20;
        B.Set(pieces, "RingsPlaceHolder", rings);
        B.Set(pieces, "MiddlesPlaceHolder", middles);
        // The four carousel buttons pass "left" or "right" to the ring or middle switcher.
        Btn("RingLeft", pages[0].transform, () => pieces.SwitchRing("left"), "<");
        Btn("RingRight", pages[0].transform, () => pieces.SwitchRing("right"), ">");
        Btn("MiddleLeft", pages[0].transform, () => pieces.SwitchMiddle("left"), "<");
        Btn("MiddleRight", pages[0].transform, () => pieces.SwitchMiddle("right"), ">");
        // Apply gets no label argument. Its text is the right-to-left child below, shown beside a
        // coin icon.
        var apply = Btn("Apply", pages[0].transform, pieces.Apply);
        B.Set(pieces, "ApplyButton", apply.gameObject);
        B.Set(pieces, "ApplyButtonText", Rtl("Text", apply.transform));
        B.Set(pieces, "coinIcon", B.Image("Coin", apply.transform, B.Sprite("coin")));
        B.Set(pieces, "ChoosenText", Rtl("Chosen", pages[0].transform, "انتخاب شده").gameObject);
        B.Set(pieces, "moveDuration", 0.3f);
        B.Set(pieces, "activeItemSize", new Vector2(260, 260));
        // The piece item template is 200 by 200 and drawn at half alpha, while the active item
        // size handed to Shop_Pieces is 260 by 260.
        var item = B.Image("Piece", templates).gameObject.AddComponent<PiecesContent>();
        item.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        item.image = item.GetComponent<Image>();
        item.image.color = new Color(1, 1, 1, .5f);
        var price = B.Obj("Price", item.transform);
        B.Image("Coin", price.transform, B.Sprite("coin"));
        item.PriceText = Rtl("Text", price.transform);
        B.Set(item, "PricePlaceHolder", price);
        B.Set(pieces, "content", item);

        // Dice: one item per dice skin with its price or "owned", buy/equip and inspect.
        var dice = pages[1].gameObject.AddComponent<Shop_Dice>();
        var top = B.Obj("Top", pages[1].transform).transform;
        // Top and Bottom markers sit 800 units above and below the page origin. Shop_Dice receives
        // them together with a speed of 2.
        top.localPosition = new Vector3(0, 800, 0);
        var bottom = B.Obj("Bottom", pages[1].transform).transform;
        bottom.localPosition = new Vector3(0, -800, 0);
        B.Set(dice, "endOfManitorUP", top);
        B.Set(dice, "endOfManitorBottom", bottom);
        B.Set(dice, "Speed", 2f);
        dice.contentPlaceHolder = B.Obj("Items", pages[1].transform).transform;
        var scroll = pages[1].gameObject.AddComponent<ScrollRect>();
        // The Items holder is cast to RectTransform, so that object must carry one. Every scroll
        // change then calls Shop_Dice.OnValueChange.
        scroll.content = (RectTransform)dice.contentPlaceHolder;
        scroll.onValueChanged.AddListener(dice.OnValueChange);
        var diceItem = B.Image("DiceItem", templates).gameObject.AddComponent<Dice_Content>();
        B.Set(diceItem, "background", diceItem.GetComponent<Image>());
        B.Set(diceItem, "equipedSprite", B.Sprite("diceEquipped"));
        B.Set(diceItem, "unEquipedSprite", B.Sprite("diceItem"));
        B.Set(diceItem, "NameText", Rtl("Name", diceItem.transform));
        B.Set(diceItem, "ContentPlaceHolder", B.Obj("Model", diceItem.transform).transform);
        Btn("Inspect", diceItem.transform, diceItem.Inspect, "Inspect");
        // Buy has no label argument either; its text is the PriceText child. Separate equipped and
        // unequipped background sprites go to Dice_Content.
        var buy = Btn("Buy", diceItem.transform, diceItem.Buy);
        B.Set(diceItem, "ApplyButton", buy.gameObject);
        B.Set(diceItem, "PriceText", Rtl("Text", buy.transform));
        B.Set(diceItem, "EquipText", Rtl("Equipped", diceItem.transform, "انتخاب شده").gameObject);
        dice.Content = diceItem;

        // Coin packs, bought through IAPShopManager and the billing service.
        IAP("Pack1", pages[2].transform, "Small pack", 500, 20000, "coins_500");
        IAP("Pack2", pages[2].transform, "Big pack", 2000, 60000, "coins_2000");

        // Both a click and the back key call shop.Back.
        Btn("Back", panel.transform, shop.Back, "Back").gameObject.AddComponent<BackBtnEvent>().onBackClick.AddListener(shop.Back);
        return panel;
    }

    static void IAP(string name, Transform parent, string title, int coin, int price, string sku)
    {
        // The button is made without a click action so that IAPButton can be added and configured
        // first, with its Click hooked up last.
        var b = Btn(name, parent, null);
        var iap = b.gameObject.AddComponent<IAPButton>();
        iap.title = title;
        iap.coin = coin;
        iap.price = price;
        iap.sku = sku;
        iap.titleText = B.Text("Title", b.transform);
        iap.coinText = B.Text("Coins", b.transform);
        iap.priceText = B.Text("Price", b.transform);
        b.onClick.AddListener(iap.Click);
    }

    static PanelScript Profile(Transform canvas, BtnFunction btn)
    {
        var panel = Panel("Profile", canvas);
        var profile = panel.gameObject.AddComponent<Profile>();
        var avatar = B.Obj("Avatar", panel.transform).transform;
        B.Set(profile, "ring", B.Image("Ring", avatar));
        B.Set(profile, "middle", B.Image("Middle", avatar));
        B.Set(profile, "dicePlaceHolder", B.Obj("Dice", panel.transform).transform);
        var name = B.Input("Name", panel.transform);
        // The name field starts non-interactable. Edit calls OnEditNameClick, and its
        // right-to-left label text is passed to Profile as editButtonText.
        name.interactable = false;
        B.Set(profile, "displayName", name);
        var edit = Btn("Edit", panel.transform, profile.OnEditNameClick);
        B.Set(profile, "editButtonText", Rtl("Text", edit.transform, "ویرایش"));
        B.Set(profile, "wins", Rtl("Wins", panel.transform));
        B.Set(profile, "losses", Rtl("Losses", panel.transform));
        Back(panel.transform, btn.OpenMainMenu);
        return panel;
    }

    static PanelScript Leaderboard(Transform canvas, Transform templates, BtnFunction btn)
    {
        var panel = Panel("Leaderboard", canvas);
        var board = panel.gameObject.AddComponent<LeaderboardManager>();
        var pages = new[] { Panel("Weekly", panel.transform), Panel("Global", panel.transform) };
        // Choosing Weekly calls FetchWeekly and choosing Global calls FetchGlobal. The same two
        // pages are also the holders the board uses for each list.
        B.Set(board, "TabGroup", Tabs(panel.transform, pages, new UnityAction[] { board.FetchWeekly, board.FetchGlobal }));
        B.Set(board, "weeklyPlaceHolder", pages[0].transform);
        B.Set(board, "globalPlaceHolder", pages[1].transform);
        B.Set(board, "remainigTime", Rtl("RemainingTime", panel.transform));
        // Row builds the same layout twice: one template for the other players' rows and one for
        // the player's own rank.
        B.Set(board, "leaderboardItem", Row("Row", templates));
        B.Set(board, "selfRankMudel", Row("OwnRow", templates));
        Back(panel.transform, btn.OpenMainMenu);
        return panel;
    }

    static LeaderboardItem Row(string name, Transform parent)
    {
        var row = B.Add<LeaderboardItem>(name, parent);
        // Every row has a rank, a two-part avatar (ring and middle), a user name and a score.
        B.Set(row, "rank", Rtl("Rank", row.transform));
        B.Set(row, "ring", B.Image("Ring", row.transform));
        B.Set(row, "middle", B.Image("Middle", row.transform));
        B.Set(row, "userName", Rtl("Name", row.transform));
        B.Set(row, "score", Rtl("Score", row.transform));
        return row;
    }

    static PanelScript News(Transform canvas, Transform templates, BtnFunction btn)
    {
        var panel = Panel("News", canvas);
        var news = panel.gameObject.AddComponent<MassageMenu>();
        var pages = new[] { Panel("News", panel.transform), Panel("Messages", panel.transform) };
        // Only the News tab has a select action; Messages gets null, so choosing it just scales
        // the tab. Only the News page is handed to MassageMenu as a holder.
        news.tabGroup = Tabs(panel.transform, pages, new UnityAction[] { news.ShowNews, null });
        B.Set(news, "massagePlaceHolder", pages[0].transform);
        var item = B.Add<Massage>("Massage", templates);
        B.Set(item, "date", Rtl("Date", item.transform));
        B.Set(item, "title", Rtl("Title", item.transform));
        B.Set(item, "massageText", Rtl("Text", item.transform));
        // The message template's "x" button calls the item's own OnClick.
        Btn("Close", item.transform, item.OnClick, "x");
        B.Set(news, "massage", item);
        Back(panel.transform, btn.OpenMainMenu);
        return panel;
    }

    static PanelScript Setting(Transform canvas)
    {
        var panel = Panel("Setting", canvas);
        var setting = panel.gameObject.AddComponent<Setting>();
        B.Set(setting, "SoundSelector", Switch("Sound", panel.transform, "On", "Off"));
        B.Set(setting, "LanguageSelector", Switch("Language", panel.transform, "فارسی", "English"));
        Btn("Apply", panel.transform, setting.Apply, "Apply");
        // This back button calls setting.Back rather than BtnFunction.OpenMainMenu, as the other
        // screens do.
        Back(panel.transform, setting.Back);
        return panel;
    }

    static Toggle Switch(string name, Transform parent, string onText, string offText)
    {
        // The handle starts at x = -40 with the handleOn sprite, and the status text reads onText,
        // so every switch is built showing its first state. SwitchToggle receives both sprites and
        // both texts.
        var toggle = B.Toggle(name, parent, true);
        var handle = B.Image("Handle", toggle.transform, B.Sprite("handleOn"));
        handle.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40, 0);
        var s = toggle.gameObject.AddComponent<SwitchToggle>();
        B.Set(s, "handlerRectTransform", handle.GetComponent<RectTransform>());
        B.Set(s, "handleImage", handle);
        B.Set(s, "handleOn", handle.sprite);
        B.Set(s, "handleOff", B.Sprite("handleOff"));
        B.Set(s, "status", Rtl("Status", toggle.transform, onText));
        B.Set(s, "statusOneText", onText);
        B.Set(s, "statusTwoText", offText);
        return toggle;
    }

    // A tab bar: one TabButton per page (its sibling index picks the page); onSelect[i] runs when tab i is chosen.
    static TabGroup Tabs(Transform parent, PanelScript[] pages, UnityAction[] onSelect)
    {
        // onSelect needs at least as many entries as pages, since onSelect[i] is read for each
        // page; a null entry simply adds no extra listener. Each tab object and its label take the
        // page's name, for example "Weekly".
        var group = B.Add<TabGroup>("Tabs", parent);
        group.tabIdle = B.Sprite("tabIdle");
        group.tabHover = B.Sprite("tabHover");
        group.tabActive = B.Sprite("tabActive");
        group.tabButtons = new List<TabButton>();
        group.Pages = new List<GameObject>();
        for (int i = 0; i < pages.Length; i++)
        {
            var tab = B.Image(pages[i].name, group.transform, group.tabIdle).gameObject.AddComponent<TabButton>();
            B.Text("Text", tab.transform, pages[i].name);
            tab.TabGroup = group;
            tab.backGround = tab.GetComponent<Image>();
            tab.BaseBackGroundRectTransform = tab.GetComponent<RectTransform>();
            B.Set(tab, "maxSize", 20f);
            // The events are replaced with fresh ones, so a tab's select action runs before its
            // ScaleUp, in the order they are added.
            tab.OnTabSelect = new UnityEvent();
            tab.OnTabDeselect = new UnityEvent();
            if (onSelect[i] != null) tab.OnTabSelect.AddListener(onSelect[i]);
            tab.OnTabSelect.AddListener(tab.ScaleUp);
            tab.OnTabDeselect.AddListener(tab.ScaleDown);
            group.tabButtons.Add(tab);
            group.Pages.Add(pages[i].gameObject);
        }
        return group;
    }

    static FindMatchBtn FindMatch(string name, Transform parent, MultiplayerManager.MatchType type, int cost, int prize)
    {
        // Only type a is labelled "2 players"; every other type reads "4 players".
        var b = Btn(name, parent, null, type == MultiplayerManager.MatchType.a ? "2 players" : "4 players");
        var find = b.gameObject.AddComponent<FindMatchBtn>();
        B.Set(find, "matchType", type);
        find.cost = cost;
        find.prize = prize;
        // The cost and prize texts show the plain numbers, for example "2000" and "7000" for
        // MatchC.
        B.Set(find, "costText", Rtl("Cost", b.transform, cost.ToString()));
        B.Set(find, "winPrizeText", Rtl("Prize", b.transform, prize.ToString()));
        b.onClick.AddListener(find.FindMatch);
        return find;
    }

    /// <summary>
    /// Panels are created inactive unless active is passed as true.
    /// </summary>
    static PanelScript Panel(string name, Transform parent, bool active = false) => B.Add<PanelScript>(name, parent, active);

    static RTLTextMeshPro Rtl(string name, Transform parent, string text = "")
    {
        // The text defaults to empty, so callers that fill it at run time can leave it out.
        var t = B.Add<RTLTextMeshPro>(name, parent);
        t.text = text;
        return t;
    }

    // A menu button: it plays the click sound (ButtonSound) as the menu's buttons do.
    static Button Btn(string name, Transform parent, UnityAction onClick, string label = null)
    {
        var b = B.Button(name, parent, onClick, label);
        // Every button made here gets ButtonSound, so menu buttons share the click sound.
        b.gameObject.AddComponent<ButtonSound>();
        return b;
    }

    // A screen's back button; Escape (the Android back key) does the same while it shows.
    static Button Back(Transform parent, UnityAction onClick)
    {
        var b = Btn("Back", parent, onClick, "Back");
        // The same action is bound to the click and to BackBtnEvent. The button is returned so
        // callers, such as the offline menu, can hide it or hand it on.
        b.gameObject.AddComponent<BackBtnEvent>().onBackClick.AddListener(onClick);
        return b;
    }
}
