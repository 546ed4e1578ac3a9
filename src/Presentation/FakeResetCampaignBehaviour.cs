/*
 * Opens this popup with no properties whenever a fake campaign reset show is requested over the
 * event aggregator, and shows an empty currencies bar as it opens. The go button closes it through
 * the close-button path. The loop kind is set once the game context is ready.
 */
using DalleMex.Common;
using UnityEngine;

namespace DalleMex.Presentation
{
  public partial class FakeResetCampaignBehaviour : LoopBehaviour<PopupProperties>
  {
    public override void OnGameContextReady()
    {
      base.OnGameContextReady();
      CoreLoop = CoreLoop.FakeResetCampaign;
    }

    protected override void RegisterEvents()
    {
      base.RegisterEvents();
      {
        EventAggregator.Register<OnResetFakeCampaignShowRequestedEvent>(OnResetCampaignShowRequested);
      }
    }

    protected override void UnregisterEvents()
    {
      base.UnregisterEvents();
      {
        EventAggregator.Unregister<OnResetFakeCampaignShowRequestedEvent>(OnResetCampaignShowRequested);
      }
    }

    private void OnResetCampaignShowRequested(OnResetFakeCampaignShowRequestedEvent evt)
    {
      // The show request carries no data, so the view is opened with null properties.
      ActivateView(null);
    }

    protected override void OnActivateStarted(PopupProperties properties)
    {
      base.OnActivateStarted(properties);

      ShowNoCurrencies();
    }

    protected override void Localize()
    {
      base.Localize();
    }

    public void OnGoClicked()
    {
      OnCloseButtonClicked();
    }
  }
}
