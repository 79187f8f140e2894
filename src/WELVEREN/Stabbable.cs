/*
 * Interface for objects that react to being stabbed by an Item.
 */
using UnityEngine;

namespace WELVEREN
{
	public interface Stabbable
	{
		void Stabbed(Item stabbedMe);
	}
} //WELVEREN
