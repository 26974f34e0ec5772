/*
 * Evaluates a uniform cubic B-spline over a set of nodes, repeating the end nodes so the curve
 * starts exactly at the first node and ends exactly at the last.
 */
using UnityEngine;

public class Spline
{
    public static Vector3 GetPoint(Vector3[] nodes, float d)
    {
        int n = nodes.Length;
        // Maps d from 0 to 1 onto t from -1 to the node count. With four nodes, d = 0 gives t =
        // -1, where the weights 1/6, 4/6 and 1/6 all fall on node 0. d = 1 gives t = 4, where they
        // all fall on node 3.
        float t = ((n + 1) * d - 1f);
        return B_Spline(nodes, t, n - 1);
    }

    private static Vector3 B_Spline(Vector3[] nodes, float t, int n)
    {
        var p = new Vector3(0f, 0f, 0f);
        for (int i = -2; i <= n + 2; i++)
        {
            // Indices outside the array are clamped to the end nodes, which repeats them.
            var ii = i < 0 ? 0 : (i > n ? n : i);
            var w = coefficient(t - i);
            var node = nodes[ii];
            p += node * w;
        }
        return p;
    }

    /// <summary>
    /// The cubic B-spline basis is non-zero only for |t| below 2, equals 4/6 at 0 and 1/6 at ±1,
    /// and neighbouring weights sum to 1.
    /// </summary>
    private static float coefficient(float t)
    {
        if (t < 0f)
            t = -t;
        if (t < 1f)
            return (3f * t * t * t - 6f * t * t + 4f) / 6f;
        if (t < 2f)
        {
            var s = t - 2f;
            return -s * s * s / 6f;
        }
        else
            return 0f;
    }
}
