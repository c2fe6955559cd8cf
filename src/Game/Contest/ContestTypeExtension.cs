/*
 * Turns a contest type into the name fragment used for its assets. The animator, camera, prop and
 * lose names are built around that fragment. Any other type gives an empty fragment.
 */
using Game.GLD;

namespace Game.Contest
{
    public static class ContestTypeExtension
    {

        public static string GetName(this ContestType type)
        {
            switch (type)
            {
                case ContestType.Flexibility:
                    return "jujutsu";
                case ContestType.Cyrwheel:
                    return "cyrwheel";
                case ContestType.Trapze:
                    // Trapze maps to "swing", so GetRoleAnimatorName gives "draw_swing_player".
                    return "swing";
                default:
                    return string.Empty;
            }
        }

        public static string GetRoleAnimatorName(this ContestType type)
        {
            return string.Format("draw_{0}_player", type.GetName());
        }

        public static string GetCameraName(this ContestType type)
        {
            return string.Format("draw_{0}_camera", type.GetName());
        }

        public static string GetPropName(this ContestType type)
        {
            return string.Format("draw_{0}_prop", type.GetName());
        }

        public static string GetLoseName(this ContestType type, int index)
        {
            // The index is padded to two digits, so Cyrwheel with index 3 gives "cyrwheel_lose03".
            return string.Format("{0}_lose{1:D2}", type.GetName(), index);
        }
    }
}
