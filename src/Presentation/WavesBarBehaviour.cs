/*
 * Maps the current wave and the total wave count onto a fixed array of wave markers. Markers past
 * the total are hidden. The rest are marked as finished, current, next or unstarted, with separate
 * looks for the final wave.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class WavesBarBehaviour : MonoBehaviour
    {
        public WaveBehaviour[] WavesBehaviour;

        public void SetWave(int currentWave, int totalWaves)
        {
            // The total must fit the marker array. If it does not, an error is logged and the
            // markers are left unchanged.
            if (totalWaves <= WavesBehaviour.Length)
            {
                // Index is 1-based, so it compares directly with currentWave and totalWaves.
                int index = 1;
                foreach (WaveBehaviour wave in WavesBehaviour)
                {
                    if (index > totalWaves)
                    {
                        wave.Hide();
                    }
                    else
                    {
                        wave.Show();

                        // Example with 5 markers and totalWaves 4: currentWave 2 gives Finished,
                        // Current, Next, Unstarted, hidden. currentWave 4 gives three Finished
                        // then LastUnfinished. currentWave 5 gives three Finished then
                        // LastFinished.
                        if (index < currentWave)
                        {
                            if (index == totalWaves)
                            {
                                wave.SetState(WaveState.LastFinished);
                            }
                            else
                            {
                                wave.SetState(WaveState.Finished);
                            }
                        }
                        else if (index == currentWave)
                        {
                            if (currentWave == totalWaves)
                            {
                                wave.SetState(WaveState.LastUnfinished);
                            }
                            else
                            {
                                wave.SetState(WaveState.Current);
                            }
                        }
                        else if (index == currentWave + 1)
                        {
                            wave.SetState(WaveState.Next);
                        }
                        else
                        {
                            wave.SetState(WaveState.Unstarted);
                        }
                    }

                    ++index;
                }
            }
            else
            {
                LogWrapper.Error("Trying to set wave ({0}) which is bigger than total available waves ({1})", currentWave, WavesBehaviour.Length);
            }
        }
    }
}
