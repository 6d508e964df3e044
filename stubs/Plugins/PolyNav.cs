/*
 * Plain stand-in for the PolyNav 2D path-finding plug-in, in the project's modified form
 * (PolyNav2D.Init(Polygon, Polygon[]), PolyNavAgent.Init(Transform, GO_Character, GO_State),
 * AttackStop, doNotMove). PolyNav2D keeps one room's walkable area, the outer polygon less its
 * obstacle polygons, answers whether a point is walkable and which walkable point on the area's edge
 * is nearest, and finds paths: the straight line, or where that line leaves the area, the shortest
 * way through the area's corners. PolyNavAgent walks its transform along such a path at maxSpeed
 * each frame, keeps velocity and remainingDistance and keeps its transform on the area; on arrival
 * it fires OnDestinationReached, and on arrival or Stop it hands the unit back to
 * GO_Character.StopMoveToAction (Move to Idle, BattleMove to Battle).
 * This assembly is built before the game's scripts, so it cannot name the game's Polygon,
 * GO_Character and GO_State: Init takes them as object and Component, and reaches them by member
 * name (Polygon.points, GO_State.MoveSpeed, and the StopMoveToAction message, as SendMessage does).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
    /// <summary>How far corner waypoints and edge points are set into the walkable side.</summary>
    const float Inset = 0.1f;
    const float EdgeInset = 0.01f;

    static readonly List<PolyNav2D> s_Enabled = new List<PolyNav2D>();

    /// <summary>The area of the room now shown: the last one enabled.</summary>
    public static PolyNav2D current { get; private set; }

    Vector2[][] m_Polygons = new Vector2[0][];
    Vector2[] m_Nodes = new Vector2[0];
    bool[,] m_NodeSees;

    void OnEnable()
    {
        s_Enabled.Remove(this);
        s_Enabled.Add(this);
        current = this;
    }

    void OnDisable()
    {
        s_Enabled.Remove(this);
        if (current == this) current = s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
    }

    /// <summary>Sets the walkable area: inside master and outside every obstacle (the game's Polygons, in world coordinates).</summary>
    public void Init(object master, IEnumerable obstacles)
    {
        var polys = new List<Vector2[]> { Points(master) ?? new Vector2[0] };
        if (obstacles != null)
            foreach (var o in obstacles)
            {
                var points = Points(o);
                if (points != null && points.Length > 2) polys.Add(points);
            }
        m_Polygons = polys.ToArray();

        // Path corners: each polygon corner, moved a little along its bisector onto the walkable side.
        var nodes = new List<Vector2>();
        foreach (var poly in m_Polygons)
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 v = poly[i];
                Vector2 bis = (v - poly[(i + poly.Length - 1) % poly.Length]).normalized + (v - poly[(i + 1) % poly.Length]).normalized;
                if (bis.sqrMagnitude < 1e-6f) continue;
                bis.Normalize();
                if (PointIsValid(v + bis * Inset)) nodes.Add(v + bis * Inset);
                else if (PointIsValid(v - bis * Inset)) nodes.Add(v - bis * Inset);
            }
        m_Nodes = nodes.ToArray();
        m_NodeSees = new bool[m_Nodes.Length, m_Nodes.Length];
        for (int i = 0; i < m_Nodes.Length; i++)
            for (int j = i + 1; j < m_Nodes.Length; j++)
                m_NodeSees[i, j] = m_NodeSees[j, i] = SegmentIsValid(m_Nodes[i], m_Nodes[j]);
    }

    public bool PointIsValid(Vector2 p)
    {
        if (m_Polygons.Length == 0 || !Inside(m_Polygons[0], p)) return false;
        for (int i = 1; i < m_Polygons.Length; i++)
            if (Inside(m_Polygons[i], p)) return false;
        return true;
    }

    /// <summary>The point of the area's edge nearest to p, set just onto the walkable side.</summary>
    public Vector2 GetCloserEdgePoint(Vector2 p)
    {
        float best = float.MaxValue;
        Vector2 q = p, a = p, b = p;
        foreach (var poly in m_Polygons)
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 c = poly[i], d = poly[(i + 1) % poly.Length];
                Vector2 onEdge = ClosestOnSegment(c, d, p);
                float dist = (onEdge - p).sqrMagnitude;
                if (dist < best) { best = dist; q = onEdge; a = c; b = d; }
            }
        Vector2 normal = new Vector2(a.y - b.y, b.x - a.x).normalized;
        Vector2[] tries = { q + (q - p).normalized * EdgeInset, q + normal * EdgeInset, q - normal * EdgeInset };
        foreach (var t in tries) if (PointIsValid(t)) return t;
        return q;
    }

    /// <summary>The waypoints from start to goal (goal last), or null when no walkable way joins them.</summary>
    public List<Vector2> FindPath(Vector2 start, Vector2 goal)
    {
        var path = new List<Vector2>();
        if (!PointIsValid(start))
        {
            start = GetCloserEdgePoint(start);
            path.Add(start);
        }
        if (!PointIsValid(goal)) return null;
        if (SegmentIsValid(start, goal)) { path.Add(goal); return path; }

        // Dijkstra over start (index n), the corners (0..n-1) and goal (n+1).
        int n = m_Nodes.Length;
        var dist = new float[n + 2];
        var prev = new int[n + 2];
        var done = new bool[n + 2];
        for (int i = 0; i < n + 2; i++) { dist[i] = float.MaxValue; prev[i] = -1; }
        dist[n] = 0f;
        while (true)
        {
            int u = -1;
            for (int i = 0; i < n + 2; i++)
                if (!done[i] && dist[i] < float.MaxValue && (u < 0 || dist[i] < dist[u])) u = i;
            if (u < 0) return null;
            if (u == n + 1) break;
            done[u] = true;
            Vector2 pu = u == n ? start : m_Nodes[u];
            for (int v = 0; v < n + 2; v++)
            {
                if (done[v] || v == n) continue;
                Vector2 pv = v == n + 1 ? goal : m_Nodes[v];
                bool sees = u < n && v < n ? m_NodeSees[u, v] : SegmentIsValid(pu, pv);
                float alt = dist[u] + Vector2.Distance(pu, pv);
                if (sees && alt < dist[v]) { dist[v] = alt; prev[v] = u; }
            }
        }
        var way = new List<Vector2>();
        for (int v = n + 1; v != n; v = prev[v]) way.Add(v == n + 1 ? goal : m_Nodes[v]);
        way.Reverse();
        path.AddRange(way);
        return path;
    }

    /// <summary>True when every part of the segment lies in the walkable area.</summary>
    bool SegmentIsValid(Vector2 a, Vector2 b)
    {
        // Cut the segment wherever it meets an edge; each piece is then wholly in or out.
        var cuts = new List<float> { 0f, 1f };
        Vector2 r = b - a;
        foreach (var poly in m_Polygons)
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 c = poly[i], s = poly[(i + 1) % poly.Length] - c;
                float denom = Cross(r, s), qa = Cross(c - a, r);
                if (Mathf.Abs(denom) < 1e-9f)
                {
                    if (Mathf.Abs(qa) > 1e-6f || r.sqrMagnitude < 1e-12f) continue;
                    cuts.Add(Dot(c - a, r) / r.sqrMagnitude);
                    cuts.Add(Dot(c + s - a, r) / r.sqrMagnitude);
                    continue;
                }
                float t = Cross(c - a, s) / denom, u = qa / denom;
                if (t >= 0f && t <= 1f && u >= 0f && u <= 1f) cuts.Add(t);
            }
        cuts.Sort();
        for (int i = 1; i < cuts.Count; i++)
        {
            float t0 = Mathf.Clamp01(cuts[i - 1]), t1 = Mathf.Clamp01(cuts[i]);
            if (t1 - t0 > 1e-5f && !PointIsValid(a + r * ((t0 + t1) * 0.5f))) return false;
        }
        return true;
    }

    static Vector2[] Points(object polygon)
    {
        var f = polygon == null ? null : polygon.GetType().GetField("points", BindingFlags.Instance | BindingFlags.Public);
        return f == null ? null : f.GetValue(polygon) as Vector2[];
    }

    static bool Inside(Vector2[] poly, Vector2 p)
    {
        bool inside = false;
        for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            if ((poly[i].y > p.y) != (poly[j].y > p.y)
                && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                inside = !inside;
        return inside;
    }

    static Vector2 ClosestOnSegment(Vector2 a, Vector2 b, Vector2 p)
    {
        Vector2 ab = b - a;
        float len = ab.sqrMagnitude;
        return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Dot(p - a, ab) / len);
    }

    static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
    static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
}

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;
    /// <summary>Read by GO_Character: when set, moving does not play the Run animation.</summary>
    public bool doNotMove;

    public event Action OnDestinationReached;
    public event Action OnDestinationInvalid;

    Transform m_Trans;
    Component m_Char;
    readonly List<Vector2> m_Path = new List<Vector2>();
    Vector2 m_Goal;
    Vector2 m_Velocity;
    Vector2 m_LastPos;

    public Vector2 velocity { get { return m_Velocity; } }

    public float remainingDistance
    {
        get
        {
            float d = 0f;
            Vector2 from = Trans.position;
            foreach (var p in m_Path) { d += Vector2.Distance(from, p); from = p; }
            return d;
        }
    }

    Transform Trans { get { return m_Trans != null ? m_Trans : transform; } }

    /// <summary>The transform to move, the unit (GO_Character) to tell when a move ends, and its stats (GO_State, for maxSpeed); either may be null.</summary>
    public void Init(Transform t, Component character, Component state)
    {
        m_Trans = t;
        m_Char = character;
        var speed = state == null ? null : state.GetType().GetField("MoveSpeed", BindingFlags.Instance | BindingFlags.Public);
        if (speed != null) maxSpeed = (float)speed.GetValue(state);
    }

    /// <summary>Plans a way to goal (or to the nearest edge point when goal is off the area); false when there is none.</summary>
    public bool SetDestination(Vector2 goal)
    {
        m_Path.Clear();
        var map = PolyNav2D.current;
        if (map != null && !map.PointIsValid(goal)) goal = map.GetCloserEdgePoint(goal);
        var path = map == null ? null : map.FindPath(Trans.position, goal);
        if (path == null)
        {
            m_Velocity = Vector2.zero;
            if (OnDestinationInvalid != null) OnDestinationInvalid();
            return false;
        }
        m_Goal = goal;
        m_Path.AddRange(path);
        m_LastPos = Trans.position;
        return true;
    }

    /// <summary>Ends the move where the unit stands, and hands the unit back to its idle or battle check.</summary>
    public void Stop()
    {
        m_Path.Clear();
        m_Velocity = Vector2.zero;
        if (m_Char != null) m_Char.SendMessage("StopMoveToAction");
    }

    /// <summary>Halts the move for an attack; the unit keeps its battle state.</summary>
    public void AttackStop()
    {
        m_Path.Clear();
        m_Velocity = Vector2.zero;
    }

    void Update()
    {
        Transform t = Trans;
        Vector2 pos = t.position;
        var map = PolyNav2D.current;
        if (m_Path.Count == 0)
        {
            // Kept on the area when something else (a push, the wind) moved it off.
            if (map != null && !map.PointIsValid(pos)) Place(t, map.GetCloserEdgePoint(pos));
            return;
        }
        // Moved by something else since the last frame: plan again from here.
        if ((pos - m_LastPos).sqrMagnitude > 1e-6f && map != null)
        {
            var path = map.FindPath(pos, m_Goal);
            m_Path.Clear();
            if (path != null) m_Path.AddRange(path);
            m_LastPos = pos;
        }
        if (Time.deltaTime <= 0f) return;

        Vector2 start = pos;
        float step = maxSpeed * Time.deltaTime;
        while (m_Path.Count > 0 && step > 0f)
        {
            Vector2 d = m_Path[0] - pos;
            float len = d.magnitude;
            if (len <= step) { pos = m_Path[0]; step -= len; m_Path.RemoveAt(0); }
            else { pos += d / len * step; step = 0f; }
        }
        m_Velocity = (pos - start) / Time.deltaTime;
        Place(t, pos);
        if (m_Path.Count > 0) return;

        m_Velocity = Vector2.zero;
        if (OnDestinationReached != null) OnDestinationReached();
        if (m_Char != null) m_Char.SendMessage("StopMoveToAction");
    }

    void Place(Transform t, Vector2 pos)
    {
        t.position = new Vector3(pos.x, pos.y, t.position.z);
        m_LastPos = pos;
    }
}
