// Stand-in for the BezierPath helper: a smooth curve of cubic Bézier segments through given points, sampled for drawing.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cubic segment between each pair of neighbouring points; each point's tangent runs from its
/// previous neighbour to its next one, scaled by the interpolation's scale.
/// </summary>
public class BezierPath
{
    private const int SegmentSamples = 10;

    private readonly List<Vector3> m_ControlPoints = new List<Vector3>();

    /// <summary>Makes the path pass through the points; scale sets how far the curve bulges past them.</summary>
    public void Interpolate(List<Vector3> segmentPoints, float scale)
    {
        m_ControlPoints.Clear();
        int last = segmentPoints.Count - 1;
        for (int i = 0; i < last; i++)
        {
            Vector3 from = segmentPoints[i];
            Vector3 to = segmentPoints[i + 1];
            Vector3 fromTangent = (to - segmentPoints[Mathf.Max(i - 1, 0)]) * 0.5f;
            Vector3 toTangent = (segmentPoints[Mathf.Min(i + 2, last)] - from) * 0.5f;
            m_ControlPoints.Add(from);
            m_ControlPoints.Add(from + fromTangent * scale);
            m_ControlPoints.Add(to - toTangent * scale);
        }
        if (last >= 0) m_ControlPoints.Add(segmentPoints[last]);
    }

    /// <summary>Points along the curve: a fixed number per segment, then the end point.</summary>
    public List<Vector3> GetDrawingPoints2()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i + 3 < m_ControlPoints.Count; i += 3)
        {
            for (int s = 0; s < SegmentSamples; s++)
            {
                points.Add(Point(i, (float)s / SegmentSamples));
            }
        }
        if (m_ControlPoints.Count > 0) points.Add(m_ControlPoints[m_ControlPoints.Count - 1]);
        return points;
    }

    private Vector3 Point(int first, float t)
    {
        float u = 1f - t;
        return m_ControlPoints[first] * (u * u * u) + m_ControlPoints[first + 1] * (3f * u * u * t)
            + m_ControlPoints[first + 2] * (3f * u * t * t) + m_ControlPoints[first + 3] * (t * t * t);
    }
}
