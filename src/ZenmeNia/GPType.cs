/*
 * None 0, Test_A 1, Test_B 2; None is the default value.
 */
namespace ZenmeNia
{
    public enum GPType
    {
        None,
        Test_A,
        Test_B,
    }
}
