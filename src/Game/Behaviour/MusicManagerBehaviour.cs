using Definitions.Game;
using DalleMex.Common;
using Game.Presentation;
using UnityEngine;

namespace Game.Behaviour
{
    /// <summary>
    /// Plays the playlist's sounds one after another, from the first again after the last, while
    /// the behaviour is enabled.
    /// </summary>
    public class MusicManagerBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public MusicPlaylistDefinition Playlist;

        private AudioSource _audioSource;
        private int _soundIndex = -1;

        private void Awake()
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
            _audioSource.loop = false;
            Context.MusicManager.RegisterBehaviour(this);
        }

        public void SetActive(bool active)
        {
            enabled = active;
        }

        private void Update()
        {
            if (!_audioSource.isPlaying)
            {
                PlayNextSound();
            }
        }

        private void OnDisable()
        {
            _audioSource.Stop();
        }

        private void PlayNextSound()
        {
            var soundList = Playlist.SoundList;
            if (soundList == null || soundList.Count == 0)
            {
                return;
            }

            _soundIndex = (_soundIndex + 1) % soundList.Count;
            // A sound without a clip is skipped; the next frame tries the one after it.
            AudioClip clip = Context.AssetManager.GetAudioClip(soundList[_soundIndex]);
            if (clip == null)
            {
                return;
            }

            _audioSource.clip = clip;
            _audioSource.Play();
        }
    }
}
