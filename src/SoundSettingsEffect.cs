/*
 * Stores a volume level and an on/off flag for two Unity AudioSources, one for effects and one for
 * messages. Any change pushes the effective volume to the matching source: the stored level when
 * enabled, 0 when disabled. Muting therefore keeps the stored level, which the settings_ getters
 * still return.
 */
using UnityEngine;

public class SoundSettingsEffect {

    /// <summary>
    /// The constructor only keeps the references, so the sources' volumes are left as they are
    /// until a setter runs.
    /// </summary>
    public SoundSettingsEffect(AudioSource audioSourse_effect, AudioSource audioSource_messages) {
        this.audioSourse_effect   = audioSourse_effect;
        this.audioSource_messages = audioSource_messages;
    }

    public float volume_messages {
        get {
            if(messagesEnable){
                return m_volume_messages;
            } else {
                return 0;
            }
        }
        set {
            // For example, setting 0.5 while messages are disabled stores 0.5 but gives the source
            // 0; enabling messages later applies 0.5.
            m_volume_messages = value;
            //update volume
            audioSource_messages.volume = volume_messages;
        }
    }
    public float settings_volume_messages {
        get {
            return m_volume_messages;
        }
    }

    public float volume_effects {
        get {
            if(effectsEnable){
                return m_volume_effects;
            }
            return 0;
        }
        set {
            m_volume_effects   = value;
            //update   volume
            audioSourse_effect.volume = volume_effects;
        }
    }
    public float settings_volume_effects {
        get {
            return m_volume_effects;
        }
    }

    public bool effectsEnable {
        get {
            return m_effectsEnable;
        }
        set {
            m_effectsEnable = value;
            audioSourse_effect.volume = volume_effects;
        }
    }
    public bool messagesEnable {
        get {
            return m_messagesEnable;
        }
        set {
            m_messagesEnable = value;
            audioSource_messages.volume = volume_messages;
        }
    }

    float m_volume_effects   = 1f;
    float m_volume_messages  = 1f;
    bool  m_effectsEnable    = true;
    bool  m_messagesEnable   = true;

    AudioSource audioSourse_effect;
    AudioSource audioSource_messages;
}
