/*
 * Switches between a locked image and an unlocked image for a hero. RefreshIcon activates one of
 * the two and deactivates the other, and Hide deactivates the whole object.
 */
using DalleMex.Common;
using DalleMex.Game;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class HeroLockBehaviour : Behaviour
	{
        public Image LockedImage;
        public Image UnlockedImage;
        private IHeroDataReadOnly _heroData;

        public void SetData(IHeroDataReadOnly heroData)
        {
        }

        /// <summary>
        /// true shows only LockedImage; false shows only UnlockedImage.
        /// </summary>
        private void RefreshIcon(bool locked)
        {
            LockedImage.gameObject.SetActive(locked);
            UnlockedImage.gameObject.SetActive(!locked);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
        }

        public void OnClicked()
        {
        }
    }
}
