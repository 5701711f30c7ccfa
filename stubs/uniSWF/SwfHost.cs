// Stand-in for the uniSWF plug-in: the host's view of the screen in place of a renderer and a
// touch screen. What is shown is the overlay's stage (when its behaviour is enabled and its object
// active) and the clip of each active MovieClipBehaviour; hidden clips hide their children.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

namespace pumpkin
{
	public static class SwfHost
	{
		/// <summary>
		/// Presses the first shown clip, depth-first, whose name is `name` (or whose path ends with
		/// "/" + `name`, or is `name`): dispatches MOUSE_DOWN then CLICK on it. False if none is shown.
		/// </summary>
		public static bool Press(string name)
		{
			DisplayObject hit = null;
			Walk((d, path) =>
			{
				if (hit == null && (path == name || path.EndsWith("/" + name))) hit = d;
			});
			if (hit == null) return false;
			hit.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
			hit.dispatchEvent(new MouseEvent(MouseEvent.CLICK));
			return true;
		}

		/// <summary>
		/// What the screen shows, one line each, depth-first in drawing order: the path of each shown
		/// clip ("A_1/a1_gauge_bar", with the frame it stopped on and its position where they aren't
		/// the first: "U_1 (frame 16)", "M_1/m1_clear_list (at 0, -60)"), and "path: text" for each
		/// shown text field.
		/// </summary>
		public static string Dump()
		{
			var sb = new StringBuilder();
			Walk((d, path) =>
			{
				sb.Append(path);
				var tf = d as TextField;
				if (tf != null) sb.Append(": ").Append((tf.text ?? string.Empty).Replace("\n", "\\n"));
				var mc = d as MovieClip;
				var at = new List<string>();
				if (mc != null && !mc.isPlaying && mc.currentFrame != 1) at.Add("frame " + mc.currentFrame);
				if (mc != null && (d.x != 0f || d.y != 0f)) at.Add(string.Format(CultureInfo.InvariantCulture, "at {0:0.##}, {1:0.##}", d.x, d.y));
				if (at.Count > 0) sb.Append(" (").Append(string.Join(", ", at)).Append(')');
				sb.Append('\n');
			});
			return sb.ToString();
		}

		static void Walk(Action<DisplayObject, string> visit)
		{
			var overlay = MovieClipOverlayCameraBehaviour.Current;
			if (overlay != null && overlay.enabled && overlay.gameObject.activeInHierarchy)
				foreach (var c in overlay.stage.children.ToArray()) Walk(c, c.name, visit);
			foreach (MovieClipBehaviour b in UnityEngine.Object.FindObjectsOfType(typeof(MovieClipBehaviour)))
				if (b.enabled && b.gameObject.activeInHierarchy) Walk(b.movieClip, b.movieClip.name, visit);
		}

		static void Walk(DisplayObject d, string path, Action<DisplayObject, string> visit)
		{
			if (!d.visible) return;
			visit(d, path);
			var container = d as DisplayObjectContainer;
			if (container != null)
				foreach (var c in container.children.ToArray()) Walk(c, path + "/" + c.name, visit);
		}
	}
}
