// The host example: plays Unity's part for uicamera. It builds the scene as the editor wires it, runs the frames
// at 60 a second (Start, coroutines, Update) and feeds the pointer, keys and overlay clicks from typed commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

public class host
{
	public GameObject ui, maincamera, figure, body, sun, cap, glass;
	public Stage stage;
	public bool quit;
	/// <summary>
	/// Every object built through make, in creation order; step gathers behaviours from here each
	/// frame, so components added later are still called.
	/// </summary>
	private List<GameObject> objects = new List<GameObject>();
	/// <summary>
	/// Suspended coroutines, each with the game time in seconds at which resume should next advance
	/// it.
	/// </summary>
	private List<(IEnumerator routine, float at)> waiting = new List<(IEnumerator, float)>();
	/// <summary>
	/// Frames run so far; frame 0 is the one that calls Start, and frame/60 gives the game time.
	/// </summary>
	private int frame;

	public host()
	{
		Screen.width = 1280;
		Screen.height = 720;
		Input.mousePosition = new Vector3(0, 0, 0);
		Input.axes.Clear();
		// Input is static, so deltas, keys and buttons left from an earlier run in the same
		// process are cleared before the scene exists.
		endframe();
		// Quitting only sets quit, which ends both the frames loop and Main's input loop.
		Application.quitting = () => quit = true;

		maincamera = make("Main Camera", null);
		maincamera.transform.position = new Vector3(0, 0, -10);
		figure = make("figure", null);
		figure.AddComponent<Animator>();
		var control = figure.AddComponent<figurecontrol>();
		// Suit and hair children are made before body, cap and glass, so GetChild(0) is suit1 and
		// hairset counts hair1 to hair14 in order.
		for (var i = 1; i <= 7; i++) make("suit" + i, figure).AddComponent<SkinnedMeshRenderer>();
		for (var i = 1; i <= 14; i++) make("hair" + i, figure).AddComponent<SkinnedMeshRenderer>();
		body = make("body", figure);
		body.AddComponent<SkinnedMeshRenderer>().materials = new[] { new Material(), new Material() };
		cap = make("cap", figure);
		cap.AddComponent<MeshRenderer>();
		cap.AddComponent<Animator>();
		cap.AddComponent<capcontrol>();
		glass = make("glass", figure);
		glass.AddComponent<MeshRenderer>();
		sun = make("sun", null);
		sun.AddComponent<Light>().intensity = 1;

		ui = make("uicamera", null);
		var script = ui.AddComponent<uicamera>();
		stage = ui.AddComponent<MovieClipOverlayCameraBehaviour>().stage;
		// Resources.Load gives null when no matching sound file exists, leaving the clip empty.
		ui.AddComponent<AudioSource>().clip = Resources.Load("sound/ohayo") as AudioClip;
		script.maincamera = maincamera;
		script.figure = figure;
		script.sun = sun;
		script.cap = cap;
		script.glass = glass;
		script.body = body;
		script.suitlist = new List<GameObject>();
		script.matlist = new List<Material>();
		control.uicam = script;
	}

	public virtual void run(string line)
	{
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0]) {
		case "move":
			// The change is scaled by 0.1 into the Mouse X and Mouse Y axes: moving from (0,0) to
			// (100,50) gives 10 and 5, which endframe removes after the next frame.
			var p = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
			Input.axes["Mouse X"] = (p.x - Input.mousePosition.x) * 0.1f;
			Input.axes["Mouse Y"] = (p.y - Input.mousePosition.y) * 0.1f;
			Input.mousePosition = p;
			break;
		// Every word between the command and the last one forms the axis name, so axis Mouse
		// ScrollWheel 0.5 sets Mouse ScrollWheel to 0.5; such axes stay until set again.
		case "axis": Input.axes[string.Join(" ", w[1..^1])] = float.Parse(w[^1]); break;
		// Keys and buttons added here are seen by Update in the next frame only, because endframe
		// clears the sets.
		case "press": Input.keysdown.Add(Enum.Parse<KeyCode>(w[1])); break;
		case "release": Input.keysup.Add(Enum.Parse<KeyCode>(w[1])); break;
		case "button": Input.buttonsdown.Add(int.Parse(w[1])); break;
		// A name with no clip on the stage does nothing.
		case "click": stage.getChildByName(w[1])?.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN)); break;
		case "over": stage.getChildByName(w[1])?.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_ENTER)); break;
		case "out": stage.getChildByName(w[1])?.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_LEAVE)); break;
		// The argument goes as an int when it parses as one, else as the string: send hairset 3
		// passes 3.
		case "send": ui.SendMessage(w[1], int.TryParse(w[2], out var n) ? n : w[2]); break;
		// Stops early once quit is set during a frame.
		case "frames": for (var i = int.Parse(w[1]); i > 0 && !quit; i--) step(); break;
		case "state": Console.Write(state()); break;
		default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	public virtual void step()
	{
		var behaviours = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
		var time = frame / 60f;
		// On frame 0, Start runs on every behaviour before any Update; a Start that returns an
		// IEnumerator is advanced at once as a coroutine.
		if (frame == 0) foreach (var b in behaviours) if (call(b, "Start") is IEnumerator routine) resume(routine, time);
		foreach (var b in behaviours) call(b, "Update");
		// The due entries are copied first because resume adds to waiting; a routine resumed here
		// is due at least 0.001 s later, so it never runs twice in one frame.
		foreach (var w in waiting.Where(w => w.at <= time).ToArray()) {
			waiting.Remove(w);
			resume(w.routine, time);
		}
		// Input is cleared only after Update and the coroutines have seen it.
		endframe();
		frame++;
	}

	public virtual string state()
	{
		var s = new StringWriter();
		foreach (var p in PlayerPrefs.values.OrderBy(p => p.Key)) s.WriteLine("pref " + p.Key + " " + p.Value);
		// A clip without a name is listed by its symbol.
		foreach (var c in stage.children) s.WriteLine("clip " + (c.name ?? c.symbol) + " frame " + c.currentFrame + " alpha " + c.alpha);
		s.WriteLine("sun " + sun.GetComponent<Light>().intensity);
		s.WriteLine("figure scale " + figure.transform.localScale.x + " turn " + figure.transform.localEulerAngles.y);
		var at = maincamera.transform.position;
		s.WriteLine("camera " + at.x + " " + at.y + " " + at.z);
		var shown = new List<string>();
		for (var i = 0; i < figure.transform.childCount; i++) {
			var child = figure.transform.GetChild(i);
			// Every child of the figure has a renderer, so only the enabled ones are listed.
			if (child.GetComponent<Renderer>().enabled) shown.Add(child.name);
		}
		s.WriteLine("shown " + string.Join(" ", shown));
		// Colour of suit1's first material; an unset _Color prints 0 0 0.
		var colour = figure.transform.GetChild(0).GetComponent<Renderer>().material.GetColor("_Color");
		s.WriteLine("colour " + colour.r + " " + colour.g + " " + colour.b);
		foreach (var o in new[] { figure, cap }) {
			// Parameters are sorted by name so the output does not depend on the order they were
			// set.
			var parameters = o.GetComponent<Animator>().parameters.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value);
			s.WriteLine("animator " + o.name + " " + string.Join(" ", parameters));
		}
		return s.ToString();
	}

	public static void Main()
	{
		// Commands are read one per line until input ends or quit is set.
		var h = new host();
		string line;
		while (!h.quit && (line = Console.ReadLine()) != null) h.run(line);
	}

	private GameObject make(string name, GameObject parent)
	{
		var o = new GameObject(name);
		// Parenting appends to the parent's child list, so GetChild order is creation order.
		if (parent != null) o.transform.parent = parent.transform;
		objects.Add(o);
		return o;
	}

	private void resume(IEnumerator routine, float time)
	{
		// Advances the routine one step; if it yields again it is due after the WaitForSeconds
		// time, else 0.001 s later, which is the next frame since a frame lasts 1/60 s. Yielding
		// WaitForSeconds(2) at frame 60 (time 1) makes it due at 3, resumed at frame 180. A
		// finished routine is dropped.
		if (routine.MoveNext()) waiting.Add((routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0.001f)));
	}

	/// <summary>
	/// Looks up a public method by name and calls it with no arguments, giving null when the method
	/// is missing or returns nothing; DoNotWrapExceptions lets a script's exception surface as
	/// itself.
	/// </summary>
	private static object call(MonoBehaviour b, string method) => b.GetType().GetMethod(method)?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

	private static void endframe()
	{
		// Only per-frame input is reset; axes set with the axis command persist.
		Input.axes.Remove("Mouse X");
		Input.axes.Remove("Mouse Y");
		Input.keysdown.Clear();
		Input.keysup.Clear();
		Input.buttonsdown.Clear();
	}
}
