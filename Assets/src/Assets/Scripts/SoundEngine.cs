/*
 * Drives the Wwise sound engine from game events. A single lazily created instance loads the
 * Global bank, restores the saved master volume and subscribes to settings, sound, adventure and
 * combat signals on its first Initialize call. Adventure start and resume signals set a running
 * flag, and abandon, pause and complete signals clear it. Room sounds are only posted while that
 * flag is set. Room, combat and music changes become Wwise events, triggers or Music_States
 * values, all posted on the game object handed to Initialize.
 */
namespace Assets.Scripts
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using NortaTec.Adventures.Data;
    using NortaTec.Adventures.Data.AdventureModels;
    using NortaTec.Adventures.Settings;
    using NortaTec.Adventures.Signals;
    using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
    using NortaTec.Adventures.Systems.Combat;
    using NortaTec.Adventures.Systems.Combat.Interfaces;
    using UnityEngine;

    using AdventureSignals = NortaTec.Adventures.Signals.AdventureSignals;

    public class SoundEngine
    {
        #region constants

        public const string MasterVolumeKey = "MasterVolume";

        #endregion

        #region Private fields

        private float m_sfxVolume;
        private float m_musicVolume;
        private float m_voiceVolume;
        private GameObject m_akGameObject;
        /// <summary>
        /// Guards the one-time setup in Initialize, so banks are not reloaded and signal listeners
        /// are not added twice.
        /// </summary>
        private bool m_initialized;
        private bool m_musicSystemStarted;
        /// <summary>
        /// Room-change and combat-end handling do nothing while this is false.
        /// </summary>
        private bool m_adventureRunning;
        private static SoundEngine m_instance;
        /// <summary>
        /// Starts at 0.5, but Initialize replaces it with the stored preference, or with 50 when
        /// none is saved.
        /// </summary>
        private float m_volume = 0.5f;

        #endregion

        private SoundEngine()
        {
        }

        #region Public properties

        /// <summary>
        /// Don't like singletons, don't like this.  Yes it's not a singleton, but it's still easier than passing it around.
        /// </summary>
        public static SoundEngine Instance
        {
            // Created on first access; the private constructor keeps every caller on this one
            // instance.
            get { return m_instance ?? (m_instance = new SoundEngine()); }
        }

        /// <summary>
        /// The path to our sound bank files
        /// </summary>
        public static string SoundBankBasePath
        {
            // The Android folder name is used on every platform, under the app's persistent data
            // directory.
            get { return Path.Combine(Application.persistentDataPath, "SoundBanks/Android"); }
        }

        public float Volume
        {
            get { return m_volume; }
            set
            {
                m_volume = value;
                Debug.Log("Volumne updated to: " + m_volume);
                // Pushes the value to the master bus parameter, then saves it to preferences at
                // once so it survives a restart; the SFX, music and voice volumes below are not
                // saved.
                AkSoundEngine.SetRTPCValue("Bus_Volume_Master", m_volume);

                PlayerPrefs.SetFloat(MasterVolumeKey, m_volume);
                PlayerPrefs.Save();
            }
        }

        public float SfxVolume
        {
            get { return m_sfxVolume; }
            set
            {
                m_sfxVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_SFX", m_sfxVolume);
            }
        }

        public float MusicVolume
        {
            get { return m_musicVolume; }
            set
            {
                m_musicVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_MUS", m_musicVolume);
            }
        }

        public float VoiceVolume
        {
            get { return m_voiceVolume; }
            set
            {
                m_voiceVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_VOX", m_voiceVolume);
            }
        }

        public void Initialize(GameObject akGameObject)
        {
            // The emitter is replaced on every call, even after setup has run, so a later call
            // changes where all events are posted.
            m_akGameObject = akGameObject;

            if (!m_initialized)
            {
                m_initialized = true;
                // load base bank that initializes sound engine
                LoadSoundBank("Global");
                RegisterSignals();
                // Going through the setter sends the stored value to the master bus and writes it
                // back to preferences; 50 is used when nothing has been saved.
                Volume = PlayerPrefs.GetFloat(MasterVolumeKey, 50f);
                // start your music system playing
                AkSoundEngine.PostEvent("Start_Music_System", m_akGameObject);
                // loads our sound banks
                EnsureSoundBankBasePath();
                Debug.LogFormat("Sound Bank adding path: {0}", SoundBankBasePath);
                // The folder is created first so that the added bank search path exists on disk.
                AkSoundEngine.AddBasePath(SoundBankBasePath);               
            }
        }

        private void EnsureSoundBankBasePath()
        {
            Debug.Log("SoundBank Path: " + SoundBankBasePath);
            if (!Directory.Exists(SoundBankBasePath))
            {
                Directory.CreateDirectory(SoundBankBasePath);
            }
        }

        private void RegisterSignals()
        {
            SettingsSignals.SettingChanged.AddListener(SettingChangedHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlayMusic.AddListener(PlayMusicHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.AddListener(PlaySoundEffectHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundTrigger.AddListener(PlaySoundTriggerHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.LoadSoundBanks.AddListener(LoadSoundBanksHandler);
            NortaTec.Adventures.Signals.AdventureSignals.CurrentRoomChanged.AddListener(CurrentRoomChangedHandler);

            NortaTec.Adventures.Signals.CombatSignals.BeginCombat.AddListener(BeginCombatHandler);
            NortaTec.Adventures.Signals.CombatSignals.CombatComplete.AddListener(CombatCompleteHandler);

            NortaTec.Adventures.Signals.AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
            // Resuming is handled exactly like starting, so the adventure state and the current
            // room's sounds are applied again.
            NortaTec.Adventures.Signals.AdventureSignals.AdventureResumed.AddListener(AdventureStartedHandler);

            // Abandon, pause and complete only clear the running flag; no sound is stopped here.
            NortaTec.Adventures.Signals.AdventureSignals.AdventureAbandoned.AddListener(AdventureCompletedHandler);
            NortaTec.Adventures.Signals.AdventureSignals.AdventurePaused.AddListener(AdventureCompletedHandler);
            NortaTec.Adventures.Signals.AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);
        }

        
        #endregion

        #region Signal Handlers

        private void AdventureCompletedHandler(IAdventureContext context)
        {
            m_adventureRunning = false;
        }

        private void AdventureStartedHandler(IAdventureContext context)
        {
            // An empty key leaves the Adventure state group at whatever value it already had.
            var soundStateKey = context.Adventure.SoundStateKey;
            if (!string.IsNullOrEmpty(soundStateKey))
            {
                Debug.Log("Setting Adventure State: " + soundStateKey);
                AkSoundEngine.SetState("Adventure", soundStateKey);
            }

            // Must be set before the room handler is called below, because that handler returns
            // early while no adventure is running.
            m_adventureRunning = true;
            // we need to set current sounds for this adventure if we have any
            if (context.CurrentRoom != null)
            {
                // if this room doesn't have a room SoundKey i want to make sure we drop the ambient music
                if (string.IsNullOrEmpty(context.CurrentRoom.SoundKey))
                {
                    // Posted before the room sounds, so any ambient or effect key the room has can
                    // still start afterwards.
                    PlaySoundEffectHandler("Set_Music_Ambient");
                }

                CurrentRoomChangedHandler(context);
            }
        }

        private void LoadSoundBanksHandler(List<string> soundBanks)
        {
            if (soundBanks != null)
            {
                // with our list of sound banks, let's load them into the sound engine            
                foreach (var soundBank in soundBanks)
                {
                    if (!string.IsNullOrEmpty(soundBank))
                    {
                        // Strips the folder and extension, so an entry such as "Banks/Forest.bnk"
                        // loads the bank named "Forest"; a null list and empty entries are
                        // skipped.
                        var soundBankName = Path.GetFileNameWithoutExtension(soundBank);
                        LoadSoundBank(soundBankName);
                    }
                }
            }
        }

        private void LoadSoundBank(string soundBankName)
        {
            if (!string.IsNullOrEmpty(soundBankName))
            {
                Debug.Log("Loading Sound Bank: " + soundBankName);
                AkBankManager.LoadBank(soundBankName, false, false);
            }
        }

        private void CombatCompleteHandler(CombatContext combat)
        {
            // Reapplies the current room's sounds after combat; this does nothing unless an
            // adventure is running.
            CurrentRoomChangedHandler(combat.AdventureContext);
        }

        private void BeginCombatHandler(CombatContext combat, ICombatSystem combatSystem)
        {
            // Only the music state changes when combat begins; room sounds are left as they are.
            PlayMusicHandler("combat");
        }

        private void CurrentRoomChangedHandler(IAdventureContext adventure)
        {
            // if an adventure hasn't been started
            if (!m_adventureRunning)
            {
                // Room changes that arrive before a start, or after a pause, abandon or
                // completion, post nothing.
                return;
            }

            // When the adventure's global data has the CreatorAudio attribute, looping effects are
            // broken on every room change, before the new room's sounds start.
            if (adventure.Adventure.Global.HasAttribute("CreatorAudio"))
            {
                PlaySoundEffectHandler("Break_SFX_loops");
            }

            if (adventure.CurrentRoom != null)
            {
                // Resets run before the room's own keys, so a room can clear all sound and then
                // start its own; if CreatorAudio is also set, Break_SFX_loops is posted twice.
                if (adventure.CurrentRoom.Attributes.ContainsKey("ALLSOUNDSRESET"))
                {
                    PlayMusicHandler("None");
                    PlaySoundEffectHandler("Break_SFX_loops");
                }
                if (!string.IsNullOrEmpty(adventure.CurrentRoom.SoundKey))
                {
                    // This key is a marker, not an event: it sets the music state to None instead
                    // of being posted. For example, a room with this key and SoundFxKey "Door"
                    // sets Music_States to None and then posts Door.
                    if (adventure.CurrentRoom.SoundKey.Equals("Reset_Room_Ambience"))
                    {
                        PlayMusicHandler("None");
                    }
                    else
                    {
                        PlaySoundEffectHandler(adventure.CurrentRoom.SoundKey);
                    }
                }
                if (!string.IsNullOrEmpty(adventure.CurrentRoom.SoundAmbientKey))
                {
                    PlaySoundEffectHandler(adventure.CurrentRoom.SoundAmbientKey);
                }
                if (!string.IsNullOrEmpty(adventure.CurrentRoom.SoundFxKey))
                {
                    PlaySoundEffectHandler(adventure.CurrentRoom.SoundFxKey);
                }
            }
        }

        private void PlaySoundEffectHandler(string sound)
        {
            Debug.Log("Post Sound Event: " + sound);
            // The name is logged even when it is empty, but only non-empty names are posted.
            if (!string.IsNullOrEmpty(sound))
            {
                AkSoundEngine.PostEvent(sound, m_akGameObject);
            }
        }

        private void PlaySoundTriggerHandler(string trigger)
        {
            if (!string.IsNullOrEmpty(trigger))
            {
                AkSoundEngine.PostTrigger(trigger, m_akGameObject);
            }
        }

        private void SettingChangedHandler(UserSettings userSettings)
        {
            // The background music setting is applied as the master volume, so each settings
            // change also saves it to preferences through the setter.
            Volume = userSettings.BackgroundMusic.Volume;
            Debug.Log("Volume = " + Volume);
        }

        private void PlayMusicHandler(string sound)
        {
            // Sets the Music_States group with no empty check; callers pass "None" to clear it.
            AkSoundEngine.SetState("Music_States", sound);
        }

        public IEnumerator PlayDelayedSound(string sound, float delay)
        {
            // Must be run with StartCoroutine on a MonoBehaviour; the wait uses scaled game time,
            // so it stalls while the time scale is zero.
            yield return new WaitForSeconds(delay);
            PlaySoundEffectHandler(sound);
        }
        #endregion
    }
}
