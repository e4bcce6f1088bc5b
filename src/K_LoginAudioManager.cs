using UnityEngine;

/// <summary>
/// Title music: it plays on through the loading cover, which destroys it once Battle is loaded.
/// </summary>
public static class K_LoginAudioManager
{
    public static void Initial()
    {
        GameObject go = new GameObject("LoginAudio");
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = K_ResourcesManager.Load<AudioClip>("Audio/Login");
        source.loop = true;
        source.Play();
        Object.DontDestroyOnLoad(go);
        K_Controller.instance.AddDestroyTarget(go);
    }
}
