using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class ItemDefModel : DefModel<ItemsDefData, ItemDefData>
    {
        private readonly DefinitionsModel _definitionsModel;

        public ItemDefModel(DefinitionsModel definitionsModel)
        {
            _definitionsModel = definitionsModel;
        }

        /// <summary>
        /// Uses the definitions overload, so types and stats are resolved. A table that is not
        /// loaded is only logged by the base Parse and left as it is.
        /// </summary>
        public override void Parse()
        {
            base.Parse();
            if (_table.Items == null)
            {
                return;
            }

            foreach (ItemDefData itemDefData in _table.Items)
            {
                itemDefData.Parse(_definitionsModel);
            }
        }
    }
}
