using UnityEngine;

/// <summary>
/// Sound bank on the object tagged "SoundManager": one AudioSource per clip, played by the clip's
/// name.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public AudioClip[] clips;
    private AudioSource[] sources;

    private void Awake()
    {
        sources = new AudioSource[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            sources[i] = gameObject.AddComponent<AudioSource>();
            sources[i].clip = clips[i];
        }
    }

    public void PlaySound(string name)
    {
        foreach (AudioSource source in sources)
        {
            if (source.clip.name == name)
                source.Play();
        }
    }

    // Stops whatever plays, music and sounds alike.
    public void Shush()
    {
        foreach (AudioSource source in sources)
            source.Stop();
    }
}
