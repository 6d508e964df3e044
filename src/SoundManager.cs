/*
 * Plays music and effects through a persistent singleton. source[0] carries the looping music,
 * source[1] plays plain one-shot effects, and PlayWithPitch picks one of source[2] to source[15]
 * by pitch band. A single PlayerPrefs flag mutes music and effects together and is applied again
 * in Awake. Effects can be throttled per clip through Clip.interval and Clip.LastPlayTime, and
 * only one music fade coroutine runs at a time.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key: a stored 1 means muted; 0 or no value means sound is on.
    /// </summary>
    public const string PP_Sound = "Sound";

    private int ClipsLength;

    public Clip[] Clips;

    public Clip[] BGMClip;

    public Clip[] VoiceClip;

    public AudioSource[] source;

    private const float VoiceInterval = 1.5f;

    public float LastVoicePlayTime;

    public static SoundManager instance;

    private const int AttackVoiceCount = 3;

    private const int ObjectVoiceCount = 3;

    private const int MoveVoiceCount = 6;

    private Coroutine coroutine;

    /// <summary>
    /// Fade length in seconds, so every fade takes 2.5 s.
    /// </summary>
    private float fadeSpeed = 2.5f;

    void Awake()
    {
        // Any later SoundManager destroys its own object, keeping the first instance and its
        // settings.
        if (SoundManager.instance != null)
        {
            Destroy(base.gameObject);
        }
        else
        {
            SoundManager.instance = base.GetComponent<SoundManager>();
            ClipsLength = Clips.Length;
            DontDestroyOnLoad(base.gameObject);

            if (GetSoundMute())
            {
                BGM_ToggleMute(true);
                Fx_ToggleMute(true);
            }
            else
            {
                BGM_ToggleMute(false);
                Fx_ToggleMute(false);
            }
        }
    }

    public bool GetSoundMute()
    {
        if (PlayerPrefs.GetInt(PP_Sound, 0) == 0)
        {
            return false;
        }
        return true;
    }

    public void SetSoundMute(bool _mute)
    {
        if (_mute)
        {
            PlayerPrefs.SetInt(PP_Sound, 1);
            BGM_ToggleMute(true);
            Fx_ToggleMute(true);
        }
        else
        {
            PlayerPrefs.SetInt(PP_Sound, 0);
            BGM_ToggleMute(false);
            Fx_ToggleMute(false);
        }
    }

    public void BGM_FadeOut()
    {
        // Any running fade is stopped first so that two coroutines never fight over the music
        // volume. A fade always starts from full or silent, not from the current volume.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(BGM_FadeVolum(1f, 0f));
    }

    public void BGM_FadeIn()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(BGM_FadeVolum(0f, 1f));
    }

    /// <summary>
    /// Lerps the source[0] volume over fadeSpeed seconds of scaled time; fading out, it reaches 0.5
    /// after 1.25 s. It does not advance while timeScale is 0. Lerp clamps, so the last step lands
    /// exactly on _end.
    /// </summary>
    private IEnumerator BGM_FadeVolum(float _start, float _end)
    {
        float tempF = 0f;
        while (true)
        {
            yield return null;
            tempF += Time.deltaTime;
            source[0].volume = Mathf.Lerp(_start, _end, tempF / fadeSpeed);

            if (tempF >= fadeSpeed)
            {
                break;
            }
        }
    }

    public void BGM_ToggleMute(bool _mute)
    {
        source[0].mute = _mute;
    }

    public void Fx_ToggleMute(bool _mute)
    {
        // Every source from index 1 up counts as an effect source, including the pitched ones.
        for (int i = 1; i < source.Length; i++)
        {
            source[i].mute = _mute;
        }
    }

    public void SceanLoad()
    {
        for (int i = 0; i < source.Length; i++)
        {
            source[i].Stop();
        }
    }

    /// <summary>
    /// In Unlimited mode, floors below 20 always use track 7. From floor 20, a roll picks 7 with 40
    /// percent and 3, 2 or 1 with 20 percent each. Other modes map concepts 0 to 4 to fixed tracks,
    /// and any other concept falls back to track 1.
    /// </summary>
    public void PlayBGM_Concept()
    {
        if (GameSetting.gameType == GameType.Unlimited)
        {
            if (GameSetting.Now_UDG_Floor < 20)
            {
                this.PlayBGM(7);
            }
            else
            {
                float roll = UnityEngine.Random.Range(0f, 1f);
                if (roll < 0.4f)
                {
                    this.PlayBGM(7);
                }
                else if (roll < 0.6f)
                {
                    this.PlayBGM(3);
                }
                else if (roll < 0.8f)
                {
                    this.PlayBGM(2);
                }
                else
                {
                    this.PlayBGM(1);
                }
            }
        }
        else
        {
            switch (GameSetting.Now_Concept)
            {
                case 0:
                    this.PlayBGM(1);
                    break;
                case 1:
                    this.PlayBGM(2);
                    break;
                case 2:
                    this.PlayBGM(3);
                    break;
                case 3:
                    this.PlayBGM(4);
                    break;
                case 4:
                    this.PlayBGM(8);
                    break;
                default:
                    this.PlayBGM(1);
                    break;
            }
        }
    }

    public void PlayBGM(int _num)
    {
        this.source[0].loop = true;
        this.source[0].clip = this.BGMClip[_num].audio;
        this.source[0].Play();
    }

    public void PlayOneShot(int _num)
    {
        // An index of 0 or below plays nothing. A clip with a nonzero interval plays only after
        // more than interval seconds have passed since its last play, and only those plays update
        // LastPlayTime; interval 0 means no limit.
        if (_num <= 0)
        {
            return;
        }

        if (this.Clips[_num].interval != 0f && this.Clips[_num].LastPlayTime + this.Clips[_num].interval < Time.time)
        {
            this.source[1].PlayOneShot(this.Clips[_num].audio);
            this.Clips[_num].LastPlayTime = Time.time;
        }
        else if (this.Clips[_num].interval == 0f)
        {
            this.source[1].PlayOneShot(this.Clips[_num].audio);
        }
    }

    public void PlayWithPitch(int _num)
    {
        if (_num <= 0)
        {
            return;
        }
        float pitch = 0f;
        // Values above 10000 pack a clip index and a pitch: the last four digits are the pitch in
        // hundredths and the rest is the index. For example, 50120 gives pitch 1.20 and clip 5,
        // which falls in the band up to 1.25 and uses source 10. Values up to 10000 are plain
        // indices and use source 8, as does a packed pitch of 0.
        if (_num > 10000)
        {
            pitch = (float)(_num % 10000) * 0.01f;
            _num = (int)((float)_num * 0.0001f);
        }
        int sourceIdx = 8;
        if (pitch == 0f)
        {
            sourceIdx = 8;
        }
        else if (pitch <= 0.45)
        {
            sourceIdx = 2;
        }
        else if (pitch <= 0.55)
        {
            sourceIdx = 3;
        }
        else if (pitch <= 0.65)
        {
            sourceIdx = 4;
        }
        else if (pitch <= 0.75)
        {
            sourceIdx = 5;
        }
        else if (pitch <= 0.85)
        {
            sourceIdx = 6;
        }
        else if (pitch <= 0.95)
        {
            sourceIdx = 7;
        }
        else if (pitch <= 1.05)
        {
            sourceIdx = 8;
        }
        else if (pitch <= 1.15)
        {
            sourceIdx = 9;
        }
        else if (pitch <= 1.25)
        {
            sourceIdx = 10;
        }
        else if (pitch <= 1.35)
        {
            sourceIdx = 11;
        }
        else if (pitch <= 1.45)
        {
            sourceIdx = 12;
        }
        else if (pitch <= 1.55)
        {
            sourceIdx = 13;
        }
        else if (pitch <= 1.8)
        {
            sourceIdx = 14;
        }
        else
        {
            sourceIdx = 15;
        }
        // Same interval throttle as PlayOneShot, applied on the chosen source.
        if (this.Clips[_num].interval != 0f && this.Clips[_num].LastPlayTime + this.Clips[_num].interval < Time.time)
        {
            this.source[sourceIdx].PlayOneShot(this.Clips[_num].audio);
            this.Clips[_num].LastPlayTime = Time.time;
        }
        else if (this.Clips[_num].interval == 0f)
        {
            this.source[sourceIdx].PlayOneShot(this.Clips[_num].audio);
        }
    }

    public void Play(int _num)
    {
        // No index check or throttle: the clip plays on the effects source every time.
        source[1].PlayOneShot(Clips[_num].audio);
    }

    public void BGMStop()
    {
        source[0].Stop();
    }

    public void PlayRandomVoice(VoiceType _type)
    {
    }
}
