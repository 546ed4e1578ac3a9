/*
 * Loads the element table and turns it into damage-bonus lookups. Each ElementDefData row names an
 * element and gives the bonus that element gets against each of the five elements. Parse builds
 * one lookup keyed by ElementType and one keyed by strings for callers that work with names. Asset
 * names from every row are offered for preloading.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;
using Shared.Utils;

namespace DalleMex.Game
{
    [Serializable]
    public class ElementDefData : Definition, IDefItem
    {
        /// <summary>
        /// Parse converts this id with ToEnum, so it must correspond to an ElementType member.
        /// </summary>
        public string Id => id;
        public int DefId => def_id;

        public string id;
        public int def_id;
        public string name = string.Empty;
        public string icon = string.Empty;
        public string background = string.Empty;
        public string full = string.Empty;
        public string frame = string.Empty;
        public string color = string.Empty;
        public string line_bg = string.Empty;
        public string stand_image = string.Empty;

        /// <summary>
        /// Bonus this row's element gets when hitting the named element; Parse copies it into both
        /// lookups.
        /// </summary>
        public float bonus_dmg_fire;
        public float bonus_dmg_water;
        public float bonus_dmg_metal;
        public float bonus_dmg_sun;
        public float bonus_dmg_moon;

        public void Parse()
        {
        }
    }

    public class ElementDefModel : DefModel<ElementsDefData, ElementDefData>
    {
        /// <summary>
        /// Outer key is the attacking row's element, inner key the target element; each inner table
        /// has exactly the five elements Fire, Water, Metal, Sun and Moon.
        /// </summary>
        private Dictionary<ElementType, Dictionary<ElementType, float>> _elementBonuses;
        /// <summary>
        /// Same values keyed by the row id and then by the target element's enum name.
        /// </summary>
        private Dictionary<string, Dictionary<string, float>> _elementBonusesString;

        public ElementDefModel()
        {
        }
        
        /// <summary>
        /// Rebuilds both tables from scratch, and a repeated element id makes Dictionary.Add throw.
        /// For example, a row with id Fire and bonus_dmg_water 0.5 makes GetElementalBonus(Fire,
        /// Water) return 0.5.
        /// </summary>
        public override void Parse()
        {
            _elementBonuses = new Dictionary<ElementType, Dictionary<ElementType, float>>();
            _elementBonusesString = new Dictionary<string, Dictionary<string, float>>();
            foreach (var ele in _table.Elements)
            {
                var dict = new Dictionary<ElementType, float>();

                dict.Add(ElementType.Fire, ele.bonus_dmg_fire);
                dict.Add(ElementType.Water, ele.bonus_dmg_water);
                dict.Add(ElementType.Metal, ele.bonus_dmg_metal);
                dict.Add(ElementType.Sun, ele.bonus_dmg_sun);
                dict.Add(ElementType.Moon, ele.bonus_dmg_moon);
                _elementBonuses.Add(ele.id.ToEnum<ElementType>(), dict);
                
                var dict2 = new Dictionary<string, float>();

                dict2.Add(ElementType.Fire.ToString(), ele.bonus_dmg_fire);
                dict2.Add(ElementType.Water.ToString(), ele.bonus_dmg_water);
                dict2.Add(ElementType.Metal.ToString(), ele.bonus_dmg_metal);
                dict2.Add(ElementType.Sun.ToString(), ele.bonus_dmg_sun);
                dict2.Add(ElementType.Moon.ToString(), ele.bonus_dmg_moon);
                _elementBonusesString.Add(ele.id, dict2);
            }
        }
        
        /// <summary>
        /// Six asset names per row, with name and color left out; fields that were never set are
        /// added as empty strings, and a missing table gives an empty list.
        /// </summary>
        public override List<string> GetAssetsToPreload()
        {
            List<string> preload = new List<string>();
            if(_table.Elements != null)
            {
                foreach (ElementDefData ele in _table.Elements)
                {
                    preload.Add(ele.icon);
                    preload.Add(ele.background);
                    preload.Add(ele.full);
                    preload.Add(ele.frame);    
                    preload.Add(ele.line_bg);
                    preload.Add(ele.stand_image);
                }
            }
            return preload;
        }

        /// <summary>
        /// Requires Parse first; a source element with no row, or None as the target, throws
        /// KeyNotFoundException.
        /// </summary>
        public float GetElementalBonus(ElementType from, ElementType to)
        {
            return _elementBonuses[from][to];
        }

        /// <summary>
        /// Returns the table itself, not a copy, so callers share it with this model.
        /// </summary>
        public Dictionary<string, Dictionary<string, float>> GetElementBonusesString()
        {
            return _elementBonusesString;
        }
    }

    [Serializable]
    public struct ElementsDefData: DefData<ElementDefData>
    {
        public List<ElementDefData> Elements;
        
        /// <summary>
        /// Data is the DefData view of Elements; reading and writing either one affects the other.
        /// </summary>
        public List<ElementDefData> Data
        {
            get => Elements;
            set => Elements = value;
        }
    }
}
