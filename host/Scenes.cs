// The start (host): the game's two scenes, built in code as Unity would load them.
// Scene 0 holds the RootLoader; scene 1 holds the cameras, Persistent, every manager, the HUD, the controls
// and, under MooManager, one child per menu that the code names. Missing art is a blank object.
using UnityEngine;
using static Seaplane.Build;

namespace Seaplane
{
	/// <summary>
	/// Builds scene 0, which holds only the loader, and scene 1, which holds everything the game
	/// runs on: cameras, managers, HUD, controls and menus.
	/// </summary>
	static class Scenes
	{
		/// <summary>
		/// All UI is placed high above the world at this point. MooCam sits 10 units behind it, so
		/// world objects stay out of the UI camera's view.
		/// </summary>
		static readonly Vector3 uiCenter = new Vector3(0f, 1000f, 10f);

		public static void Register()
		{
			// Each scene is registered as a builder method that the engine calls when that scene
			// is loaded.
			Engine.RegisterScene(0, Scene0);
			Engine.RegisterScene(1, Scene1);
		}

		static void Scene0()
		{
			GameObject root = Obj("RootLoader", null, Vector3.zero);
			RootLoader loader = root.AddComponent<RootLoader>();
			// StoreType.None is set while every store child starts inactive.
			loader.currentStore = RootLoader.StoreType.None;
			// Each store child is an empty object, created inactive, for the loader to switch on.
			loader.sub_safe = Inactive(Obj("sub_safe", root.transform, Vector3.zero));
			loader.sub_google = Inactive(Obj("sub_google", root.transform, Vector3.zero));
			loader.sub_amazon = Inactive(Obj("sub_amazon", root.transform, Vector3.zero));
			loader.sub_apple = Inactive(Obj("sub_apple", root.transform, Vector3.zero));
			loader.sub_testing = Inactive(Obj("sub_testing", root.transform, Vector3.zero));
			loader.sub_none = Inactive(Obj("sub_none", root.transform, Vector3.zero));
			// The loading text is a GUIText at the middle position (0.5, 0.5), so Screen shows
			// "Loading..." until the scene changes.
			Obj("GUIText_Loading", null, V(0.5f, 0.5f, 0f)).AddComponent<GUIText>().text = "Loading...";
		}

		static void Scene1()
		{
			// ---- cameras ----
			GameObject mainCam = Obj("Main Camera", null, V(0f, 4f, -14f));
			mainCam.tag = "MainCamera";
			// The main camera starts behind and above the start area, looking toward (0, 0, 10).
			mainCam.transform.LookAt(V(0f, 0f, 10f));
			CameraFollow2D follow = mainCam.AddComponent<CameraFollow2D>();
			// Wind and rain are children of the main camera and start inactive. Status reports
			// each as on or off from activeSelf.
			GameObject wind = Inactive(Obj("wind", mainCam.transform, V(0f, 0f, 2f)));
			follow.windEmitter = wind;
			follow.m_particleEmitter = wind.AddComponent<ParticleEmitter>();
			follow.m_particleAnimator = wind.AddComponent<ParticleAnimator>();
			follow.m_particleRenderer = wind.AddComponent<ParticleRenderer>();
			GameObject rain = Inactive(Obj("rain", mainCam.transform, V(0f, 2f, 2f)));
			rain.AddComponent<ParticleEmitter>();
			// The rain object is given only an emitter. The wind object's emitter, animator and
			// renderer are also stored on CameraFollow2D.
			follow.rainEmitter = rain;

			GameObject uiCamObj = Obj("MooCam", null, uiCenter - V(0f, 0f, 10f));
			Camera uiCam = uiCamObj.AddComponent<Camera>();
			uiCam.orthographic = true;
			// An orthographic size of 10 shows 10 units above and below uiCenter. The HUD and menu
			// items, from y -9 to 8.5, fit inside that.
			uiCam.orthographicSize = 10f;
			uiCamObj.AddComponent<MooCam>();

			// ---- managers ----
			SoundHandler sound = Obj("SoundHandler", null, Vector3.zero).AddComponent<SoundHandler>();
			// Every clip is an empty AudioClip named after its field.
			sound.clip_crash = Clip("clip_crash");
			sound.clip_crash_2 = Clip("clip_crash_2");
			sound.clip_button = Clip("clip_button");
			sound.clip_typewriter = Clip("clip_typewriter");
			sound.clip_gear_up = Clip("clip_gear_up");
			sound.clip_gear_down = Clip("clip_gear_down");
			sound.clip_stall = Clip("clip_stall");
			sound.clip_touch = Clip("clip_touch");
			sound.clip_pop = Clip("clip_pop");
			sound.clip_water_external = Clip("clip_water_external");
			sound.clip_spotlight = Clip("clip_spotlight");
			sound.clip_thunder = Clip("clip_thunder");
			// Three chatter clips are held in one array rather than in separate fields.
			sound.chatterClips = new AudioClip[] { Clip("chatter_1"), Clip("chatter_2"), Clip("chatter_3") };

			Obj("PoolManager", null, Vector3.zero).AddComponent<PoolManager>();
			Obj("AirportManager", null, Vector3.zero).AddComponent<AirportManager>();
			Obj("TiltQuat", null, Vector3.zero).AddComponent<TiltQuat>();
			Obj("MoreGamesLink", null, Vector3.zero).AddComponent<MoreGamesLink>();

			DayNightManager dayNight = Obj("DayNightManager", null, Vector3.zero).AddComponent<DayNightManager>();
			dayNight.dayMaterial = Mat("sky_day");
			dayNight.nightMaterial = Mat("sky_night");
			// The skybox is a Renderer on a blank at the origin. It starts with the day material,
			// which is the one Status compares against the night material.
			dayNight.skyboxCam = Blank("skybox", null, V(0f, 0f, 0f)).GetComponent<Renderer>();
			dayNight.skyboxCam.material = dayNight.dayMaterial;
			dayNight.halfList = new Material[] { Mat("water") };
			dayNight.fullList = new Material[] { Mat("island") };
			// Each of the three material lists holds one named material.
			dayNight.inverseList = new Material[] { Mat("lights") };

			// ---- Persistent: toasts, back screen, HUD quads, fire source ----
			GameObject persistentObj = Obj("Persistent", null, Vector3.zero);
			// gui_main is placed at uiCenter. The HUD, controls and instructor are parented under
			// it, so their offsets are measured from there.
			GameObject guiMain = Obj("gui_main", null, uiCenter);
			Persistent persistent = persistentObj.AddComponent<Persistent>();
			persistentObj.AddComponent<StayWithMeForever>();
			persistent.gui_main = guiMain;
			// Both toasts are inactive GUITexts at the same spot. Screen lists GUIText lines only
			// while the component is enabled.
			persistent.toast1 = Inactive(Obj("toast1", persistentObj.transform, V(0.5f, 0.3f, 0f))).AddComponent<GUIText>();
			persistent.toast2 = Inactive(Obj("toast2", persistentObj.transform, V(0.5f, 0.3f, 0f))).AddComponent<GUIText>();
			persistent.mat_slippy = new PhysicMaterial();
			persistent.mat_notslippy = new PhysicMaterial();
			persistent.hitSource = persistentObj.AddComponent<AudioSource>();
			// The fire source is inactive and placed 100 units below the origin. Persistent keeps
			// it as sourceFire.
			GameObject fire = Inactive(Blank("fire", persistentObj.transform, V(0f, -100f, 0f)));
			fire.AddComponent<Fire>();
			persistent.sourceFire = fire;
			// The back screen is built separately and stored as a MooMenu. MenuName reports it
			// ahead of the current menu.
			persistent.backScreen = BackScreen(persistentObj.transform);

			// ---- HUD: top text, radar, velocity, altitude, attitude ----
			GameObject hud = Obj("MooHud", guiMain.transform, Vector3.zero);
			MooHud mooHud = hud.AddComponent<MooHud>();
			// The top text sits near the top edge of the UI view, at y 8.5.
			mooHud.topText = SubText("topText", hud.transform, V(0f, 8.5f, 0f));
			// The radar is scaled 3 by 3, so its needle and overlay children sit 0.1 and 0.2 units
			// in front of it and scale with it.
			MeshRadar radar = Obj("radar", hud.transform, V(-12f, -7f, 0f), V(3f, 3f, 1f)).AddComponent<MeshRadar>();
			radar.mat_yellow = Mat("radar_yellow");
			radar.mat_green = Mat("radar_green");
			radar.mat_white = Mat("radar_white");
			radar.mat_red = Mat("radar_red");
			radar.mat_grey = Mat("radar_grey");
			radar.planeOverlay = Blank("planeOverlay", radar.transform, V(0f, 0f, -0.1f));
			// Status reads this needle's x scale and z angle for the radar line.
			radar.needleBit = Blank("needle", radar.transform, V(0f, 0f, -0.2f));
			radar.otherNeedleBit = Blank("otherNeedle", radar.transform, V(0f, 0f, -0.2f));
			MeshVelo velo = Obj("velo", hud.transform, V(-8f, -7.5f, 0f)).AddComponent<MeshVelo>();
			velo.needleHolder = Blank("needle", velo.transform, Vector3.zero);
			MeshAltimeter altimeter = Obj("altimeter", hud.transform, V(-5f, -7.5f, 0f)).AddComponent<MeshAltimeter>();
			altimeter.needleHolder = Blank("needle", altimeter.transform, Vector3.zero);
			Obj("attitude", hud.transform, V(-2f, -7.5f, 0f)).AddComponent<AttitudeMeter>().m_myMaterial = Mat("attitude");
			// The same three HUD objects are assigned both to MooHud and to Persistent.
			mooHud.radar_quad = persistent.radar_quad = radar.gameObject;
			mooHud.velo_quad = persistent.velo_quad = velo.gameObject;
			mooHud.altimeter_quad = persistent.altimeter_quad = altimeter.gameObject;

			Controls(guiMain.transform);
			Tutor(guiMain.transform);

			TargetDisplay targets = Obj("TargetDisplay", null, Vector3.zero).AddComponent<TargetDisplay>();
			GameObject marks = Obj("target_marks", null, uiCenter);
			// The on and off target marks are inactive children of target_marks at uiCenter. The
			// ground mark has no parent and sits below the world.
			targets.indicatorSource = Inactive(Blank("target", marks.transform, Vector3.zero));
			targets.indicatorSource_off = Inactive(Blank("target_off", marks.transform, Vector3.zero));
			targets.indicatorSource_Ground = Inactive(Blank("target_ground", null, V(0f, -100f, 0f)));
			targets.mainCam = mainCam.GetComponent<Camera>();
			// TargetDisplay gets both cameras: the main camera that sees the world and the UI
			// camera that draws the marks.
			targets.uiCam = uiCam;

			GameObject touches = Obj("LastTouch", null, V(0.02f, 0.98f, 0f));
			touches.AddComponent<GUIText>().enabled = false; // the developers' touch read-out, hidden
			touches.AddComponent<LastTouch>();

			Menus(uiCenter);
		}

		static MooMenu BackScreen(Transform parent)
		{
			// The back screen is created at uiCenter with no parent and is parented under
			// Persistent only afterwards.
			GameObject go = Inactive(Obj("moo_backscreen", null, uiCenter));
			go.transform.parent = parent;
			Moo_BackScreen back = go.AddComponent<Moo_BackScreen>();
			// The yes and no buttons are children of the back screen, but no field refers to them.
			Button("yes", go.transform, V(-3f, -2f, 0f));
			Button("no", go.transform, V(3f, -2f, 0f));
			// Advert ids 1 to 3 are above 0, so all three are back-screen adverts with matching
			// ids.
			back.btn1 = Advert("advert1", go.transform, V(-6f, 3f, 0f), 1);
			back.btn2 = Advert("advert2", go.transform, V(0f, 3f, 0f), 2);
			back.btn3 = Advert("advert3", go.transform, V(6f, 3f, 0f), 3);
			return back;
		}

		static MooAdvertButton Advert(string name, Transform parent, Vector3 pos, int id)
		{
			MooAdvertButton b = Button<MooAdvertButton>(name, "", parent, pos);
			// Only id 0, the intro's ad holder, is not a back-screen advert.
			b.isBackScreen = id > 0;
			b.backScreenID = id;
			return b;
		}

		// ControlHandler with all its buttons, sticks and the camera button, along the screen edges
		static void Controls(Transform guiMain)
		{
			GameObject go = Obj("ControlHandler", guiMain, Vector3.zero);
			ControlHandler ch = go.AddComponent<ControlHandler>();
			// Each pad is given as fractions of the screen size, measured from the lower left. Up
			// and down share x 0.15; left and right sit at 0.05 and 0.25.
			ch.btnUp = Pad("btnUp", go.transform, 0.15f, 0.3f);
			ch.btnDown = Pad("btnDown", go.transform, 0.15f, 0.1f);
			ch.btnLeft = Pad("btnLeft", go.transform, 0.05f, 0.2f);
			ch.btnRight = Pad("btnRight", go.transform, 0.25f, 0.2f);
			ch.btnThrottle = Pad("btnThrottle", go.transform, 0.9f, 0.3f);
			ch.btnBrake = Pad("btnBrake", go.transform, 0.9f, 0.1f);
			// Exit and restart start inactive and carry the global_exit and global_restart strings
			// rather than their object names.
			ch.btnExit = Inactive(Button<MooButton>("exit", "global_exit", go.transform, V(-12.5f, 8.5f, 0f)).gameObject).GetComponent<MooButton>();
			ch.btnRestart = Inactive(Button<MooButton>("restart", "global_restart", go.transform, V(-12.5f, 6.5f, 0f)).gameObject).GetComponent<MooButton>();
			// The joystick sits at the lower left, the throttle at the lower right and the angle
			// stick at the bottom centre. All three start hidden.
			ch.joystick = Stick("joystick", go.transform, V(-10f, -4f, 0f), false);
			ch.throttleStick = Stick("throttle", go.transform, V(9.5f, -6f, 0f), true);
			ch.angleStick = Stick("angle", go.transform, V(0f, -6f, 0f), false);
			// The brake clickable and its overlay share a spot on the left edge; the overlay is
			// 0.1 units nearer the camera.
			ch.btnOtherBrake = Hidden("brake", go.transform, V(-13f, 0f, 0f));
			ch.btnOtherOver = Inactive(Blank("brake_over", go.transform, V(-13f, 0f, -0.1f)));
			// Each on/off pair shares one position, so only the active member of a pair is seen
			// and clicked.
			ch.indicator_on = Hidden("gear_forward", go.transform, V(13f, -3f, 0f));
			ch.indicator_off = Hidden("gear_reverse", go.transform, V(13f, -3f, 0f));
			ch.tilt_on = Hidden("tilt_on", go.transform, V(13f, -5.5f, 0f));
			ch.tilt_off = Hidden("tilt_off", go.transform, V(13f, -5.5f, 0f));
			ch.osplane_on = Hidden("osplane_on", go.transform, V(13f, 3f, 0f));
			ch.osplane_off = Hidden("osplane_off", go.transform, V(13f, 3f, 0f));
			ch.camButton = Hidden("camera", go.transform, V(12.5f, 8.5f, 0f));
			// The camera text is a child of the camera button, so it is hidden along with the
			// button.
			ch.camText = SubText("camText", ch.camButton.transform, V(0f, -0.8f, 0f));
			ch.btn_fire = Hidden("fire", go.transform, V(13f, -0.5f, 0f));
			// The control dialogue is an empty inactive object.
			ch.controlDialogue = Inactive(Obj("controlDialogue", go.transform, Vector3.zero));
		}

		static GUITexture Pad(string name, Transform parent, float x, float y)
		{
			GameObject go = Inactive(Obj(name, parent, Vector3.zero));
			GUITexture pad = go.AddComponent<GUITexture>();
			// The inset is an 80 by 80 pixel square centred on that fraction of the screen. On a
			// 1000-pixel-wide screen, x 0.15 gives a left edge at 110.
			pad.pixelInset = new Rect(x * Screen.width - 40f, y * Screen.height - 40f, 80f, 80f);
			// The position is set to the world origin, so the pixel inset alone determines where
			// the pad is drawn.
			go.transform.position = Vector3.zero;
			return pad;
		}

		static MooClick Hidden(string name, Transform parent, Vector3 pos)
		{
			// A hidden control is a 2 by 1.5 clickable that starts inactive. Clickables ignores it
			// until it is switched on.
			MooClick c = Clicker(name, parent, pos, V(2f, 1.5f, 1f));
			c.gameObject.SetActive(false);
			return c;
		}

		static MooJoystick Stick(string name, Transform parent, Vector3 pos, bool verticalOnly)
		{
			// The vertical-only throttle is tall and narrow (1.5 by 4); the other sticks are
			// square (3 by 3).
			MooClick click = Clicker(name, parent, pos, verticalOnly ? V(1.5f, 4f, 1f) : V(3f, 3f, 1f));
			MooJoystick stick = click.gameObject.AddComponent<MooJoystick>();
			stick.verticalOnly = verticalOnly;
			// The knob is a child 0.1 units in front of the stick.
			stick.innerBit = Blank("knob", click.transform, V(0f, 0f, -0.1f));
			// The stick starts inactive, after its components and knob have been added.
			click.gameObject.SetActive(false);
			return stick;
		}

		static void Tutor(Transform guiMain)
		{
			GameObject go = Obj("Instructor", guiMain, V(0f, 4f, 0f));
			Instructor tutor = go.AddComponent<Instructor>();
			GameObject panel = Inactive(Obj("backPanel", go.transform, Vector3.zero));
			tutor.backPanel = panel.AddComponent<GUITexture>();
			tutor.mat_loop_enabled = Mat("loop_enabled");
			tutor.mat_loop_disabled = Mat("loop_disabled");
			tutor.instructorText = SubText("instructorText", go.transform, Vector3.zero);
			// The instructor text wraps at a size of 40 and, like the back panel and arrows,
			// starts hidden.
			tutor.instructorText.overrideWrapSize = 40;
			tutor.instructorText.gameObject.SetActive(false);
			tutor.arrow_dude = Inactive(Blank("arrow_dude", go.transform, V(-8f, 0f, 0f)));
			// The eight arrow names become inactive blanks named "arrow_" plus each name. All of
			// them sit 2 units below the instructor.
			string[] arrows = { "throttle_up", "throttle_down", "brake", "radar", "joystick_up", "joystick_sideways", "switch", "tiltback" };
			tutor.arrowList = new GameObject[arrows.Length];
			for (int i = 0; i < arrows.Length; i++)
			{
				tutor.arrowList[i] = Inactive(Blank("arrow_" + arrows[i], go.transform, V(0f, -2f, 0f)));
			}
		}

		// ---- MooManager and one child per menu ----
		static void Menus(Vector3 at)
		{
			// MooManager sits at uiCenter, and each menu is an inactive child at its origin, so
			// menu items are laid out around the middle of the UI view.
			GameObject manager = Obj("MooManager", null, at);
			manager.AddComponent<MooManager>();
			Transform m = manager.transform;

			GameObject intro = Menu<Moo_Intro>("moo_intro", m);
			Button("play", intro.transform, V(0f, 0f, 0f));
			MooButton more = Button("moregames", intro.transform, V(0f, -3f, 0f));
			// The more-games button also gets a horizontal position value of 0.5.
			more.gameObject.AddComponent<MooCamPosHorz>().m_horzVal = 0.5f;
			// The intro's ad holder has id 0, so it is not treated as a back-screen advert.
			Advert("adholder", intro.transform, V(0f, -6f, 0f), 0);
			Blank("background", intro.transform, V(0f, 0f, 1f)).AddComponent<FixRatio>();
			Blank("firstplays", intro.transform, V(0f, 6f, 0f)).AddComponent<NumPlaysConditional>();

			GameObject tilt = Menu<Moo_TiltSelect>("moo_tiltselect", m);
			Button("tilt", tilt.transform, V(-3f, 0f, 0f));
			Button("touch", tilt.transform, V(3f, 0f, 0f));

			GameObject worlds = Menu<Moo_WorldSelect>("moo_worldselect", m);
			Moo_WorldSelect worldSelect = worlds.GetComponent<Moo_WorldSelect>();
			worldSelect.txt_info = SubText("txt_info", worlds.transform, V(0f, 5f, 0f));
			Button("one", worlds.transform, V(-3f, 0f, 0f));
			worldSelect.button2_enabled = Button("two", worlds.transform, V(3f, 0f, 0f)).gameObject;
			// Button two has separate enabled and locked objects in the same spot; the locked one
			// sits 0.5 units further back.
			worldSelect.button2_disabled = Blank("two_locked", worlds.transform, V(3f, 0f, 0.5f));
			Button("back", worlds.transform, V(0f, -6f, 0f));

			GameObject levels = Menu<Moo_LevelSelectSimple>("moo_levelselectsimple", m);
			// Twenty level buttons in 5 columns and 4 rows, 5 units apart across and 3 down.
			// Button i = 7 lands in column 2, row 1, at x 0 and y 3. Their ids are 0 to 19.
			for (int i = 0; i < 20; i++)
			{
				LevelButton("level_" + (i + 1), i, levels.transform, V(-10f + (i % 5) * 5f, 6f - (i / 5) * 3f, 0f));
			}
			// The hangar button reuses level id 0 and is flagged to hide the in-game panel.
			LevelButton("hangar", 0, levels.transform, V(-6f, -7f, 0f)).hideIngamePanel = true;
			Button("sandbox", levels.transform, V(0f, -7f, 0f));
			Button("back", levels.transform, V(6f, -7f, 0f));
			// The three buttons on the bottom row are marked as debug buttons.
			Button("debug", levels.transform, V(-10f, -9f, 0f)).isDebug = true;
			Button("reset", levels.transform, V(-5f, -9f, 0f)).isDebug = true;
			Button("noarrows", levels.transform, V(0f, -9f, 0f)).isDebug = true;

			GameObject brief = Menu<Moo_Brief>("moo_brief", m);
			brief.GetComponent<Moo_Brief>().previewMaterial = Mat("preview");
			BriefReader reader = brief.AddComponent<BriefReader>();
			reader.titleFont = SubText("title", brief.transform, V(-12f, 7f, 0f));
			reader.contentFont = SubText("content", brief.transform, V(-12f, 4f, 0f));
			// The content text is scaled to 0.65 so it is drawn smaller than the title.
			reader.contentFont.transform.localScale = V(0.65f, 0.65f, 1f);
			Button("play", brief.transform, V(4f, -7f, 0f));
			Button("back", brief.transform, V(-4f, -7f, 0f));

			GameObject loading = Menu<Moo_LoadingScreen>("moo_loading", m);
			Moo_LoadingScreen loadingScreen = loading.GetComponent<Moo_LoadingScreen>();
			loadingScreen.loadingHint = SubText("loadingHint", loading.transform, V(0f, 2f, 0f));
			loadingScreen.windHint = SubText("windHint", loading.transform, V(0f, -3f, 0f));

			GameObject passed = Menu<Moo_LevelPassed>("moo_levelpassed", m);
			Moo_LevelPassed levelPassed = passed.GetComponent<Moo_LevelPassed>();
			// The result texts start empty and are filled in by Moo_LevelPassed.
			levelPassed.txt_title_bottom = Text("txt_title_bottom", passed.transform, V(0f, 7f, 0f), "");
			levelPassed.txt_waypoints = Text("txt_waypoints", passed.transform, V(-6f, 3f, 0f), "");
			levelPassed.info_cash = Text("info_cash", passed.transform, V(0f, -3f, 0f), "");
			levelPassed.txt_hoops = Text("txt_hoops", passed.transform, V(0f, 3f, 0f), "");
			levelPassed.txt_timer = Text("txt_timer", passed.transform, V(0f, 0f, 0f), "");
			// The badge names match Game's badge list. Each on/off pair shares one position, so
			// Screen can show which one is active.
			levelPassed.sub_hoops_on = Blank("sub_hoops_on", passed.transform, V(5f, 3f, 0f));
			levelPassed.sub_hoops_off = Blank("sub_hoops_off", passed.transform, V(5f, 3f, 0f));
			levelPassed.sub_timer_on = Blank("sub_timer_on", passed.transform, V(5f, 0f, 0f));
			levelPassed.sub_timer_off = Blank("sub_timer_off", passed.transform, V(5f, 0f, 0f));
			Button("nextlevel", passed.transform, V(0f, -7f, 0f));

			GameObject last = Menu<Moo_LevelPassed_Last>("moo_levelpassed_last", m);
			// This more-games button carries global_moregames rather than its object name.
			Button<MooButton>("moregames", "global_moregames", last.transform, V(0f, -7f, 0f));

			GameObject failed = Menu<Moo_LevelFailed>("moo_levelfailed", m);
			Button("retry", failed.transform, V(0f, -7f, 0f));

			GameObject box = Menu<Moo_MessageBox>("moo_messagebox", m);
			Moo_MessageBox messageBox = box.GetComponent<Moo_MessageBox>();
			messageBox.titleMesh = SubText("title", box.transform, V(0f, 4f, 0f));
			messageBox.bodyMesh = SubText("body", box.transform, V(0f, 1f, 0f));
			// The yes, no and ok buttons share the message box. Its code chooses which to show.
			messageBox.btn_yes = Button("yes", box.transform, V(-3f, -4f, 0f));
			messageBox.btn_no = Button("no", box.transform, V(3f, -4f, 0f));
			messageBox.btn_ok = Button("ok", box.transform, V(0f, -4f, 0f));

			GameObject rate = Menu<Moo_RateScreen>("moo_ratescreen", m);
			Button("yes", rate.transform, V(-3f, -4f, 0f));
			Button("no", rate.transform, V(3f, -4f, 0f));

			// The hangar menu is filled in by VSelect, which also builds the hangar world.
			VSelect(Menu<Moo_VSelect>("moo_vselect", m));
		}

		static GameObject Menu<T>(string name, Transform manager) where T : MooMenu
		{
			// Every menu starts inactive under MooManager, carrying its menu component of type T.
			GameObject go = Inactive(Obj(name, manager, Vector3.zero));
			go.AddComponent<T>();
			return go;
		}

		static MooLevelButton LevelButton(string name, int id, Transform parent, Vector3 pos)
		{
			// Level buttons carry an empty myString and are told apart by myID.
			MooLevelButton b = Button<MooLevelButton>(name, "", parent, pos);
			b.myID = id;
			// Titles, panels and badges are children placed slightly in front of the button.
			// Screen therefore prints the title text on the button's line, and Badges credits the
			// badges to this button.
			b.text_title = SubText("title", b.transform, V(0f, 0.2f, -0.1f));
			b.text_locked = SubText("locked", b.transform, V(0f, -0.2f, -0.1f));
			b.sub_enabled = Blank("sub_enabled", b.transform, V(0f, 0f, -0.05f));
			b.sub_disabled = Blank("sub_disabled", b.transform, V(0f, 0f, -0.05f));
			b.sub_star = Blank("sub_star", b.transform, V(0.4f, 0.3f, -0.05f));
			// The on and off badges of each pair share one position.
			b.sub_timer_on = Blank("sub_timer_on", b.transform, V(0.3f, -0.3f, -0.05f));
			b.sub_timer_off = Blank("sub_timer_off", b.transform, V(0.3f, -0.3f, -0.05f));
			b.sub_hoops_on = Blank("sub_hoops_on", b.transform, V(0.4f, -0.3f, -0.05f));
			b.sub_hoops_off = Blank("sub_hoops_off", b.transform, V(0.4f, -0.3f, -0.05f));
			return b;
		}

		// the hangar: the six planes on show, far from the levels
		static void VSelect(GameObject menu)
		{
			Moo_VSelect v = menu.GetComponent<Moo_VSelect>();
			Button("prev", menu.transform, V(-8f, 0f, 0f));
			Button("next", menu.transform, V(8f, 0f, 0f));
			v.btn_play = Button("play", menu.transform, V(4f, -7f, 0f)).gameObject;
			Button("back", menu.transform, V(-4f, -7f, 0f));
			v.txt_name = SubText("txt_name", menu.transform, V(0f, 7f, 0f));
			v.sub_unavailable = Blank("sub_unavailable", menu.transform, V(0f, -4f, 0f));
			v.txt_unavailable = SubText("txt_unavailable", v.sub_unavailable.transform, Vector3.zero);
			v.txt_hohoho = Text("txt_hohoho", menu.transform, V(0f, 5f, 0f), "Ho ho ho!").gameObject;
			// The buy button is an inactive blank, so no field or clickable on this menu is set up
			// to buy.
			v.btn_buy = Inactive(Blank("btn_buy", menu.transform, V(0f, -9f, 0f)));

			// The hangar world is inactive and placed at (500, 0, 500), far from the levels built
			// around the origin.
			GameObject hangar = Inactive(Obj("hangar_world", null, V(500f, 0f, 500f)));
			v.hangar = hangar;
			v.camerPosition = Obj("hangar_camera", hangar.transform, V(0f, 1.2f, -3f));
			v.extraLight1 = Blank("light1", hangar.transform, V(-2f, 3f, 0f));
			v.extraLight2 = Blank("light2", hangar.transform, V(0f, 3f, 0f));
			v.extraLight3 = Blank("light3", hangar.transform, V(2f, 3f, 0f));
			Shape("hangar_floor", hangar.transform, V(0f, -0.5f, 0f), V(20f, 1f, 20f), false, 10);
			// The display plane has the same proportions as the flown plane's body.
			GameObject display = Obj("display_plane", hangar.transform, V(0f, 0.25f, 0f), V(0.8f, 0.3f, 1f));
			Motorcycle_Controller shown = display.AddComponent<Motorcycle_Controller>();
			// The controller is disabled, so the plane on show is not flown.
			shown.enabled = false; // a plane on show, not flown
			v.displayPlane = shown;
			// Under the display plane's (0.8, 0.3, 1) scale, this local scale makes the wheel
			// about 0.1 units in every axis in the world.
			GameObject wheel = Obj("wheel", display.transform, V(0f, -0.6f, 0f), V(0.125f, 0.333f, 0.1f));
			wheel.AddComponent<WheelCollider>();
			wheel.AddComponent<SlowDown>();
		}
	}
}
