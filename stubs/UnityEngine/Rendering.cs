// Stand-in for Unity's renderers: they hold their values; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }
}
