// Stand-in for the uniSWF plug-in (pumpkin.display): the display list of Flash clips. Nothing is
// drawn; every clip keeps the values the game gives it, and a container finds or makes each named
// child it is asked for, so every name the game's SWF screens use exists.
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;

namespace pumpkin.display
{
	public class DisplayObject : EventDispatcher
	{
		public string name { get; internal set; }
		public DisplayObjectContainer parent { get; internal set; }
		public bool visible { get; set; } = true;
		public float x { get; set; }
		public float y { get; set; }
		public float scaleX { get; set; } = 1f;
		public float scaleY { get; set; } = 1f;
		public float rotation { get; set; }
		public float width { get; set; }
		public float height { get; set; }
		public Color colorTransform { get; set; } = Color.white;

		public DisplayObject getChildByName(string name) { return FindOrMake(name, null); }
		public T getChildByName<T>(string name) where T : DisplayObject { return FindOrMake(name, typeof(T)) as T; }

		internal virtual DisplayObject FindOrMake(string name, Type type) { return null; }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		internal readonly List<DisplayObject> children = new List<DisplayObject>();
		// Authored texts of the symbol this container belongs to, by child name (null: none).
		internal Dictionary<string, string> texts;

		public void addChild(DisplayObject child)
		{
			if (child.parent != null) child.parent.removeChild(child);
			children.Add(child);
			child.parent = this;
		}

		public void removeChild(DisplayObject child)
		{
			if (child != null && children.Remove(child)) child.parent = null;
		}

		// A child the symbol authors as text, or one asked for as a TextField, is made a TextField;
		// any other is made a MovieClip of the same symbol.
		internal override DisplayObject FindOrMake(string name, Type type)
		{
			foreach (var c in children)
				if (c.name == name) return c;
			string text = null;
			if (texts != null) texts.TryGetValue(name, out text);
			DisplayObject made;
			if (text != null || type == typeof(TextField))
				made = new TextField { text = text ?? string.Empty };
			else
				made = new MovieClip(name, texts) { height = texts != null && texts.TryGetValue(name + ".height", out text) ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : 0f };
			made.name = name;
			addChild(made);
			return made;
		}
	}

	public class Stage : DisplayObjectContainer
	{
	}

	/// <summary>
	/// A clip of a symbol ("SwfData/x.swf:symbol"). A playing clip advances FrameRate frames a second
	/// of game time; one that does not loop stops on its last frame.
	/// </summary>
	public class MovieClip : DisplayObjectContainer
	{
		const float FrameRate = 30f;
		int _frames = 4;	// the last frame: at least this, or the highest frame the game goes to
		int _frame = 1;
		int _from = 1;
		float _start;
		bool _playing = true;

		public bool looping { get; set; } = true;
		public Rect clipRect { get; set; }

		public MovieClip(string symbolPath)
		{
			int colon = symbolPath.LastIndexOf(':');
			name = symbolPath.Substring(colon + 1);
			texts = SwfData.Texts(colon < 0 ? symbolPath : symbolPath.Substring(0, colon), name);
			_start = Time.time;
		}

		internal MovieClip(string name, Dictionary<string, string> texts)
		{
			this.name = name;
			this.texts = texts;
			_start = Time.time;
		}

		public bool isPlaying { get { Advance(); return _playing; } }
		public int currentFrame { get { Advance(); return _frame; } }

		public void play()
		{
			Advance();
			_from = _frame;
			_start = Time.time;
			_playing = true;
		}

		public void stop()
		{
			Advance();
			_playing = false;
		}

		public void gotoAndStop(int frame)
		{
			GoTo(frame);
			_playing = false;
		}

		public void gotoAndPlay(int frame)
		{
			GoTo(frame);
			play();
		}

		void GoTo(int frame)
		{
			_frame = frame;
			_frames = Math.Max(_frames, frame);
		}

		void Advance()
		{
			if (!_playing) return;
			int f = _from + (int)((Time.time - _start) * FrameRate);
			if (f < _frames) _frame = f;
			else if (looping) _frame = 1 + (f - 1) % _frames;
			else { _frame = _frames; _playing = false; }
		}
	}
}
