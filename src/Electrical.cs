/*
 * Declares an interface for objects that react to a Zap call that takes no arguments.
 */
using UnityEngine;

public interface Electrical
{
	void Zap();
}
