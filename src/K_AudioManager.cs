/*
 * Sound effects go through one AudioSource that Initial creates and keeps across scene loads. Play
 * loads the clip at Audio/ plus the enum name through the cached loader, so Initial must run
 * before any Play.
 */
using UnityEngine;

// Clip names under Resources/Audio.
public enum eAudio
{
    OtherBtn,
    StartGameBtn,
    LineLink,
    BreakLine,
    Perfect,
    Attack,
    Water,
    Fire,
    Wood,
    Light,
    Dark,
    DarkBarrier,
    Block,
    Treatment,
    CancerCellSplit,
    GetSkillEnergy,
    AppearGold,
    GetGold,
    LevelUp,
}

/// <summary>
/// One AudioSource kept across scenes plays every sound effect.
/// </summary>
public static class K_AudioManager
{
    private static AudioSource mSource;

    public static void Initial()
    {
        GameObject go = new GameObject("AudioManager");
        mSource = go.AddComponent<AudioSource>();
        Object.DontDestroyOnLoad(go);
    }

    public static void Play(eAudio value)
    {
        mSource.PlayOneShot(K_ResourcesManager.Load<AudioClip>("Audio/" + value));
    }
}
