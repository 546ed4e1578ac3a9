/*
 * Styles the hero detail view for one element. It looks up the element definition by the enum's
 * name and shows that element's scene objects. It then tints the name, element and level texts
 * with the definition's hex colour and loads the element icon and background sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using DalleMex.Game;

namespace DalleMex.Presentation {
public class HeroDetailElementBehaviour : Behaviour {
    public HeroDetailElementalObjects HeroDetailElementalObjects;

    public TextMeshProUGUI HeroNameText;
    public TextMeshProUGUI ElementText;
    public TextMeshProUGUI LevelText;
    public Image ElementImage;
    public Image ElementBgImage;
    public Image LevelBgImage;
    public Image StandBgImage;
    
    public void DrawHeroElement(ElementType elementType, string elementIcon) {
        string element = elementType.ToString();

        ElementDefData data = DefinitionsModel.ElementDefModel.GetDefinition(element);

        HeroDetailElementalObjects.Show(elementType);
        
        ElementText.text = data.name;
        HeroNameText.color = HexColor.hexToColor(data.color);
        ElementText.color = HeroNameText.color;
        LevelText.color = HeroNameText.color;

        ElementImage.sprite = AssetModel.GetSprite(elementIcon);
        // The same line background sprite is used behind both the element label and the level.
        ElementBgImage.sprite = AssetModel.GetSprite(data.line_bg);
        LevelBgImage.sprite = AssetModel.GetSprite(data.line_bg);
        StandBgImage.sprite = AssetModel.GetSprite(data.stand_image);
    }
}
}
