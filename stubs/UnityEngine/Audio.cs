// Stand-in for the Unity engine's audio (AudioSource, AudioClip): no sound is made. A clip is a
// blank placeholder; a source that was told to play a clip counts as playing it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public sealed class AudioSource : Component
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = m_Clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
