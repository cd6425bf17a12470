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
		Assert.Matches("shown suit2 hair.* body glass\n", h.state());
		Assert.Contains("colour 0.5 0.3 0.5\n", h.state());
		Assert.Equal(1, h.body.GetComponent<Renderer>().materials[1].GetColor("_Color").a);
		Assert.Equal(1, played("ohayo"));
		run("frames 40");
		Assert.Null(clip("splash"));
		run("frames 100");
		Assert.Equal(5, clip("ohayotext").currentFrame);
		run("frames 300");
		Assert.Null(clip("ohayotext"));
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

	private int played(string sound) => log.ToString().Split('\n').Count(l => l.StartsWith("play " + sound));
}
