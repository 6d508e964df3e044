/*
 * Pooled effect that spawns bursts at random points within 4 units of a position for about three
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class Lightning : DirectorItem {
    const float delay = 0.12f;
    const float size = 4f;

    GO Agent;
    Vector2 startPos;
    float time;

    public void Init(Transform parent) {
        thisTrans = this.transform;
        thisGobj = this.gameObject;
        isActive = false;

        thisTrans.SetParent(parent);
    }

    public void Play(GO _go, Vector2 _pos, int _dmg) {
        isActive = true;
        time = 3f;
        Agent = _go;
        startPos = _pos;

        StartCoroutine(StartLighting());
    }

    System.Collections.IEnumerator StartLighting() {
        float _prevTiem = Time.time;
        // Elapsed scaled time is subtracted after each wait of at least 0.12 s, and a burst plays
        // even on the pass that drops time below zero, so 3 s gives about 25 bursts.
        while (time >= 0f) {
            _prevTiem = Time.time;
            yield return new WaitForSeconds(delay);
            time -= (Time.time - _prevTiem);
            EffectManager.instance.Play(startPos + Random.insideUnitCircle * size, 10, 2f);
        }

        isActive = false;
    }
}
