/*
 * Hero definitions. Parse runs each hero's own Parse against the shared DefinitionsModel, and the
 * model also returns filtered hero lists and icon asset names. The constructor builds a static
 * table of element icon names, one per element and icon type. The static GetElementIconId reads
 * that table, and GetAssetsToPreload lists it along with four profession badges.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class HeroDefModel : DefModel<HeroesDefData, HeroDefData>
    {
        private const string PROFESSION_BADGE_HUNTER = "HunterProfessionBadge";
        private const string PROFESSION_BADGE_CANNONEER = "CannoneerProfessionBadge";
        private const string PROFESSION_BADGE_SUPPORT = "SupportProfessionBadge";
        private const string PROFESSION_BADGE_FIGHTER = "FighterProfessionBadge";

        private readonly DefinitionsModel _definitionsModel;
        /// <summary>
        /// This table is static but rebuilt by each constructor, so the static icon lookups need at
        /// least one HeroDefModel to exist first.
        /// </summary>
        private static Dictionary<ElementType, Dictionary<ElementIconType, string>> _elementIconIds;


        public HeroDefModel(DefinitionsModel definitionsModel)
        {
            _definitionsModel = definitionsModel;
            _elementIconIds = new Dictionary<ElementType, Dictionary<ElementIconType, string>>();
            foreach (ElementType elementType in Enum.GetValues(typeof(ElementType)))
            {
                // None gets no entry, so asking for its icon throws KeyNotFoundException.
                if (elementType == ElementType.None)
                {
                    continue;
                }
                
                _elementIconIds.Add(elementType, new Dictionary<ElementIconType, string>());
                foreach (ElementIconType elementIcon in Enum.GetValues(typeof(ElementIconType)))
                {
                    // Names join the two enum names: an element X with icon type Full maps to
                    // "XFull".
                    string elementIconAssetName = $"{elementType}{elementIcon}";
                    _elementIconIds[elementType].Add(elementIcon, elementIconAssetName);
                }
            }
        }

        public override void Parse()
        {
            // This must run after the skills, weapons and constants models have loaded, because
            // each hero resolves its references through them.
            foreach (HeroDefData heroDefData in _table.Heroes)
            {
                heroDefData.Parse(_definitionsModel);
            }
        }

        public override List<string> GetAssetsToPreload()
        {
            var allIds = new List<string>();
            allIds.Add(PROFESSION_BADGE_HUNTER);
            allIds.Add(PROFESSION_BADGE_CANNONEER);
            allIds.Add(PROFESSION_BADGE_SUPPORT);
            allIds.Add(PROFESSION_BADGE_FIGHTER);
            // Yields the 4 badges plus one name per element (excluding None) per icon type.
            foreach (var byElementType in _elementIconIds.Values)
            {
                foreach (var elementIcon in byElementType.Values)
                {
                    allIds.Add(elementIcon);
                }
            }
            return allIds;
        }

        public List<HeroDefData> GetDefinitionsByFilter(string heroId, int stars, string element, string profession)
        {
            List<HeroDefData> heroDefinitionsFiltered = new List<HeroDefData>();
            foreach (HeroDefData heroDef in _table.Heroes)
            {
                // Each empty or zero filter matches anything: a null heroId, stars 3 and empty
                // element and profession return every 3-star hero tagged as player.
                if (string.IsNullOrEmpty(heroId) || heroId == heroDef.id)
                {
                    if (stars == 0 || stars == heroDef.stars)
                    {
                        if (string.IsNullOrEmpty(element) || element == heroDef.element)
                        {
                            if (string.IsNullOrEmpty(profession) || profession == heroDef.profession)
                            {
                                // This reads Tags, so Parse must have run first. Heroes without
                                // the player tag are never returned, whatever the filters.
                                if(heroDef.Tags.Contains(HeroTag.ToString(HeroTagEnum.player)))
                                    heroDefinitionsFiltered.Add(heroDef);
                            }
                        }
                    }
                }
            }

            return heroDefinitionsFiltered;
        }

        public static string GetElementIconId(ElementType elementType, ElementIconType elementIconType = ElementIconType.Full)
        {
            // Indexes directly, so None or a table not yet built throws instead of returning null.
            string icon = _elementIconIds[elementType][elementIconType];
            return icon;
        }
        
        public static string GetProfessionIconId(ProfessionType professionType)
        {
            string icon = null;
            // Mage uses the cannoneer badge, Ranger the hunter badge, Support the support badge
            // and Warrior the fighter badge. Any other value returns null.
            switch (professionType)
            {
                case ProfessionType.Mage:
                    icon = PROFESSION_BADGE_CANNONEER;
                    break;
                case ProfessionType.Ranger:
                    icon = PROFESSION_BADGE_HUNTER;
                    break;
                case ProfessionType.Support:
                    icon = PROFESSION_BADGE_SUPPORT;
                    break;
                case ProfessionType.Warrior:
                    icon = PROFESSION_BADGE_FIGHTER;
                    break;
            }
            return icon;
        }
    }
}
