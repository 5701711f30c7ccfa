/*
 * Reparents a display object, offsetting its coordinates by the difference between old and new
 * parent positions.
 */
using UnityEngine;
using pumpkin.display;

public static class MovieClipUtility
{
	// 新しく親を取り換えます。子の座標は新しい親にあわせて変更されます。
	public static void ChangeParent(DisplayObjectContainer parent, DisplayObject child)
	{
		DisplayObjectContainer p = child.parent;
		parent.addChild(child);
		// The child must already have a parent, since p is read before the move; for example, an
		// old parent at x 100 and a new one at x 40 shift the child by +60.
		child.x += p.x - parent.x;
		child.y += p.y - parent.y;
	}

}
