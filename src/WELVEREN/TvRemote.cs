/*
 * Holds a held item that carries only a reference to a television.
 */
namespace WELVEREN
{
	using UnityEngine;

	public class TvRemote : Item
	{
		public Television myTv;
	}
}
