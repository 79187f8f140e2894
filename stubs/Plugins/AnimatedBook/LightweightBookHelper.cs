// Stand-in for the animated book helper (com.guinealion.animatedBook): a book component referenced by the game; nothing is animated.
using UnityEngine;

namespace com.guinealion.animatedBook
{
    public class LightweightBookHelper : MonoBehaviour
    {
    }
}
