/*
 * Item with no behaviour of its own; all its handling comes from the Item base class.
 */
using Photon.Pun;
using UnityEngine;

namespace WELVEREN
{
	public class Dish : Item
	{
	}
}
