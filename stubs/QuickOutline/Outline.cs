// Stand-in for the QuickOutline plug-in: the outline highlight around a mesh; enabling it draws nothing.
using UnityEngine;

namespace QuickOutline
{
    public class Outline : MonoBehaviour
    {
    }
}
