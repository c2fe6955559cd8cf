using System.Collections.Generic;

namespace ZenmeNia
{
    /// <summary>
    /// Random ids in [0, count) without repeats: each round hands out every id once in random order,
    /// then a new round starts.
    /// </summary>
    public class TallenorRandomIdGenerator
    {
        private readonly int _count;
        private readonly List<int> _remaining = new List<int>();

        public TallenorRandomIdGenerator(int count)
        {
            _count = count;
        }

        /// <summary>The next id; always 0 when the count is 0 or less.</summary>
        public int RandomId
        {
            get
            {
                if (_count <= 0)
                {
                    return 0;
                }
                if (_remaining.Count == 0)
                {
                    for (int i = 0; i < _count; i++)
                    {
                        _remaining.Add(i);
                    }
                }
                int index = UnityEngine.Random.Range(0, _remaining.Count);
                int id = _remaining[index];
                _remaining.RemoveAt(index);
                return id;
            }
        }
    }
}
