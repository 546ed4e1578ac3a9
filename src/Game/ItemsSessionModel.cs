using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Owns the player's item stacks, one entry per definition id.
    /// </summary>
    public class ItemsSessionModel : ISessionModel
    {
        private ItemsSessionData _sessionData;

        public ItemsSessionModel()
        {
            _sessionData = new ItemsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = (ItemsSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public ItemsSessionData GetData()
        {
            return _sessionData;
        }

        /// <summary>
        /// Returns null for an item the player never had.
        /// </summary>
        public ItemSessionData GetItemSessionData(int itemId)
        {
            foreach (ItemSessionData item in _sessionData.Items)
            {
                if (item.DefId == itemId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// An unknown item gets an entry first. A spend larger than the amount held is dropped, so
        /// amounts never go negative.
        /// </summary>
        public void AddAmount(int itemId, long amount)
        {
            ItemSessionData item = GetItemSessionData(itemId);
            if (item == null)
            {
                item = new ItemSessionData {DefId = itemId};
                _sessionData.Items.Add(item);
            }

            if (amount < 0 && -amount > item.Amount)
            {
                return;
            }

            item.Amount += amount;
        }

        /// <summary>
        /// Clears the list in place.
        /// </summary>
        public void Reset()
        {
            _sessionData.Items.Clear();
        }
    }
}
