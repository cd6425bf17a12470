// Stand-in for the UniSWF plug-in's pumpkin.display: only what the game's scripts, the host and the tests call.
// It has no SWF art: each clip has one fixed frame count, and a named inner clip is made when first asked for.
using System.Collections.Generic;
using pumpkin.events;
using UnityEngine;

namespace pumpkin.display
{
	public class Stage
	{
		public List<MovieClip> children = new List<MovieClip>();
		public void addChild(MovieClip child) { children.Remove(child); children.Add(child); }
		public void removeChild(MovieClip child) => children.Remove(child);
		public MovieClip getChildByName(string name) => children.Find(c => c.name == name);
	}

	public class MovieClip
	{
		public string symbol, name;
		public float x, y, alpha = 1, scaleX = 1, scaleY = 1;
		public bool looping = true, buttonMode, playing = true;
		public Color colorTransform;
		public int currentFrame = 1;
		public int totalFrames => 30;
		private Dictionary<string, MovieClip> inner = new Dictionary<string, MovieClip>();
		private List<(string type, GameObject target, string method)> listeners = new List<(string, GameObject, string)>();

		public MovieClip(string symbol) { this.symbol = symbol; }

		public void gotoAndStop(int frame) { currentFrame = frame; playing = false; }
		public void gotoAndPlay(int frame) { currentFrame = frame; playing = true; }
		public void play() => playing = true;
		public void stop() => playing = false;

		public MovieClip getChildByName(string name)
		{
			if (!inner.ContainsKey(name)) inner[name] = new MovieClip(symbol + "/" + name) { name = name };
			return inner[name];
		}

		public void addGameObjectEventListener(string type, GameObject target, string method)
		{
			if (!listeners.Contains((type, target, method))) listeners.Add((type, target, method));
		}

		public void removeGameObjectEventListener(string type, GameObject target, string method) => listeners.Remove((type, target, method));

		public void dispatchEvent(CEvent e)
		{
			e.currentTarget = this;
			foreach (var l in listeners.ToArray()) if (l.type == e.type) l.target.SendMessage(l.method, e);
		}
	}

	public class MovieClipOverlayCameraBehaviour : MonoBehaviour
	{
		public Stage stage = new Stage();

		public void Update()
		{
			foreach (var clip in stage.children.ToArray()) {
				if (clip.playing) {
					if (clip.currentFrame < clip.totalFrames) clip.currentFrame++;
					else if (clip.looping) clip.currentFrame = 1;
					else clip.playing = false;
				}
				clip.dispatchEvent(new CEvent(CEvent.ENTER_FRAME));
			}
		}
	}
}
