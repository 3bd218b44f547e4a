/*
 * Starts the OneSignal SDK when the scene starts and routes a tapped notification into the game.
 * Its additional data must carry an "Id" string that parses as a Guid: an empty Guid leads toward
 * the menu, and any other Guid leads to that game. If the intro has not been accepted yet, it is
 * skipped first, and loading a game is deferred into IntroManager's AfterStartAction. The static
 * cancel flag links the loading blocker's Cancel button to the later server reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using I2.Loc;
using garvoVo.Logic.CXG.Model;

public class OneSignalInit : MonoBehaviour
{
    void Start()
    {
        // InFocusDisplaying(None) keeps OneSignal from showing its own alert while the app is in
        // front; opened notifications go to HandleNotificationOpened.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER").InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None).HandleNotificationOpened(HandleNotificationOpened).EndInit();
    }
    private static bool cancel = false;

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> additionalData = payload.additionalData;
        // Reset on every opened notification, so a Cancel pressed during an earlier load does not
        // drop this reply.
        cancel = false;
        // A missing "Id" key, or a string that is not a Guid, throws here before any routing
        // happens.
        Guid gameid =  new Guid((string)additionalData["Id"]);
        if (gameid == System.Guid.Empty)
        {
            if(!IntroManager.Instance.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll");
                IntroManager.Instance.SkipAll();
                return;
            }
            else
                if(GameHolder.Instance.CurrentGameGuid == System.Guid.Empty)
                {
                    Debug.Log("OneSignal RunningClicked");
                    MenuScreenManager.Instance.RunningClicked();
                    return;
                }
                else
                {
                    Debug.Log("OneSignal RequestBacktoMenu");
                    MessageManager.Instance.RequestBackToMenu(true);
                    return;
                }
        }
        if (!IntroManager.Instance.acceptcontinue)
        {
            Debug.Log("OneSignal SkipAll and load game");
            IntroManager.Instance.SkipAll();
            // Runs after the skipped intro has started: opens play, shows a blocker whose Cancel
            // sets the flag, then fetches the game from the hub.
            IntroManager.Instance.AfterStartAction = () =>
            {
                MenuScreenManager.Instance.PlayClicked();
                LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"), ScriptLocalization.Get("Cancel"), () => 
                {
                    cancel = true;
                    LoadingBlockerManager.Instance.HideBlock(); 
                });


                var gameHub = MessageManager.GameHub;
                var signal = new garvoVo.BaseLogic.garvoVoMessaging.Signals.Games.GameSignal
                {
                    GameId = gameid
                };
                gameHub.Game(signal).Done((reply) =>
                {
                    // True when Cancel was pressed before the reply arrived; the reply is then
                    // ignored and nothing is stored.
                    if (cancel)
                    {
                        return;
                    }
                    LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));
                    GameHolder.Instance.Games[gameid] = new GameData<Game, Player, Statistics>();
                    GameHolder.Instance.Games[gameid].Data = reply.Game;

                    LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));
                    MenuScreenManager.Instance.ReloadGame(GameHolder.Instance.Games[gameid].Data);
                });
            };
            return;
        }
        // The intro has already been accepted, so this only switches when the notified game is not
        // the open one; otherwise nothing happens.
        if (GameHolder.Instance.CurrentGameGuid != gameid)
        {
            Debug.Log("OneSignal load game");
            MessageManager.Instance.RequestChangeGame(gameid);
        }
    }
}
