/*
 * Plays clips as one-shots on its AudioSource, so a new sound does not stop one already playing.
 */
using UnityEngine;

namespace DalleMex.Presentation
{
    public class SoundPlayer : Behaviour
    {
        [SerializeField] private AudioSource _audioSource;

        public void Play(AudioClip audioClip)
        {
            _audioSource.PlayOneShot(audioClip);
        }
    }
}
