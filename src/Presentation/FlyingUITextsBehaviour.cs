/*
 * Panel that shows floating UI texts: each open picks a placement, takes a FlyingUIText from the
 * shared UI pool, sets its text and animation, and returns it to the pool when its finished signal
 * fires. A container parents the text there at once; otherwise an anchored, viewport or local
 * position, given as 0..1 canvas fractions, is mapped to canvas units after the delay and clamped
 * on screen; otherwise the text flies up without repositioning. Canvas size and pivot offsets are
 * cached at game-context ready.
 */
using DG.Tweening;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class FlyingUITextsBehaviour : PanelBehaviour<FlyingUITextsBehaviour.FlyingUITextsPanelProperties> {

        public class FlyingUITextsPanelProperties : PanelProperties
        {
            public string Id;
            public string Text;
            public float Delay;
            public Vector2? Position;
            public Vector2? AnchoredPosition;
            /// <summary>
            /// Takes precedence over AnchoredPosition: ActivateView overwrites AnchoredPosition
            /// with its x and y and drops z.
            /// </summary>
            public Vector3? ViewportPosition;
            /// <summary>
            /// When set, beats every position field and Delay: the text is parented here at once
            /// and uses FadeInAndFadeOut.
            /// </summary>
            public Transform Container;
	    }

        public FlyingUIText FlyingUiTextPrefab;
        public Transform FlyingTextsContainer;
        public RectTransform CanvasRect;
        public Camera Camera;

        public const string Normal = "FlyingUIText";
        public const string LootReward = "FlyingUIRewardText";

        /// <summary>
        /// Distance from the canvas's left and bottom edges to its pivot, in canvas units; with
        /// pivot 0.5 on a 1080-wide canvas, ScreenXOffset is 540.
        /// </summary>
        private float ScreenXOffset;
        private float ScreenYOffset;
        private float ScreenWidth;
        private float ScreenHeight;


        public override void OnGameContextReady()
        {
            base.OnGameContextReady();
            PanelId = Panel.FlyingTexts;

            ScreenXOffset = CanvasRect.sizeDelta.x * CanvasRect.pivot.x;
            ScreenYOffset = CanvasRect.sizeDelta.y * CanvasRect.pivot.y;
            ScreenWidth = CanvasRect.sizeDelta.x;
            ScreenHeight = CanvasRect.sizeDelta.y;
        }

        protected override void ActivateView(FlyingUITextsPanelProperties properties)
        {
            base.ActivateView(properties);
            if (properties.ViewportPosition != null)
            {
                Vector3 viewportPosition = properties.ViewportPosition.Value;
                // Viewport 0..1 is passed on as a 0..1 fraction; ShowFlyingText maps it to
                // pivot-relative canvas units.
                properties.AnchoredPosition = new Vector2(viewportPosition.x, viewportPosition.y);
            }

            // Only the first matching branch runs, so Container beats any position, and a viewport
            // or anchored position beats Position.
            if (properties.Container != null)
            {
                ShowFlyingLootText(properties.Id, properties.Text, properties.Container);
            }
            else if (properties.AnchoredPosition != null)
            {
                ShowFlyingText(properties.Id, properties.Text, properties.AnchoredPosition.Value, properties.Delay, true);
            }
            else if (properties.Position != null)
            {
                ShowFlyingText(properties.Id, properties.Text, properties.Position.Value, properties.Delay, false);
            }
            else
            {
                ShowFlyingText(properties.Id, properties.Text, properties.Delay);
            }

        }

        private void ShowFlyingText(string id, string text, float delay = 0f)
        {

		    DelayedCall.To(() =>
		    {
                var flyingText = GetFlyingTextInstance(id);
                flyingText.SetText(text);
                flyingText.FadeInFlyUpAndFadeOut();
                flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
			}, delay);
		}

        /// <summary>
        /// The position is mapped to canvas units inside the delayed call, so both anchored and
        /// local positions are given as 0..1 fractions of the canvas.
        /// </summary>
        private void ShowFlyingText(string id, string text, Vector2 position, float delay = 0f, bool isAnchored = false)
        {

            DelayedCall.To(() =>
            {
                var flyingText = GetFlyingTextInstance(id);
                var xOffset = ScreenXOffset;
                var yOffset = ScreenYOffset;
                var rect = flyingText.GetComponent<RectTransform>();
                // Maps fractions to canvas units measured from the pivot: on a 1080x1920 canvas
                // with pivot 0.5, (0.5, 1) gives (0.5*1080-540, 0*1920+960) = (0, 960), the top
                // centre, while y of 0 gives -960, the bottom.
                position = new Vector2(position.x * ScreenWidth - ScreenXOffset, (position.y - 1) * ScreenHeight + ScreenYOffset);
                Debug.Log((Vector3)position);
                if (isAnchored)
                {
                    // Anchored placement moves the text from FlyingTextsContainer onto the canvas
                    // so anchoredPosition is set within the canvas.
                    flyingText.transform.SetParent(CanvasRect);
                    rect.anchoredPosition = position;
                }
                else
                {
                    flyingText.transform.localPosition = position;
                }

                Vector2 flyingTextPosition = rect.anchoredPosition;

                // Keeps the whole text on screen using half its maximum size: with xOffset 540 and
                // half-width 100, an x of -500 becomes -440, putting its left edge on the canvas
                // edge.
                if (flyingTextPosition.x + xOffset - flyingText.HalfOfMaxWidth < 0) flyingTextPosition = new Vector2(-xOffset + flyingText.HalfOfMaxWidth, flyingTextPosition.y);
                if (flyingTextPosition.x + xOffset + flyingText.HalfOfMaxWidth > ScreenWidth) flyingTextPosition = new Vector2(ScreenWidth - xOffset - flyingText.HalfOfMaxWidth, flyingTextPosition.y);
                if (flyingTextPosition.y + yOffset - flyingText.HalfOfMaxHeight < 0) flyingTextPosition = new Vector2(flyingTextPosition.x, -yOffset + flyingText.HalfOfMaxHeight);
                if (flyingTextPosition.y + yOffset + flyingText.HalfOfMaxHeight > ScreenHeight) flyingTextPosition = new Vector2(flyingTextPosition.x, ScreenHeight - yOffset - flyingText.HalfOfMaxHeight);

                rect.anchoredPosition = flyingTextPosition;

                flyingText.SetText(text);
                flyingText.FadeInFlyUpAndFadeOut();
                flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
            }, delay);
        }

        private void ShowFlyingLootText(string id, string text, Transform container)
        {

            var flyingText = GetFlyingTextInstance(id);
            flyingText.transform.SetParent(container);
            flyingText.SetText(text);
            flyingText.FadeInAndFadeOut();
            flyingText.SignalOnFinished.AddOnce(OnFlyingTextFinished);
        }

        private FlyingUIText GetFlyingTextInstance(string id)
        {
            var instance = PresentationContext.Pools.FlyingTextPool.AcquireUI(id);
            // Passing false keeps the prefab's local position, rotation and scale under the
            // container instead of preserving its world placement.
            instance.transform.SetParent(FlyingTextsContainer,false);
            return instance;
        }

        private void OnFlyingTextFinished(FlyingUIText flyingUiText)
        {
            PresentationContext.Pools.FlyingTextPool.ReturnUI(flyingUiText);
        }

        /// <summary>
        /// Averages the four world corners to get the rect's centre and projects it through the
        /// camera, giving x and y from 0 to 1 across the view, with z as depth; fits
        /// ViewportPosition.
        /// </summary>
        public static Vector3 GetViewportPosition(RectTransform rect, Camera Camera)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
           
            Vector3 centerPosition = (corners[0] + corners[1] + corners[2] + corners[3]) / 4;

            var viewportPosition = Camera.WorldToViewportPoint(centerPosition);

            return viewportPosition;
        }


    }
}
