/*
 * Plays a list of clips in order, wrapping back to the first after the last. Play with a list
 * stores it and advances to the next node. Tick advances again whenever the source is not playing.
 * Playing a single clip fades the source out first if something is already playing.
 */
using System.Collections.Generic;
using DG.Tweening;
using DalleMex.CatsApplication;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class MusicPlayer : Behaviour, ITickable
    {
        [SerializeField] private AudioSource _audioSource;
        private LinkedList<AudioClip> _audioClips;
        private LinkedListNode<AudioClip> _currentAudioClipNode;
        private const float FadeDuration = 0.1f;

        public void Play(AudioClip audioClip)
        {
            if (_audioSource.isPlaying)
            {
                // DOFade is a DG.Tweening extension; the clip is swapped only when the fade to
                // zero completes.
                _audioSource.DOFade(0, FadeDuration).OnComplete(() =>
                {
                    _audioSource.clip = audioClip;
                    _audioSource.Play();
                });
            }
            else
            {
                _audioSource.clip = audioClip;
                _audioSource.Play();
            }
        }

        public void Play(LinkedList<AudioClip> audioClips)
        {
            _audioClips = audioClips;
            PlayNextInLinkedList();
        }

        private void PlayNextInLinkedList()
        {
            // With a list A, B the node goes from null to A, from A to B, and from B, whose Next
            // is null, back to First (A).
            _currentAudioClipNode = _currentAudioClipNode?.Next ?? _audioClips.First;
            Play(_currentAudioClipNode.Value);
        }

        public void DoFade(float value, float duration)
        {
            // A zero duration sets the volume immediately instead of starting a tween.
            if (duration == 0f)
            {
                _audioSource.volume = value;
            }
            else
            {
                _audioSource.DOFade(value, duration);
            }
        }

        public void Tick()
        {
            // Tick stays idle until a list has been given, so a player used only with single clips
            // never advances on its own.
            if (!_audioSource.isPlaying && _audioClips != null)
            {
                PlayNextInLinkedList();
            }
        }
    }
}
