/*
 * Display data for a dungeon stage: definition id, caption, optional HP text with a relative
 * float, and an icon sprite.
 */
namespace DalleMex.Presentation{
    using UnityEngine;

    public struct DungeonStageData
    {
        public string DefinitionId;
        public string Caption;
        public bool ShowHpSlider;
        public string Hp;
        public float HpRelative;
        public Sprite Icon;
    }
}
