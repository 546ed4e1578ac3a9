/*
 * Describes one player icon definition and the table that holds them, and gives the definition
 * model a list of assets to preload. The table's PlayerIcons list is also exposed as Data, so
 * generic definition code and this file read the same list. GetAssetsToPreload walks that list and
 * collects each icon string in table order.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class PlayerIconDefData : Definition, IDefItem
    {
        public int id;
        public string icon;
        public int unlocked_by_hero;
        public int unlocked_by_level;
        public string animated;

        public string Id => id.ToString();
        public int DefId => id;

        public void Parse()
        {
        }
    }

    [Serializable]
    public struct PlayerIconsDefData : DefData<PlayerIconDefData>
    {
        public List<PlayerIconDefData> PlayerIcons;

        public List<PlayerIconDefData> Data
        {
            get => PlayerIcons;
            set => PlayerIcons = value;
        }
    }

    public class PlayerIconsDefModel : DefModel<PlayerIconsDefData, PlayerIconDefData>
    {
        public override List<string> GetAssetsToPreload()
        {
            List<string> assets = new List<string>();
            // A table with no icon list yields an empty preload list instead of failing.
            if (_table.PlayerIcons != null)
            {
                foreach (var playerIconDefData in _table.PlayerIcons)
                {
                    assets.Add(playerIconDefData.icon);
                }
            }

            return assets;
        }
    }
}
