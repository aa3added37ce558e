using Framework;
using UnityEngine;

/// <summary>
/// Plays the game's sounds through its audio source; GM registers it.
/// </summary>
public class AudioManager : MonoBehaviour, IManager
{
    [SerializeField]
    private AudioSource m_audioSource;

    public void PlaySound(SoundEnum p_sound)
    {
        m_audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + p_sound));
    }

    public void Dispose()
    {
    }
}
