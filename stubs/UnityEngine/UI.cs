/*
 * Plain stand-in for the Unity engine's UI: the graphics (Text, Image), Button with its onClick
 * event, InputField, the grid layout group and CanvasGroup, and UnityEvent. Nothing is drawn;
 * each keeps the values set on it, a grid layout group places its children in its cells, and a
 * click on an active, interactable button invokes its onClick.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // A copy made by Instantiate starts with no listeners, as listeners added at run time are not copied.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void Invoke() { foreach (var call in m_Listeners.ToArray()) call(); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        Image m_Image;
        /// <summary>The graphic the button tints; by default the Image beside it.</summary>
        public Image image { get { return m_Image != null ? m_Image : (m_Image = GetComponent<Image>()); } set { m_Image = value; } }
        /// <summary>The engine registers the selectable for navigation here; the stand-in has none.</summary>
        protected virtual void OnEnable() { }
    }

    public class Button : Selectable, EventSystems.IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click on an active, interactable button invokes its onClick.</summary>
        public virtual void OnPointerClick(EventSystems.PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        /// <summary>The field's text; a property as in the engine, so the host's `InputField[n].set_text` types into it.</summary>
        public string text { get; set; } = "";
    }

    public class LayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment;
        public float minHeight { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;

        /// <summary>
        /// The layout pass, after the frame's scripts: each active child takes the next cell, row by
        /// row from the upper left (as many columns as the width holds), the block of cells placed in the group's rect by childAlignment, and the child
        /// takes the cell's size.
        /// </summary>
        void LateUpdate()
        {
            var cells = new List<RectTransform>();
            foreach (Transform t in transform) if (t.gameObject.activeSelf) cells.Add((RectTransform)t);
            int n = cells.Count;
            if (n == 0) return;
            Rect r = ((RectTransform)transform).rect;
            float w = cellSize.x + spacing.x, h = cellSize.y + spacing.y;
            int cols = Math.Max(1, Math.Min(n, (int)((r.width + spacing.x) / w)));
            int rows = (n + cols - 1) / cols;
            float left = r.x + (r.width - (cols * w - spacing.x)) * ((int)childAlignment % 3) / 2f;
            float top = r.y + r.height - (r.height - (rows * h - spacing.y)) * ((int)childAlignment / 3) / 2f;
            for (int i = 0; i < n; i++)
            {
                cells[i].localPosition = new Vector3(left + i % cols * w + cellSize.x / 2f, top - i / cols * h - cellSize.y / 2f, cells[i].localPosition.z);
                cells[i].sizeDelta = cellSize;
            }
        }
    }
}
