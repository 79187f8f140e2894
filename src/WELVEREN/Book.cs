/*
 * An item that only carries a LightweightBookHelper reference.
 */
using UnityEngine;
using com.guinealion.animatedBook;

namespace WELVEREN
{
    public class Book : Item
    {
        public LightweightBookHelper book;
    }
}
