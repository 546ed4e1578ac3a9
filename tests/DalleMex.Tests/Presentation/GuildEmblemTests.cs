/*
 * Checks that an emblem part picker given an empty list of symbol definitions can page forward and
 * back without throwing, and that it leaves its page text empty.
 */
using DalleMex.Presentation;
using DalleMex.Tests.OfflineGame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DalleMex.Tests.Presentation
{
    public class GuildEmblemTests
    {
        [Fact]
        public void APartPickerWithNoPartsPagesWithoutThrowing()
        {
            using (var run = OfflineGameRun.Rich())
            {
                // The part's icon and page text are bare components built here, so no prefab is
                // needed. Only the page text is read afterwards.
                var part = new GameObject("SymbolPart").AddComponent<EmblemPartBehaviour>();
                part.Icon = new GameObject("Icon").AddComponent<Image>();
                part.PageText = new GameObject("Page").AddComponent<TextMeshProUGUI>();

                // The GuildEmblems sheet holds no symbol part.
                part.SetData(run.Game.DefinitionsModel.GuildEmblemsDefModel.GetDefinitionsByType(EmblemType.symbol.ToString()),
                    new GameObject("Preview").AddComponent<Image>());
                part.OnNextClicked();
                part.OnPrevClicked();

                Assert.Equal(string.Empty, part.PageText.text);
            }
        }
    }
}
