/*
 * Declares an empty MonoBehaviour and a plain class holding a single private level field.
 */
using UnityEngine;

namespace Game.Contest
{
    public class ContestStepState : MonoBehaviour
    {
        void Start()
        {
        }

        void Update()
        {
        }
    }

    public class ContestStepStateDate
    {
        int level;
    }
}
