/*
 * Tints and re-sorts every SpriteRenderer under a character. SetSprites records each renderer's
 * original sorting layer, order and alpha. Colour changes run as coroutines that share the
 * isColorChanging flag and the base colour thisColor. A hit flash returns the sprites to
 * thisColor, and OnceChangeColor sets a lasting tint and can move all sprites into the drop layer.
 */
using System;
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;

public struct SpriteLayer
{
    public int layer;
    public int order;
    public float orgColorA;
    public SpriteLayer(SpriteRenderer sr)
    {
        layer = sr.sortingLayerID;
        order = sr.sortingOrder;
        orgColorA = sr.color.a;
    }

    /// <summary>
    /// Packs layer and order into one number. Layer 2 with order 5 gives 2005, so the original
    /// stacking survives once every sprite shares one layer.
    /// </summary>
    public int GetDropLayerOrder()
    {
        return SortingLayer.GetLayerValueFromID(layer) * 1000 + order;
    }
}

public class GO_Sprites : MonoBehaviour
{
    public SpriteRenderer[] thisSprites;
    public int thisSpritesCount;

    private bool isInits;
    private bool isColorChanging;   // 칼라 전이가 있는지
    private Color thisColor = Color.white;
    private SpriteLayer[] orgLayers;    // 원래 있었던 sorting 값들

    /// <summary>
    /// SetSprites runs only on the first call. Later calls keep the renderers and sorting data
    /// captured then.
    /// </summary>
    public void Inits()
    {
        if (!isInits)
        {
            isInits = true;
            SetSprites();
        }
    }

    public void SetSprites()
    {
        // Includes inactive children, and it must run before any colour method. Until then the
        // count is 0 and nothing is tinted.
        thisSprites = GetComponentsInChildren<SpriteRenderer>();
        thisSpritesCount = thisSprites.Length;

        orgLayers = new SpriteLayer[thisSpritesCount];

        for (int i = 0; i < thisSpritesCount; i++)
        {
            orgLayers[i] = new SpriteLayer(thisSprites[i]);
        }
    }

    /// <summary>
    /// 안에 든 모든 스프라이트의 칼라를 바꾼다.
    /// </summary>
    /// <param name="_color"></param>
    /// <param name="_time"></param>
    public void ChangeColor(Color _color, float _time = 1, bool coercion = false)
    {
        // When coercion is true, a new fade starts even while another is running. Both coroutines
        // then write the colours and clear the flag on their own.
        if (isColorChanging == false || coercion)
        {
            StartCoroutine(IEChangColor(_color, _time));
        }
    }

    /// <summary>
    /// 스프라이트를 칼라로 고정한다. 오브젝트가 재시작하면 칼라는 원래대로 돌아온다
    /// </summary>
    /// <param name="_color"></param>
    public void OnceChangeColor(Color _color, bool _isDropLayer = true, bool _isJumping = false)
    {
        // Calls Inits first, because orgLayers must exist before it is read below.
        Inits();
        // This becomes the base colour that hit flashes and re-enabling return the sprites to.
        thisColor = _color;
        for (int i = 0; i < thisSpritesCount; i++)
        {
            // Keeps each sprite's original alpha, so only the RGB of the tint is applied.
            if (_isJumping)
            {
                thisSprites[i].color = new Color(_color.r, _color.g, _color.b, orgLayers[i].orgColorA);
            }
            else
            {
                thisSprites[i].color = _color;
            }

            if (_isDropLayer)
            {
                thisSprites[i].sortingLayerID = SortLayers.Drop;
                thisSprites[i].sortingOrder = orgLayers[i].GetDropLayerOrder();
            }
            else
            {
                thisSprites[i].sortingLayerID = orgLayers[i].layer;
                thisSprites[i].sortingOrder = orgLayers[i].order;
            }
        }
    }

    /// <summary>
    /// 잠시 칼라 변경을 해준다 Hit 맞을 때의 연출
    /// </summary>
    /// <param name="_color"></param>
    public void ShortTimeChangColor(Color _color)
    {
        // Coroutines cannot start on an inactive object. The flash is also skipped while another
        // colour change holds the flag.
        if (isColorChanging == false && gameObject.activeInHierarchy)
        {
            StartCoroutine(IEshortTimeChangColor(_color));
        }
    }

    /// <summary>
    /// When the object is disabled its coroutines stop, so the flag can stay set. Re-enabling then
    /// repaints the base colour and clears the flag.
    /// </summary>
    private void OnEnable()
    {
        // 오브젝트가 켜질 때 현재 칼라를 아직 유지하고 있다면 다시 그걸로 변경한다.
        if (isColorChanging == true)
        {
            for (int i = 0; i < thisSpritesCount; i++)
            {
                thisSprites[i].color = thisColor;
            }
            isColorChanging = false;
        }
    }

    /// <summary>
    /// Fades from thisColor to _color over _time seconds. After 0.5 s of a 1 s fade the colour is
    /// halfway. thisColor is not changed, so a later flash returns to the old base.
    /// </summary>
    IEnumerator IEChangColor(Color _color, float _time)
    {
        isColorChanging = true;

        float tempTime = 0f;
        int i = 0;
        while (tempTime < _time)
        {
            yield return null;
            tempTime += Time.deltaTime;
            i = 0;
            while (i < thisSpritesCount)
            {
                // Color.Lerp clamps its factor, so the last frame, where tempTime passes _time,
                // lands exactly on _color.
                thisSprites[i].color = Color.Lerp(
                    thisColor,
                    _color,
                    tempTime / _time);
                i++;
            }
        }

        isColorChanging = false;
    }

    IEnumerator IEshortTimeChangColor(Color _color)
    {
        isColorChanging = true;

        int i = 0;
        while (i < thisSpritesCount)
        {
            thisSprites[i].color = _color;
            i++;
        }
        // The flash colour holds for 0.12 seconds before the sprites return to the base colour.
        yield return new WaitForSeconds(0.12f);
        i = 0;
        while (i < thisSpritesCount)
        {
            thisSprites[i].color = thisColor;
            i++;
        }

        isColorChanging = false;
    }
}
