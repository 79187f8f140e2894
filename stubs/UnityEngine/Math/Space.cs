// Stand-in for Unity's Space (UnityEngine.CoreModule): the frame a Transform operation uses.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
