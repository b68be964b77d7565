/*
 * Plays a looping background clip on one AudioSource and one-shot clips on a second. Init adds
 * both to the singleton's GameObject, which survives scene loads. The static methods reach them
 * through Instance, so the first call creates the object if none is in the scene.
 */
using SoulEngine;
using UnityEngine;

/// <summary>
/// Background loop on one AudioSource and one-shot sounds on another; kept across scene loads.
/// </summary>
public class SSoundManager : MonoSingleton<SSoundManager>
{
    public AudioSource LoopAudioSourc;
    private AudioSource _soundSource;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
        LoopAudioSourc = gameObject.AddComponent<AudioSource>();
        LoopAudioSourc.loop = true;
        _soundSource = gameObject.AddComponent<AudioSource>();
    }

    public static void PlayLoopSound(string path, LoadType loadType = LoadType.Resources)
    {
        AudioSource source = Instance.LoopAudioSourc;
        // Replacing the clip and calling Play starts the new clip from its beginning.
        source.clip = Resources.Load<AudioClip>(path);
        source.loop = true;
        source.Play();
    }

    public static void PlaySound(string path)
    {
        Instance._soundSource.PlayOneShot(Resources.Load<AudioClip>(path));
    }

    public static void AllSoundActive(bool active)
    {
        // Muting leaves both sources playing silently.
        Instance.LoopAudioSourc.mute = !active;
        Instance._soundSource.mute = !active;
    }
}
