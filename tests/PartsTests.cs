// The game's small parts: sound, pooled effects, saved arrays, text formats, tweens, ads and analytics,
// native calls, scenery, editor shortcuts and lightning, each through the game as it is played.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Seaplane.Tests.Play;
using Object = UnityEngine.Object;

namespace Seaplane.Tests
{
	/// <summary>
	/// Joins the xunit collection named game, so these tests take turns on the one shared game;
	/// each starts by steering the game to a known screen, since the previous test leaves it
	/// wherever it stopped.
	/// </summary>
	[Collection("game")]
	public class PartsTests
	{
		/// <summary>
		/// The store address that advert and more-games clicks are expected to open; the ads test
		/// counts how often it is opened and how often IAS analytics lines name it.
		/// </summary>
		const string store = "https://play.google.com/store/apps/developer?id=veldevan+Games";

		// looks at the game once a frame (after its LateUpdates) and, on a camera, while it renders
		sealed class Probe : MonoBehaviour
		{
			/// <summary>
			/// Callbacks installed by Watch; either may be null and is then skipped.
			/// </summary>
			public Action late, pre;
			void LateUpdate() { if (late != null) late(); }
			/// <summary>
			/// Unity calls OnPreRender only on an object with a Camera, so pre fires only when the
			/// probe sits on a camera, as in the scenery test, where it catches the fog setting
			/// during the fog camera's render.
			/// </summary>
			void OnPreRender() { if (pre != null) pre(); }
		}

		/// <summary>
		/// Adds the probe to an existing object, so the caller can later destroy just the Probe
		/// component (keeping a scene object such as the hoop) or the whole host object; either
		/// stops the sampling.
		/// </summary>
		static Probe Watch(GameObject on, Action late, Action pre = null)
		{
			Probe p = on.AddComponent<Probe>();
			p.late = late;
			p.pre = pre;
			return p;
		}

		// the log lines and the addresses opened ("opened URL") while running
		static List<string> Logs(Action run)
		{
			List<string> seen = new List<string>();
			Application.LogCallback h = (m, s, t) => seen.Add(m);
			Action<string> u = url => seen.Add("opened " + url);
			// Both handlers are attached before run, so anything logged or opened inside run lands
			// in one list in order; the finally detaches them even when an assertion inside run
			// throws, so no handler is left feeding a stale list.
			Application.logMessageReceived += h;
			Application.urlOpened += u;
			try { run(); }
			finally
			{
				Application.logMessageReceived -= h;
				Application.urlOpened -= u;
			}
			return seen;
		}

		static void WaitLoaded()
		{
			// All three flags must hold within WaitFor's default 3000 frames; on a timeout the
			// message carries the current screen dump.
			Assert.True(WaitFor(() => !LevelManager.loading && LevelManager.playing && Motorcycle_Controller.goodToGo), "no level\n" + Shown);
		}

		static void InCulture(string name, Action run)
		{
			CultureInfo was = CultureInfo.CurrentCulture;
			// An empty name gives the invariant culture; the finally puts the old culture back,
			// even when an assertion throws, so later tests do not format numbers in the wrong
			// culture.
			CultureInfo.CurrentCulture = new CultureInfo(name);
			try { run(); }
			finally { CultureInfo.CurrentCulture = was; }
		}

		/// <summary>
		/// Read fresh on each use from the SoundHandler's children, so the array reflects the
		/// sources as they are now.
		/// </summary>
		static AudioSource[] Sources { get { return SoundHandler.self.GetComponentsInChildren<AudioSource>(); } }

		// ---- sound ----
		[Fact]
		public void Sound_EachClipHasASourceButtonsPlayThemAndHintsHoldThem()
		{
			StartLevel(1);
			SoundHandler sh = SoundHandler.self;
			AudioClip[] clips = { sh.clip_crash, sh.clip_crash_2, sh.clip_button, sh.clip_typewriter, sh.clip_gear_up, sh.clip_gear_down, sh.clip_stall, sh.clip_touch, sh.clip_pop, sh.clip_spotlight, sh.clip_thunder };
			AudioSource[] sources = Sources;
			// Exactly one source per clip: the count must equal the named clips plus the chatter
			// clips, and each clip must sit on a single source that does not play on awake.
			Assert.Equal(clips.Length + sh.chatterClips.Length, sources.Length);
			Assert.All(clips.Concat(sh.chatterClips), c => Assert.Single(sources, s => s.clip == c && !s.playOnAwake));

			Assert.True(WaitFor(() => Persistent.isPausedForHint, 100), "level 1's first hint holds the game");
			// While the hint pauses the game, every source must read pitch 0; once the hint is
			// gone, every one must read 1.
			Assert.All(sources, s => Assert.Equal(0f, s.pitch));
			Key(KeyCode.Space); // throttle up: the hint goes
			Assert.True(WaitFor(() => !Persistent.isPausedForHint, 200));
			Assert.All(sources, s => Assert.Equal(1f, s.pitch));

			AudioSource pop = sources.Single(s => s.clip == sh.clip_pop);
			SoundHandler.playClip(sh.clip_pop, false);
			// Calling playClip with false must leave the pop source idle; the button click below
			// is what has to start it.
			Assert.False(pop.isPlaying);
			Frames(25); // a button shown again ignores clicks for 20 frames
			Click("exit");
			Assert.True(pop.isPlaying, "a button pops");

			foreach (AudioSource s in sources) s.Stop();
			// Every source is stopped first, so Single succeeds only if the chatter call starts
			// exactly one source, and that source's clip must be a chatter clip.
			SoundHandler.playChatter();
			Assert.Contains(sources.Single(s => s.isPlaying).clip, sh.chatterClips);
		}

		// ---- pooled effects ----
		[Fact]
		public void PooledEffects_PuffGrowsSettlesAndGoesWhileThePoolKeepsItsOriginals()
		{
			StartLevel(6);
			// Entry 0 of a pool is its original, which stays inactive; the radar dots must be
			// other objects, active and parented to the radar.
			GameObject sphere = PoolManager.pooledObjects[PoolManager.pooledNames.IndexOf("radarsphere")][0];
			Assert.NotEmpty(MeshRadar.texes);
			Assert.All(MeshRadar.texes, dot => Assert.True(dot != sphere && dot.activeSelf && dot.transform.parent == MeshRadar.self.transform));
			Assert.False(sphere.activeSelf);

			int pool = PoolManager.pooledNames.IndexOf("puff_sphere");
			GameObject original = PoolManager.pooledObjects[pool][0];
			Vector3 at = new Vector3(3f, 2f, 1f);
			Puff.makePuff(at);
			// The puff is found by its exact position, so no other puff may sit at (3, 2, 1).
			Puff puff = Object.FindObjectsOfType<Puff>().Single(p => p.transform.position == at);
			Assert.True(puff.gameObject != original);
			Assert.Equal("puff_sphere", puff.name);
			Assert.Null(puff.transform.parent);
			Assert.Equal(0.01f, puff.transform.localScale.x, 5); // its start scale

			puff.m_startScale = 50f;
			puff.m_targetScale = 100f;
			// Restarted with new start and target values before sampling; the samples are then
			// checked against 1, not 100.
			puff.doPuff(at);
			List<float> sizes = new List<float>();
			// Once the puff is unmade, Unity's == reports it as null, so sampling stops and the
			// sample count measures the puff's lifetime in frames.
			Probe probe = Watch(new GameObject("probe"), () => { if (puff != null) sizes.Add(puff.transform.localScale.x); });
			Frames(100);
			Object.Destroy(probe.gameObject);

			// Index 22 is the 23rd frame, where the Tweenie test's 4-degree steps reach 90 degrees
			// (min(4 × 23, 90) = 90); the size must read exactly 1 there.
			for (int i = 1; i < 23; i++) Assert.True(sizes[i] > sizes[i - 1], "grows for its first quarter turn");
			Assert.Equal(1f, sizes[22], 4);
			Assert.True(sizes.Max() > 1.05f, "bounces past its size");
			Assert.Equal(1f, sizes.Last(), 3);
			// Roughly the 68 frames a Tweenie takes, with some slack either way.
			Assert.InRange(sizes.Count, 65, 72);
			Assert.True(puff == null, "a finished puff is unmade");
			// The puff's copy is destroyed, not returned, so the pool's original stays in place
			// and inactive.
			Assert.Same(original, PoolManager.pooledObjects[pool][0]);
			Assert.False(original.activeSelf);
		}

		[Fact]
		public void Pooling_ReturnedObjectsWaitInThePoolUpToPoolMaxOthersAreDestroyed()
		{
			ToLevelSelect();
			int cone = PoolManager.pooledNames.IndexOf("puff_cone");
			GameObject made;
			// Raised to 2 only for this block; the finally resets it to 1, whatever the assertions
			// do.
			PoolManager.poolMax = 2;
			try
			{
				Puff.makeCone(new Vector3(1f, 2f, 3f), new Vector3(0f, 90f, 0f));
				made = Object.FindObjectsOfType<Puff>().Single(p => p.transform.position == new Vector3(1f, 2f, 3f)).gameObject;
				Assert.Equal(90f, made.transform.localEulerAngles.y, 2);
				PoolManager.unMake(made);
				// A second return of the same object must not add it twice: after one frame the
				// pool holds two entries, the original and this cone.
				PoolManager.unMake(made);
				Frames(1);
				Assert.False(made == null);
				Assert.False(made.activeSelf);
				// The _REPOOL suffix marks an object waiting in the pool; taking it out again
				// restores the plain name.
				Assert.Equal("puff_cone_REPOOL", made.name);
				Assert.Same(PoolManager.poolHolder.transform, made.transform.parent);
				Assert.Equal(2, PoolManager.pooledObjects[cone].Count);

				Puff.makeCone(Vector3.zero, Vector3.zero); // the returned one comes back, reset
				Assert.True(made.activeSelf);
				Assert.Equal("puff_cone", made.name);
				Assert.Null(made.transform.parent);
				Assert.Equal(0.01f, made.transform.localScale.x, 5);
				Assert.Single(PoolManager.pooledObjects[cone]);
			}
			finally { PoolManager.poolMax = 1; }
			// With poolMax back at 1 and the pool already holding its original (1 of 1), the
			// returned cone has no room and is destroyed.
			PoolManager.unMake(made);
			Frames(1);
			Assert.True(made == null, "a full pool destroys what comes back");

			GameObject chute = PoolManager.make("parachuter"); // not pooled: a fresh copy, destroyed on return
			Assert.NotNull(chute.GetComponent<Parachuter>());
			PoolManager.unMake(chute);
			Frames(1);
			Assert.True(chute == null);

			GameObject wide = PoolManager.make("puff_wide");
			// The Puff is disabled so that only SparkleStar drives the object, and resetPoolable
			// starts the sparkle over.
			wide.GetComponent<Puff>().enabled = false;
			SparkleStar star = wide.GetComponent<SparkleStar>();
			star.enabled = true;
			star.resetPoolable();
			Frames(1);
			Assert.True(wide.particleSystem.isPlaying);
			// After one frame the particle system reads 1.4 s, not 0, so the effect does not start
			// from its beginning.
			Assert.Equal(1.4f, wide.particleSystem.time, 4);
			// At the 0.02 s frame step the lightning test relies on (2200 frames for 44 s), 380
			// frames is 7.6 s, just under 8 s; the wait below leaves room for the end.
			Frames(380);
			Assert.False(wide == null, "a sparkle lasts 8 s");
			Assert.True(WaitFor(() => wide == null, 200));
		}

		// ---- saved arrays ----
		[Fact]
		public void SavedArrays_UnitTestRoundTripsIntsFloatsAndStringsThroughThePrefsFile()
		{
			ToLevelSelect();
			int[] ints = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 4, 4, 4, 7, 4 };
			List<string> log = Logs(Serialiser.UnitTest);
			// The unit test logs each int as "| n |" after a length header, so this line checks
			// all 15 values in order.
			Assert.Contains("ints: Length: 15:: " + string.Concat(ints.Select(i => "| " + i + " |")), log);
			Assert.Contains("Unit test probably passed", log);

			// Reopening the prefs file reads back what was written to disk, not only what is held
			// in memory.
			PlayerPrefs.Open(prefsFile); // read back what was saved
			Assert.Equal(ints, Serialiser.loadIntArray("intsOne"));
			Assert.Equal(new float[] { 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 4, 4, 7, 4 }, Serialiser.loadFloatArray("floatsOne"));
			Assert.Equal("nine eight seven six five four three two one zero four four seven four".Split(' '), Serialiser.loadStringArray("stringsOne"));
		}

		[Fact]
		public void Serialiser_LengthReachesTheLastSavedIndexHolesAreBlankOtherTypesGetTheDefault()
		{
			ToLevelSelect();
			// A fresh GUID-based name ensures no earlier keys exist, so the first loads must come
			// back empty.
			string n = "parts" + Guid.NewGuid().ToString("N") + "_";
			Assert.Empty(Serialiser.loadIntArray(n));
			Assert.Empty(Serialiser.loadStringArray(n));

			PlayerPrefs.SetInt(Serialiser.prefix + n + "3", 7); // only index 3, an int
			// The length runs up to the highest saved index: indices 0 to 3 give four entries, and
			// the unsaved holes read 0.
			Assert.Equal(new[] { 0, 0, 0, 7 }, Serialiser.loadIntArray(n));
			// Index 3 holds an int, so the float loader falls back to the given default of -2
			// there, while the holes still read 0.
			Assert.Equal(new[] { 0f, 0f, 0f, -2f }, Serialiser.loadFloatArray(n, 255, -2f));
			// For strings, holes come back null and the int slot reads "empty".
			Assert.Equal(new[] { null, null, null, "empty" }, Serialiser.loadStringArray(n));

			Serialiser.serialiseIntArray(n, new[] { 1, 2, 3, 4, 5 });
			// The second argument caps the result: asking for 3 of the 5 saved values returns the
			// first three.
			Assert.Equal(new[] { 1, 2, 3 }, Serialiser.loadIntArray(n, 3));
			Serialiser.serialiseIntArray(n, new[] { 9, 8 }); // a shorter array leaves no old values behind
			Assert.Equal(new[] { 9, 8 }, Serialiser.loadIntArray(n));
			Assert.Contains("Serialiser - Attempt to serialise null string array", Logs(() => Serialiser.serialiseStringArray(n, null)));
			// Deletes indices 0 to 4, which covers the longest array written (five values).
			for (int i = 0; i < 5; i++) PlayerPrefs.DeleteKey(Serialiser.prefix + n + i);
		}

		// ---- text formats ----
		[Fact]
		public void TextFormats_ColouredTitlesWrappedHintsAndGroupedPrices()
		{
			ToLevelSelect();
			MooLevelButton first = Object.FindObjectsOfType<MooLevelButton>().Single(b => b.name == "level_1");
			Assert.Equal("<color=#40EE40>Level <color=#DFC960>1</color></color>", first.text_title.text);
			Assert.Contains("[level_1] Level 1 unlocked", Shown);

			Click("level_1");
			Click("play");
			Assert.Equal("moo_loading", Menu);
			// The loading hint comes already wrapped into short lines, with the blank line after
			// "Hint:".
			Assert.Equal("Hint:\n\n The brake can also\nbe held to reverse!", ((Moo_LoadingScreen)MooManager.self.currentMenu).loadingHint.text);
			WaitLoaded();

			// Invariant formatting uses a comma between thousands and a dot for tenths; de-DE
			// swaps the two, so both helpers follow the current culture.
			InCulture("", () =>
			{
				Assert.Equal("1,234,567", TT.price(1234567));
				Assert.Equal("1.2k", TT.formatLargeCurrency(1234));
			});
			InCulture("de-DE", () =>
			{
				Assert.Equal("1.234.567", TT.price(1234567));
				Assert.Equal("1,2k", TT.formatLargeCurrency(1234));
			});
		}

		[Fact]
		public void TT_PricesGroupInThreesLargeSumsShortenAndWrappingKeepsLongWordsWhole()
		{
			ToLevelSelect();
			InCulture("", () =>
			{
				Assert.Equal("0", TT.price(0));
				Assert.Equal("999", TT.price(999));
				Assert.Equal("1,000", TT.price(1000));
				Assert.Equal("999", TT.formatLargeCurrency(999));
				// 1050 gives "1k" but 1234 gives "1.2k", so a tenths digit that comes out as 0 is
				// left off.
				Assert.Equal("1k", TT.formatLargeCurrency(1050));
				Assert.Equal("2.5m", TT.formatLargeCurrency(2500000));
				// int.MaxValue (2,147,483,647) shortens to one decimal in billions, so the largest
				// int does not overflow the format.
				Assert.Equal("2.1b", TT.formatLargeCurrency(int.MaxValue));
				// Distances always keep one decimal and group thousands, even for whole numbers.
				Assert.Equal("12.0", TT.formatDistance(12f));
				Assert.Equal("1,234.6", TT.formatDistance(1234.56f));
			});
			Assert.Equal("<color=#666666>a</color><color=#F83636>b</color>", TT.grey("a") + TT.red("b"));

			MooSubText text = new GameObject("wrap").AddComponent<MooSubText>();
			text.overrideWrapSize = 10;
			text.wrapText = "one two three extraordinary four";
			// With a wrap size of 10, "one two" (7 characters) fits, but adding " three" would
			// make 13, so the line breaks; "extraordinary" (13) is longer than the limit and stays
			// whole on its own line.
			Assert.Equal("one two\nthree\nextraordinary\nfour", text.text);
			Object.Destroy(text.gameObject);

			MooSubText panelled = new GameObject("panelled").AddComponent<MooSubText>(); // a shadow text and a back panel
			GameObject shadow = new GameObject("shadow"), panel = new GameObject("backPanel");
			shadow.AddComponent<MeshRenderer>();
			shadow.AddComponent<TextMesh>();
			panel.AddComponent<MeshRenderer>();
			// The children are found by the names shadow and backPanel, so those names matter.
			shadow.transform.parent = panel.transform.parent = panelled.transform;
			panelled.text = "<b>a longer line</b>";
			// A panel width of 13 matches the 13 visible characters of "a longer line", so the
			// bold tags add nothing to the width.
			Assert.Equal(13f, panel.GetComponent<Renderer>().bounds.size.x, 3);
			Object.Destroy(panelled.gameObject);
		}

		// ---- tweens ----
		[Fact]
		public void Tweens_MenusGrowInAndAnOffHoopShrinksWhenTheHoopIsTouched()
		{
			ToLevelSelect();
			MooMenu worlds = MooManager.self.getMenu("moo_worldselect");
			List<float> scales = new List<float>();
			// Samples are taken only while the world menu is active, so the first sample is its
			// starting scale of 0.
			Probe probe = Watch(new GameObject("probe"), () => { if (worlds.gameObject.activeSelf) scales.Add(worlds.transform.localScale.x); });
			// Menu animation is turned on only for this click and turned off again in the finally.
			MooMenu.doAnimation = true;
			try { Click("back"); }
			finally { MooMenu.doAnimation = false; Object.Destroy(probe.gameObject); }
			Assert.Equal(MooMenu.stateType.state_up, worlds.state);
			int up = scales.FindIndex(s => s >= 1f);
			// The menu must first reach full size between the 9th and 16th active frame, growing
			// every frame until then.
			Assert.InRange(up, 8, 15);
			Assert.Equal(0f, scales[0]);
			for (int i = 1; i <= up; i++) Assert.True(scales[i] > scales[i - 1], "eases up to full size");

			StartLevel(6);
			LoopScript hoop = Object.FindObjectsOfType<LoopScript>().Single(l => l.id == 2);
			// alwaysOff makes this hoop shrink away once touched, instead of staying.
			hoop.alwaysOff = true;
			Vector3 size = hoop.transform.localScale;
			List<float> xs = new List<float>();
			probe = Watch(hoop.gameObject, () => xs.Add(hoop.transform.localScale.x));
			hoop.transform.position = Plane.transform.position; // the plane is in it
			Frames(90);
			// Destroys only the Probe component, leaving the hoop in the scene.
			Object.Destroy(probe);
			Assert.False(hoop.GetComponent<Collider>().enabled);
			// Drops the samples taken before the touch, so the list starts at the first shrunken
			// scale.
			xs = xs.SkipWhile(x => x == size.x).ToList();
			Assert.True(xs[0] < size.x);
			for (int i = 1; i < 20; i++) Assert.True(xs[i] < xs[i - 1], "eases down");
			// Only x shrinks, down to 0.02; y and z keep their sizes.
			Assert.Equal(0.02f, hoop.transform.localScale.x, 3);
			Assert.Equal(size.y, hoop.transform.localScale.y);
			Assert.Equal(size.z, hoop.transform.localScale.z);
		}

		[Fact]
		public void Tweenie_EasesAQuarterTurnThenSwingsPastOnOneSideAndSettlesAtTheEnd()
		{
			ToLevelSelect();
			Func<bool, Action<Tweenie>, bool, List<float>> run = (rough, set, enabled) =>
			{
				List<float> seen = new List<float>();
				Tweenie t = Tweenie.makeTweenie();
				// Tweens 0 to 100 with a step of 4, name "test" and the given rough and enabled
				// flags; every value is passed to the callback.
				t.tween(0f, 100f, v => seen.Add(v), rough, 4f, "test", enabled);
				if (set != null) set(t);
				// Waits at most 200 frames for the tween to remove itself, which also holds when
				// it is disabled.
				Assert.True(WaitFor(() => t == null, 200), "a finished tween removes itself");
				return seen;
			};
			List<float> smooth = run(false, null, true), rough = run(true, null, true);
			foreach (List<float> s in new[] { smooth, rough })
			{
				Assert.Equal(68, s.Count);
				// For the first 23 values the tween follows 100 − 100·cos(angle), with the angle
				// growing 4 degrees a frame: the first value is about 0.24 (cos 4° ≈ 0.9976), and
				// the 23rd reaches 100 at 90 degrees.
				for (int i = 0; i < 23; i++) Assert.Equal(100f - 100f * Mathf.Cos(Mathf.Min(4 * (i + 1), 90) * Mathf.PI / 180f), s[i], 3);
				Assert.Equal(100f, s.Last(), 3);
			}
			Assert.True(smooth[23] > 105f, "smooth swings past the end first");
			Assert.True(rough[23] < 95f, "rough bounces back first");
			Assert.True(rough.Max() > 100.5f);

			// A disabled tween calls back no values but still ends and removes itself.
			Assert.Empty(run(true, null, false));
		}

		// ---- ads, adverts, analytics, more games ----
		[Fact]
		public void Ads_AdvertsAndMoreGamesOpenTheStoreAndEveryThirdRetryShowsAnInterstitial()
		{
			// The interstitial load is logged with hide True when it is loaded hidden and hide
			// False when it is shown.
			const string hidden = "AdmobAd: LoadInterstitialAd hide True", shownAd = "AdmobAd: LoadInterstitialAd hide False";
			ToLevelSelect();
			List<string> log = Logs(() =>
			{
				Click("back");
				Click("back");
				Assert.Equal("moo_intro", Menu);
				Click("moregames");
				Click("adholder");
				Click("play");
				Key(KeyCode.Escape);
				Assert.Equal("moo_backscreen", Menu);
				Click("advert2");
				Click("no");
				Moo_LevelPassed_Last.show(); // the last level's screen: the game never shows it
				Frames(20);
				Click("moregames");
			});
			Assert.Contains(hidden, log);
			Assert.Equal(1, log.Count(l => l == shownAd));
			// The run has two moregames clicks and two advert clicks (adholder, advert2); the
			// expected four store openings and the two analytics lines of each kind match those
			// clicks.
			Assert.Equal(4, log.Count(l => l == "opened " + store));
			Assert.Equal(2, log.Count(l => l == "GoogleAnalytics: moregames / more games button / clicked: / 0"));
			Assert.Equal(2, log.Count(l => l == "GoogleAnalytics: IAS: IAS Ad Clicked: " + store));
			Assert.Contains(log, l => l.StartsWith("GoogleAnalytics: User returned to game from backscreen. Gameplays: "));

			StartLevel(6);
			List<int> shown = new List<int>();
			for (int i = 0; i < 6; i++)
			{
				// Waits past the 20 frames during which a newly shown restart button ignores
				// clicks.
				Frames(25);
				if (Logs(() => { Click("restart"); WaitLoaded(); }).Contains(shownAd)) shown.Add(i);
			}
			Assert.Equal(2, shown.Count);
			// Over six restarts the ad shows twice, three restarts apart, for example on the 2nd
			// and the 5th.
			Assert.Equal(3, shown[1] - shown[0]);
		}

		// ---- native calls ----
		[Fact]
		public void NativeCalls_GoThroughTheBridgeOnlyOnAndroidAndTheEditorSkipsToasts()
		{
			// The error count before the run, so only errors logged during this test are checked
			// at the end.
			int errors = Session.errors.Count;
			ToLevelSelect();
			Assert.Equal("Skipping package check...", NativeTools.getPackages());
			Click("back");
			Click("back");
			try
			{
				Editor(true);
				Assert.Contains("Skipping Toast: hi", Logs(() => NativeTools.doToast("hi")));
				// Overrides the editor platform that Editor(true) set; the finally's Editor(false)
				// returns it to a desktop player.
				Application.platform = RuntimePlatform.Android;
				Assert.True(Persistent.isMobile());
				Assert.DoesNotContain(Logs(() => NativeTools.doToast("hi")), l => l.StartsWith("Skipping"));
				// Return from the intro (it toasts a reminder to rate the game) to level 1 (clearing the menus' level
				// lets go of the wake lock and collects garbage); one press may carry through every menu
				foreach (string menu in new[] { "moo_intro", "moo_worldselect", "moo_levelselectsimple" })
				{
					if (Menu == menu) Key(KeyCode.Return);
				}
				WaitLoaded();
				NativeTools.setWakeLock();
				NativeTools.getDate();
			}
			finally { Editor(false); }
			// The native calls must log no errors on the Android path.
			Assert.Empty(Session.errors.Skip(errors));
		}

		// ---- scenery ----
		[Fact]
		public void Scenery_BoatsSailLightsBlinkAtNightFlagsFlapAndParachutersGoWithTheirLevel()
		{
			StartLevel(13); // a night level
			Transform boat = GameObject.Find("boat").transform, flag = GameObject.Find("boat_flag").transform;
			Transform billboard = GameObject.Find("billboard").transform, buoy = GameObject.Find("buoy").transform;
			Renderer light = GameObject.Find("pier_light").GetComponent<Renderer>();
			TwoFrameAnimation sock = GameObject.Find("windsock").GetComponent<TwoFrameAnimation>();
			Vector3 boatAt = boat.position;
			float heading = boat.eulerAngles.y;
			List<bool> lit = new List<bool>(), frame1 = new List<bool>(), frame2 = new List<bool>();
			bool fogged = false;
			// Fog is turned off first; the pre callback records whether the fog camera switches it
			// on while it renders.
			RenderSettings.fog = false;
			Probe probe = Watch(GameObject.Find("fog_camera"), () =>
			{
				lit.Add(light.enabled);
				frame1.Add(sock.sub1.activeSelf);
				frame2.Add(sock.sub2.activeSelf);
			}, () => fogged = RenderSettings.fog);
			Frames(120);
			Object.Destroy(probe);

			// 120 frames at 0.02 s is 2.4 s, so the boat covers 2 units a second and turns 2
			// degrees a second.
			Assert.Equal(4.8f, (boat.position - boatAt).magnitude, 1);
			Assert.Equal(heading + 4.8f, boat.eulerAngles.y, 1);
			Assert.True((flag.forward - boat.forward).magnitude < 0.01f, "the flag turns with the boat");
			Assert.True(Vector3.Dot(billboard.forward, (Camera.main.transform.position - billboard.position).normalized) > 0.99f);
			Assert.Equal(0.8f, billboard.localScale.x, 4);
			// The pier light is on in 8 to 12 of the 120 sampled frames and off in others.
			Assert.InRange(lit.Count(l => l), 8, 12);
			Assert.Contains(false, lit);
			Assert.Equal(frame1.Skip(25).Select(f => !f), frame2.Skip(25)); // after the first flip
			Assert.Contains(true, frame1);
			Assert.Contains(false, frame1);
			// The buoy bobs as 25 + sin(time) along z.
			Assert.Equal(25f + Mathf.Sin(Time.time), buoy.position.z, 3);
			Assert.True(fogged, "the fog camera renders with fog");
			Assert.False(RenderSettings.fog, "and puts it back");

			FastGrass grass = GameObject.Find("grass").GetComponent<FastGrass>();
			// Each grass particle sits at the x position listed for it.
			Assert.Equal(grass.xPositions, grass.particleEmitter.particles.Select(p => p.position.x));
			Assert.Equal(4, grass.GetComponent<ParticleRenderer>().uvTiles.Length);
			Assert.True(grass.GetComponent<ParticleRenderer>().enabled, "shown near the plane");

			DoorManager doors = GameObject.Find("house").GetComponent<DoorManager>();
			Assert.Same(doors, DoorManager.self);
			DoorManager.openAll();
			Assert.Equal(90f, doors.door_bedroom.transform.localEulerAngles.y, 2);
			Assert.True(doors.water_top.activeSelf);
			DoorManager.resetDoors();
			Assert.Equal(0f, doors.door_bedroom.transform.localEulerAngles.y, 2);
			Assert.False(doors.water_top.activeSelf);

			GameObject prefab = (GameObject)Resources.Load("parachuter", typeof(GameObject));
			GameObject quick = (GameObject)Object.Instantiate(prefab), stay = (GameObject)Object.Instantiate(prefab);
			quick.GetComponent<Parachuter>().timeoutTime = 20;
			stay.transform.position = Plane.transform.position + Vector3.up * 10f;
			Frames(30);
			// With its timeout lowered to 20, this parachuter is gone within 30 frames.
			Assert.True(quick == null, "gone at its timeout");
			// The other one falls 0.5 to 0.7 units below its starting height in 30 frames.
			Assert.InRange(Plane.transform.position.y + 10f - stay.transform.position.y, 0.5f, 0.7f);
			Assert.True(Vector3.Dot(stay.transform.up, Vector3.up) < 0.9999f, "it swings");
			Click("exit");
			Assert.True(stay == null, "it goes with its level");

			StartLevel(6); // by day the pier light stays off
			light = GameObject.Find("pier_light").GetComponent<Renderer>();
			// The day light is checked on each of 70 frames, not only at the end.
			for (int i = 0; i < 70; i++)
			{
				Frames(1);
				Assert.False(light.enabled);
			}
		}

		[Fact]
		public void NumPlays_EachLoadedLevelCountsAndFirstPlayObjectsGoAfterTwo()
		{
			StartLevel(1);
			int before = LevelManager.numPlays;
			StartLevel(1);
			Assert.Equal(before + 1, LevelManager.numPlays);
			// Each loaded level adds one to numPlays and saves it under "numPlays".
			Assert.Equal(before + 1, PlayerPrefs.GetInt("numPlays"));
			while (LevelManager.numPlays <= 2) StartLevel(1);
			GameObject firstPlays = new GameObject("firstplays_again");
			firstPlays.AddComponent<NumPlaysConditional>();
			Frames(2);
			// Once there have been more than two plays, an object with NumPlaysConditional is
			// destroyed within two frames.
			Assert.True(firstPlays == null);
		}

		[Fact]
		public void Scenery_MenusFitTheScreenCountTouchesAndBrakeTheHangarPlane()
		{
			ToLevelSelect();
			Click("hangar");
			Assert.Equal("moo_vselect", Menu);
			WheelCollider wheel = GameObject.Find("wheel").GetComponent<WheelCollider>();
			Assert.Equal(2000000f, wheel.brakeTorque);
			Assert.Equal(0f, wheel.motorTorque);
			Click("back");
			Click("back");
			Click("back");
			Assert.Equal("moo_intro", Menu);

			Transform background = GameObject.Find("background").transform;
			// The background keeps a 960:640 (1.5) aspect between its y and x scale.
			Assert.Equal(background.localScale.x * 960f / 640f, background.localScale.y, 4);
			Assert.NotNull(GameObject.Find("firstplays")); // kept for the first plays
			MooCamPosHorz more = GameObject.Find("moregames").GetComponent<MooCamPosHorz>();
			try
			{
				more.m_horzVal = 0.25f; // a quarter of the way across the screen
				// A quarter across a screen 960 pixels wide is x = 240; the default 0.5 puts the
				// button at 480.
				Assert.True(WaitFor(() => Math.Abs(MooCam.cam.WorldToScreenPoint(more.transform.position).x - 240f) < 0.01f, 60));
			}
			finally { more.m_horzVal = 0.5f; }
			Assert.True(WaitFor(() => Math.Abs(MooCam.cam.WorldToScreenPoint(more.transform.position).x - 480f) < 0.01f, 60));

			GUIText touches = GameObject.Find("LastTouch").GetComponent<GUIText>();
			Frames(2);
			// Both counters are shown one below their stored values.
			Assert.Equal("Control: " + (LastTouch.lastTouch - 1) + "\nScreen: " + (LastTouch.lastScreen - 1), touches.text);
			try
			{
				Input.SetTouches(new[] { new Touch { fingerId = 0, position = new Vector2(5f, 5f), phase = TouchPhase.Began } });
				Frames(1);
			}
			finally { Input.SetTouches(null); }
			// A single began touch sets lastScreen to 1.
			Assert.Equal(1, LastTouch.lastScreen);
			Assert.StartsWith("Control " + (LastTouch.lastTouch - 1) + "len: 1\n0: 0 ", touches.text);
		}

		// ---- editor shortcuts ----
		[Fact]
		public void EditorShortcuts_PickALevelJumpToThePiersStrikeRestartAndComplete()
		{
			ToLevelSelect();
			AudioSource thunder = Sources.Single(s => s.clip == SoundHandler.self.clip_thunder);
			try
			{
				Editor(true);
				Key(KeyCode.Alpha6);
				WaitLoaded();
				// Key 6 loads level index 5, so level ids start from 0.
				Assert.Equal(5, LevelManager.currentLevelID);
				Frames(5);
				// Holding V for five frames moves the plane to within 1.5 units of the pickup
				// trigger.
				Key(KeyCode.V, 5);
				Assert.True((Plane.transform.position - BoardingTriggers.pickupTrigger.transform.position).magnitude < 1.5f, Shown);
				thunder.Stop();
				Key(KeyCode.F8);
				Assert.True(thunder.isPlaying, "lightning thunders");
				Key(KeyCode.R);
				WaitLoaded();
				Assert.True(Plane.transform.position.magnitude < 1f, "back at the start");
				Frames(5);
				Session.Key(new[] { KeyCode.LeftShift, KeyCode.B }, 5); // Shift: only the jump
				Assert.True((Plane.transform.position - BoardingTriggers.exitTrigger.transform.position).magnitude < 1.5f, Shown);
				Key(KeyCode.C);
				Assert.Equal("moo_levelpassed", Menu);
			}
			finally { Editor(false); }
		}

		// ---- lightning timing ----
		[Fact]
		public void Lightning_StrikesOnItsOwnWithin20To40sAndFlashesUpAndBackIn038s()
		{
			StartLevel(25);
			DayNightManager sky = DayNightManager.self;
			float start = Time.time, night = sky.dayNight;
			List<float> times = new List<float>(), lights = new List<float>();
			Probe probe = Watch(new GameObject("probe"), () =>
			{
				// Records a value only when dayNight changes from the last one recorded, or from
				// the night value at the start.
				if (sky.dayNight != (lights.Count == 0 ? night : lights.Last()))
				{
					times.Add(Time.time);
					lights.Add(sky.dayNight);
				}
			});
			// 2200 frames at 0.02 s is 44 s, the longest wait allowed for a strike.
			try { Assert.True(WaitFor(() => lights.Count >= 6, 2200), "no strike in 44 s"); }
			finally { Object.Destroy(probe.gameObject); }
			Assert.InRange(times[0] - start, 19.95f, 40.1f);
			// Each flash goes through six changes, rounded to two decimals as offsets from the
			// night value and ending back at it.
			Assert.Equal(new[] { 0.25f, 0f, 0.5f, 0.4f, 0.28f, 0f }, lights.Select(l => (float)Math.Round(l - night, 2)));
			// All six changes happen within 0.34 to 0.40 s of the first.
			Assert.InRange(times[5] - times[0], 0.34f, 0.40f);
		}
	}
}
