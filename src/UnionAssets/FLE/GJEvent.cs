/*
 * Two event handler signatures: one receives a CEvent argument, the other takes none.
 */
using UnityEngine;


namespace UnionAssets.FLE {
	public delegate void DataEventHandlerFunction(CEvent e);
	public delegate void EventHandlerFunction();
}
