/*
 * Shows one app mail entry in a list. SetMailData stores the mail and fills the sender label, sent
 * date, unread marker, selection highlight and expiry text, and a click hands the stored mail to
 * other listeners through the event aggregator.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Multiplayer;
using TMPro;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class AppMailBehaviour : Behaviour
    {
        private AppMailData _appMailData;

        public Image SelectedImage;
        public Image NotificationImage;
        public Image IconImage;

        public TextMeshProUGUI RecipientNameText;
        public TextMeshProUGUI DateText;
        public TextMeshProUGUI ExpiresText;
        public TextMeshProUGUI ExpiresValueText;

        /// <summary>
        /// The notification image shows only while the mail is unseen. The selected flag comes from
        /// the caller and is not tracked here.
        /// </summary>
        public void SetMailData(AppMailData appMailData, bool selected)
        {
            _appMailData = appMailData;
            
            RecipientNameText.text = "System Mail";
            DateText.text = TimeUtils.FormatDate(appMailData.SentAt);
            NotificationImage.gameObject.SetActive(!_appMailData.Seen);
            SelectedImage.gameObject.SetActive(selected);
            
            double timeDiff = 0;
            // A negative difference is clamped to 0 before it is cast to int for formatting.
            if (timeDiff < 0)
            {
                timeDiff = 0;
            }
            ExpiresValueText.text = TimeUtils.FormatExpiresTime((int)timeDiff);

        }

        protected override void Localize()
        {
            base.Localize();
            ExpiresText.text = "Expires in";
        }

        public void OnAppMailClicked()
        {
            EventAggregator.Trigger(new OnAppMailClickedEvent
            {
                AppMailData = _appMailData
            });
        }

        public struct OnAppMailClickedEvent : IEvent
        {
            public AppMailData AppMailData;
        }
    }
}
