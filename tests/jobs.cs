using System;
using System.IO;
using System.Linq;
using pumpkin.display;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class jobs
{
	private StringWriter log = new StringWriter();
	private host h;

	public jobs()
	{
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public virtual void startup_restores_the_saved_figure_and_puts_up_the_overlay()
	{
		PlayerPrefs.SetInt("suitnumber", 2);
		PlayerPrefs.SetInt("motionnumber", 2);
		PlayerPrefs.SetInt("langnum", 5);
		PlayerPrefs.SetInt("movepoint", 45000);
		PlayerPrefs.SetInt("capboo", 0);
		PlayerPrefs.SetFloat("rgb_g", 0.3f);
		start();
		Assert.Equal(4, PlayerPrefs.GetInt("level"));
		Assert.Equal(5, clip("flagsbutton").currentFrame);
		Assert.Equal(5, clip("infotext").currentFrame);
		Assert.Equal(13, h.stage.children.Count(c => c.name.StartsWith("btn_") && c.alpha == 0));
		Assert.All(new[] { "infoicon", "music", "giftclip", "splash" }, name => Assert.NotNull(clip(name)));
		Assert.Contains("shown suit2 hair1 body glass\n", h.state());
		Assert.Equal(2, animator(h.figure, "motion"));
		Assert.Contains("colour 0.5 0.3 0.5\n", h.state());
		Assert.Equal(1, h.body.GetComponent<Renderer>().materials[1].GetColor("_Color").a);
		Assert.Equal(1, played("ohayo"));
		run("frames 40");
		Assert.Null(clip("splash"));
		run("frames 100");
		Assert.Equal(5, clip("ohayotext").currentFrame);
		run("frames 300");
		Assert.Null(clip("ohayotext"));
		Assert.DoesNotContain("has no receiver", log.ToString());
	}

	[Fact]
	public virtual void eye_follow_button_turns_following_on_and_off()
	{
		start("move 640 360", "button 1", "frames 1", "click btn_follow", "move 660 380", "frames 2");
		Assert.Equal(true, animator(h.figure, "eyefollow"));
		Assert.Equal(1, clip("btn_follow").getChildByName("vv").alpha);
		Assert.Equal(-30f, animator(h.figure, "distx"));
		Assert.Equal(-30f, animator(h.figure, "disty"));
		Assert.Equal(2, played("mouse_ok"));
		run("click btn_follow");
		Assert.Equal(false, animator(h.figure, "eyefollow"));
		Assert.Equal(0, clip("btn_follow").getChildByName("vv").alpha);
		Assert.Equal(2, played("mouse_off"));
	}

	[Fact]
	public virtual void motion_button_sends_the_next_motion_and_motion_5_shows_the_music_note()
	{
		PlayerPrefs.SetInt("movepoint", 150000);
		PlayerPrefs.SetInt("motionnumber", 4);
		start("move 640 360", "button 1", "frames 1", "click btn_motion");
		Assert.Equal(5, animator(h.figure, "motion"));
		Assert.Equal(5, PlayerPrefs.GetInt("motionnumber"));
		Assert.Equal(6, clip("btn_motion").currentFrame);
		Assert.Equal(1, clip("music").alpha);
		Assert.InRange(h.figure.transform.eulerAngles.y, -20, 19);
	}

	[Fact]
	public virtual void hair_button_shows_the_next_hair_and_fits_the_cap()
	{
		PlayerPrefs.SetInt("movepoint", 15000);
		start("move 640 360", "button 1", "frames 1", "click btn_hair");
		Assert.Contains("shown suit1 hair2 body cap glass\n", h.state());
		Assert.Equal(2, animator(h.cap, "hair"));
		Assert.Equal(2, PlayerPrefs.GetInt("hairnumber"));
		Assert.Equal(0, clip("btn_hair").getChildByName("bloc").alpha);
	}

	private void start(params string[] commands)
	{
		h = new host();
		run("frames 3");
		run(commands);
	}

	private void run(params string[] commands)
	{
		foreach (var c in commands) h.run(c);
	}

	private MovieClip clip(string name) => h.stage.getChildByName(name);

	private object animator(GameObject o, string parameter) => o.GetComponent<Animator>().parameters[parameter];

	private int played(string sound) => log.ToString().Split('\n').Count(l => l.StartsWith("play " + sound));
}
