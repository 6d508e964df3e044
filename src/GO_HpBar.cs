/*
 * Health bar for one unit: Init sizes and places it from the unit's GO_State, caches max HP,
 * registers with HpBarManager and hides it. Show sets the fill to the HP fraction, pushes the
 * expiry three seconds ahead and shows a number just above the bar. OnDestroy unregisters it.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
    public class GO_HpBar : MonoBehaviour
    {
        private const float _minSize = 0.45f;
        private const float _ShowTime = 3f;
        private const float _NumberPos = 0.1f;
        private GO_State goState;

        private GameObject thisGobj;
        private Transform thisTrans;


        [SerializeField]
        private Transform innerTrans;

        public bool isShow;
        public float lastTime;
        private float maxHp;
        public int UniqIndex;


        public void Init(GO_State _goState)
        {
            goState = _goState;

            thisGobj = gameObject;
            thisTrans = transform;

            // Width is 90% of the unit size, but at least 0.45: a size of 0.4 gives 0.36, which is
            // raised to 0.45.
            float _size = goState.Size * 0.9f;
            if (_size < _minSize)
            {
                _size = _minSize;
            }

            thisTrans.localPosition = new Vector3(0f, goState.HpBarPos, 0f);
            thisTrans.localScale = new Vector3(_size, 1f, 1f);

            ChangeMaxHp();

            Hide();

            UniqIndex = HpBarManager.instance.Add(this);
        }

        public void ChangeMaxHp()
        {
            maxHp = goState.MaxHp;
        }

        private void OnDestroy()
        {
            HpBarManager.instance.Remove(UniqIndex);
        }

        public void Show(int _hp, int _var, GO_NumColor _color = GO_NumColor.None)
        {
            // Zero or negative HP hides the bar without showing a number.
            if (_hp <= 0)
            {
                Hide();
                return;
            }

            lastTime = Time.time + _ShowTime;

            // maxHp is cached, so ChangeMaxHp must run whenever MaxHp changes; 30 of 120 HP gives
            // a fill of 0.25.
            innerTrans.localScale = new Vector3(((float)_hp) / (maxHp), 1f, 1f);
            if (!isShow)
            {
                isShow = true;
                thisGobj.SetActive(true);
            }

            NumberManager.instance.Show(_var, new Vector2(thisTrans.position.x, thisTrans.position.y + _NumberPos), _color);
        }
        public void Hide()
        {
            isShow = false;
            thisGobj.SetActive(false);
        }
    }
