/*
 * Gives a competitor two local positions: its own as the shown spot, and that spot shifted by
 * offset as the hidden spot.
 */
using UnityEngine;

namespace Game.Contest
{
    public class CompetitorMove : MonoBehaviour
    {
        public Vector3 offset;

        public Vector3 HidePosition
        {
            get
            {
                return transform.localPosition + offset;
            }
        }

        public Vector3 ShowPosition
        {
            get
            {
                return transform.localPosition;
            }
        }
    }
}
