/*
 * Each test builds a fresh host, drives it with text commands (pointer moves, button and key
 * presses, axes, clicks on named clips, sends, frame steps) and then checks four things: the
 * overlay clips on the host's stage, the figure's animator parameters, the saved PlayerPrefs and
 * the console log of played sounds. The constructor clears PlayerPrefs and sends Console output
 * into log, so every test starts from empty saves, and sound checks count lines in that log. The
 * helpers at the end read the stage and the log back into plain values for the asserts.
 */
using System;
using System.IO;
using System.Linq;
using pumpkin.display;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Parallel runs are off because every test redirects the process-wide Console and writes the
/// static PlayerPrefs, so two tests at once would mix their logs and saves.
/// </summary>
public class jobs
{
	/// <summary>
	/// Opens the menu: with the pointer on the figure, button 1 and one frame leave all 13 btn_
	/// clips visible and clickable, and a second "button 1" closes it again.
	/// </summary>
	private static readonly string[] menu = { "move 640 360", "button 1", "frames 1" };
	private StringWriter log = new StringWriter();
	/// <summary>
	/// Replaced by each start call, so a test that starts twice checks only the newest host, while
	/// log keeps the output of both.
	/// </summary>
	private host h;

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs before every test and resets the
	/// saves and the captured output.
	/// </summary>
	public jobs()
	{
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// With 45000 saved points the level comes out as 4; langnum 5 puts the flag button and info
	/// text on frame 5; capboo 0 drops the cap from the shown list; rgb_g 0.3 with red and blue
	/// left at their default 0.5 gives "colour 0.5 0.3 0.5". Frame counts add to the 3 frames that
	/// start runs, so the splash is gone by frame 43, and the greeting text is on frame 5 at 143
	/// and gone by 443.
	/// </summary>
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

	/// <summary>
	/// Moving the pointer by +20,+20 from the menu position shows as -30 in both distx and disty.
	/// The float literals matter, because animator returns a boxed value.
	/// </summary>
	[Fact]
	public virtual void eye_follow_button_turns_following_on_and_off()
	{
		start(menu);
		run("click btn_follow", "move 660 380", "frames 2");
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

	/// <summary>
	/// 150000 points allow every motion, so motion 4 steps to 5, and the button shows frame 6, one
	/// past the motion number.
	/// </summary>
	[Fact]
	public virtual void motion_button_sends_the_next_motion_and_motion_5_shows_the_music_note()
	{
		PlayerPrefs.SetInt("movepoint", 150000);
		PlayerPrefs.SetInt("motionnumber", 4);
		start(menu);
		run("click btn_motion");
		Assert.Equal(5, animator(h.figure, "motion"));
		Assert.Equal(5, PlayerPrefs.GetInt("motionnumber"));
		Assert.Equal(6, clip("btn_motion").currentFrame);
		Assert.Equal(1, clip("music").alpha);
		Assert.InRange(h.figure.transform.eulerAngles.y, -20, 19);
	}

	/// <summary>
	/// 15000 points allow hair 2 but not 3, so the second click is refused: the bloc child turns
	/// visible and both the hair and the save stay at 2.
	/// </summary>
	[Fact]
	public virtual void hair_button_shows_the_next_hair_and_fits_the_cap()
	{
		PlayerPrefs.SetInt("movepoint", 15000);
		start(menu);
		run("click btn_hair");
		Assert.Contains("shown suit1 hair2 body cap glass\n", h.state());
		Assert.Equal(2, animator(h.cap, "hair"));
		Assert.Equal(2, PlayerPrefs.GetInt("hairnumber"));
		Assert.Equal(0, clip("btn_hair").getChildByName("bloc").alpha);
		run("click btn_hair");
		Assert.Equal(1, clip("btn_hair").getChildByName("bloc").alpha);
		Assert.Contains("shown suit1 hair2 body cap glass\n", h.state());
		Assert.Equal(2, PlayerPrefs.GetInt("hairnumber"));
	}

	/// <summary>
	/// Moving the camera to (1, 2, -10) should put the info icon at pixel 681.14, 442.29 after one
	/// frame.
	/// </summary>
	[Fact]
	public virtual void overlay_follows_the_navel()
	{
		start();
		h.maincamera.transform.position = new Vector3(1, 2, -10);
		run("frames 1");
		Assert.Equal(681.14f, clip("infoicon").x, 2);
		Assert.Equal(442.29f, clip("infoicon").y, 2);
	}

	/// <summary>
	/// Moving away to 100,100 while the menu is open closes it without another button press, hides
	/// btn_exit and shows the info icon and text in place of the flags.
	/// </summary>
	[Fact]
	public virtual void pointer_over_the_navel_shows_the_flags_and_away_shows_the_info()
	{
		start("move 640 360", "frames 1");
		Assert.Equal(new[] { 1f, 0, 0 }, alphas("flagsbutton", "infoicon", "infotext"));
		run("button 1", "frames 1", "move 100 100", "frames 1");
		Assert.Equal(new[] { 0f, 1, 1, 0 }, alphas("flagsbutton", "infoicon", "infotext", "btn_exit"));
		Assert.Equal(false, animator(h.figure, "menu"));
	}

	[Fact]
	public virtual void right_click_on_the_figure_opens_and_closes_the_menu()
	{
		start(menu);
		Assert.Equal(13, h.stage.children.Count(c => c.name.StartsWith("btn_") && c.alpha == 1 && c.buttonMode));
		Assert.Equal(0, clip("flagsbutton").alpha);
		Assert.Equal(true, animator(h.figure, "menu"));
		run("button 1", "frames 1");
		Assert.Equal(13, h.stage.children.Count(c => c.name.StartsWith("btn_") && c.alpha == 0 && !c.buttonMode));
		Assert.Equal(1, clip("flagsbutton").alpha);
		Assert.Equal(false, animator(h.figure, "menu"));
	}

	/// <summary>
	/// A drag of +20,+40 pixels with Fire3 held moves the camera by 0.486, -0.972, which is 0.0243
	/// units per pixel with y reversed. The icon's y is mirrored around 360, so a pointer y of 400
	/// gives 320.
	/// </summary>
	[Fact]
	public virtual void middle_drag_moves_the_camera_so_the_figure_stays_under_the_pointer()
	{
		start("move 640 360", "axis Fire3 1", "move 660 400", "frames 2");
		Assert.Equal(0.486f, h.maincamera.transform.position.x, 3);
		Assert.Equal(-0.972f, h.maincamera.transform.position.y, 3);
		Assert.Equal(660, clip("infoicon").x, 2);
		Assert.Equal(320, clip("infoicon").y, 2);
	}

	[Fact]
	public virtual void scroll_wheel_scales_the_figure()
	{
		start("move 640 360", "axis Mouse ScrollWheel 0.6", "frames 1");
		Assert.Equal(1.05f, h.figure.transform.localScale.y, 3);
	}

	/// <summary>
	/// Ten frames with Up and Left held raise the light from 1.0 to 1.1 and turn the figure 10
	/// degrees, so each step is 0.01 and 1 degree per frame. The keys are released first so that
	/// opposite keys are not held together.
	/// </summary>
	[Fact]
	public virtual void arrow_keys_change_the_sun_and_turn_the_figure()
	{
		start("move 640 360");
		var turn = h.figure.transform.localEulerAngles.y;
		run("press UpArrow", "press LeftArrow", "frames 10");
		Assert.Equal(1.1f, h.sun.GetComponent<Light>().intensity, 3);
		Assert.Equal(turn + 10, h.figure.transform.localEulerAngles.y);
		run("release UpArrow", "release LeftArrow", "press DownArrow", "press RightArrow", "frames 20");
		Assert.Equal(0.9f, h.sun.GetComponent<Light>().intensity, 3);
		Assert.Equal(turn - 10, h.figure.transform.localEulerAngles.y);
	}

	/// <summary>
	/// After the 9000 saved points, adding 900 and moving gives 10100, which passes level 1. That
	/// opens gift frame 4, plays the congratulation sound and lets hair 2 through.
	/// </summary>
	[Fact]
	public virtual void moving_away_earns_points_shown_as_fading_digits_and_passing_a_level_gives_a_gift()
	{
		PlayerPrefs.SetInt("movepoint", 9000);
		start("move 1000 0", "frames 1");
		Assert.Equal(new[] { 9, 0, 0 }, digits());
		Assert.NotNull(h.stage.children.Find(c => c.symbol.EndsWith("movetext")));
		run("frames 10");
		Assert.Empty(digits());
		run("send addpoint 900", "move 0 0", "frames 3");
		Assert.Equal(1, PlayerPrefs.GetInt("level"));
		Assert.Equal(10100, PlayerPrefs.GetInt("movepoint"));
		Assert.Equal(4, clip("giftclip").currentFrame);
		Assert.Equal(2, played("mouse_congra"));
		run(menu);
		run("click btn_hair");
		Assert.Equal(2, PlayerPrefs.GetInt("hairnumber"));
	}

	[Fact]
	public virtual void menu_buttons_light_up_on_rollover_with_a_sound_and_go_dark_on_rollout()
	{
		start(menu);
		run("over btn_hair");
		Assert.Equal(1, clip("btn_hair").getChildByName("iner").alpha);
		Assert.Equal(2, played("tak"));
		run("out btn_hair");
		Assert.Equal(0, clip("btn_hair").getChildByName("iner").alpha);
	}

	/// <summary>
	/// The saves start empty, so the 100 saved points were all earned in this run.
	/// </summary>
	[Fact]
	public virtual void exit_button_saves_the_points_and_quits()
	{
		start(menu);
		run("click btn_exit");
		Assert.Equal(100, PlayerPrefs.GetInt("movepoint"));
		Assert.True(h.quit);
	}

	[Fact]
	public virtual void glass_and_cap_buttons_hide_and_show_them()
	{
		start(menu);
		run("click btn_glass", "click btn_cap");
		Assert.Contains("shown suit1 hair1 body\n", h.state());
		Assert.Equal(new[] { 0f, 0 }, new[] { clip("btn_glass").getChildByName("vv").alpha, clip("btn_cap").getChildByName("vv").alpha });
		Assert.Equal(0, PlayerPrefs.GetInt("glassboo") + PlayerPrefs.GetInt("capboo"));
		// Each of the two hides plays mouse_off, hence 4 matching lines.
		Assert.Equal(4, played("mouse_off"));
		run("click btn_cap");
		Assert.Contains("shown suit1 hair1 body cap\n", h.state());
		Assert.Equal(1, clip("btn_cap").getChildByName("vv").alpha);
		Assert.Equal(1, PlayerPrefs.GetInt("capboo"));
		Assert.Equal(2, played("mouse_ok"));
	}

	/// <summary>
	/// With empty saves one click gives langnum 2, so the default is 1, and the flag and info text
	/// frames follow langnum.
	/// </summary>
	[Fact]
	public virtual void flags_button_changes_the_language()
	{
		start("move 640 360", "frames 1", "click flagsbutton");
		Assert.Equal(2, PlayerPrefs.GetInt("langnum"));
		Assert.Equal(2, clip("flagsbutton").currentFrame);
		Assert.Equal(2, clip("infotext").currentFrame);
		Assert.Equal(2, played("mouse_click"));
	}

	/// <summary>
	/// 25000 points allow suit 2 but not 3. Body material 1 is see-through under suit 1 and opaque
	/// under suit 2.
	/// </summary>
	[Fact]
	public virtual void costume_button_shows_the_next_suit_alone()
	{
		PlayerPrefs.SetInt("movepoint", 25000);
		start(menu);
		Assert.Equal(0, h.body.GetComponent<Renderer>().materials[1].GetColor("_Color").a);
		run("click btn_costume");
		Assert.Contains("shown suit2 hair1 body cap glass\n", h.state());
		Assert.Equal(2, PlayerPrefs.GetInt("suitnumber"));
		Assert.Equal(2, clip("btn_costume").currentFrame);
		Assert.Equal(1, h.body.GetComponent<Renderer>().materials[1].GetColor("_Color").a);
		run("click btn_costume");
		Assert.Equal(1, clip("btn_costume").getChildByName("bloc").alpha);
		Assert.Contains("shown suit2 hair1", h.state());
		Assert.Equal(2, PlayerPrefs.GetInt("suitnumber"));
	}

	/// <summary>
	/// As the asserts show, btn_rgbdo_r raises red by 0.1 (0.5 to 0.6) and btn_rgbup_g lowers green
	/// by 0.1 (0.5 to 0.4). The colour also reaches the renderer of the figure's seventh child.
	/// </summary>
	[Fact]
	public virtual void colour_buttons_move_the_suits_colour()
	{
		start(menu);
		run("click btn_rgbdo_r", "click btn_rgbup_g");
		Assert.Contains("colour 0.6 0.4 0.5\n", h.state());
		Assert.Equal(0.4f, h.figure.transform.GetChild(6).GetComponent<Renderer>().material.GetColor("_Color").g, 3);
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("rgb_r"), 3);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("rgb_g"), 3);
	}

	[Fact]
	public virtual void addpoint_adds_and_saves_points()
	{
		start("send addpoint 500");
		Assert.Equal(500, PlayerPrefs.GetInt("movepoint"));
	}

	/// <summary>
	/// Four copies at the starting camera distance, each at volume 0.65; at z = -20 the count rises
	/// to six.
	/// </summary>
	[Fact]
	public virtual void touchsound_plays_more_copies_the_farther_the_camera()
	{
		start("send touchsound huk");
		Assert.Equal(4, played("huk"));
		Assert.Matches("play huk[1-4] 0.65", log.ToString());
		h.maincamera.transform.position = new Vector3(0, 0, -20);
		run("frames 1", "send touchsound gag");
		Assert.Equal(6, played("gag"));
	}

	/// <summary>
	/// A rollover sound becomes "tak" while the menu is open, and goes back to mouse_rollover while
	/// Fire3 is held.
	/// </summary>
	[Fact]
	public virtual void clicksound_plays_the_named_sound_or_a_tak_on_rollover_in_the_open_menu()
	{
		start("move 640 360", "frames 1", "send clicksound ok", "send clicksound rollover");
		Assert.Equal(2, played("mouse_ok"));
		Assert.Equal(2, played("mouse_rollover"));
		run("button 1", "frames 1", "send clicksound rollover");
		Assert.Equal(2, played("tak"));
		run("axis Fire3 1", "send clicksound rollover");
		Assert.Equal(4, played("mouse_rollover"));
	}

	/// <summary>
	/// Each row gives saved points, the expected level and the count of hairs, suits and motions
	/// that are allowed; allowed clicks through the whole range, so the order of the three calls
	/// matters only for the log.
	/// </summary>
	[Fact]
	public virtual void levels_from_saved_points_set_the_hair_suit_and_motion_limits()
	{
		foreach (var (points, level, limits) in new[] { (10000, 0, new[] { 1, 1, 1 }), (30001, 3, new[] { 4, 2, 4 }), (150000, 14, new[] { 14, 7, 9 }) }) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("movepoint", points);
			start(menu);
			Assert.Equal(level, PlayerPrefs.GetInt("level"));
			Assert.Equal(limits, new[] { allowed("btn_hair", 14), allowed("btn_costume", 7), allowed("btn_motion", 9) });
		}
	}

	/// <summary>
	/// With every item allowed, the last language, motion, hair and suit each wrap: 26 to 1, 8 to
	/// 0, 14 to 1 and 7 to 1.
	/// </summary>
	[Fact]
	public virtual void cycles_wrap_around()
	{
		PlayerPrefs.SetInt("movepoint", 150000);
		PlayerPrefs.SetInt("langnum", 26);
		PlayerPrefs.SetInt("motionnumber", 8);
		PlayerPrefs.SetInt("hairnumber", 14);
		PlayerPrefs.SetInt("suitnumber", 7);
		start(menu);
		run("click flagsbutton", "click btn_motion", "click btn_hair", "click btn_costume");
		Assert.Equal(new[] { 1, 0, 1, 1 }, new[] { "langnum", "motionnumber", "hairnumber", "suitnumber" }.Select(PlayerPrefs.GetInt));
	}

	/// <summary>
	/// The scale is held between 0.85 and 1.23, the light between 0.1 and 3.1, and the colours
	/// between 0.1 and 0.9: five steps from 0.5 stop red at 0.9 and green at 0.1.
	/// </summary>
	[Fact]
	public virtual void scale_sun_and_colours_stay_within_their_bounds()
	{
		start("move 640 360", "axis Mouse ScrollWheel 1.2", "frames 10");
		Assert.Equal(1.23f, h.figure.transform.localScale.x, 3);
		run("axis Mouse ScrollWheel -1.2", "frames 10");
		Assert.Equal(0.85f, h.figure.transform.localScale.x, 3);
		run("axis Mouse ScrollWheel 0", "press UpArrow", "frames 250");
		Assert.InRange(h.sun.GetComponent<Light>().intensity, 3.09f, 3.11f);
		run("release UpArrow", "press DownArrow", "frames 350");
		Assert.InRange(h.sun.GetComponent<Light>().intensity, 0.09f, 0.11f);
		run("button 1", "frames 1");
		run(Enumerable.Repeat("click btn_rgbdo_r", 5).Concat(Enumerable.Repeat("click btn_rgbup_g", 5)).ToArray());
		Assert.Contains("colour 0.9 0.1 0.5\n", h.state());
	}

	/// <summary>
	/// log spans both hosts, so a single "ohayo" line proves the second start with motion 4 played
	/// no greeting.
	/// </summary>
	[Fact]
	public virtual void greeting_comes_only_below_motion_4()
	{
		PlayerPrefs.SetInt("motionnumber", 3);
		start("frames 140");
		Assert.NotNull(clip("ohayotext"));
		PlayerPrefs.SetInt("motionnumber", 4);
		start("frames 140");
		Assert.Null(clip("ohayotext"));
		Assert.Equal(1, played("ohayo"));
	}

	/// <summary>
	/// With motion 0 the fifteenth costume click brings the bug (9, then addpoint, then 5 more);
	/// with motion 7 it is the twelfth. The bug hides every suit and removes the info icon, info
	/// text and flag button.
	/// </summary>
	[Fact]
	public virtual void more_than_10_costume_changes_not_cooled_by_addpoint_start_the_bug()
	{
		foreach (var (motion, cooled) in new[] { (0, 5), (7, 2) }) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.SetInt("movepoint", 150000);
			PlayerPrefs.SetInt("motionnumber", motion);
			start(menu);
			run(Enumerable.Repeat("click btn_costume", 9).Append("send addpoint 1").Concat(Enumerable.Repeat("click btn_costume", cooled)).ToArray());
			Assert.Null(clip("bugtext"));
			run("click btn_costume");
			Assert.Equal(1, clip("bugtext").alpha);
			Assert.Contains("shown hair1 body", h.state());
			Assert.All(new[] { "infoicon", "infotext", "flagsbutton" }, name => Assert.Null(clip(name)));
		}
	}

	/// <summary>
	/// Pointer positions near the figure show no digits; 700,550 is far enough to show them.
	/// </summary>
	[Fact]
	public virtual void points_show_only_away_from_the_figure()
	{
		start("move 600 200", "frames 1", "move 680 550", "frames 1");
		Assert.Empty(digits());
		run("move 700 550", "frames 1");
		Assert.Equal(new[] { 9, 8, 7, 5 }, digits());
	}

	/// <summary>
	/// The 3 frames run before the commands, so the first command sees a host that has already
	/// updated three times.
	/// </summary>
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

	/// <summary>
	/// Null when the stage has no clip of that name, which is how the tests check that a clip was
	/// removed.
	/// </summary>
	private MovieClip clip(string name) => h.stage.getChildByName(name);

	/// <summary>
	/// Throws if a named clip is missing, so it is used only on clips that should exist.
	/// </summary>
	private float[] alphas(params string[] names) => names.Select(n => clip(n).alpha).ToArray();

	/// <summary>
	/// Digit clips in stage order, each read as its current frame.
	/// </summary>
	private int[] digits() => h.stage.children.Where(c => c.symbol.EndsWith("number")).Select(c => c.currentFrame).ToArray();

	/// <summary>
	/// Starts at 1 for the current item and clicks total - 1 times, counting each click whose bloc
	/// child stays hidden. Example: with 30001 saved points, hair gives 4 of 14. The clicks change
	/// the saved choice as they go.
	/// </summary>
	private int allowed(string button, int total)
	{
		var count = 1;
		for (var i = 1; i < total; i++) {
			run("click " + button);
			if (clip(button).getChildByName("bloc").alpha == 0) count++;
		}
		return count;
	}

	/// <summary>
	/// The value comes back boxed as object, so Assert.Equal compares by type as well: 2 does not
	/// equal 2f, which is why the literals match each parameter's type.
	/// </summary>
	private object animator(GameObject o, string parameter) => o.GetComponent<Animator>().parameters[parameter];

	/// <summary>
	/// Counts log lines by prefix, so "huk" also counts the numbered huk1 to huk4 lines.
	/// </summary>
	private int played(string sound) => log.ToString().Split('\n').Count(l => l.StartsWith("play " + sound));
}
