/*
 * Controls one dungeon room: Init numbers it and parents it, Show brings it up with camera and
 * music set for the room, and Hide clears shared effects before deactivating it. The first visit
 * to a non-secret room counts toward the stage's clear tally, and for the last room it also halts
 * play to move the camera to the final event and shows an alert. The static isBossSound is shared
 * by every room, so the boss track starts when the boss room is entered and the normal music
 * returns when another room is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class Map : MonoBehaviour
{
    public int Index;
    public bool isFixedCamara;
    public Vector2 fixedCamaraPos;
    public float fixedCamaraSize;
    public bool isSecretPlace;

    public bool isShown = false;

    public bool isLastRoom;
    public bool isBoss;
    public Vector2 BossPos = Vector2.zero;
    public Vector2 LastEventPos;

    public Transform tileTrans;
    public Transform objTrans;
    public Transform monsTrans;
    public PolyNav2D polyNav;
    public Transform garbageTrans;

    public Dictionary<int, ObjItem> objItem = new Dictionary<int, ObjItem>();
    public Dictionary<int, MonsGroup> monsGroupItem = new Dictionary<int, MonsGroup>();
    public Dictionary<int, EventConnect> eventConnect = new Dictionary<int, EventConnect>();

    public static bool isBossSound = false;

    public void Init(Transform parent, int _idx)
    {
        this.Index = _idx;
        this.transform.SetParent(parent);
    }

    public void Show()
    {
        // Secret rooms show the black backdrop for 2.5 instead of 0.5.
        if (isSecretPlace)
            MonoSingleton<BlackBG>.instance.Show(2.5f);
        else
            MonoSingleton<BlackBG>.instance.Show(0.5f);

        // isShown stops this block from running twice; secret rooms never set it, so they never
        // count toward clearTempCount.
        if (!isShown && !isSecretPlace)
        {
            isShown = true;
            MonoSingleton<StageManager>.instance.clearTempCount += 1;
            // A boss last room also passes BossPos to the camera move; both branches show the same
            // common text entry.
            if(isLastRoom && isBoss){
                MonoSingleton<CameraManager>.instance.StopGameAndMoveCamera(LastEventPos, BossPos);
                MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(0060), 4.8f);
            }else if (isLastRoom)
            {
                MonoSingleton<CameraManager>.instance.StopGameAndMoveCamera(LastEventPos);
                MonoSingleton<InGameUI>.instance.Alert.Show(LoadTextData.Get_Common(0060), 4.8f);
            }
        }

        if (isFixedCamara)
        {
            MonoSingleton<CameraManager>.instance.SetCameraFixed();

            // Overwriting the shared zoom also shifts Setting.nowZoomSizeMin and Max; the camera
            // is placed one unit below fixedCamaraPos at z -10.
            Setting.nowZoomSize = fixedCamaraSize;

            MonoSingleton<CameraManager>.instance.childCamera.orthographicSize = Setting.nowZoomSize;
            MonoSingleton<CameraManager>.instance.thisTrans.position = new Vector3(fixedCamaraPos.x, fixedCamaraPos.y - 1, -10);

        }
        else
        {
            MonoSingleton<CameraManager>.instance.UnCameraFixed();
        }

        // Checking the flag first means PlayBGM runs only on a change into or out of the boss
        // room, not on every room shown.
        if (isLastRoom && isBoss)
        {
            if (!isBossSound)
            {
                isBossSound = true;
                SoundManager.instance.PlayBGM(AudioBGMType.Boss);
            }
        }
        else
        {
            if (isBossSound)
            {
                isBossSound = false;
                SoundManager.instance.PlayBGM_Concept();
			}
        }

        // Records this room as current before it is activated.
        GameSetting.nowMap = this.Index;
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Forces a full garbage collection on every room change, then has shared managers clear
        // dust, touch, items, bullets and bombs left from this room.
        System.GC.Collect();
        MonoSingleton<DropDustManager>.instance.Hide();
        MonoSingleton<ActionTouch>.instance.Hide();
        MonoSingleton<GameItemManager>.instance.AllReset();
        MonoSingleton<IronBulletManager>.instance.AllHide();
        MonoSingleton<Director>.instance.AllHide_Bomb();

        this.gameObject.SetActive(false);
    }
}
