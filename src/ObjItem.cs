/*
 * Places a single-piece map object and turns it in quarter steps about z: angle 1, 2 and 3 give
 * 90, 180 and 270 degrees, while 0 or any other value keeps the current rotation. SetEventObj
 * fetches the GO_EventObj component once and reuses it afterwards.
 */
using UnityEngine;

// Map 2D 용
// 통짜로 된 오브젝트들 (즉, 문 기둥 등)
public class ObjItem : MonoBehaviour
{
    public int angle;
    public GO_EventObj thisEventObj;

    public void Init(Vector2 pos, int _angle){
        this.angle = _angle;
        this.transform.position = pos;
        switch(angle){
            case 1: this.transform.rotation = Quaternion.Euler(0, 0, Mathf.Round(90)); break;
            case 2: this.transform.rotation = Quaternion.Euler(0, 0, Mathf.Round(180)); break;
            case 3: this.transform.rotation = Quaternion.Euler(0, 0, Mathf.Round(270)); break;
        }
    }

    public GO_EventObj SetEventObj(){
        if(thisEventObj == null)
            thisEventObj = this.GetComponent<GO_EventObj>();
        return thisEventObj;
    }
}
