using UnityEngine;

namespace HoneyClicker
{
    /// <summary>
    /// Plays the game's sounds through the AudioSource on the same object.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        public AudioClip clickClip;
        public AudioClip rankUpClip;
        public AudioClip sellClip;
        public AudioClip collectClip;

        private AudioSource source;

        private void Awake()
        {
            source = GetComponent<AudioSource>();
            UpdateVolume();
        }

        public void PlayClick()
        {
            source.PlayOneShot(clickClip);
        }

        public void PlayRankUp()
        {
            source.PlayOneShot(rankUpClip);
        }

        public void PlaySell()
        {
            source.PlayOneShot(sellClip);
        }

        /// <summary>
        /// Every case factory shares one collect sound.
        /// </summary>
        public void PlayCollect(int factoryId)
        {
            source.PlayOneShot(collectClip);
        }

        public void UpdateVolume()
        {
            source.volume = GameLoader.IsPlaySound() ? 1f : 0f;
        }
    }
}
