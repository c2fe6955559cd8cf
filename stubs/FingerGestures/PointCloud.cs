// Stand-in for the FingerGestures plug-in's point-cloud recognizer: a one-finger stroke is matched, as a cloud of points, against the shapes of its templates.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A shape to recognise: its points, in any units; the asset's name names the shape.</summary>
public class PointCloudGestureTemplate : ScriptableObject
{
    [SerializeField]
    private List<Vector2> points = new List<Vector2>();

    internal List<Vector2> Points => points;

    internal Vector2[] Cloud => PointCloud.Normalize(points);
}

/// <summary>A recognised stroke: how well it matches each template of the recognizer, 0 (not at all) to 1.</summary>
public class PointCloudGesture : DiscreteGesture
{
    internal readonly Dictionary<string, float> m_Scores = new Dictionary<string, float>();

    /// <summary>The match score against the template of that name; 0 for a name the recognizer had no template of.</summary>
    public float GetTemplateScore(string name)
    {
        return m_Scores.TryGetValue(name, out float score) ? score : 0f;
    }
}

/// <summary>
/// Follows the first finger: when it lifts, the stroke it drew is matched against every template
/// and the gesture, with its scores, is sent as the message EventMessageName to EventMessageTarget.
/// </summary>
public class PointCloudRegognizer : MonoBehaviour
{
    private readonly List<PointCloudGestureTemplate> m_Templates = new List<PointCloudGestureTemplate>();
    private readonly List<Vector2> m_Stroke = new List<Vector2>();

    public GameObject EventMessageTarget { get; set; }

    public string EventMessageName { get; set; }

    public void AddTemplate(PointCloudGestureTemplate template)
    {
        m_Templates.Add(template);
    }

    public void ClearTemplate()
    {
        m_Templates.Clear();
    }

    private void Update()
    {
        if (Input.s_Touches.Count > 0)
        {
            Vector2 position = Input.s_Touches[0].m_Position;
            if (m_Stroke.Count == 0 || m_Stroke[m_Stroke.Count - 1] != position) m_Stroke.Add(position);
            return;
        }
        if (m_Stroke.Count == 0) return;
        Vector2[] stroke = m_Stroke.ToArray();
        m_Stroke.Clear();
        if (stroke.Length < 2 || m_Templates.Count == 0 || EventMessageTarget == null) return;
        Vector2[] cloud = PointCloud.Normalize(stroke);
        PointCloudGesture gesture = new PointCloudGesture { Position = stroke[stroke.Length - 1], State = GestureRecognitionState.Ended };
        foreach (PointCloudGestureTemplate template in m_Templates)
        {
            gesture.m_Scores[template.name] = PointCloud.Score(cloud, template.Cloud);
        }
        foreach (MonoBehaviour receiver in EventMessageTarget.GetComponents<MonoBehaviour>())
        {
            Engine.Send(receiver, EventMessageName, gesture);
        }
    }
}

/// <summary>
/// Point-cloud matching: a stroke is resampled to a fixed number of evenly spaced points, scaled
/// into a unit box and centred; two clouds are compared by greedily pairing each point with the
/// nearest unpaired one of the other cloud, from several starting points, either way round, the
/// earlier pairs weighing more. The order and direction of drawing do not matter.
/// </summary>
internal static class PointCloud
{
    private const int Count = 32;

    /// <summary>The mean paired distance, in shape sizes, at which the score reaches 0.</summary>
    private const float ZeroScoreDistance = 0.15f;

    internal static Vector2[] Normalize(IList<Vector2> stroke)
    {
        Vector2[] points = Resample(stroke);
        float minX = points.Min(p => p.x), maxX = points.Max(p => p.x);
        float minY = points.Min(p => p.y), maxY = points.Max(p => p.y);
        float size = Mathf.Max(Mathf.Max(maxX - minX, maxY - minY), 1e-6f);
        Vector2 centre = points.Aggregate(Vector2.zero, (sum, p) => sum + p) / points.Length;
        return points.Select(p => (p - centre) / size).ToArray();
    }

    internal static float Score(Vector2[] a, Vector2[] b)
    {
        float best = float.MaxValue;
        int step = Mathf.FloorToInt(Mathf.Sqrt(Count));
        for (int start = 0; start < Count; start += step)
        {
            best = Mathf.Min(best, Mathf.Min(Distance(a, b, start), Distance(b, a, start)));
        }
        return Mathf.Max(0f, 1f - best / ZeroScoreDistance);
    }

    /// <summary>The weighted mean distance of a's points, from start on, to their greedily chosen partners in b.</summary>
    private static float Distance(Vector2[] a, Vector2[] b, int start)
    {
        bool[] paired = new bool[b.Length];
        float sum = 0f, weights = 0f;
        for (int k = 0; k < a.Length; k++)
        {
            Vector2 point = a[(start + k) % a.Length];
            int nearest = -1;
            float nearestDistance = float.MaxValue;
            for (int j = 0; j < b.Length; j++)
            {
                float distance = Vector2.Distance(point, b[j]);
                if (!paired[j] && distance < nearestDistance)
                {
                    nearest = j;
                    nearestDistance = distance;
                }
            }
            paired[nearest] = true;
            float weight = 1f - (float)k / a.Length;
            sum += weight * nearestDistance;
            weights += weight;
        }
        return sum / weights;
    }

    private static Vector2[] Resample(IList<Vector2> stroke)
    {
        float length = 0f;
        for (int i = 1; i < stroke.Count; i++) length += Vector2.Distance(stroke[i - 1], stroke[i]);
        float interval = length / (Count - 1);
        List<Vector2> points = new List<Vector2> { stroke[0] };
        float carried = 0f;
        Vector2 previous = stroke[0];
        for (int i = 1; i < stroke.Count && interval > 0f; i++)
        {
            float segment = Vector2.Distance(previous, stroke[i]);
            while (carried + segment >= interval && points.Count < Count)
            {
                previous = Vector2.Lerp(previous, stroke[i], (interval - carried) / segment);
                points.Add(previous);
                segment = Vector2.Distance(previous, stroke[i]);
                carried = 0f;
            }
            carried += segment;
            previous = stroke[i];
        }
        while (points.Count < Count) points.Add(stroke[stroke.Count - 1]);
        return points.ToArray();
    }
}
