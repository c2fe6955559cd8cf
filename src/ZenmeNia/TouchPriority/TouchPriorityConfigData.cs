/*
 * Holds one touch type's priority setup: a single high-priority type and an optional array of
 * low-priority types, with a readable ToString.
 */
namespace ZenmeNia.TouchPriority
{
    public class TouchPriorityConfigData
    {
        public TouchPriorityConfigData(PriorityTouchType touchType)
        {
            TouchType = touchType;
        }

        public PriorityTouchType TouchType { get; private set; }
        public PriorityTouchType[] LowPriorityTouchTypes { get; set; }
        public PriorityTouchType HighPriorityTouchTypes { get; set; }


        public override string ToString()
        {
            var str = string.Format("{0}: high [{1}]", TouchType, HighPriorityTouchTypes);
            if (null != LowPriorityTouchTypes)
            {
                // The low list shows its count and then each entry with a trailing comma, e.g. "A:
                // high [B], low [2]: C, D, ".
                str = string.Format("{0}, low [{1}]: ", str, LowPriorityTouchTypes.Length);
                foreach (var touch in LowPriorityTouchTypes)
                    str = str + touch + ", ";
            }
            return str;
        }
    }
}
