/*
 * Reads disassemble bonus reward rows, keyed by star count, and turns them into
 * HeroDissasembleBonusDefinition entries held by the shared DefinitionsModel. The constructor
 * registers the raw-row model with the definition storage under the DisassembleBonusReward name,
 * and OnStart converts whatever rows that model then holds. During conversion, each row's currency
 * string id is looked up in CurrencyDefModel and replaced by that currency's numeric def_id.
 */
using DalleMex.CatsApplication;
using SQLite4Unity3d;
using System;
using System.Collections.Generic;

namespace DalleMex.Game
{
    [Serializable]
    [TableAttribute("DisassembleBonusRewardDefData")]
    public class DisassembleBonusRewardDefData : Definition, IDefItem
    {
        /// <summary>
        /// Star count; it serves as both the string Id and the numeric DefId, so two rows with the
        /// same stars share both keys.
        /// </summary>
        public int stars;

        /// <summary>
        /// String id of a currency definition; HeroDisassembleBonusDefinition later replaces it
        /// with that currency's numeric def_id.
        /// </summary>
        public string currency_1_id = string.Empty;
        public int currency_1_amount = 0;

        public DisassembleBonusRewardDefData() { }

        public void Parse()
        {
            
        }

        public string Id
        {
            get { return stars.ToString(); }
        }

        public int DefId
        {
            get { return stars; }
        }
    }

    /// <summary>
    /// The DisassembleBonusReward list is exposed through Data, which is the row list DefModel
    /// works with.
    /// </summary>
    public struct DisassembleBonusRewardsDefData : DefData<DisassembleBonusRewardDefData>
    {
        public List<DisassembleBonusRewardDefData> DisassembleBonusReward;

        public List<DisassembleBonusRewardDefData> Data
        {
            get { return DisassembleBonusReward; }
            set { DisassembleBonusReward = value; }
        }
    }
    public class DefinitionTransformer
    {
        private readonly DefinitionsModel _definitionsModel;
        /// <summary>
        /// Holds the raw rows; it is registered with the definition storage in the constructor, so
        /// the storage is what fills it.
        /// </summary>
        private readonly DefModel<DisassembleBonusRewardsDefData, DisassembleBonusRewardDefData> DisassembleBonusRewardDefModel;

        public DefinitionTransformer(DefinitionsModel definitionsModel, DefinitionStorage definitionStorage)
        {
            _definitionsModel = definitionsModel;

            DisassembleBonusRewardDefModel = new DefModel<DisassembleBonusRewardsDefData, DisassembleBonusRewardDefData>();
            definitionStorage.AddModel(DefinitionId.DisassembleBonusReward.ToString(), DisassembleBonusRewardDefModel);
        }

        public void OnStart()
        {
            HeroDisassembleDefinition();
            HeroDisassembleBonusDefinition();
        }

        private void HeroDisassembleDefinition()
        {
            
        }
    
        private void HeroDisassembleBonusDefinition()
        {
            // Rows come from the model registered in the constructor; with no rows, an empty list
            // reaches LoadFromList.
            List<DisassembleBonusRewardDefData> definiton = DisassembleBonusRewardDefModel.GetDefinitions();
            List<HeroDissasembleBonusDefinition> data = new List<HeroDissasembleBonusDefinition>();

            foreach (var item in  definiton)
            {
                data.Add(new HeroDissasembleBonusDefinition
                {
                    currency_amount = item.currency_1_amount,
                    currency_id = _definitionsModel.CurrencyDefModel.GetDefinition(item.currency_1_id, false).def_id,
                    stars = item.stars
                });
            }

            // The converted list replaces the contents of the model that DefinitionsModel also
            // registers with tablesStorage under hero_disassemble_bonus.
            _definitionsModel.HeroDisassembleBonusDefinitions.LoadFromList(data);
        }
    }
}
