/*
 * A pooled object that falls from the sky onto a point, in the fall style of SkyDropChar and
 * SkyDropObject: it starts 3.5 units above the point and slides down to it over 0.35 seconds.
 * Drop shows it (after an optional delay, during which its sprite stays off) and runs the fall:
 * StartFunc once at the top, UpdateFunc every frame of the fall, and EndFunc on impact, after
 * which it hides and is idle again. A subclass overrides the three to look and hit.
 */
using System.Collections;
using UnityEngine;

public class SkyDrop : DirectorItem
{
    public const float dropTime = 0.35f;
    public const float dropHeight = 3.5f;

    public SpriteRenderer thisSprite;

    Vector2 startPos;
    Vector2 endPos;

    public void Drop(Vector2 _pos, float _delay = 0f)
    {
        isActive = true;
        endPos = _pos;
        startPos = new Vector2(_pos.x, _pos.y + dropHeight);

        thisTrans.position = startPos;
        thisSprite.enabled = false;
        thisGobj.SetActive(true);
        StartCoroutine(IEDrop(_delay));
    }

    IEnumerator IEDrop(float _delay)
    {
        if (_delay > 0f)
            yield return new WaitForSeconds(_delay);

        thisSprite.enabled = true;
        StartFunc();

        float _time = 0f;
        while (_time < dropTime)
        {
            yield return null;
            _time += Time.deltaTime;
            thisTrans.position = Vector2.Lerp(startPos, endPos, _time / dropTime);
            UpdateFunc();
        }

        thisTrans.position = endPos;
        EndFunc();
        Hide();
    }

    public virtual void StartFunc() { }
    public virtual void UpdateFunc() { }
    public virtual void EndFunc() { }

    public void Hide()
    {
        isActive = false;
        thisGobj.SetActive(false);
    }
}
