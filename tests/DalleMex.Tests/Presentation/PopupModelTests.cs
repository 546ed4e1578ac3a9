/*
 * Checks PopupModel's scene-backed opening. A popup's open request is only raised once its scene
 * has loaded, and this is observed through the event aggregator and SceneManager.
 */
using System.Collections.Generic;
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class PopupModelTests
    {
        [Fact]
        public void APopupOpensOnceItsSceneLoadsAndASecondOpenWhilePendingIsDropped()
        {
            using (var run = OfflineGameRun.Rich())
            {
                var opened = new List<Popup>();
                run.Presentation.EventAggregator.Register<PopupBehaviour<PopupProperties>.OnPopupOpenRequestedEvent>(e => opened.Add(e.PopupId));

                // Victory is requested while Mails is still pending. Only Mails may open, and
                // Victory's scene must never load.
                run.Presentation.PopupModel.OpenPopup<PopupProperties>(Popup.Mails);
                run.Presentation.PopupModel.OpenPopup<PopupProperties>(Popup.Victory);
                // This is read before any frame is stepped, so it proves that opening waits for
                // the scene load.
                bool openedBeforeLoad = opened.Count > 0;
                run.Step(() => opened.Count > 0);
                // Thirty more frames (one second at 1/30 s) give any kept Victory request time to
                // surface before the asserts.
                for (int frame = 0; frame < 30; frame++)
                {
                    Runtime.Step(1f / 30f);
                }

                Assert.False(openedBeforeLoad);
                Assert.Equal(new[] { Popup.Mails }, opened);
                Assert.True(SceneManager.GetSceneByName("Mails").isLoaded);
                Assert.False(SceneManager.GetSceneByName("Victory").isLoaded);
            }
        }

        [Fact]
        public void APopupWhoseSceneWasUnloadedLoadsItAgainOnTheNextOpen()
        {
            using (var run = OfflineGameRun.Rich())
            {
                var opened = new List<Popup>();
                run.Presentation.EventAggregator.Register<PopupBehaviour<PopupProperties>.OnPopupOpenRequestedEvent>(e => opened.Add(e.PopupId));
                run.Presentation.PopupModel.OpenPopup<PopupProperties>(Popup.CampaignResetAnimation);
                run.Step(() => opened.Count == 1);

                // Unloading through the ScenesLoader and waiting until the scene reports unloaded
                // makes the second open start with no scene.
                run.Presentation.ScenesLoader.Unload("CampaignResetAnimation");
                run.Step(() => !SceneManager.GetSceneByName("CampaignResetAnimation").isLoaded);
                run.Presentation.PopupModel.OpenPopup<PopupProperties>(Popup.CampaignResetAnimation);
                // This is read straight after the second open, before stepping, so it proves the
                // reopen also waits for a fresh load.
                bool openedBeforeLoad = opened.Count > 1;
                run.Step(() => opened.Count > 1);

                Assert.False(openedBeforeLoad);
                Assert.True(SceneManager.GetSceneByName("CampaignResetAnimation").isLoaded);
            }
        }
    }
}
