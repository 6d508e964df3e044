/*
 * The stage's shared effects: the effect pool that hits, deaths and skills play through, the
 * camera tour that stops the game when the last room is shown, and the skill objects Director
 * lends out.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class StageEffectsTests : GameFixture
{
    [Fact]
    public void EffectPoolReusesEndedEffectsAndCallsBackWhenOneEnds()
    {
        var fx = new GameObject("EffectManager").AddComponent<EffectManager>();
        var prefab = new GameObject("spark", typeof(Animator), typeof(SpriteRenderer));
        prefab.SetActive(false);
        typeof(EffectManager).GetField("prefabs", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fx, new[] { prefab });

        int ended = 0;
        MonoSingleton<EffectManager>.instance.Play(new Vector2(1, 2), 0, 2f, false);
        MonoSingleton<EffectManager>.instance.Play(Vector2.zero, 0, 1f);
        MonoSingleton<EffectManager>.instance.SetSpeed(0.5f);
        MonoSingleton<EffectManager>.instance.SetEvent(() => ended++);
        var shown = fx.GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(2, shown.Length);
        Assert.Equal(-2f, shown[0].transform.localScale.x);

        Wait(1.2f);
        Assert.Single(fx.GetComponentsInChildren<SpriteRenderer>());
        Assert.Equal(0, ended);
        Wait(1f);
        Assert.Empty(fx.GetComponentsInChildren<SpriteRenderer>());
        Assert.Equal(1, ended);

        MonoSingleton<EffectManager>.instance.Play(Vector2.zero, 0, 1f);
        Assert.Equal(2, fx.GetComponentsInChildren<SpriteRenderer>(true).Length);
    }

    [Fact]
    public void LastRoomTourStopsTheGameShowsBothPointsAndResumes()
    {
        Load("Stage");
        var cam = MonoSingleton<CameraManager>.instance;
        cam.Move(Vector2.zero, false);

        cam.StopGameAndMoveCamera(new Vector2(4, 0), new Vector2(4, 6));
        Wait(0.1f);
        Assert.True(cam.isStopCamera && GameSetting.IsGameStop);
        Assert.Equal(0f, Time.timeScale);

        Wait(1.5f);
        Assert.Equal(new Vector2(4, 0), (Vector2)cam.thisTrans.position);
        Wait(2f);
        Assert.Equal(new Vector2(4, 6), (Vector2)cam.thisTrans.position);
        Wait(2f);
        Assert.False(cam.isStopCamera || GameSetting.IsGameStop);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Vector2.zero, (Vector2)cam.thisTrans.position);
    }

    [Fact]
    public void DirectorLendsAHealOnlyWhileItIsNotRunning()
    {
        var prefab = new GameObject("Heal", typeof(Direct_Heal), typeof(ParticleSystem));
        prefab.SetActive(false);
        typeof(Direct_Heal).GetField("innerParticle", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(prefab.GetComponent<Direct_Heal>(), prefab.GetComponent<ParticleSystem>());
        var director = new GameObject("Director").AddComponent<Director>();
        typeof(Director).GetField("prefab_Heal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(director, prefab);

        var heal = MonoSingleton<Director>.instance.GetHealing();
        heal.Play(Vector2.zero, 2, 0.1f, 1.5f);
        Assert.True(heal.isActive);
        Assert.NotSame(heal, MonoSingleton<Director>.instance.GetHealing());

        Wait(1.1f);
        Assert.False(heal.isActive);
        Assert.False(heal.gameObject.activeSelf);
        Assert.Same(heal, MonoSingleton<Director>.instance.GetHealing());
    }
}
