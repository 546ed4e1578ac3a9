/*
 * Switches background music between city and campaign playlists. Both players start their looping
 * clip lists once the game context is ready, and campaign is muted at once. Showing the city HUD
 * fades city in. Opening any loop fades city out and fades campaign in only for the campaign loop.
 * When the campaign loop starts closing, campaign fades out.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class MusicManager : Behaviour
    {
        [SerializeField] private MusicPlayer City;
        [SerializeField] private MusicPlayer Campaign;
        [SerializeField] private List<AudioClip> CityClips;
        [SerializeField] private List<AudioClip> CampaignClips;
        private const float FadeDuration = 0.1f;

        public override void AfterGameContextReady()
        {
            base.AfterGameContextReady();
            City.Play(new LinkedList<AudioClip>(CityClips));
            Campaign.Play(new LinkedList<AudioClip>(CampaignClips));
            // A zero duration sets the volume directly instead of tweening, so the campaign
            // playlist runs silently from the start.
            Campaign.DoFade(0, 0);
        }
           
        
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
          
            EventAggregator.Register<CityBehaviour.ShowHudEvent>(OnCityShown);
            EventAggregator.Register<OnLoopOpenCompletedEvent>(OnLoopOpened);
            EventAggregator.Register<OnLoopCloseStartedEvent>(OnLoopClose);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
         
            EventAggregator.Unregister<CityBehaviour.ShowHudEvent>(OnCityShown);
            EventAggregator.Unregister<OnLoopOpenCompletedEvent>(OnLoopOpened);
            EventAggregator.Unregister<OnLoopCloseStartedEvent>(OnLoopClose);
        }

        
        private void OnCityShown(CityBehaviour.ShowHudEvent evt)
        {
            City.DoFade(1, FadeDuration);
        }

        private void OnLoopOpened(OnLoopOpenCompletedEvent evt)
        {
            City.DoFade(0, FadeDuration);
            
            // For loops other than Campaign both players end up silent until the next ShowHudEvent
            // fades the city back in.
            if (evt.CoreLoop == CoreLoop.Campaign)
            {
                Campaign.DoFade(1, FadeDuration);
            }
        }
        
        private void OnLoopClose(OnLoopCloseStartedEvent evt)
        {
            if (evt.CoreLoop == CoreLoop.Campaign)
            {
                Campaign.DoFade(0, FadeDuration);
            }
        }
    }
}
