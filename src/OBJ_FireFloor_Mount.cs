/*
 * Draws one tile of a fire floor: it sits at its grid slot, plays a short flame animation when the
 * floor bursts, then goes dark.
 */
using UnityEngine;
using System.Collections;

public class OBJ_FireFloor_Mount : MonoBehaviour
{
    public const float speed = 0.08f;
    /// <summary>
    /// fSprites must hold at least maxCount frames, since IEPlay reads indexes 0 to 5.
    /// </summary>
    public const int maxCount = 6;
    public const float allSpeed = 0.59999996f;

    [SerializeField]
    Sprite[]            fSprites;

    public Transform        thisTrans;

    public SpriteRenderer   thisSprite;
    public SpriteRenderer   lightSprite;
    public SpriteRenderer   innerSprite;

    /// <summary>
    /// Only clones are reparented; the template tile is already a child of the floor.
    /// </summary>
    public void Init(Transform parent)
    {
        thisTrans.SetParent(parent);


    }

    public void SetPos(int aX, int aY, int x, int y)
    {
        // Centres the grid on the parent. Example with aX = 3: x = 0, 1, 2 maps to -1, 0, 1; with
        // aX = 2 the tiles sit at -0.5 and 0.5.
        Vector3 temp = new Vector3(x - (aX * 0.5f - 0.5f), y - (aY * 0.5f - 0.5f), 0);

        thisTrans.localPosition = temp;
    }

    public void StartAnim()
    {
        // Each call starts a new run without stopping an earlier one; at the floor's 0.6 s burst
        // interval the 0.48 s run has already ended.
        StartCoroutine(IEPlay());
    }

    public void SetOff()
    {
        Color lightTemp = new Color(1, 1, 1, 0);
        lightSprite.color = lightTemp;

        innerSprite.enabled = false;
    }


    IEnumerator IEPlay()
    {
        // Six frames 0.08 s apart; the glow alpha goes 0.7, 1, 0.7, 0.4, 0.2, 0.1 and ends at 0
        // with the flame hidden, the same end look as SetOff.
        Color lightTemp = new Color(1, 1, 1, 0.7f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[0];
        innerSprite.enabled = true;
        
        yield return new WaitForSeconds(speed);


        lightTemp = new Color(1, 1, 1, 1f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[1];

        yield return new WaitForSeconds(speed);


        lightTemp = new Color(1, 1, 1, 0.7f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[2];

        yield return new WaitForSeconds(speed);


        lightTemp = new Color(1, 1, 1, 0.4f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[3];

        yield return new WaitForSeconds(speed);


        lightTemp = new Color(1, 1, 1, 0.2f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[4];

        yield return new WaitForSeconds(speed);



        lightTemp = new Color(1, 1, 1, 0.1f);
        lightSprite.color = lightTemp;

        innerSprite.sprite = fSprites[5];

        yield return new WaitForSeconds(speed);

        lightTemp = new Color(1, 1, 1, 0);
        lightSprite.color = lightTemp;

        innerSprite.enabled = false;
    }


}
