using System.Collections.Generic;
using UnityEngine;

// Ear-clipping triangulation of a simple polygon. The triangles come out clockwise in the plane of
// the points, so a mesh on the x/z plane faces a camera looking down on it.
public class Triangulator
{
    private Vector2[] points;

    public Triangulator(Vector2[] points)
    {
        this.points = points;
    }

    public int[] Triangulate()
    {
        List<int> tri = new List<int>();
        List<int> v = new List<int>();
        for (int i = 0; i < points.Length; i++) v.Add(i);
        if (Area() < 0) v.Reverse();    // Work counter-clockwise
        int k = 0, miss = 0;
        while (v.Count >= 3)
        {
            int n = v.Count;
            int a = v[(k + n - 1) % n], b = v[k % n], c = v[(k + 1) % n];
            // An ear, or any corner once none is left (degenerate polygon)
            if (IsEar(a, b, c, v) || miss >= n)
            {
                tri.Add(a); tri.Add(c); tri.Add(b);
                v.RemoveAt(k % n);
                miss = 0;
            }
            else
            {
                k++;
                miss++;
            }
            if (v.Count > 0) k %= v.Count;
        }
        return tri.ToArray();
    }

    // Twice the signed area, > 0 for counter-clockwise
    private float Area()
    {
        float s = 0;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            s += points[j].x * points[i].y - points[i].x * points[j].y;
        return s;
    }

    private static float Cross(Vector2 a, Vector2 b, Vector2 c)
    {
        return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
    }

    // Convex corner b with no other point inside a-b-c
    private bool IsEar(int a, int b, int c, List<int> v)
    {
        Vector2 pa = points[a], pb = points[b], pc = points[c];
        if (Cross(pa, pb, pc) <= 0) return false;
        foreach (int p in v)
        {
            if (p == a || p == b || p == c) continue;
            Vector2 pp = points[p];
            if (Cross(pa, pb, pp) >= 0 && Cross(pb, pc, pp) >= 0 && Cross(pc, pa, pp) >= 0) return false;
        }
        return true;
    }
}
