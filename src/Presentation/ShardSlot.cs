/*
 * Wraps a pooled ShardIcon with its own amount label, count text, progress bar, full-progress
 * marker and amount panel. The icon is acquired into Container on first use and reused. The slot's
 * amount display comes from the same shard data the icon holds. The public RefreshAmount reads
 * that data back from the icon, so SetShardData must have run first.
 */
using DalleMex.Game;
using DalleMex.Pooler;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class ShardSlot : Behaviour, IRewardIcon
    {
        private ShardIcon _shardIcon;

        public Transform Container;
        public TextMeshProUGUI Amount;
        public TextMeshProUGUI FullAmountText;

        public TextMeshProUGUI AmountText;
        public Image ProgressImage;
        public GameObject ProgressFull;
        public GameObject AmountPanel;

        public void ReturnToPool()
        {
            PresentationContext.Pools.Return(_shardIcon);
            _shardIcon = null;
            PresentationContext.Pools.Return(this);
        }

        public void SetShardData(IShardDataReadOnly shardData, Popup popup)
        {
            if (_shardIcon == null)
            {
                var pool = PresentationContext.Pools;
                _shardIcon = pool.Acquire<ShardIcon>(Container);
            }

            _shardIcon.SetShardData(shardData, popup);

            if (shardData == null || shardData.IsEmpty())
            {
                Amount.text = string.Empty;
                ProgressImage.fillAmount = 0;
                FullAmountText.text = string.Empty;
                ProgressFull.gameObject.SetActive(false);
            }
            else
            {
                RefreshAmount(shardData);
            }

            // Each SetShardData call hides the amount panel. ShowAmountPanel shows it again and
            // hides the full marker.
            AmountPanel.gameObject.SetActive(false);
        }

        public void ShowAmountPanel()
        {
            ProgressFull.gameObject.SetActive(false);
            AmountPanel.gameObject.SetActive(true);
        }

        public void RefreshAmount()
        {
            RefreshAmount(_shardIcon.GetShardData());
        }

        private void RefreshAmount(IShardDataReadOnly shardData)
        {
            AmountText.text = shardData.GetAmount().ToString();
            Amount.text = shardData.GetAmount() + "/" + shardData.SummonAmount;
            // Uses the same clamp as ShardIcon. For example, 12 of 10 gives "12/10" and a progress
            // of 1.
            var progress = (float)shardData.GetAmount() / shardData.SummonAmount;
            if (progress > 1)
            {
                progress = 1;
            }

            ProgressImage.fillAmount = progress;

            // After the clamp, progress is exactly 1 when the amount is at least the summon
            // amount. The full marker then repeats the same text, such as "12/10".
            if (progress == 1f)
            {
                FullAmountText.text = Amount.text;
                ProgressFull.gameObject.SetActive(true);
            }
            else
            {
                FullAmountText.text = string.Empty;
                ProgressFull.gameObject.SetActive(false);
            }
        }

        public void ShowNotification()
        {
            _shardIcon.ShowNotification();
        }

        public void OnClicked()
        {
            EventAggregator.Trigger(new ShardIcon.OnClickedEvent
            {
                ShardIcon = _shardIcon,
                ShardData = _shardIcon.GetShardData()
            });
        }

        GameObject IRewardIcon.gameObject => gameObject;
    }
}
