/*
 * Plays UI and positional sound effects through a registered SoundManagerBehaviour, and every
 * playback path is gated on Enabled. GenericAudioClipFileNames maps a small set of clip keys to
 * asset file names. The key overloads resolve a name, the string overloads load the clip from the
 * asset manager, and the AudioClip overloads do the playing. As with music, sound is active only
 * when enabled and not muted for a video reward, and settings made before registration are applied
 * once a behaviour registers. The spatial methods play from an AudioSource on the target object,
 * routed through the behaviour's mixer group.
 */
using Game.Behaviour;
using UnityEngine;
using UnityEngine.Audio;


namespace Game.Presentation.Managers
{
    public static class GenericAudioClipFileNames
    {
        /// <summary>
        /// Built once in the static constructor; only popup_open and popup_close have names, so
        /// every other key resolves to null.
        /// </summary>
        private static System.Collections.Generic.Dictionary<GenericAudioClip, string> _fileNames;

        /// <summary>
        /// Returns null for unmapped keys, and the key-based play methods treat that as nothing to
        /// play.
        /// </summary>
        public static string GetFileName(GenericAudioClip clip)
        {
            if (!_fileNames.ContainsKey(clip))
            {
                return null;
            }

            return _fileNames[clip];
        }

        static GenericAudioClipFileNames()
        {
            _fileNames = new System.Collections.Generic.Dictionary<GenericAudioClip, string>
            {
                {GenericAudioClip.popup_open, "UI_open"},
                {GenericAudioClip.popup_close, "UI_close"},
            };
        }
    }

    public class SoundManager
    {
        public readonly PresentationContext Context;

        private bool _enabled;
        private bool _videoRewardMute;

        public bool Enabled
        {
            // True only when a behaviour is registered and reports sound as active, whatever the
            // stored flag says.
            get => this.ActiveBehaviour != null && ActiveBehaviour.IsSoundActive();
            set
            {
                _enabled = value;
                UpdateBehaviourActive();
            }
        }

        protected SoundManagerBehaviour ActiveBehaviour { get; private set; }

        public SoundManager(PresentationContext context)
        {
            Context = context;
        }

        public void SetVideoRewardMute(bool value)
        {
            _videoRewardMute = value;
            UpdateBehaviourActive();
        }

        private void UpdateBehaviourActive()
        {
            // A missing or destroyed behaviour is skipped; the flags stay stored for
            // RegisterBehaviour to apply later.
            if (!ActiveBehaviour) return;

            ActiveBehaviour.SetSoundsActive(_enabled && (!_videoRewardMute));
        }

        public void RegisterBehaviour(SoundManagerBehaviour behaviour)
        {
            ActiveBehaviour = behaviour;
            UpdateBehaviourActive();
        }

        public void PlayAudioClip(GenericAudioClip key)
        {
            var fileName = GenericAudioClipFileNames.GetFileName(key);

            if (fileName == null)
            {
                return;
            }

            this.PlayAudioClip(fileName);
        }

        public void PlayAudioClip(string fileName)
        {
            var clip = Context.AssetManager.GetAudioClip(fileName);

            // A missing asset logs a warning under the Audio tag and plays nothing.
            if (clip == null)
            {
                Log.Warning("Clip file not found: " + fileName, "Audio");
                return;
            }

            this.PlayAudioClip(clip);
        }

        public void PlayAudioClip(AudioClip audioClip)
        {
            if (!Enabled)
            {
                return;
            }

            AssertActiveBehaviourExists();

            ActiveBehaviour.PlaySound(audioClip);
        }

        public void PlayAudioClipSpatial(GenericAudioClip key, GameObject target, bool loop = false)
        {
            var fileName = GenericAudioClipFileNames.GetFileName(key);

            if (fileName == null)
            {
                return;
            }

            this.PlayAudioClipSpatial(fileName, target, loop);
        }

        public void PlayAudioClipSpatial(string fileName, GameObject target, bool loop = false)
        {
            if (!Enabled)
            {
                return;
            }

            // Reuses the target's AudioSource or adds one, so each target has a single source, and
            // assigning a new clip here replaces whatever that source was playing.
            AudioSource audioSource = target.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = target.AddComponent<AudioSource>();
            }

            // Sends the source's output through the mixer group exposed by the registered
            // behaviour.
            audioSource.outputAudioMixerGroup = ActiveBehaviour.MixerGroup;
            audioSource.clip = this.Context.AssetManager.GetAudioClip(fileName);
            audioSource.loop = loop;
            audioSource.Play();
        }

        public void PlayAudioClipSpatial(AudioClip clip, GameObject target, bool loop = false)
        {
            if (!Enabled)
            {
                return;
            }

            AudioSource audioSource = target.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = target.AddComponent<AudioSource>();
            }

            audioSource.outputAudioMixerGroup = ActiveBehaviour.MixerGroup;
            audioSource.clip = clip;
            audioSource.loop = loop;
            audioSource.Play();
        }

        public void PlayOneShotSpatial(GenericAudioClip key, GameObject target)
        {
            var fileName = GenericAudioClipFileNames.GetFileName(key);

            if (fileName == null)
            {
                return;
            }

            this.PlayOneShotSpatial(fileName, target);
        }

        /// <summary>
        /// PlayOneShot layers the clip on the shared source without changing its assigned clip, so
        /// a looping clip started by PlayAudioClipSpatial keeps playing.
        /// </summary>
        public void PlayOneShotSpatial(string fileName, GameObject target)
        {
            if (!Enabled)
            {
                return;
            }

            AudioSource audioSource = target.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = target.AddComponent<AudioSource>();
            }

            audioSource.outputAudioMixerGroup = ActiveBehaviour.MixerGroup;
            // Routed through the same mixer group as the other spatial methods before the one-shot
            // is played.
            audioSource.PlayOneShot(this.Context.AssetManager.GetAudioClip(fileName));
        }

        private void AssertActiveBehaviourExists()
        {
            if (ActiveBehaviour == null)
            {
                throw new System.NullReferenceException("Sound Manager Behaviour does not exist");
            }
        }
    }
}
