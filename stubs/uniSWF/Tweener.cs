// Stand-in for the uniSWF plug-in (pumpkin.tweener): a tween sets its end values at once (nothing
// is animated), so there is never a running tween to remove.
using System;
using System.Collections;

namespace pumpkin.tweener
{
	public static class Tweener
	{
		public static Hashtable Hash(params object[] args)
		{
			var h = new Hashtable();
			for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
			return h;
		}

		// Keys that name a writable property of the target ("scaleX", "x", ...) are its end values;
		// the others ("time", "transition") only shape the animation.
		public static void addTween(object target, Hashtable args)
		{
			foreach (DictionaryEntry e in args)
			{
				var p = target.GetType().GetProperty((string)e.Key);
				if (p != null && p.CanWrite) p.SetValue(target, Convert.ChangeType(e.Value, p.PropertyType));
			}
		}

		public static void removeTweens(object target)
		{
		}
	}
}
