/*
 * Plays the configured sound through the registered AudioManager on request.
 */
using Framework;
using UnityEngine;

public class PlaySoundBehavior : MonoBehaviour
{
    [SerializeField] SoundEnum m_sound;

    public void PlaySound()
    {
        GM.Get<AudioManager>().PlaySound(m_sound);
    }

}
