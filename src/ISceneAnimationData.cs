/// <summary>
/// What a role plays next in a scene when its clip ends and auto switch is on; null plays nothing
/// more.
/// </summary>
public interface ISceneAnimationData
{
    CCAnimationData GetNextAnimData();
}
