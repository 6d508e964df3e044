/*
 * Builds a preview figure of a hero by cloning the hero prefab's Inner child onto the UI layer and
 * snapshotting every sprite's transform, colour and sorting order. Init must run before any other
 * method. Show restores those snapshots, reapplies the hero's items through GO_Custom, and places
 * and scales the figure. Jump shows the figure at scale 1.3 and moves it toward a target over 0.35
 * s before invoking a callback. HGData keeps world-space snapshots of each sprite and its parent,
 * tagging the hat sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Snapshot of one sprite that SetOrg uses to undo animator changes. Position and scale are local,
/// while the rotation is world-space.
/// </summary>
public struct CharAnimData {
    public SpriteRenderer thisSprite;
    public Transform thisTrans;
    public Vector3 Pos;
    public Vector3 Scale;
    public Quaternion ratation;
    public Color color;
    public int orgOrder;

    public CharAnimData(SpriteRenderer sp) {
        thisSprite = sp;
        thisTrans = sp.transform;
        Pos = thisTrans.localPosition;
        Scale = thisTrans.localScale;
        ratation = thisTrans.rotation;
        color = sp.color;
        orgOrder = sp.sortingOrder;
    }

    public void SetOrg() {
        thisTrans.localPosition = Pos;
        thisTrans.localScale = Scale;
        thisTrans.rotation = ratation;
        thisSprite.color = color;
        // The restored order is offset by 600, so an original order of 5 becomes 605, matching the
        // 600 that Show passes to SetAllImage.
        thisSprite.sortingOrder = 600 + orgOrder;

    }

    /// <summary>
    /// Replaces the 600 base, so SetOrder(200) on an original order of 5 gives 205.
    /// </summary>
    public void SetOrder(int _order) {
        thisSprite.sortingOrder = _order + orgOrder;
    }
}

/// <summary>
/// World-space snapshot of a sprite and its parent, tagged with the hero item slot it belongs to.
/// The transform must have a parent, since the constructor reads trans.parent.
/// </summary>
public struct HGData {
    public HeroItemType HIType;

    public Sprite sprite;
    public Color color;
    public int orgOrder;

    public Vector3 wPos;
    public Vector3 wScale;
    public Quaternion rotation;

    public Vector3 parentWPos;
    public Vector3 parentWScale;
    public Quaternion parentRotation;


    public HGData(SpriteRenderer sp, Transform trans, HeroItemType _type) {
        HIType = _type;

        sprite = sp.sprite;
        color = sp.color;
        orgOrder = sp.sortingOrder;

        wPos = trans.position;
        wScale = trans.lossyScale;
        rotation = trans.rotation;

        parentWPos = trans.parent.position;
        parentWScale = trans.parent.lossyScale;
        parentRotation = trans.parent.rotation;
    }

    public int GetSpriteOrder() {
        // Places the sprite 100 above its original order: 5 gives 105.
        return orgOrder + 100;
    }
}

public class HeroRecruit_ChildHero : MonoBehaviour {
    /// <summary>
    /// Jump duration in seconds.
    /// </summary>
    private const float animTiem = 0.35f;
    public Vector3 innerTransLocalPos;
    public const float baseScale = 2.4f;
    public const float marketScale = 2f;

    [SerializeField] private Transform thisTrans;
    [SerializeField] private Animator thisAnim;
    private Animator innerAnim;

    public Transform innerTrans;
    public CharAnimData[] animDatas;
    private GO_Custom goCustom;
    public HGData[] hgData;
    public Vector3 orgScale;
    public int HeroIdx;
    public bool isPlayAnim;

    private EventDelegate jumpDelegate;

    public void Init(int _idx, Transform _parent) {
        HeroIdx = _idx;

        thisTrans.SetParent(_parent);

        // Only the Inner child of the hero prefab is cloned, so components outside it are not
        // carried over.
        innerTrans = Instantiate(GetCharData.instance.GetItem(_idx).prefab.transform.Find("Inner")).transform;

        innerTrans.SetParent(thisTrans);
        innerTransLocalPos = innerTrans.localPosition;
        orgScale = innerTrans.localScale;
        goCustom = innerTrans.GetComponent<GO_Custom>();

        var sps = innerTrans.GetComponent<GO_Sprites>();
        // Both arrays are sized by thisSpritesCount, so the same index in animDatas and hgData
        // refers to the same sprite.
        animDatas = new CharAnimData[sps.thisSpritesCount];
        hgData = new HGData[animDatas.Length];
        innerTrans.gameObject.layer = Layers.UI;
        for (int i = 0; i < sps.thisSpritesCount; i++) {
            sps.thisSprites[i].gameObject.layer = Layers.UI;
            sps.thisSprites[i].sortingLayerID = SortLayers.UI;

            animDatas[i] = new CharAnimData(sps.thisSprites[i]);
            HeroItemType _type = HeroItemType.None;
            // The hat is found by comparing against GO_Custom's hat renderer; with no GO_Custom
            // every entry stays None.
            if (goCustom != null && goCustom.SR_Hat == sps.thisSprites[i]) {
                _type = HeroItemType.Hat;
            }
            hgData[i] = new HGData(sps.thisSprites[i], sps.thisSprites[i].transform, _type);
        }
        // The snapshots are taken first, then the root is set to 2.4 and the clone is re-centred
        // at its original scale.
        thisTrans.localScale = new Vector3(baseScale, baseScale, 1);
        thisTrans.localPosition = Vector3.zero;

        innerTrans.localScale = orgScale;
        innerTrans.localPosition = Vector3.zero;
        innerAnim = innerTrans.GetComponent<Animator>();

        gameObject.SetActive(false);
    }

    public void SetPos(Vector2 _pos) {
        thisTrans.position = _pos;
    }

    public void SetScale(Vector2 _s) {
        thisTrans.localScale = _s;
    }

    public void Show(UData_Hero_Item _item, Vector2 _pos, float _baseScale = 2.4f, bool _isPlayAnim = true) {
        for (int i = 0; i < animDatas.Length; i++) {
            // Restoring first clears any pose left by an earlier animation before the items are
            // applied on top.
            animDatas[i].SetOrg();
        }

        if (goCustom != null) {
            goCustom.SetAllImage(_item, 600);
        }

        thisTrans.position = _pos;
        thisTrans.localScale = new Vector3(_baseScale, _baseScale, 1);

        isPlayAnim = _isPlayAnim;
        // With the animator disabled, the sprites keep the pose just restored.
        if (isPlayAnim) {
            innerAnim.enabled = true;
        }
        else {
            innerAnim.enabled = false;
        }

        gameObject.SetActive(true);
    }

    public void SpriteOrder(int _order) {
        for (int i = 0; i < animDatas.Length; i++) {
            animDatas[i].SetOrder(_order);
        }
    }

    public void PlayAnim(int _AnimHash) {
        innerAnim.Play(_AnimHash, 0, 0.0f);
    }

    public void HitAni() {
        innerAnim.Play(AnimHash.Hit0, 0, 0.0f);
    }
    
    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Jump(UData_Hero_Item _hItem, Vector2 orgPos, Vector2 targetPos, EventDelegate _jumpDelegate) {
        jumpDelegate = _jumpDelegate;
        // The landing point is lowered by half a unit, and the figure is shown at scale 1.3 with
        // animation on.
        targetPos = new Vector2(targetPos.x, targetPos.y - 0.5f);

        Show(_hItem, orgPos, 1.3f);

        StartCoroutine(Anim(orgPos, targetPos));
    }

    /// <summary>
    /// Each step waits a frame, then positions the figure using the time before that frame's
    /// increment. With 0.1 s frames, t goes 0, 0.29, 0.57, 0.86 and then the loop exits.
    /// </summary>
    private IEnumerator Anim(Vector2 orgPos, Vector2 targetPos) {
        float _animTime = 0.0f;

        while (true) {
            yield return null;

            thisTrans.position = Vector2.Lerp(orgPos, targetPos, _animTime / animTiem);

            _animTime += Time.deltaTime;

            if (_animTime >= animTiem)
                break;
        }

        // Invoked once after the movement; a null callback is skipped.
        if (jumpDelegate != null) {
            jumpDelegate.Invoke();
        }
    }
}
