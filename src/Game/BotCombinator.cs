/*
 * Builds the candidate lists that BotGenerator draws from. The constructor indexes the definitions
 * model: it keeps only heroes and weapons tagged for players, records hero ids with their
 * definitions and element and profession filters, and groups weapon ids by profession into
 * Combinations.WeaponsForProfession. Init then takes one specifier array per slot for each side.
 * It expands each hero slot into concrete hero ids and copies weapon specifiers through unchanged.
 * PrecalculateUnitDatas separately builds a UnitData for every indexed hero at one level, keyed by
 * hero id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleMex.FightCore;
using DalleMex.Presentation;
using Shared.Utils;

namespace DalleMex.Game
{
    public class BotCombinator
    {
        /// <summary>
        /// Static, seeded with 1 and shared by all instances. It is used only for the instance and
        /// player ids in GetUnitData.
        /// </summary>
        private static readonly MRandom _random;
        public BotCombinations Combinations;
        //results
        private List<string[]> _left;
        private List<string[]> _leftWeapons;
        private List<string[]> _right;
        private List<string[]> _rightWeapons;
        private DefinitionsModel _definitionsModel;

        static BotCombinator()
        {
            _random = new MRandom {Seed = 1};
        }

        private List<string> _allHeroIds = new List<string>();
        private List<string> _allElements = new List<string>();
        private List<string> _allProfessions = new List<string>();

        private Dictionary<string, HeroDefData> _heroDefDatas = new Dictionary<string, HeroDefData>();
        /// <summary>
        /// Keys are the five elements added in PrepareDefinitionData. A hero whose element is not
        /// among them makes the indexer throw.
        /// </summary>
        private Dictionary<ElementType, List<string>> _filterElement = new Dictionary<ElementType, List<string>>(); //array id of hero
        private Dictionary<ProfessionType, List<string>> _filterProfession = new Dictionary<ProfessionType, List<string>>(); //array id of hero
        /// <summary>
        /// Holds a hero-id list for every element and profession pair.
        /// </summary>
        private Dictionary<ElementType, Dictionary<ProfessionType, List<string>>> _filterElementProfession = new Dictionary<ElementType, Dictionary<ProfessionType, List<string>>>(); //array id of hero


        /// <summary>
        /// Public so BotGenerator can test whether a weapon specifier is an exact id and read its
        /// quality and profession.
        /// </summary>
        public List<string> _allWeaponIds = new List<string>();
        public Dictionary<string, WeaponDefData> _weaponDefDatas = new Dictionary<string, WeaponDefData>();

        public BotCombinator(DefinitionsModel definitionsModel)
        {
            _definitionsModel = definitionsModel;
            Combinations = new BotCombinations();

            // Indexing happens during construction, so the definitions model must already hold its
            // hero and weapon definitions.
            PrepareDefinitionData();
        }

        private void PrepareDefinitionData()
        {
            //prepare heroes
            //create filters for element
            _filterElement.Add(ElementType.Fire, new List<string>());
            // The element and profession sets are fixed here, and they define which single-value
            // specifiers Process recognises.
            _filterElement.Add(ElementType.Water, new List<string>());
            _filterElement.Add(ElementType.Metal, new List<string>());
            _filterElement.Add(ElementType.Moon, new List<string>());
            _filterElement.Add(ElementType.Sun, new List<string>());
            
            //create filters for profession
            _filterProfession.Add(ProfessionType.Mage, new List<string>());
            _filterProfession.Add(ProfessionType.Warrior, new List<string>());
            _filterProfession.Add(ProfessionType.Ranger, new List<string>());
            _filterProfession.Add(ProfessionType.Support, new List<string>());
            
            //create filters for element and profession
            foreach (var filterElementKey in _filterElement.Keys)
            {
                // Runs after both single filters exist, so each of the 5 elements gets an empty
                // list for each of the 4 professions: 20 lists in all.
                Dictionary<ProfessionType, List<string>> professionDict =
                    new Dictionary<ProfessionType, List<string>>();

                foreach (var professionKey in _filterProfession.Keys)
                {
                    professionDict.Add(professionKey, new List<string>());
                }

                _filterElementProfession.Add(filterElementKey, professionDict);
            }
            
            //create elements array
            foreach (var elementType in _filterElement.Keys)
            {
                // Names come from ToString, so they match the exact enum member names that Process
                // compares against.
                _allElements.Add(elementType.ToString());
            }
            
            //create profession array
            foreach (var professionKey in _filterProfession.Keys)
            {
                _allProfessions.Add(professionKey.ToString());
                // Every profession gets a weapon list up front, so a key exists even when no
                // weapon uses that profession.
                Combinations.WeaponsForProfession.Add(professionKey, new List<string>());
            }

            //collect heroes definition data for selecting valid heroes for predefined set
            List<HeroDefData> heroDefDatas = _definitionsModel.HeroDefModel.GetDefinitions();
            // Definitions without an id or without the player tag are skipped and cannot appear in
            // any filter.
            foreach (HeroDefData defData in heroDefDatas)
            {
                //get hero id from data
                string heroId = defData.id;

                //skip if hero id is null
                if (string.IsNullOrEmpty(heroId))
                {
                    continue;
                }

                // Tags is checked for the string form of the player tag.
                if (!defData.Tags.Contains(HeroTag.ToString(HeroTagEnum.player)))
                {
                    //bot can use only player heroes
                    continue;
                }

                //we have a valid id so add it to the list
                _allHeroIds.Add(heroId);
                // Add throws ArgumentException if two definitions share an id.
                _heroDefDatas.Add(heroId, defData);
                
                //get element and profession of hero
                ElementType element = Shared.Utils.ExtensionMethods.ToEnum<ElementType>(defData.element);
                // Both strings must be exact enum names or ToEnum throws. The filter indexers then
                // require one of the prepared keys.
                ProfessionType profession = Shared.Utils.ExtensionMethods.ToEnum<ProfessionType>(defData.profession);

                //fill filters
                _filterElement[element].Add(heroId);
                _filterProfession[profession].Add(heroId);
                _filterElementProfession[element][profession].Add(heroId);
            }

            //now also do it for weapon
            List<WeaponDefData> weaponDefDatas = _definitionsModel.WeaponsDefModel.GetDefinitions();
            foreach (var weaponDefData in weaponDefDatas)
            {
                string weaponId = weaponDefData.id_weapon;
                //skip if weapon id is null
                if (string.IsNullOrEmpty(weaponId))
                {
                    continue;
                }

                // Weapons use the same player-tag rule as heroes.
                if (!weaponDefData.Tags.Contains(HeroTag.ToString(HeroTagEnum.player)))
                {
                    //bot can use only player weapons
                    continue;
                }

                _allWeaponIds.Add(weaponId);
                _weaponDefDatas.Add(weaponId, weaponDefData);
                // A weapon whose ProfessionType is outside the four prepared keys makes this
                // indexer throw.
                Combinations.WeaponsForProfession[weaponDefData.ProfessionType].Add(weaponId);
            }
        }
        
        /// <summary>
        /// Each call builds new UnitData objects for every indexed hero and draws fresh ids from
        /// the static generator.
        /// </summary>
        public Dictionary<string, UnitData> PrecalculateUnitDatas(int level, PresentationContext presentationContext)
        {
            Dictionary<string, UnitData> unitDatas = new Dictionary<string, UnitData>();
            foreach (var heroId in _allHeroIds)
            {
                UnitData unitData = GetUnitData(heroId, level, presentationContext);
                unitDatas.Add(heroId, unitData);
            }
            return unitDatas;
        }

        private UnitData GetUnitData(string unitId, int level, PresentationContext presentationContext)
        {
            HeroDefData heroDefData  = _definitionsModel.HeroDefModel.GetDefinition(unitId);
            
            HeroSessionData hsd = new HeroSessionData();
            // The ids are random for each call, drawn by Int from 0 to 10000000 and from 0 to
            // 10000.
            hsd.InstId = _random.Int(0, 10000000);
            hsd.PlayerId = _random.Int(0, 10000);
            hsd.DefId = heroDefData.def_id;
            hsd.Level = level;
                       
            IHeroDataReadOnly hero = presentationContext.GameContext.HeroModelReadOnly.CreateHeroData(heroDefData, hsd, true);
                       
            UnitData unitData = Presentation.FightUtils.HeroData2UnitData(hero, false);
            return unitData;
        }

        /// <summary>
        /// Each list holds one specifier array per slot. The level parameters are accepted here,
        /// but they are not applied within Init.
        /// </summary>
        public void Init(
            List<string[]> left,
            List<string[]> right,
            List<string[]> leftWeapons,
            List<string[]> rightWeapons,
            int leftLevel,
            int rightLevel,
            int weaponLevel)
        {
            _left = left;
            _right = right;
            _leftWeapons = leftWeapons;
            _rightWeapons = rightWeapons;
            //prepare combinations
            for (int i = 0; i < _left.Count; i++)
            {
                // Empty slot lists are created first so that Process and ProcessWeapons can index
                // combinations[i] directly.
                Combinations.Left.Add(new List<string>());
                Combinations.LeftWeapon.Add(new List<string>());
            }

            for (int i = 0; i < _right.Count; i++)
            {
                Combinations.Right.Add(new List<string>());
                Combinations.RightWeapon.Add(new List<string>());
            }

            //start combining
            Process(_left, Combinations.Left);
            // Hero slots are expanded before weapons are copied. The two sides are handled
            // independently.
            Process(_right, Combinations.Right);
            ProcessWeapons(_leftWeapons, Combinations.LeftWeapon);
            ProcessWeapons(_rightWeapons, Combinations.RightWeapon);
            
        }

        /// <summary>
        /// Expands each slot's specifier array into concrete hero ids, appended to combinations[i].
        /// A single value can be None, Random, a hero id, an element or a profession. Several
        /// values must be either all hero ids or a set of filters that all have to match.
        /// </summary>
        private void Process(List<string[]> list, List<List<string>> combinations)
        {
            for (int i = 0; i < list.Count; i++)
            {
                string[] array = list[i];
                int length = array.Length;
                // An empty slot array stops the whole Init with an exception.
                if (length == 0)
                {
                    //don't support empty slot
                    throw new Exception("Empty slot");
                }
                
                // A single value is tested in this order, so a hero id that also equals an element
                // or profession name counts as a hero id.
                if (length == 1)
                {
                    string value = array[0];
                    //special value
                    if (value == "None")
                    {
                        // None is kept as the literal string, so BotGenerator can draw it as a
                        // slot's hero id.
                        combinations[i].Add(value);
                    } 
                    else if (value == "Random")
                    {
                        // Random adds every player hero, in definition order.
                        combinations[i].AddRange(_allHeroIds);
                    }
                    else if (_allHeroIds.Contains(value))
                    {
                        combinations[i].Add(value);
                    } 
                    else if (_allElements.Contains(value))
                    {
                        // An element adds the heroes prepared in that element's filter.
                        combinations[i].AddRange(_filterElement[Shared.Utils.ExtensionMethods.ToEnum<ElementType>(value)]);
                    } 
                    else if (_allProfessions.Contains(value))
                    {
                        combinations[i].AddRange(_filterProfession[Shared.Utils.ExtensionMethods.ToEnum<ProfessionType>(value)]);
                    }
                    else
                    {
                        //tags are not supported
                    }
                }
                else
                {
                    //length 2 and more
                    //prepare to have high quality list of heroes
                    if (_allHeroIds.Contains(array[0]))
                    {
                        //heroes
                        for (int j = 0; j < length; j++)
                        {
                            // A first entry that is a hero id makes this an explicit list. A later
                            // entry that is not a hero id throws, and repeated ids stay in the
                            // list, which adds weight to them.
                            if (_allHeroIds.Contains(array[j]))
                            {
                                combinations[i].Add(array[j]);
                            }
                            else
                            {
                                throw new Exception("Can't mix ids with tags/elements/professions");
                            }
                        }
                    }
                    else
                    {
                        // Starts from all heroes and narrows down. Each entry removes the heroes
                        // that fail it, so the entries combine with AND. Example: [Fire, Mage]
                        // keeps only heroes whose element string is "Fire" and whose profession
                        // string is "Mage".
                        List<string> combineList = combinations[i];
                        combineList.AddRange(_allHeroIds);
                        //we have either element/profession in array
                        for (int j = 0; j < length; j++)
                        {
                            if (_allElements.Contains(array[j]))
                            {
                                //filter elements
                                for (int k = combineList.Count - 1; k >= 0; k--)
                                {
                                    // The loop iterates backwards so that RemoveAt does not shift
                                    // indices still to be visited. The check compares the raw
                                    // definition strings.
                                    if (_heroDefDatas[combineList[k]].element != array[j])
                                    {
                                        combineList.RemoveAt(k);
                                    }
                                }
                            } else if (_allProfessions.Contains(array[j]))
                            {
                                //filter profession
                                for (int k = combineList.Count - 1; k >= 0; k--)
                                {
                                    if (_heroDefDatas[combineList[k]].profession != array[j])
                                    {
                                        combineList.RemoveAt(k);
                                    }
                                }
                            }
                            else
                            {
                                //filter tag
                                string tag = array[j];
                                // Any entry that is not an element or profession is treated as a
                                // tag. A tag no hero carries removes every candidate and leaves
                                // the slot empty.
                                for (int k = combineList.Count - 1; k >= 0; k--)
                                {
                                    if (!_heroDefDatas[combineList[k]].Tags.Contains(tag))
                                    {
                                        combineList.RemoveAt(k);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies weapon specifiers as written, one list per slot. An empty array leaves an empty
        /// list here, unlike Process, which throws.
        /// </summary>
        private void ProcessWeapons(List<string[]> list, List<List<string>> combinations)
        {
            for (int i = 0; i < list.Count; i++)
            {
                string[] array = list[i];
                int length = array.Length;
                for (int j = 0; j < length; j++)
                {
                    // Strings are not validated here. BotGenerator decides later whether each one
                    // is Random, an id or a quality.
                    combinations[i].Add(array[j]);
                }
            }
        }
    }
}
