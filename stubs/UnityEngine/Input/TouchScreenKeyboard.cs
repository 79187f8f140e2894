// Stand-in for Unity's TouchScreenKeyboard (UnityEngine.CoreModule): no on-screen keyboard here, only its status values.
namespace UnityEngine
{
    public class TouchScreenKeyboard
    {
        public enum Status
        {
            Done = 1,
            Canceled,
            LostFocus
        }
    }
}
