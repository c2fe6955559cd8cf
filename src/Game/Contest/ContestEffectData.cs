/*
 * One effect entry: animation index, effect index and the normalized play time.
 */
using UnityEngine;

namespace Game.Contest
{
    public class ContestEffectData
    {
        public int aniIndex;
        public int effect_index;
        public float normalizedTime;
    }
}
