/*
 * Lists rooms and outdoor areas; None comes first, so an unset value reads as None.
 */
using UnityEngine;

namespace WELVEREN
{
    public enum RoomEnum
    {
        None,
        Kitchen,
        Livingroom,
        Outside,
        Pool,
        Garage,
        Secret_Hallway,
        Shed,
        Laundry,
        KitchenBathroom
    }
} //WELVEREN
