/*
 * One entry of SoundManager's clip arrays: the audio and the least time between two plays
 * (0 = no limit); LastPlayTime is when it last played.
 */
using UnityEngine;

[System.Serializable]
public class Clip
{
    public AudioClip audio;
    public float interval;
    public float LastPlayTime;
}
