/*
 * Runs a Flash-style overlay menu on top of a 3D figure. Each frame it turns the main camera's
 * position into a screen point (the "navel"), keeps every SWF clip centred on it, and shows the
 * menu only while the mouse is inside a rectangle around that point. Button clicks are routed by
 * clip name to setters for motion, hair, suit, cap, glasses, language and colour, and each setter
 * saves its choice in PlayerPrefs, which dataload reads back at start. Mouse movement adds to
 * movepoint. pointmath turns it into a countdown to the next entry of levelarray and raises level
 * when a threshold is passed, which raises the unlock limits. Start creates all clips before its
 * first yield, but fills the suit and material lists and the light only two frames later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;

/// <summary>
/// A MonoBehaviour that needs a MovieClipOverlayCameraBehaviour on the same GameObject; its Stage
/// holds every clip created here.
/// </summary>
public class uicamera : UnityEngine.MonoBehaviour
{
	private Stage stage;

	/// <summary>
	/// Screen width and height in pixels, read once in Start.
	/// </summary>
	private float ww;
	private float hh;
	/// <summary>
	/// Scale factors against a 2560x1440 layout; per_y scales every clip, so at 1920x1080 it is
	/// 0.75.
	/// </summary>
	private float per_x;
	private float per_y;
	private float xyratio;
	private float yxratio;
	/// <summary>
	/// Pixels per world unit. Because xpitch = ww/(17.5*ww/hh), it works out to hh/17.5, the same
	/// as ypitch.
	/// </summary>
	private float xpitch;
	private float ypitch;
	/// <summary>
	/// Half the view width in world units. xpole*xpitch is always ww/2.
	/// </summary>
	private float xpole;
	private float ypole;
	/// <summary>
	/// Screen point the clips follow, measured from the top-left corner, plus the size of the hover
	/// rectangle around it.
	/// </summary>
	private float navelx;
	private float navely;
	private float navelw;
	private float navelh;

	public GameObject maincamera;
	public Texture aTexture;
	public GameObject figure;
	public GameObject sun;
	private  Light sunset;
	private float figurescale;
	/// <summary>
	/// Held state of the four arrow keys, set on key-down and cleared on key-up in Update.
	/// </summary>
	private bool boolup;
	private bool booldown;
	private bool boolleft;
	private bool boolright;
	
	private MovieClip flagsbutton;
	private MovieClip infoicon;
	private MovieClip infotext;


	/// <summary>
	/// True while the menu buttons are shown and take clicks.
	/// </summary>
	private bool boolmenu;
	
	private MovieClip btn_motion;
	private MovieClip btn_exit;
	private MovieClip btn_hair;
	private MovieClip btn_costume;
	private MovieClip btn_glass;
	private MovieClip btn_cap;
	private MovieClip btn_follow;
	private MovieClip btn_rgbup_r;
	private MovieClip btn_rgbup_g;
	private MovieClip btn_rgbup_b;
	private MovieClip btn_rgbdo_r;
	private MovieClip btn_rgbdo_g;
	private MovieClip btn_rgbdo_b;
	private MovieClip music;
	
	/// <summary>
	/// Suit colour components, kept between 0.1 and 0.9 by setcolor and stored in PlayerPrefs.
	/// </summary>
	private float rgb_r;
	private float rgb_g;
	private float rgb_b;
	
	public GameObject cap;
	public GameObject glass;
	public List<GameObject> suitlist;
	
	/// <summary>
	/// suitnumber and hairnumber count from 1, motionnumber counts from 0; capboo and glassboo are
	/// 1 for shown and 0 for hidden.
	/// </summary>
	private int suitnumber;
	private int hairnumber;
	private int capboo;
	private int glassboo;
	private int motionnumber;
	/// <summary>
	/// The thirteen buttons that menuopen and menuclose show or hide together; flagsbutton, the
	/// info clips and music are not in it.
	/// </summary>
	private MovieClip[] menubtns;
	
	/// <summary>
	/// Frame index (1 to 26) used by the flag, info, greeting and movetext clips.
	/// </summary>
	private int langnum;
	
	/// <summary>
	/// Mouse offset from the navel, recomputed in Update whenever the mouse moves enough.
	/// </summary>
	public float distx;
	public float disty;
	
	/// <summary>
	/// Accumulated movement points. oldpoint is the value last shown in the countdown, and
	/// viewnumber is the number of points left to the next threshold.
	/// </summary>
	private int movepoint;
	private int viewnumber;
	private int oldpoint;
	
	/// <summary>
	/// Digit clips for the ten places of the countdown, su0m being the ones place. pointmath
	/// replaces them on every update.
	/// </summary>
	private  MovieClip su0m;
	private  MovieClip su1m;
	private  MovieClip su2m;
	private  MovieClip su3m;
	private  MovieClip su4m;
	private  MovieClip su5m;
	private  MovieClip su6m;
	private  MovieClip su7m;
	private  MovieClip su8m;
	private  MovieClip su9m;
	 
	private  MovieClip movetext;
	private  MovieClip giftclip;
	private  MovieClip bugtext;
	private  MovieClip ohayotext;
	 
	private  string scorestr;
	private  bool innavel;
	
	private  bool eyefollowio;
	
	private  float viewdist;
	
	/// <summary>
	/// Public, but Start always sets it to true before reading it.
	/// </summary>
	public bool isadult;
	/// <summary>
	/// Totals are the number of choices per category; limits are how many are unlocked at the
	/// current level.
	/// </summary>
	private int suittotal;
	private int motiontotal;
	private int hairtotal;
	private int suitlimit;
	private int hairlimit;
	private int motionlimit;
	public List<Material> matlist;
	/// <summary>
	/// Counts setsuit calls, and addpoint lowers it. Once it goes above 10, suitbug is set, every
	/// suit is hidden and bugon runs. No shown code clears suitbug.
	/// </summary>
	private int suitattack;
	private bool suitbug;
	public GameObject body;
	private int touchnumber;
	private int level;
	/// <summary>
	/// Fourteen ascending movepoint thresholds, 10000 apart. level is the number of thresholds
	/// movepoint strictly exceeds.
	/// </summary>
	private int[] levelarray;
	private float scoreterm;
	private float scorex;
	
	public uicamera ()
	{
		// Figure scale starts at 1 and Update keeps it between 0.85 and 1.23.
		figurescale = 1f;
		levelarray = new int[]{10000,20000,30000,40000,50000,60000,70000,80000,90000,100000,110000,120000,130000,140000};
	}
	
	public virtual IEnumerator Start()
	{
		isadult =true;
		if(isadult){
			motiontotal =9 ;
			hairtotal =14 ;
			suittotal =7;	
		}else{
			motiontotal =3 ;
			hairtotal =14 ;
			suittotal =5;	
		}
		
		// The overlay camera's Stage must be fetched before infoinit, since swfinit adds every
		// clip to it.
		stage = GetComponent<MovieClipOverlayCameraBehaviour>().stage;
		
		ww = Screen.width;
		hh = Screen.height;
		
		per_x = ww/2560;
		per_y = hh/1440;
		
		xyratio = ww / hh;
		xpitch = ww / (17.5f * xyratio);
		ypitch = hh / 17.5f;
		xpole = xyratio * 8.75f;
		
		// The camera at the origin maps to the screen centre. At 1920x1080, xpitch = ypitch ≈
		// 61.71 and xpole ≈ 15.56, so navel = (960, 540); each world unit of camera offset moves
		// it about 61.7 px.
		navelx = (xpole + maincamera.transform.position.x)*xpitch;
		navely = (8.75f + maincamera.transform.position.y)*ypitch;
		
		// At 1920x1080 the hover rectangle is 150x600 px.
		navelw = 200*per_y;
		navelh = 800*per_y;
		
		// Saved values must be loaded before infoinit and the setters, which use langnum,
		// glassboo, capboo and level.
		dataload();
		infoinit();
		
		setglass(glassboo);
		setcap(capboo);
		
		var splash = new MovieClip("flash/menu.swf:splash");
		splash.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "oneshot");
		splash.x = ww/2;splash.y = hh/2;
		swfinit(splash,"splash");
		splash.alpha = 1;
		splash.play();
		
		giftclip = new MovieClip("flash/menu.swf:giftclip");
		swfinit(giftclip,"giftclip");
		giftclip.looping = false;
		giftclip.alpha = 1;
		giftclip.stop();
		
		// Integer division: with 14 thresholds and 7 suits, suitlimit = 1 + level/2, and 14/9 = 1
		// gives motionlimit = 1 + level. At level 4 that is 5 hairs, 3 suits and 5 motions.
		hairlimit = 1 + level;
		suitlimit = 1 + level/(levelarray.Length /suittotal);
		motionlimit = 1 + level/(levelarray.Length /motiontotal);
		
		// Clip frames start at 1 while motionnumber starts at 0, hence the +1.
		btn_motion.gotoAndStop(motionnumber+1);
		btn_hair.gotoAndStop(hairnumber);
		btn_costume.gotoAndStop(suitnumber);

		yield return null;
		
		yield return null;
		// Every child name must be at least three characters long for Substring(0,3). Each child
		// starting with "sui" is added to suitlist and matlist in the same order, and gets the
		// saved colour.
		for(var i =0;i<figure.transform.childCount;i++) {
			if(figure.transform.GetChild(i).name.Substring(0,3) == "sui") {
				suitlist.Add(figure.transform.GetChild(i).gameObject);
				matlist.Add(figure.transform.GetChild(i).gameObject.GetComponent<Renderer>().material);
				figure.transform.GetChild(i).gameObject.GetComponent<Renderer>().material.SetColor("_Color", new Vector4(rgb_r, rgb_g, rgb_b, 1.0f));
			}
		}
		sunset = sun.GetComponent<Light> ();
		
		// These setters come after the scan because setsuit indexes suitlist[num-1].
		setsuit(suitnumber);
		sethair(hairnumber);
		setmotion(motionnumber);
		//////////////////////////////////////////////////////////여기서부터 인사말
		if(motionnumber <4)
		{
			// The greeting runs only for motions 0 to 3. The sound plays first, then after 2 s the
			// greeting clip shows frame langnum for 5 s before it is removed by name.
			gameObject.GetComponent<AudioSource>().Play();
			
			yield return new WaitForSeconds (2);
			ohayotext = new MovieClip("flash/menu.swf:ohayo");
			swfinit(ohayotext,"ohayotext");
			ohayotext.alpha = 1;
			ohayotext.looping = false;
			ohayotext.gotoAndStop(langnum);
			yield return new WaitForSeconds (5);
			removeswf("ohayotext");
		}
		// Both methods have empty bodies in this class; being virtual, they can be overridden.
		touchACmath();
		moveACmath();
	}
	
	/// <summary>
	/// Every clip starts invisible, centred on the navel, scaled by per_y, and looped. Its
	/// ENTER_FRAME listener calls follow every frame. Names starting with "btn" stop on the current
	/// frame, hide their "iner" child, and get hover listeners. The name must be at least three
	/// characters long; removeswf and btnpress find clips by it.
	/// </summary>
	public virtual void swfinit(MovieClip targetswf, string namae){
		targetswf.looping = true;
		targetswf.alpha = 0;
		targetswf.x = navelx;
		targetswf.y = navely;
		targetswf.scaleX = per_y;
		targetswf.scaleY = per_y;
		targetswf.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "follow");
		if(namae.Substring(0,3) == "btn") {
			targetswf.stop();
			targetswf.getChildByName("iner").alpha = 0;
			targetswf.addGameObjectEventListener(MouseEvent.MOUSE_ENTER, gameObject, "btnrollover");
			targetswf.addGameObjectEventListener(MouseEvent.MOUSE_LEAVE, gameObject, "btnrollout");
		}
		targetswf.name = namae;
		stage.addChild(targetswf);
	}
	
	/// <summary>
	/// Does nothing when no clip of that name is on the stage.
	/// </summary>
	public virtual void removeswf(string namae){
		if(stage.getChildByName(namae) != null)	stage.removeChild(stage.getChildByName(namae));
	}
	
	/// <summary>
	/// Missing keys fall back to defaults: suit, hair, cap, glass, language and touch 1, motion and
	/// movepoint 0, colour 0.5 each.
	/// </summary>
	public virtual void dataload(){
		
		if(PlayerPrefs.HasKey("suitnumber"))	suitnumber = PlayerPrefs.GetInt("suitnumber");	else	suitnumber	 = 1;
		if(PlayerPrefs.HasKey("hairnumber"))	hairnumber = PlayerPrefs.GetInt("hairnumber");	else	hairnumber	 = 1;
		if(PlayerPrefs.HasKey("capboo"))	capboo = PlayerPrefs.GetInt("capboo");	else	capboo	 = 1;
		if(PlayerPrefs.HasKey("glassboo"))	glassboo = PlayerPrefs.GetInt("glassboo");	else	glassboo	 = 1;
		if(PlayerPrefs.HasKey("motionnumber"))	motionnumber = PlayerPrefs.GetInt("motionnumber");	else	motionnumber	 = 0;
		if(PlayerPrefs.HasKey("langnum"))	langnum = PlayerPrefs.GetInt("langnum");	else	langnum	 = 1;
		if(PlayerPrefs.HasKey("movepoint"))	movepoint = PlayerPrefs.GetInt("movepoint");	else	movepoint	 = 0;
		
		if(PlayerPrefs.HasKey("rgb_r"))	rgb_r = PlayerPrefs.GetFloat("rgb_r");	else	rgb_r	 = 0.5f;
		if(PlayerPrefs.HasKey("rgb_g"))	rgb_g = PlayerPrefs.GetFloat("rgb_g");	else	rgb_g	 = 0.5f;
		if(PlayerPrefs.HasKey("rgb_b"))	rgb_b = PlayerPrefs.GetFloat("rgb_b");	else	rgb_b	 = 0.5f;
		
		if(PlayerPrefs.HasKey("touchnumber"))	touchnumber = PlayerPrefs.GetInt("touchnumber");	else	touchnumber	 = 1;
		
		// Thresholds ascend, so the last match wins. For movepoint 25000, level ends at 2; exactly
		// 20000 gives level 1, and below 10001 level keeps its default of 0.
		for(var e = 0; e < levelarray.Length; e++) {
			if(movepoint>levelarray[e]) {
				level = e+1;
				Debug.Log("level is : " + level);
			}
		}
		PlayerPrefs.SetInt("level",level);
		
	}
	
	public virtual void infoinit(){
		flagsbutton = new MovieClip("flash/menu.swf:flags");
		flagsbutton.gotoAndStop(langnum);
		swfinit(flagsbutton,"flagsbutton");
		// The flag is the only clip with a permanent press listener; the menu buttons get theirs
		// only in menuopen.
		flagsbutton.addGameObjectEventListener(MouseEvent.MOUSE_DOWN, gameObject, "btnpress");
		
		infoicon = new MovieClip("flash/menu.swf:infoicon");
		swfinit(infoicon,"infoicon");
		
		infotext = new MovieClip("flash/menu.swf:infotext");
		infotext.gotoAndStop(langnum);
		swfinit(infotext,"infotext");
		
		btn_motion = new MovieClip("flash/menu.swf:btn_motion");
		swfinit(btn_motion,"btn_motion");
		
		btn_exit = new MovieClip("flash/menu.swf:btn_exit");
		swfinit(btn_exit,"btn_exit");
		
		btn_glass = new MovieClip("flash/menu.swf:btn_glass");
		swfinit(btn_glass,"btn_glass");
		
		btn_cap = new MovieClip("flash/menu.swf:btn_cap");
		swfinit(btn_cap,"btn_cap");
		
		btn_hair = new MovieClip("flash/menu.swf:btn_hair");
		swfinit(btn_hair,"btn_hair");
		
		
		btn_follow = new MovieClip("flash/menu.swf:btn_follow");
		swfinit(btn_follow,"btn_follow");
		
		btn_costume = new MovieClip("flash/menu.swf:btn_costume");
		btn_costume.stop();
		swfinit(btn_costume,"btn_costume");
		
		btn_rgbup_r = new MovieClip("flash/menu.swf:btn_rgbup");
		swfinit(btn_rgbup_r,"btn_rgbup_r");
		btn_rgbdo_r = new MovieClip("flash/menu.swf:btn_rgbdo");
		swfinit(btn_rgbdo_r,"btn_rgbdo_r");
		
		btn_rgbup_g = new MovieClip("flash/menu.swf:btn_rgbupa");
		swfinit(btn_rgbup_g,"btn_rgbup_g");
		btn_rgbdo_g = new MovieClip("flash/menu.swf:btn_rgbdoa");
		swfinit(btn_rgbdo_g,"btn_rgbdo_g");
		
		btn_rgbup_b = new MovieClip("flash/menu.swf:btn_rgbupb");
		swfinit(btn_rgbup_b,"btn_rgbup_b");
		btn_rgbdo_b = new MovieClip("flash/menu.swf:btn_rgbdob");
		swfinit(btn_rgbdo_b,"btn_rgbdo_b");

		
		menubtns = new MovieClip[]{btn_motion,
					btn_exit,
					btn_hair,
					btn_costume,
					btn_glass,
					btn_cap,
					btn_follow,
					btn_rgbup_r,
					btn_rgbdo_r,
					btn_rgbup_g,
					btn_rgbdo_g,
					btn_rgbup_b,
					btn_rgbdo_b};
		
		// music is left out of menubtns, so only setmotion changes its visibility.
		music = new MovieClip("flash/menu.swf:music");
		swfinit(music,"music");
	}

	public virtual void Update()
	{
		// Recomputed every frame so the clips track camera moves.
		navelx = (xpole + maincamera.transform.position.x)*xpitch;
		navely = (8.75f + maincamera.transform.position.y)*ypitch;
		navelw = 200*per_y;
		navelh = 800*per_y;

		// Distance to the main camera; clicksound and touchsound use it for volume and repeat
		// count.
		viewdist = Vector3.Distance(transform.position,maincamera.transform.position);
		if(Input.GetKeyDown(KeyCode.UpArrow)) boolup = true;
		if(Input.GetKeyUp(KeyCode.UpArrow)) boolup = false;
		
		if(Input.GetKeyDown(KeyCode.DownArrow)) booldown = true;
		if(Input.GetKeyUp(KeyCode.DownArrow)) booldown = false;
		
		if(Input.GetKeyDown(KeyCode.LeftArrow)) boolleft = true;
		if(Input.GetKeyUp(KeyCode.LeftArrow)) boolleft = false;
		
		if(Input.GetKeyDown(KeyCode.RightArrow)) boolright = true;
		if(Input.GetKeyUp(KeyCode.RightArrow)) boolright = false;
		
		// Input.mousePosition.y counts from the bottom, so hh - y converts it to the top-down
		// space of navely. At 1920x1080 the rectangle spans x 885–1035 and y 240–840 from the top.
		if (Input.mousePosition.x > navelx - navelw/2 && Input.mousePosition.x < navelx + navelw/2  && hh - Input.mousePosition.y > navely - navelh/2 && hh - Input.mousePosition.y < navely + navelh/2) {
			innavel = true;
			
			if(Input.GetAxis("Fire3") > 0.5f)
			{
				// This inverts the navel formulas, so navelx becomes the mouse x and navely
				// becomes hh - mouse y; the navel lands under the cursor.
				Vector3 q = maincamera.transform.position;
				q.x = xpole*-1 + Input.mousePosition.x/xpitch;
				maincamera.transform.position = q;
				
				Vector3 qy = maincamera.transform.position;
				qy.y = (-8.75f+(Input.mousePosition.y/ypitch))*-1;
				maincamera.transform.position = qy;
			}
			
			if(Input.GetAxis("Mouse ScrollWheel") != 0 )
			{
				// Each unit of scroll changes the scale by 1/12, clamped to 0.85–1.23.
				figurescale = figurescale + Input.GetAxis("Mouse ScrollWheel")/12 ;
				if(figurescale < 0.85f)	figurescale = 0.85f;
				if(figurescale > 1.23f)	figurescale = 1.23f;
				figure.transform.localScale = new Vector3(figurescale,figurescale,figurescale);
			}
			
			
			// Right-click toggles the menu, but only inside the rectangle.
			if (Input.GetMouseButtonDown(1) ) if(boolmenu) menuclose(); else menuopen();
			if(!boolmenu)
			{
				flagsbutton.alpha = 1;
				infoicon.alpha = 0;
				infotext.alpha = 0;
			}
			
			// Steps of 0.01 per frame while held; each check is made before the step, so intensity
			// stops near 3.1 or 0.1.
			if(boolup && sunset.intensity < 3.1f) sunset.intensity = sunset.intensity + 0.01f;
			if(booldown && sunset.intensity > 0.1f) sunset.intensity = sunset.intensity - 0.01f;
			
			// One degree of yaw per frame while held.
			if(boolleft){
				Vector3 pb = figure.transform.localEulerAngles;
				pb.y = pb.y +1;
				figure.transform.localEulerAngles = pb;
			}
			if(boolright){
				Vector3 pd = figure.transform.localEulerAngles;
				pd.y = pd.y -1;
				figure.transform.localEulerAngles = pd;
			}
			
			
		}else{
			// Leaving the rectangle closes the menu every frame and swaps the flag for the info
			// clips.
			menuclose();
			innavel = false;
			flagsbutton.alpha = 0;
			infoicon.alpha = 1;
			infotext.alpha = 1;
		}
		
		
		
		// Movement must exceed 0.3 of summed axis magnitude, and pointterm is rounded, so a sum of
		// 0.4 adds 0 points while 1.6 adds 2.
		if(Mathf.Abs(Input.GetAxis("Mouse X"))+Mathf.Abs(Input.GetAxis("Mouse Y")) > 0.3f) {
			distx = (navelx - Input.mousePosition.x) *(2-per_x) ;
			disty = (navely - Input.mousePosition.y) *(2-per_y);
			float pointterm = Mathf.Round(Mathf.Abs(Input.GetAxis("Mouse X"))+Mathf.Abs(Input.GetAxis("Mouse Y")));
			movepoint = (int)(movepoint + pointterm);
			pointmath();
		}
	}
	
	/// <summary>
	/// ENTER_FRAME handler that keeps its clip on the navel.
	/// </summary>
	public virtual void follow(CEvent  e){
		(e.currentTarget as MovieClip).x = navelx;
		(e.currentTarget as MovieClip).y = navely;
	}
	
	/// <summary>
	/// Sends "menucall" with true to the figure; menuclose sends false.
	/// </summary>
	public virtual void menuopen(){
		boolmenu = true;
		flagsbutton.alpha = 0;
		infoicon.alpha = 0;
		infotext.alpha = 0;
		
		for(var j = 0; j < menubtns.Length; j++) {
			menubtns[j].alpha = 1;
			menubtns[j].buttonMode = true;
			menubtns[j].addGameObjectEventListener(MouseEvent.MOUSE_DOWN, gameObject, "btnpress");
		}
		figure.SendMessage("menucall",true);
	}
	
	public virtual void menuclose(){
		boolmenu = false;
		
		for(var j = 0; j < menubtns.Length; j++) {
			menubtns[j].alpha = 0;
			menubtns[j].buttonMode = false;
			menubtns[j].removeGameObjectEventListener(MouseEvent.MOUSE_DOWN, gameObject, "btnpress");
		}
		figure.SendMessage("menucall",false);
	}
	
	/// <summary>
	/// The sound request goes through SendMessage to this GameObject and so reaches clicksound
	/// here.
	/// </summary>
	public virtual void btnrollover(CEvent e){
		(e.currentTarget as MovieClip).getChildByName("iner").alpha = 1;
		gameObject.SendMessage("clicksound", "rollover");
	}
	
	public virtual void btnrollout(CEvent e){
		(e.currentTarget as MovieClip).getChildByName("iner").alpha = 0;
	}

	/// <summary>
	/// Removes the clip once it reaches its last two frames; for 60 frames that is frame 59.
	/// </summary>
	public virtual void oneshot(CEvent e)
	{
		if((e.currentTarget as MovieClip).currentFrame > (e.currentTarget as MovieClip).totalFrames -2 ) removeswf((e.currentTarget as MovieClip).name);
	}
	
	/// <summary>
	/// Dispatches on the clip name set in swfinit. Every name that can reach the last
	/// Substring(4,3) is at least seven characters long, as btn_cap is.
	/// </summary>
	public virtual void btnpress(MouseEvent e){
		
		var fname = (e.currentTarget as MovieClip).name;
		
		if(fname == "btn_exit"){
			// movepoint is saved before quitting, since otherwise it is saved only in addpoint and
			// on level-up.
			PlayerPrefs.SetInt("movepoint",movepoint);
			for(var x = 0; x < 50; x++)
			{
				Debug.Log(x);
			}
			Application.Quit();
		}
		Debug.Log("Click menu fname = "+fname);
		if(fname == "btn_follow"){
			if(!eyefollowio){
				figure.SendMessage("eyefollowio",true);
				eyefollowio = true;
				btn_follow.getChildByName("vv").alpha = 1;
				gameObject.SendMessage("clicksound", "ok");
			}else{
				figure.SendMessage("eyefollowio",false);
				eyefollowio = false;
				btn_follow.getChildByName("vv").alpha = 0;
				gameObject.SendMessage("clicksound", "off");
			}
		}
		if(fname == "btn_glass"){
			if(glassboo == 1){
				setglass(0);
				glassboo = 0;
				btn_glass.getChildByName("vv").alpha = 0;
				gameObject.SendMessage("clicksound", "off");
			}else{
				setglass(1);
				glassboo = 1;
				btn_glass.getChildByName("vv").alpha = 1;
				gameObject.SendMessage("clicksound", "ok");
			}
		}
		if(fname == "btn_cap"){
			if(capboo == 1){
				setcap(0);
				capboo = 0;
				btn_cap.getChildByName("vv").alpha = 0;
				gameObject.SendMessage("clicksound", "off");
			}else{
				setcap(1);
				capboo = 1;
				btn_cap.getChildByName("vv").alpha = 1;
				gameObject.SendMessage("clicksound", "ok");
			}
		}
		if(fname == "flagsbutton"){
			// Cycles 1 to 26, then back to 1.
			if(langnum<26){
				langnum++;
			}else{
				langnum = 1;	
			}
			flagsbutton.gotoAndStop(langnum);
			infotext.gotoAndStop(langnum);
			clicksound("click");
			PlayerPrefs.SetInt("langnum",langnum);
		}
		
		if(fname == "btn_motion"){
			// Cycles 0 to motiontotal-1. Hair and suit below cycle 1 to their totals. A locked
			// choice still advances the index; the setter then shows the "bloc" overlay instead of
			// applying it.
			if(motionnumber<motiontotal-1){
				motionnumber++;
			}else{
				motionnumber = 0;	
			}
			gameObject.SendMessage("clicksound", "click");
			btn_motion.gotoAndStop(motionnumber+1);
			setmotion(motionnumber);
		}
		
		if(fname == "btn_hair"){
			if(hairnumber<hairtotal){
				hairnumber++;
			}else{
				hairnumber = 1;	
			}
			gameObject.SendMessage("clicksound", "click");
			btn_hair.gotoAndStop(hairnumber);
			sethair(hairnumber);
		}
		if(fname == "btn_costume"){
			if(suitnumber<suittotal){
				suitnumber++;
			}else{
				suitnumber = 1;	
			}
			gameObject.SendMessage("clicksound", "click");
			btn_costume.gotoAndStop(suitnumber);
			setsuit(suitnumber);
		}
		// For "btn_rgbup_r" this gives "rgb", then dir "up" from index 7 and channel "r" from
		// index 10.
		if(fname.Substring(4,3) == "rgb") {
				setcolor(fname.Substring(7,2),fname.Substring(10,1));
				
		}
		
		
		
		
	}
	
	/// <summary>
	/// The lock check uses the field motionnumber; num only picks whether music shows (motion 5).
	/// The random yaw is an integer from -20 to 19.
	/// </summary>
	public virtual void setmotion(int num){
		if(motionnumber <  motionlimit ){
			figure.SendMessage("motionset",motionnumber);
			Vector3 bj = figure.transform.eulerAngles;
			bj.y =Random.Range(-20,20);
			figure.transform.eulerAngles = bj;
			
			
			PlayerPrefs.SetInt("motionnumber",motionnumber);
			btn_motion.getChildByName("bloc").alpha = 0;
			if(num == 5)	music.alpha = 1;	else	music.alpha = 0;
		}else{
			btn_motion.getChildByName("bloc").alpha = 1;
		}
	}
	
	public virtual void sethair(int num){
		figure.SendMessage("hairclick");
		// Unlocked while hairnumber ≤ level + 1, so only hair 1 at level 0. "hairclick" is sent
		// even when locked.
		if(hairnumber-1 <  hairlimit  ){
			
			
			figure.SendMessage("hairset",hairnumber);
			PlayerPrefs.SetInt("hairnumber",hairnumber);
			cap.SendMessage("reposition",hairnumber);
			btn_hair.getChildByName("bloc").alpha = 0;
		}else{
			btn_hair.getChildByName("bloc").alpha = 1;
		}
	}
	
	public virtual void setsuit(int num){
		// Every call counts, including the one from Start.
		suitattack = suitattack+1;
		Debug.Log("SA : " + suitattack);
		if(suitattack > 10 && !suitbug){
			suitbug = true;
			for(var sy = 0; sy < suitlist.Count; sy++) {
				suitlist[sy].GetComponent<SkinnedMeshRenderer>().enabled = false;
			}
			bugon();
		}
		if(!suitbug){
			// Unlocked while suitnumber ≤ suitlimit. All suits are hidden, then only
			// suitlist[num-1] is shown.
			if(suitnumber-1 <  suitlimit  ){
				for(var su = 0; su < suitlist.Count; su++) {
					suitlist[su].GetComponent<SkinnedMeshRenderer>().enabled = false;
				}
				suitlist[num-1].GetComponent<SkinnedMeshRenderer>().enabled = true;
				PlayerPrefs.SetInt("suitnumber",suitnumber);
				btn_costume.getChildByName("bloc").alpha = 0;
			}else{
				btn_costume.getChildByName("bloc").alpha = 1;
			}
		}
			
		// Runs even when locked or in the bug state. Suit 1 sets alpha 0 on the body's second
		// material and any other suit sets 1, so the body needs at least two materials.
		if(num ==1) {
		
			body.GetComponent<SkinnedMeshRenderer> ().materials[1].SetColor ("_Color", new Vector4 (0.65f, 0.65f, 0.65f, 0)); } else {
		
			body.GetComponent<SkinnedMeshRenderer> ().materials[1].SetColor ("_Color", new Vector4 (0.65f, 0.65f, 0.65f, 1)); }
		
		
	}
	
	public virtual void setglass(int num){
		if(num==1){
			glass.GetComponent<MeshRenderer>().enabled = true;
			PlayerPrefs.SetInt("glassboo",1);
		}else{
			glass.GetComponent<MeshRenderer>().enabled = false;
			PlayerPrefs.SetInt("glassboo",0);
		}
	}
	
	public virtual void setcap(int num){
		if(num==1){
			cap.GetComponent<MeshRenderer>().enabled = true;
			PlayerPrefs.SetInt("capboo",1);
		}else{
			cap.GetComponent<MeshRenderer>().enabled = false;
			PlayerPrefs.SetInt("capboo",0);
		}
	}
	
	public virtual void pointmath(){


		// Runs only when points have grown since the last display, the mouse is outside the
		// rectangle, and a next threshold exists.
		if(movepoint > oldpoint && !innavel && level < levelarray.Length ){
			viewnumber = levelarray[level]-movepoint;
			
			if(viewnumber>0){
				oldpoint = movepoint;
				
				var numbers = Mathf.Round(viewnumber);
				// Ten digits, zero-padded. With level 1 and movepoint 12345, viewnumber is 7655
				// and the string is "0000007655".
				scorestr = string.Format("{0:0000000000}", numbers);
				
				stage.removeChild(su0m);
				stage.removeChild(su1m);
				stage.removeChild(su2m);
				stage.removeChild(su3m);
				stage.removeChild(su4m);
				stage.removeChild(su5m);
				stage.removeChild(su6m);
				stage.removeChild(su7m);
				stage.removeChild(su8m);
				stage.removeChild(su9m);
				
				// Digits sit 20*per_x apart from navelx - 150*per_x. A place shows only when the
				// number has enough digits; the ones and tens places always show. For 7655, clips
				// su3m to su0m show 7, 6, 5, 5 at offsets 6 to 9.
				scorex =navelx - 150 * per_x;
				scoreterm =20 * per_x;
				
				if(numbers > 1000000000){
					su9m = new MovieClip("flash/menu.swf:number");
					numberinit(su9m);
					su9m.gotoAndStop(int.Parse(scorestr.Substring(0,1)));
					su9m.x = scorex + scoreterm * 0;
					su9m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");			
				}

				if(numbers > 100000000){
					su8m = new MovieClip("flash/menu.swf:number");
					numberinit(su8m);
					su8m.gotoAndStop(int.Parse(scorestr.Substring(1,1)));
					su8m.x = scorex + scoreterm * 1;
					su8m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");

				}
				if(numbers > 10000000){
					su7m = new MovieClip("flash/menu.swf:number");
					numberinit(su7m);
					su7m.gotoAndStop(int.Parse(scorestr.Substring(2,1)));
					su7m.x = scorex + scoreterm *2;
					su7m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");

				}
				if(numbers > 1000000){
					su6m = new MovieClip("flash/menu.swf:number");
					numberinit(su6m);
					su6m.gotoAndStop(int.Parse(scorestr.Substring(3,1)));
					su6m.x = scorex + scoreterm * 3;
					su6m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");

				}
				if(numbers > 100000){
					su5m = new MovieClip("flash/menu.swf:number");
					numberinit(su5m);
					su5m.gotoAndStop(int.Parse(scorestr.Substring(4,1)));
					su5m.x = scorex + scoreterm * 4;
					su5m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");	
				}
				if(numbers > 10000){
					su4m = new MovieClip("flash/menu.swf:number");
					numberinit(su4m);
					su4m.gotoAndStop(int.Parse(scorestr.Substring(5,1)));
					su4m.x = scorex + scoreterm * 5;
					su4m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				}
				if(numbers > 1000){
					su3m = new MovieClip("flash/menu.swf:number");
					numberinit(su3m);
					su3m.gotoAndStop(int.Parse(scorestr.Substring(6,1)));
					su3m.x = scorex + scoreterm * 6;
					su3m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				}
				if(numbers > 100){
					su2m = new MovieClip("flash/menu.swf:number");
					numberinit(su2m);
					su2m.gotoAndStop(int.Parse(scorestr.Substring(7,1)));
					su2m.x = scorex + scoreterm * 7;
					su2m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				}
				
				su1m = new MovieClip("flash/menu.swf:number");
				numberinit(su1m);
				su1m.gotoAndStop(int.Parse(scorestr.Substring(8,1)));
				su1m.x = scorex + scoreterm * 8;
				su1m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				
				su0m = new MovieClip("flash/menu.swf:number");
				numberinit(su0m);
				su0m.gotoAndStop(int.Parse(scorestr.Substring(9,1)));
				su0m.x = scorex + scoreterm * 9;
				su0m.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				
				movetext = new MovieClip("flash/menu.swf:movetext");
				numberinit(movetext);
				movetext.gotoAndStop(langnum);
				movetext.x = scorex + scoreterm * 9;
				movetext.addGameObjectEventListener(CEvent.ENTER_FRAME, gameObject, "shot");
				
			}else{
				// Reached once the threshold is met. The body runs once for each threshold
				// exceeded, so the gift clip and sound can repeat, and level ends at the highest.
				for(var j = 0; j < levelarray.Length; j++) {
					if(movepoint>levelarray[j]) {
						level = j+1;
						Debug.Log("level is : " + level);
						PlayerPrefs.SetInt("level",level);
						PlayerPrefs.SetInt("movepoint",movepoint);
						giftclip.gotoAndPlay(1);
						clicksound("congra");
						hairlimit = 1 + level;
						suitlimit = 1 + level/(levelarray.Length /suittotal);
						motionlimit = 1 + level/(levelarray.Length /motiontotal);
					}
				}
			}
			
		}
		
		// Also true when movepoint is 0.
		if(Mathf.RoundToInt(movepoint) % 10000 == 0){
			moveACmath();
		}
	}
	
	/// <summary>
	/// Digits get no follow listener, so they stay where they were created, 100*per_y below the
	/// navel, in grey.
	/// </summary>
	public virtual void numberinit(MovieClip targetswf){
		targetswf.y = navely + 100 * per_y;
		targetswf.scaleX = per_y;
		targetswf.scaleY = per_y;
		targetswf.colorTransform = new Vector4(0.4f,0.4f,0.4f,1);
		
		stage.addChild(targetswf);
	}
	
	/// <summary>
	/// Red drops 0.05 per frame from 0.4, so the clip is removed after about six or seven frames,
	/// depending on float rounding.
	/// </summary>
	public virtual void shot(CEvent e){
		Color ctm = (e.currentTarget as MovieClip).colorTransform;
		ctm.r = ctm.r -0.05f;
		(e.currentTarget as MovieClip).colorTransform = ctm;
		if((e.currentTarget as MovieClip).colorTransform.r <0.1f) {
			stage.removeChild(e.currentTarget as MovieClip);
		}
	}
	
	public virtual void addpoint(int points){
		movepoint = movepoint+ points;
		PlayerPrefs.SetInt("movepoint",movepoint);

		// Lowers the suit-change counter: by 2 when it is above 3 for motions above 6, otherwise
		// by 5 when it is above 4.
		if(motionnumber>6){
			if(suitattack>3) {suitattack = suitattack-2;}
		}else{
			if(suitattack>4) {suitattack = suitattack-5;}
		}
	}
	
	public virtual void clicksound(string namae) {
		AudioClip sound = null;
		// Volume grows with camera distance: at viewdist 10 it is 0.65.
		var viewdistvol = 0.15f + viewdist/20;
		// flagsbutton is hidden while the menu is open or the mouse is outside the rectangle.
		// Rollovers then pick tak0 to tak6 at random, unless Fire3 is held.
		if(namae == "rollover" &&  flagsbutton.alpha == 0 && Input.GetAxis("Fire3") < 0.5f) {
			var cidx = Random.Range(0,7);
			sound = Resources.Load("sound/tak"+cidx.ToString())  as AudioClip;
		}else{
			sound = Resources.Load("sound/mouse_"+namae) as AudioClip;
		}
		if(sound != null){
			AudioSource.PlayClipAtPoint(sound,transform.position,viewdistvol);
			
			// Extra plays at the same point add volume: at viewdist 20 there are two extra, three
			// in total.
			var ploclength = Mathf.Floor(viewdist/9);
			for(var i=0; i<ploclength; i++){
				AudioSource.PlayClipAtPoint(sound,transform.position,viewdistvol);
			}
		}
		
	}
	
	public virtual void touchsound(string namae) {
		
		// Nothing plays while Fire3 is held.
		if(Input.GetAxis("Fire3") < 0.5f) {
			AudioClip sound = null;
			var viewdistvol = 0.15f + viewdist/20;
			int cidx = 0; 
			// Random.Range with ints excludes its maximum, so "huk" picks 1–4, "groan" 0–9, "hue"
			// 0–10 and "gag" 0–12 at a lower volume. Any other name loads index 0.
			if(namae == "huk") cidx = Random.Range(1,5);
			if(namae == "groan") cidx = Random.Range(0,10);
			if(namae == "hue") cidx = Random.Range(0,11);
			if(namae == "gag") {cidx = Random.Range(0,13);viewdistvol = 0.06f + viewdist/50;}
			
			sound = Resources.Load("sound/"+namae+cidx.ToString())  as AudioClip;
			AudioSource.PlayClipAtPoint(sound,transform.position,viewdistvol);
			AudioSource.PlayClipAtPoint(sound,transform.position,viewdistvol);
			// Two plays plus one per 5 units of distance.
			var plocleng = Mathf.Floor(viewdist/5);
			for(var i=0; i<plocleng; i++){
				AudioSource.PlayClipAtPoint(sound,transform.position,viewdistvol);
			}
		}
		
		
	}
	
	public virtual void setcolor(string dir, string rgb){
		float ow = 0;
		if(rgb=="r")	ow = rgb_r;
		if(rgb=="g")	ow = rgb_g;
		if(rgb=="b")	ow = rgb_b;
		
		// "do" adds 0.1 and "up" subtracts 0.1. All three channels are clamped afterwards, so 0.85
		// raised becomes 0.9, not 0.95.
		if(dir=="do")	ow = ow + 0.1f;
		if(dir=="up")	ow = ow - 0.1f;

		if(rgb=="r")	rgb_r = ow;
		if(rgb=="g")	rgb_g = ow;
		if(rgb=="b")	rgb_b = ow;
		
		if(rgb_r < 0.1f)rgb_r = 0.1f;
		if(rgb_r > 0.9f)rgb_r = 0.9f;
		if(rgb_g < 0.1f)rgb_g = 0.1f;
		if(rgb_g > 0.9f)rgb_g = 0.9f;
		if(rgb_b < 0.1f)rgb_b = 0.1f;
		if(rgb_b > 0.9f)rgb_b = 0.9f;
		
		var oi = new Vector4(rgb_r, rgb_g, rgb_b, 1);
		
		// matlist holds the suit materials gathered in Start, so every suit takes the new colour.
		for(var i = 0; i < matlist.Count; i++) {
			matlist[i].SetColor("_Color", oi);
		}

		Debug.Log("setcolor said dir : "+ dir +"  rgb : "+ rgb);
		PlayerPrefs.SetFloat("rgb_r",rgb_r);
		PlayerPrefs.SetFloat("rgb_g",rgb_g);
		PlayerPrefs.SetFloat("rgb_b",rgb_b);
		gameObject.SendMessage("clicksound", "rollover");
	}
	
	/// <summary>
	/// Shows the bug clip and takes the flag and info clips off the stage. The fields still hold
	/// them, so Update keeps setting alpha on clips that are no longer shown.
	/// </summary>
	public virtual void bugon(){
		bugtext = new MovieClip("flash/menu.swf:bugtext");
		swfinit(bugtext,"bugtext");
		bugtext.alpha = 1;
		bugtext.looping = false;
		removeswf("infoicon");
		removeswf("infotext");
		removeswf("flagsbutton");
	}
	
	public virtual void moveACmath(){
	}
	
	public virtual void touchACmath(){
	}
}
