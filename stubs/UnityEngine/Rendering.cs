/*
 * Plain stand-in for the Unity engine's rendering parts: renderers, sprites, materials, fonts,
 * the layer and sorting-layer name tables, and the immediate-mode GUI and gizmos. Nothing is
 * drawn; each keeps the values set on it.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Material : Object { }
    public class Font : Object
    {
        public int fontSize;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font { name = fontname, fontSize = size }; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        // The art is blank, so a renderer covers no area unless a host sets its size.
        public Vector3 boundsSize;
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(boundsSize, transform.lossyScale)); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
    }

    public struct LayerMask
    {
        // The project's layer settings: Unity's built-in layers, then the game's own.
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Discern_Me", "Discern_Ally", "Discern_Neutral", "Discern_Enemy", "Obj", "Obj_OnlyTouch", "Obj_OnlyTouch_Enemy", "Etc",
            "Garbage", "Lobby_Background", "Lobby_Mid", "Lobby_Front", "Obstacle", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        }
    }

    public static class SortingLayer
    {
        // The project's sorting layers, back to front; the index is the id.
        static readonly string[] s_Names = { "Default", "Floor", "ObjectBot", "Garbage", "ParticleBot", "Character", "ParticleMid", "ObjectTop", "ParticleTop", "UI", "Drop" };

        public static int NameToID(string name) { return Math.Max(0, Array.IndexOf(s_Names, name)); }
        public static string IDToName(int id) { return id >= 0 && id < s_Names.Length ? s_Names[id] : "<unknown layer>"; }
        /// <summary>The layer's place in the stacking order; here the id is that place.</summary>
        public static int GetLayerValueFromID(int id) { return id; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor = Color.black; }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
