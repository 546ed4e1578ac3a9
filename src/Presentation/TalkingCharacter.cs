/*
 * Shows one character with a speech bubble on the left or right, then waits for a click that
 * dispatches an optional callback and closes. Text is fitted by trying three text fields in order.
 * The chosen index picks both the visible bubble and its sprite from the talk, shout or think set.
 */
using DalleMex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
    public class TalkingCharacter : PopupBehaviour<TalkingCharacter.TalkingCharacterProperties>
    {
        public class TalkingCharacterProperties : PopupProperties
        {
            public string CharacterPrefabId;
            public string WeaponId;
            public string Text;
            public bool IsLeft;
            public float Scale;
            public bool IsMindcontrolled;
            public string BubbleType;
            public Signal Callback;
        }

        /// <summary>
        /// Indexed by size option 0 to 2, like the bubble and text arrays, so each array needs at
        /// least three entries.
        /// </summary>
        public Sprite[] BubbleSizesTalk;
        public Sprite[] BubbleSizesShout;
        public Sprite[] BubbleSizesThink;
        
        public Transform Left;
        public Transform Right;

        public HeroUIContainer CharacterContainerLeft;
        public HeroUIContainer CharacterContainerRight;

        public TextMeshProUGUI[] LeftTexts;
        public TextMeshProUGUI[] RightTexts;

        public Image[] LeftBubbles;
        public Image[] RightBubbles;

        private Signal _callback;

        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PopupId = Popup.TalkingCharacter;
        }

        protected override void OnActivateStarted(TalkingCharacterProperties properties)
        {
            base.OnActivateStarted(properties);
            
            Show(properties.CharacterPrefabId, properties.WeaponId, properties.Text, properties.IsLeft, properties.IsMindcontrolled, properties.Scale, properties.Callback, properties.BubbleType);
        }

        /// <summary>
        /// Only the chosen side is shown and its character drawn; the other side is hidden.
        /// </summary>
        private void Show(string characterPrefabId, string weaponId, string text, bool isLeft, bool isMindcontrolled, float scale, Signal callback, string bubbleType)
        {
            _callback = callback;
            TextMeshProUGUI[] texts;
            Image[] bubbles;

            if (isLeft)
            {
                texts = LeftTexts;
                bubbles = LeftBubbles;
                
                Left.gameObject.SetActive(true);
                Right.gameObject.SetActive(false);
                CharacterContainerLeft.ShowHero(characterPrefabId, weaponId, null, isMindcontrolled);
                CharacterContainerLeft.SetScale(scale, 0f);
            }
            else
            {
                texts = RightTexts;
                bubbles = RightBubbles;
                
                Right.gameObject.SetActive(true);
                Left.gameObject.SetActive(false);
                CharacterContainerRight.ShowHero(characterPrefabId, weaponId, null, isMindcontrolled);
                CharacterContainerRight.SetScale(scale, 0f);
            }

            // If texts[0] holds the text on one line, option 0 is used; if texts[1] lays it out in
            // exactly two lines, option 1; otherwise texts[2] gets it and option 2 is used.
            // ForceMeshUpdate makes lineCount reflect the new text immediately. Example: text
            // wrapping to three lines in texts[1] picks option 2.
            int option = 0;
            texts[0].text = text;
            texts[0].ForceMeshUpdate(true);
            if (texts[0].textInfo.lineCount == 1)
            {
                option = 0;
            }
            else
            {
                texts[1].text = text;
                texts[1].ForceMeshUpdate(true);
                if (texts[1].textInfo.lineCount == 2)
                {
                    option = 1;
                }
                else
                {
                    texts[2].text = text;
                    option = 2;
                }
            }

            // Any value other than "talk" or "shout", null included, uses the think sprites.
            Sprite[] sprites;
            if (bubbleType == "talk")
            {
                sprites = BubbleSizesTalk;
            }
            else if (bubbleType == "shout")
            {
                sprites = BubbleSizesShout;
            }
            else //think
            {
                sprites = BubbleSizesThink;
            }

            bubbles[option].sprite = sprites[option];

            // Only the bubble at the chosen index stays visible.
            for (int i = 0; i < bubbles.Length; i++)
            {
                bubbles[i].gameObject.SetActive(option == i);
            }
        }

        /// <summary>
        /// The callback may be null; it is dispatched before the popup closes.
        /// </summary>
        public void OnClicked()
        {
            _callback?.Dispatch();
            DeactivateView(true);
        }
    }
}
