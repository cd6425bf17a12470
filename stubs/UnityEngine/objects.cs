// Stand-in for Unity's UnityEngine objects and components: only what the game's scripts and the host call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public Transform transform;
		private List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this, name = name };
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public void SendMessage(string methodName, object value = null)
		{
			var received = false;
			foreach (var b in GetComponents<MonoBehaviour>()) {
				var m = b.GetType().GetMethod(methodName);
				if (m == null) continue;
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
				received = true;
			}
			if (!received) System.Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		/// <summary>
		/// eulerAngles is the same field as localEulerAngles here, whereas in Unity it is the world
		/// rotation, which includes the parent's.
		/// </summary>
		public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour { }

	public class Light : Behaviour
	{
		public float intensity;
	}

	public class Animator : Behaviour
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void SetBool(string name, bool value) => parameters[name] = value;
		/// <summary>
		/// The trigger stays true here, whereas Unity resets a trigger once a transition uses it.
		/// </summary>
		public void SetTrigger(string name) => parameters[name] = true;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };
		/// <summary>
		/// Returns the first material itself, whereas Unity's material gives the renderer its own
		/// copy.
		/// </summary>
		public Material material => materials[0];
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		private Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color value) => colors[name] = value;
		public Color GetColor(string name) => colors.GetValueOrDefault(name);
	}

	public class Texture : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => PlayClipAtPoint(clip, transform.position, 1);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => System.Console.WriteLine("play " + clip.name + " " + volume);
	}
}
