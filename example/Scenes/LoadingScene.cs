// Scene 0 "Loading": the server objects kept across scenes (sign-in, popups, loading overlay, music,
// analytics), the connection error panel and the developer connection tools.
using System.Collections.Generic;
using Nakama.Helpers;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class LoadingScene
{
    public static void Build()
    {
        // The player's sign-in, multiplayer, error, popup, loading, music, click-sound and
        // analytics objects are all parented under this one ServerObjects transform.
        var server = B.Add<ServerObjects>("ServerObjects").transform;
        // Nakama starts on the Local connection data. The developer buttons further down can
        // switch it to the list's other entry.
        B.Add<NakamaManager>("Nakama", server).connectionData = GameAssets.Local;
        // The multiplayer manager receives the shared player data, inventory and skin assets from
        // GameAssets.
        var multiplayer = B.Add<MultiplayerManager>("Multiplayer", server);
        multiplayer.playerData = GameAssets.PlayerData;
        multiplayer.inventory = GameAssets.Inventory;
        multiplayer.skins = GameAssets.Skins;
        B.Add<ErrorHandler>("ErrorHandler", server);

        // The popup prefab: a template under an inactive holder, cloned by CustomPopUpManager.
        var templates = B.Obj("Templates", server, false).transform;
        var popup = B.Add<CustomPopUp>("PopUp", templates);
        popup.gameObject.AddComponent<PanelScript>();
        popup.title = B.Text("Title", popup.transform);
        popup.content = B.Text("Content", popup.transform);
        // Submit and cancel each get a button with a child Text for its label. The popup keeps
        // both the button's GameObject and that Text, so it can relabel or hide each one on its
        // own.
        var submit = B.Button("Submit", popup.transform, popup.Submit);
        popup.sobmitBtn = submit.gameObject;
        popup.submitText = B.Text("Text", submit.transform);
        var cancel = B.Button("Cancel", popup.transform, popup.Cancle);
        popup.cancleBtn = cancel.gameObject;
        popup.cancleText = B.Text("Text", cancel.transform);
        B.Add<CustomPopUpManager>("PopUps", server).customPopUp = popup;

        var loading = B.Add<Loading>("Loading", server);
        // The overlay panel is created inactive and holds only a placeholder "..." text. The
        // Loading component receives it under the name loadingPanel.
        var loadingPanel = B.Add<PanelScript>("Panel", loading.transform, false);
        B.Text("Text", loadingPanel.transform, "...");
        B.Set(loading, "loadingPanel", loadingPanel);

        var music = B.Add<BackgroundMusic>("Music", server);
        var tracks = new List<AudioSource>();
        // Each name yields one looping AudioSource whose clip is the lower-cased name plus
        // "Music", so "Menu" loads "menuMusic" and "Game" loads "gameMusic". The list reaches
        // BackgroundMusic in that order, menu first.
        foreach (var track in new[] { "Menu", "Game" })
        {
            var source = B.Add<AudioSource>(track, music.transform);
            source.clip = B.Clip(track.ToLower() + "Music");
            source.loop = true;
            tracks.Add(source);
        }
        B.Set(music, "audios", tracks);

        var click = B.Add<AudioSource>("ButtonSound", server);
        click.clip = B.Clip("click");
        // ButtonSound receives a one-element list holding the same source that carries the click
        // clip.
        B.Set(click.gameObject.AddComponent<ButtonSound>(), "audioSources", new List<AudioSource> { click });
        B.Add<GA>("GA", server);
        B.Add<AppMetricaInitializer>("AppMetrica", server);

        // GameSetting and the canvas sit at the scene root rather than under the server objects.
        B.Add<GameSetting>("GameSetting");
        var canvas = B.Obj("Canvas").transform;
        var btn = canvas.gameObject.AddComponent<BtnFunction>();
        B.Image("Logo", canvas, B.Sprite("logo"));

        var errors = canvas.gameObject.AddComponent<LoadingMenuErrorHandler>();
        // The error panel starts inactive. Retry calls back into LoadingMenuErrorHandler, and
        // Continue offline goes to the canvas's BtnFunction.
        var errorPanel = B.Add<PanelScript>("ErrorPanel", canvas, false);
        B.Set(errors, "errorPanel", errorPanel);
        B.Set(errors, "errorText", B.Text("Text", errorPanel.transform));
        B.Button("Retry", errorPanel.transform, errors.RetryConnecting, "Retry");
        B.Button("ContinueOffline", errorPanel.transform, btn.continueAsOffline, "Continue offline");

        // Developer tools: pick a server, sign in with a typed custom id, clear PlayerPrefs.
        var dev = B.Obj("Dev", canvas).transform;
        var select = dev.gameObject.AddComponent<SelectCustomServerConnection>();
        var serverName = B.Add<Text>("Server", dev);
        serverName.text = GameAssets.Local.name;
        // List order fixes the indexes: Server0 applies Local (index 0) and Server1 applies Second
        // (index 1). The name label starts on Local's name, matching the connection given to
        // Nakama above.
        B.Set(select, "connections", new List<NakamaConnectionData> { GameAssets.Local, GameAssets.Second });
        B.Set(select, "nameText", serverName);
        B.Button("Server0", dev, () => select.ApplyNewConnection(0), GameAssets.Local.name);
        B.Button("Server1", dev, () => select.ApplyNewConnection(1), GameAssets.Second.name);
        var custom = dev.gameObject.AddComponent<CustomConnect>();
        B.Set(custom, "field", B.Input("CustomId", dev));
        // Connect and ClearPrefs both call into the same CustomConnect, which holds the CustomId
        // input field.
        B.Button("Connect", dev, custom.Connect, "Connect");
        B.Button("ClearPrefs", dev, custom.ClearPlayerPrefs, "Clear PlayerPrefs");
    }
}
