// The start (host): the prefabs the game loads by name, built in code. The 41 levels come from one generic
// builder and a small table (time, night, rain, lightning, wind, rescue, missiles, tutorial hints).
using System;
using UnityEngine;
using static Seaplane.Build;

namespace Seaplane
{
	/// <summary>
	/// Builds, by name, the plane, the piers, the hoops, the effects and the 41 levels that the
	/// game asks the engine for.
	/// </summary>
	static class Prefabs
	{
		/// <summary>
		/// These tables hold one-based level numbers, which are compared directly with the `level`
		/// argument.
		/// </summary>
		static readonly int[] night = { 2, 5, 13, 25, 36 };
		static readonly int[] rain = { 5, 11, 12, 21, 23 };
		static readonly int[] lightning = { 2, 25 };
		static readonly int[] rescue = { 4, 7, 12 };
		static readonly int[] missile = { 9 };
		static readonly int[] tutorial = { 1, 2, 3, 4, 5 };
		// Moo_LoadingScreen warns of wind where levelCache - 1 is in its windyLevels
		static readonly int[] windyLevels = { 2, 3, 5, 10, 11, 12, 20, 23, 25, 27, 32, 38, 40 };

		/// <summary>
		/// The table entry is level - 2. Level 4 looks up 2, which is in the table, so it is windy;
		/// level 2 looks up 0, which is not.
		/// </summary>
		static bool Windy(int level) { return Array.IndexOf(windyLevels, level - 2) > -1; }
		static bool Is(int[] table, int level) { return Array.IndexOf(table, level) > -1; }

		public static void Register()
		{
			// Every name maps to a factory that builds a new object tree each time it is called.
			Engine.RegisterPrefab("planeglobal", Plane);
			Engine.RegisterPrefab("trig_pickup", () => Pier("trig_pickup", "Boarding_1", true));
			Engine.RegisterPrefab("trig_landing", () => Pier("trig_landing", "Boarding_2", false));
			Engine.RegisterPrefab("radarsphere", () => Blank("radarsphere", null, Vector3.zero));
			Engine.RegisterPrefab("planehoop", () => Hoop("planehoop", null, Vector3.zero, 0, true));
			Engine.RegisterPrefab("puff_wide", () => Puff("puff_wide"));
			Engine.RegisterPrefab("puff_cone", () => Puff("puff_cone"));
			Engine.RegisterPrefab("puff_sphere", () => Puff("puff_sphere"));
			Engine.RegisterPrefab("missile", Missile);
			Engine.RegisterPrefab("parachuter", Parachuter);
			for (int level = 1; level <= 41; level++)
			{
				// n is copied inside the loop because a for-loop variable is shared by all
				// iterations. Without the copy, every lambda would see 42 when it runs.
				int n = level;
				Engine.RegisterPrefab("lev_" + n, () => Level(n));
			}
		}

		// a child placed by its offset and size in the parent's unscaled space
		static GameObject Part(string name, Transform parent, Vector3 offset, Vector3 size)
		{
			// Dividing by the parent's world scale cancels it. Under the plane's (0.8, 0.3, 1), an
			// offset of y 0.7 becomes local 2.333, which lands 0.7 units up in the world. A wheel
			// size of 0.1 becomes local x 0.125.
			Vector3 s = parent.lossyScale;
			return Obj(name, parent, V(offset.x / s.x, offset.y / s.y, offset.z / s.z), V(size.x / s.x, size.y / s.y, size.z / s.z));
		}

		static GameObject Plane()
		{
			GameObject root = Obj("planeglobal", null, Vector3.zero);
			// The root stays unscaled. Only the "plane" child carries the body's proportions, and
			// Part measures against it.
			GameObject plane = Obj("plane", root.transform, Vector3.zero, V(0.8f, 0.3f, 1f));
			plane.tag = "Motorcycle";
			Box(plane, false);
			Rigidbody body = plane.AddComponent<Rigidbody>();
			plane.AddComponent<AudioSource>();
			Motorcycle_Controller mc = plane.AddComponent<Motorcycle_Controller>();
			mc.body = body;
			mc.groundMaterial = Mat("ground");
			mc.flightMaterial = Mat("flight");
			mc.wheel_front_left = Wheel("wheel_front_left", plane.transform, -0.3f, 0.35f);
			mc.wheel_front_right = Wheel("wheel_front_right", plane.transform, 0.3f, 0.35f);
			mc.wheel_rear_left = Wheel("wheel_rear_left", plane.transform, -0.3f, -0.35f);
			mc.wheel_rear_right = Wheel("wheel_rear_right", plane.transform, 0.3f, -0.35f);
			mc.camTargPos = Part("camTargPos", plane.transform, V(0f, 0.7f, 0f), Vector3.one).gameObject;
			mc.camTargPosUP = Part("camTargPosUP", plane.transform, V(0f, 0.4f, 0f), Vector3.one);
			mc.camTargPosLeft = Part("camTargPosLeft", plane.transform, V(-2f, 0.5f, 0f), Vector3.one);
			mc.camtargPosRight = Part("camtargPosRight", plane.transform, V(2f, 0.5f, 0f), Vector3.one);
			mc.camtargPosFixed = Part("camtargPosFixed", plane.transform, V(0f, 0.2f, 0.3f), Vector3.one);
			mc.propellor1 = Part("propellor", plane.transform, V(0f, 0f, 0.55f), V(0.5f, 0.5f, 0.05f));
			mc.trail1 = Part("trail1", plane.transform, V(-0.4f, 0f, -0.5f), Vector3.one);
			mc.trail2 = Part("trail2", plane.transform, V(0.4f, 0f, -0.5f), Vector3.one);
			mc.waterTrail1 = Part("waterTrail1", plane.transform, V(-0.3f, -0.25f, -0.4f), Vector3.one);
			mc.waterTrail2 = Part("waterTrail2", plane.transform, V(0.3f, -0.25f, -0.4f), Vector3.one);
			mc.groundTrail1 = Part("groundTrail1", plane.transform, V(-0.3f, -0.25f, -0.4f), Vector3.one);
			mc.groundTrail2 = Part("groundTrail2", plane.transform, V(0.3f, -0.25f, -0.4f), Vector3.one);
			GameObject hit = Part("BodyTrigger", plane.transform, V(0f, 0.05f, 0f), V(0.7f, 0.2f, 0.9f));
			Box(hit, true);
			hit.AddComponent<BodyTrigger>();
			GameObject seat = Part("boarding", plane.transform, Vector3.zero, V(0.5f, 0.5f, 0.5f));
			Box(seat, true);
			// The plane's own boarding box is marked as the location trigger. The piers set the
			// pickup and exit flags instead.
			seat.AddComponent<BoardingTriggers>().isLocation = true;
			// The loop visits only direct children, all built above, and tags each one Motorcycle.
			// Nested objects are not retagged.
			foreach (Transform part in plane.transform) part.gameObject.tag = "Motorcycle";
			return root;
		}

		static WheelCollider Wheel(string name, Transform plane, float x, float z)
		{
			return Part(name, plane, V(x, -0.2f, z), V(0.1f, 0.1f, 0.1f)).AddComponent<WheelCollider>();
		}

		static GameObject Pier(string name, string tag, bool pickup)
		{
			// A pier is a 2.5 by 2 by 2.5 trigger, tagged Boarding_1 for pickup or Boarding_2 for
			// landing.
			GameObject go = Shape(name, null, Vector3.zero, V(2.5f, 2f, 2.5f), true, 0, tag);
			BoardingTriggers trig = go.AddComponent<BoardingTriggers>();
			trig.isPickupTrigger = pickup;
			// The exit flag is always the opposite of the pickup flag, so every pier is exactly
			// one of the two.
			trig.isExitTrigger = !pickup;
			trig.beacons = new GameObject[] { Blank("beacon", go.transform, V(-0.2f, 0.5f, 0f)), Blank("beacon", go.transform, V(0.2f, 0.5f, 0f)) };
			Blank("walkway_cube", go.transform, V(0.3f, -0.2f, 0f));
			go.AddComponent<PierLights>();
			return go;
		}

		static GameObject Hoop(string name, Transform parent, Vector3 pos, int id, bool alwaysOff)
		{
			GameObject go = Shape(name, parent, pos, V(3f, 3f, 0.5f), true, 0, "HoopTrigger");
			LoopScript loop = go.AddComponent<LoopScript>();
			loop.id = id;
			loop.alwaysOff = alwaysOff;
			// The ring quads are children of the hoop, so they move and scale with it.
			loop.hoopQuads = new GameObject[] { Blank("ring", go.transform, Vector3.zero), Blank("ring_back", go.transform, V(0f, 0f, 0.1f)) };
			return go;
		}

		static GameObject Puff(string name)
		{
			GameObject go = Blank(name, null, Vector3.zero);
			Puff puff = go.AddComponent<Puff>();
			puff.subObjectRenderer = go.GetComponent<Renderer>();
			go.AddComponent<ParticleSystem>();
			go.AddComponent<SparkleStar>().enabled = false;
			return go;
		}

		static GameObject Missile()
		{
			GameObject go = Shape("missile", null, Vector3.zero, V(0.2f, 0.2f, 0.2f), true, 0, "IgnorePlane");
			go.AddComponent<Rigidbody>();
			// The missile is a small trigger tagged IgnorePlane, with a Rigidbody and a flight
			// speed of 6.
			go.AddComponent<Missile>().flightSpeed = 6f;
			return go;
		}

		static GameObject Parachuter()
		{
			GameObject go = Blank("parachuter", null, Vector3.zero);
			go.AddComponent<Parachuter>();
			go.AddComponent<AutoDelete>();
			return go;
		}

		// ---- the generic level: water, an island, piers, hoops, passengers and one of each scenery script ----
		static GameObject Level(int level)
		{
			// id is zero-based for indexing timeArray. Levels past the end of the array keep the
			// default timeAlloted.
			int id = level - 1;
			bool isRescue = Is(rescue, level), isMissile = Is(missile, level);
			GameObject root = Obj("lev_" + level, null, Vector3.zero);
			Transform t = root.transform;
			DeleteTestStuff d = root.AddComponent<DeleteTestStuff>();
			if (id < Motorcycle_Controller.timeArray.Length) d.timeAlloted = Motorcycle_Controller.timeArray[id];
			d.isSeaplane = true;
			d.isRescue = isRescue;
			// isTutorial is set on exactly the rescue levels, independently of the tutorial hint
			// table.
			d.isTutorial = isRescue;
			d.isMissile = isMissile;
			d.startEarly = isMissile;
			d.doShowTutorial = Is(tutorial, level);
			// The drop zone is forced on rescue levels without tutorial hints: levels 7 and 12,
			// but not 4.
			d.doForceShowDropzone = isRescue && !d.doShowTutorial;
			d.enableRain = Is(rain, level);
			d.enableLightning = Is(lightning, level);
			d.skyNight = Is(night, level);
			d.skyDay = !d.skyNight;
			// Night levels start with a light value of 0.2 and day levels with 1.
			d.dayNight = d.skyNight ? 0.2f : 1f;

			// The water is layer 4, tagged Water, and its top face is at y 0. The island is layer
			// 10, and its top is at y 6.
			Shape("water", t, V(0f, -0.5f, 0f), V(600f, 1f, 600f), false, 4, "Water");
			GameObject island = Shape("island", t, V(25f, 3f, 55f), V(16f, 6f, 16f), false, 10);
			Obj("area_start", t, V(0f, 0.25f, 0f)).AddComponent<StartPoint>();
			// The pier distance is 45 on missile levels, 30 on rescue levels and 12 otherwise. The
			// intro camera's look target and the waiting passengers use the same value.
			float pierZ = isMissile ? 45f : (isRescue ? 30f : 12f);
			Obj("area_midPoint", t, V(0f, 0f, pierZ));
			Obj("area_end", t, V(0f, 0f, 100f));
			if (Windy(level))
			{
				GameObject windPoint = Obj("area_windPoint", t, V(0f, 10f, 50f));
				// The wind point faces +x. It exists only on levels that Windy accepts.
				windPoint.transform.forward = Vector3.right;
			}
			// An out-of-bounds trigger behind the start point.
			Shape("nofly", t, V(0f, 10f, -22f), V(40f, 40f, 20f), true, 0, "OOBTrigger");
			float[] hoopZ = isMissile ? new float[] { 60f, 75f, 90f } : new float[] { 35f, 55f, 75f };
			// Three hoops with ids 0 to 2, at heights 3, 4 and 3. They lie further out on missile
			// levels, at z 60, 75 and 90.
			for (int i = 0; i < 3; i++) Hoop("hoop", t, V(0f, 3f + (i % 2), hoopZ[i]), i, false);

			d.cam_intro_targpos = Obj("cam_intro_targpos", t, V(4f, 3f, -4f));
			d.cam_intro_looktarg = Obj("cam_intro_looktarg", t, V(0f, 0f, pierZ));
			d.cam_dropzone_targpos = Obj("cam_dropzone_targpos", t, V(8f, 8f, 50f));
			d.cam_dropzone_looktarg = Obj("cam_dropzone_looktarg", t, V(0f, 0f, 65f));
			d.cam_dropping_targpos = Obj("cam_dropping_targpos", t, V(6f, 3f, 60f));
			d.cam_dropping_looktarg = Obj("cam_dropping_looktarg", t, V(0f, 4f, 65f));
			d.cam_exit_targpos = Obj("cam_exit_targpos", t, V(6f, 5f, 90f));
			d.cam_exit_looktarg = Obj("cam_exit_looktarg", t, V(0f, 0f, 100f));

			if (!isRescue && !isMissile)
			{
				for (int i = 0; i < 3; i++)
				{
					// With pierZ 12 the passengers stand at z 11.6, 12 and 12.4, slightly to the
					// side of the pier.
					GameObject p = Blank("passenger", t, V(1.2f, 0.5f, pierZ - 0.4f + i * 0.4f));
					p.tag = "Passenger";
					Animated(p, "WavingHelp", "walk", "idle", "RopeGrab");
					// The passengers get ids 0, 1 and 2, in the order they are built.
					p.AddComponent<Game_Seaplane>().myId = i;
				}
			}
			if (isRescue)
			{
				// a trawler going down, its deck awash and level with the sea: the pier is on it
				Shape("deck", t, V(0f, -0.5f, 30f), V(6f, 1f, 8f), false, 12);
				for (int i = 0; i < 3; i++)
				{
					GameObject p = Blank("castaway", t, V(-1f + i, 0f, 31f));
					p.tag = "Passenger";
					Animated(p, "WavingHelp", "walk", "idle", "RopeGrab");
					p.AddComponent<Game_Passenger>();
				}
				// The drop zone covers z 57 to 73, around where the dropzone and dropping cameras
				// look (z 65).
				Shape("dropzone", t, V(0f, 5f, 65f), V(16f, 10f, 16f), true, 0, "DropZone");
			}
			if (isMissile)
			{
				// Three targets around the missile pier at z 45: one on it and two 1.5 units to
				// either side and 1 unit further out.
				Vector3[] at = { V(0f, 0.5f, pierZ), V(1.5f, 0.5f, pierZ + 1f), V(-1.5f, 0.5f, pierZ + 1f) };
				foreach (Vector3 p in at) Shape("target", t, p, Vector3.one, false, 0).AddComponent<Game_Missile>();
			}

			Scenery(t, island.transform);
			return root;
		}

		static void Scenery(Transform t, Transform island)
		{
			GameObject boat = Blank("boat", t, V(-15f, 0.3f, 30f));
			boat.AddComponent<BoatScript>();
			// The flag is a separate object that copies the boat it targets.
			Blank("boat_flag", t, V(-15f, 1f, 30f)).AddComponent<CopyCat>().target = boat.transform;
			Blank("billboard", t, V(8f, 2f, 20f)).AddComponent<Billboarder>();
			Blank("pier_light", t, V(1.5f, 1f, 12f)).AddComponent<Blinky>();
			GameObject flag = Obj("windsock", t, V(-2f, 1f, 12f));
			TwoFrameAnimation frames = flag.AddComponent<TwoFrameAnimation>();
			frames.sub1 = Blank("frame1", flag.transform, Vector3.zero);
			frames.sub2 = Blank("frame2", flag.transform, Vector3.zero);
			Blank("buoy", t, V(-3f, 0.2f, 25f)).AddComponent<SinBounce>();
			// The grass sits on the island's top face: centre y 3 plus 3 gives y 6.
			GameObject grass = Obj("grass", t, island.localPosition + V(0f, 3f, 0f));
			grass.AddComponent<ParticleEmitter>();
			grass.AddComponent<ParticleRenderer>();
			FastGrass g = grass.AddComponent<FastGrass>();
			// The packed count matches the four positions added to each list below.
			g.packedGrassCount = 4;
			for (int i = 0; i < 4; i++)
			{
				// The grass tufts run from x -2 to 1 and from z 1 down to -0.5, relative to the
				// grass object.
				g.xPositions.Add(-2f + i);
				g.yPositions.Add(0f);
				g.zPositions.Add(1f - i * 0.5f);
			}
			g.myMaterial = new Material[] { Mat("grass") };
			GameObject fogCam = Obj("fog_camera", t, V(0f, 20f, 50f));
			fogCam.AddComponent<Camera>();
			fogCam.AddComponent<Foggy>();
			// The house sits 3 units off the island's centre in each axis, level with the island's
			// top.
			GameObject house = Obj("house", t, island.localPosition + V(3f, 3f, 3f));
			DoorManager doors = house.AddComponent<DoorManager>();
			// Every door and water object is a blank placed at the house origin, one object per
			// field.
			doors.door_bedroom = Blank("door_bedroom", house.transform, Vector3.zero);
			doors.door_bathroom = Blank("door_bathroom", house.transform, Vector3.zero);
			doors.door_cupboard = Blank("door_cupboard", house.transform, Vector3.zero);
			doors.door_downstairs = Blank("door_downstairs", house.transform, Vector3.zero);
			doors.door_cupboards_topfront_left = Blank("door_cupboards_topfront_left", house.transform, Vector3.zero);
			doors.door_cupboards_topfront_right = Blank("door_cupboards_topfront_right", house.transform, Vector3.zero);
			doors.door_cupboards_topback_left = Blank("door_cupboards_topback_left", house.transform, Vector3.zero);
			doors.door_cupboards_topback_right = Blank("door_cupboards_topback_right", house.transform, Vector3.zero);
			doors.door_cupboards_bottomfront_left = Blank("door_cupboards_bottomfront_left", house.transform, Vector3.zero);
			doors.door_cupboards_bottomfront_middle = Blank("door_cupboards_bottomfront_middle", house.transform, Vector3.zero);
			doors.door_cupboards_bottomfront_right = Blank("door_cupboards_bottomfront_right", house.transform, Vector3.zero);
			doors.door_cupboards_bottomback_left = Blank("door_cupboards_bottomback_left", house.transform, Vector3.zero);
			doors.door_cupboards_bottomback_middle = Blank("door_cupboards_bottomback_middle", house.transform, Vector3.zero);
			doors.door_cupboards_bottomback_right = Blank("door_cupboards_bottomback_right", house.transform, Vector3.zero);
			doors.water_top = Blank("water_top", house.transform, Vector3.zero);
			doors.water_bottom = Blank("water_bottom", house.transform, Vector3.zero);
		}
	}
}
