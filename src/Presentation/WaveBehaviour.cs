/*
 * One wave marker with a panel for each state. SetState hides all six panels, then shows the one
 * for the given state; Next shows the Unstarted panel with the Next panel on top. A value that no
 * case handles leaves every panel hidden. Hide and Show toggle the whole marker and are used by
 * WavesBarBehaviour for waves beyond the total.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class WaveBehaviour : MonoBehaviour
    {
        public GameObject FinishedPanel;
        public GameObject CurrentPanel;
        public GameObject UnstartedPanel;
        public GameObject NextPanel;
        public GameObject LastPanel;
        public GameObject LastFinishedPanel;

        public void SetState(WaveState state)
        {
            // Everything is cleared first, so switching state never leaves the previous panel
            // visible.
            FinishedPanel.SetActive(false);
            CurrentPanel.SetActive(false);
            UnstartedPanel.SetActive(false);
            NextPanel.SetActive(false);
            LastPanel.SetActive(false);
            LastFinishedPanel.SetActive(false);

            switch (state)
            {
                case WaveState.Unstarted:
                    UnstartedPanel.SetActive(true);
                    break;
                case WaveState.Next:
                    // Next layers its own panel over the Unstarted look.
                    UnstartedPanel.SetActive(true);
                    NextPanel.SetActive(true);
                    break;
                case WaveState.Current:
                    CurrentPanel.SetActive(true);
                    break;
                case WaveState.LastUnfinished:
                    LastPanel.SetActive(true);
                    break;
                case WaveState.LastFinished:
                    LastFinishedPanel.SetActive(true);
                    break;
                case WaveState.Finished:
                    FinishedPanel.SetActive(true);
                    break;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
