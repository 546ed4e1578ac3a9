/*
 * Starts the AnimationViewer preset inside the test process rather than as a separate player. It
 * prepares the build folder, points Resources and Application paths at it, registers and loads the
 * first scene, and then drives the viewer's lists, slot, scale slider and animation panel
 * directly. It also requires that no exception was logged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalleMex.AnimationViewer;
using DalleMex.Presentation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace DalleMex.Tests.Tools
{
    public class AnimationViewerTests
    {
        [Fact]
        public void TheViewerListsThePrefabsAndAnimatesTheHeroPlacedInASlot()
        {
            // The player's start, in this process: the buttons are clicked from here.
            string folder = Player.Prepare("AnimationViewer");
            // These static paths are set before scene 0 loads, so the scene's behaviours see the
            // prepared build and its persistent data folder.
            Resources.Root = Path.Combine(folder, "Build", "Resources");
            Application.dataPath = Path.Combine(folder, "Build");
            Application.persistentDataPath = Path.Combine(folder, "Build", "PersistentData");
            Directory.CreateDirectory(Application.persistentDataPath);
            var exceptions = new List<string>();
            Application.LogCallback onLog = (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    exceptions.Add(condition + stackTrace);
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                Program.RegisterScenes();
                SceneManager.LoadScene(0);
                // Ninety frames is three seconds at 1/30 s, giving the lists time to fill before
                // they are searched.
                Step(90);

                CatsList cats = Object.FindObjectOfType<CatsList>();
                WeaponsList weapons = Object.FindObjectOfType<WeaponsList>();
                List<CatButton> catButtons = cats.CatButtonsContainer.GetComponentsInChildren<CatButton>().ToList();
                // Both the button order and the labels are checked.
                Assert.Equal(new[] { "archer", "healer", "knight", "ogre", "shade", "wizard" }, catButtons.Select(b => b.Text.text));
                Assert.Equal(new[] { "bow", "club", "staff", "sword", "wand" },
                    weapons.WeaponButtonsContainer.GetComponentsInChildren<WeaponButton>().Select(b => b.Text.text));

                catButtons.Single(b => b.Text.text == "knight").OnClicked();
                SlotSelector slots = Object.FindObjectOfType<SlotSelector>();
                UnitAnimator knight = slots.SelectedHeroUiContainer.GetUnitAnimator();
                Assert.StartsWith("knight", knight.name);
                Assert.Equal(1f, slots.SelectedHeroUiContainer.GetScale());
                // The scale panel's step of 0.1 covers scales up to 5.
                ScalePanel scalePanel = Object.FindObjectOfType<ScalePanel>();
                // A maxValue of 50 at a step of 0.1 gives the top scale of 5, so scale equals
                // slider value times 0.1.
                Assert.Equal(50f, scalePanel.Slider.maxValue);
                // Dragging the slider to 20 scales the hero to 2.
                scalePanel.Slider.value = 20;
                // 20 × 0.1 = 2, compared to three decimal places to allow for float rounding.
                Assert.Equal(2f, slots.SelectedHeroUiContainer.GetScale(), 3);
                Assert.Equal("Scale: 2", scalePanel.Text.text);

                Object.FindObjectOfType<AnimationPanel>().PlayGotHit();
                Assert.True(knight.GetComponent<Animator>().IsTriggerSet("gotHit"));
                Assert.Empty(exceptions);
            }
            finally
            {
                // The log handler is removed first. Then every GameObject is destroyed, so the
                // loaded scene does not carry over into later tests in the same process.
                Application.logMessageReceived -= onLog;
                foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
                {
                    Object.DestroyImmediate(go);
                }
            }
        }

        private static void Step(int frames)
        {
            for (int frame = 0; frame < frames; frame++)
            {
                Runtime.Step(1f / 30f);
            }
        }
    }
}
