/*
 * Holds a polygon as an array of 2D points; the array constructor keeps the caller's array rather
 * than copying it, and the four-point one fills a new array in the order given.
 */
using System;
using UnityEngine;

[Serializable]
public struct Polygon
{
    public Vector2[] points;

    public Polygon( Vector2[] points )
    {
        this.points = points;
    }

    public Polygon(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
    {
        this.points = new Vector2[4];
        points[0] = a;
        points[1] = b;
        points[2] = c;
        points[3] = d;
    }
}
