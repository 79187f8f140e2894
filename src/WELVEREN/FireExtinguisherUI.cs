/*
 * Item UI holding the needle transform that FireExtinguisher turns to show remaining fill.
 */
using UnityEngine;

namespace WELVEREN
{
    public class FireExtinguisherUI : ItemUI
    {
        public Transform needle;
    }
}
