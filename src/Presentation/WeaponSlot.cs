namespace DalleMex.Presentation
{
    using DalleMex.Common;
    using DalleMex.Game;
    using TMPro;
    using UnityEngine;

    /// <summary>
    ///  Represents weapon slot of summon list in top left corner.
    /// </summary>
    public class WeaponSlot : Behaviour, IRewardIcon
    {
        ////=======================================================================
        // Fields

        /// <summary>
        /// Backing field to property Icon.
        /// </summary>
        private WeaponIcon _weaponIcon;

        /// <summary>
        /// Gets container of Weapon icon.
        /// </summary>
        public Transform Container;

        /// <summary>
        /// Amount text for one Weapon collected.
        /// </summary>
        public TextMeshProUGUI AmountText;

        /// <summary>
        /// Gets game object.
        /// </summary>
        GameObject IRewardIcon.gameObject => gameObject;        

        /// <summary>
        /// Returns this to the pool
        /// </summary>
        public void ReturnToPool()
        {
            // The inner icon goes back to the pool first and the reference is cleared, so a slot
            // reused later acquires a fresh icon instead of holding one that now belongs to
            // someone else.
            PresentationContext.Pools.Return(_weaponIcon);
            _weaponIcon = null;
            PresentationContext.Pools.Return(this);
        }

        /// <summary>
        /// Sets the weapon data.
        /// </summary>
        /// <param name="weaponData">Weapon data.</param>
        /// <param name="amount">Amount for recruiting.</param>
        /// <param name="popup">Setting of popup to which open on click.</param>
        public void SetWeaponData(IWeaponDataReadOnly weaponData, long amount, Popup popup)
        {
            // One icon is acquired on first use and reused on later calls; ReturnToPool resets
            // this.
            if (_weaponIcon == null)
            {
                var pools = PresentationContext.Pools;
                _weaponIcon = pools.Acquire<WeaponIcon>(Container);
            }

            _weaponIcon.SetWeaponData(weaponData, popup);

            // The same emptiness rule as WeaponIcon.IsEmpty. Empty slots show no amount text.
            if (weaponData == null || weaponData.DefId == string.Empty || weaponData.def_id == 0)
            {
                AmountText.text = string.Empty;
            }
            else
            {
                // For example, an amount of 3 is shown as "3x".
                AmountText.text = amount + "x";
            }
        }

        /// <summary>
        /// Called when the slot is clicked.
        /// </summary>
        public void OnClicked()
        {
            // Throws a null reference if the slot is clicked before SetWeaponData has ever run.
            EventAggregator.Trigger(new WeaponIcon.OnClickedEvent
            {
                WeaponIcon = _weaponIcon,
                WeaponData = _weaponIcon.GetWeaponData()
            });
        }
    }
}
