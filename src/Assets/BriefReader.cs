/*
 * Shows a mission briefing with a typewriter effect. setValuesForLevel picks a title and body from
 * a flat string table, and each FixedUpdate reveals one more character of each. The body is
 * wrapped to a fixed width as it types, and a typing sound plays on alternate steps. The static
 * self is set in Awake so static callers can reach the instance, which means reset and
 * setValuesForLevel need Awake to have run first. If Moo_Brief.shownOneBrief is false, the object
 * switches itself off instead of typing.
 */
using UnityEngine;

public class BriefReader:MonoBehaviour {
	public MooSubText titleFont;
	public MooSubText contentFont;
	/// <summary>
	/// titleCount and contentCount hold how many characters of each string are visible so far;
	/// frameCount counts fixed steps and paces the typing sound.
	/// </summary>
	private int titleCount;
	private int contentCount;
	private int frameCount;

	public static BriefReader self;

	/// <summary>
	/// Flat table read in groups of three per level: a number string that goes to forrestPancackes,
	/// then the title, then the body. Entry 0 is an empty placeholder and entries 1 to 41 follow,
	/// so there are 126 strings in all.
	/// </summary>
	private string[] stringSources = new string[]{
	"0","0000: Empty","Nothing to see here.",

	"5", "01: Tutorial:", "Learn the ropes and you'll be good to go in no time at all!",
	"5", "02: NightFlight:", "Time for your first night flight! Use the radar or waypoints if you get a little lost!",
	"5", "03: Blustery Day:", "Little bit windy out, but nothing you can't handle. I'm sure your fare won't mind a little bit of turbulence.",
	"5", "04: Trawler Troubles", "There's a trawler in urgent need of rescue at a nearby island. Remember to swoop the bridge in a dramatic fashion.",
	"5", "05: Windy Night", "Time to test your mettle, it's windy, rainy and dark. Fly safe, and maybe take a poncho.",

	"4", "06: Door to Door", "You'd think the navy could do this with boats, but apparently the delegates enjoy air travel. Pick them up and fly them over to the next vessel.",
	"1", "07: Cargo Catastrophe", "There are ships going down left right and center here, do your stuff!",
	"2", "08: Round Trip", "These folks can't quite be bothered walking around the island, but they're paying well so let's not question it.",
	"3", "09: Tanker Touchdown", "Apparently tankers aren't equipped to recieve seaplane passengers. Try touching down on the deck. We'll cover the repairs.",
	"4", "10: Damnable Deliveries", "The winds are stopping these poor folks crossing a tiny stretch of water. I gave them my assurances that you could handle this!",

	"4", "11: Rainy Rendezvous", "The seas are a bit rough to get the carrier in to port, go and give them a hand with personel.",
	"2", "12: Rainy Rescue", "Maybe it's a curse, maybe it's the cracken. Either way, another ship's going down. Get to it!.",
	"2", "13: Twilight Twist", "These guys asked for the full thrillseeker package. Let 'em have it!",
	"2", "14: Pondiferous Ponds", "A couple of ports are out of commision for repairs at the moment. Luckily we're not short of watery spots!",
	"4", "15: Flippant Flight", "I'm sure you could do this one in your sleep. have yourself a relaxing wee flight!",

	"2", "16: Round Robin", "You love a fare that brings you back home, right?",
	"4", "17: Unlikely Landing", "It'll be fiiiine. You've always wanted to land on an aircraft carrier, right? Well I have. Either way, you've got yourself a group of crazy millionaires who fancy giving it a shot. Have fun!",
	"2", "18: Precarious Peaks (And bridges)", "More thrillseekers! Give them the works!",
	"2", "19: Convoluted Cove Confusion", "Errr.. the GPS is a little fuzzy on this one... Let me know how it goes.",
	"5", "20: Abysmal Alliteration", "Fancy a change of scenery? Onwards!",

	"0", "21: Rainy Refresher", "Aaah, I bet you've not seen these islands in a while, time for a wee refresher.",
	"0", "22: Lighthouse Launch", "You like low-flying twisty, winding paths, right? No? You sure? I could've sworn it... Nevermind, you're booked up!.",
	"0", "23: Daylight Deluge", "A little respite? Sure, I guess you've earned it. This will be a short flight.",
	"0", "24: Bothersome Boats", "Just a quick trip to the next island, shouldn't take 5 minutes. Oh, and there's a sinking fishing boat... you should probably pick those guys up.",
	"0","25: Flash Flying.", "Nothing quite like a night flight with a bit of lightning to get the chills up you!",

	"0", "26: Island Inconvenience", "I like the accomplishment of sticking an awkward landing as much as the next person, but good luck with this.",
	"0", "27: Whimsical Winds", "Shouldn't be too tough, but let's see how you fare with limite GPS info.",
	"0", "28: Beneath the Bridge", "You must love the bridgey stuff by now, right? Right?.",
	"0", "29: Longhaul Lollygaggin'", "Been a while since you had a good,loong steady fare. Have a little fun with it.",
	"0", "30: Tight Turns", "Remember that time you had to land in those ponds? Time's a bit tight here, so you'l have to cut a few corners! Or take them at speed. Either or.",

	"0", "31: Palmtree Pinch", "Time for a test of your accuracy. The passengers are all stuntmen (including the guy in the pretty frock) so they won't mind too much.",
	"0", "32: Lakeside Limbo", "Woops, the lake's out of bounds right now. Just drop 'er down nearby.",
	"0", "33: Tight Touchdown", "There's a bet on in the office that you can't land safely in that little landing area...I won't say what my money's on.",
	"0", "34: Unlikely Liftoff", "Aircraft carriers aren't for seaplanes? What nonsense!",
	"0", "35: Breakneck banking", "We don't quite have the time to go around the volcanoes, see if you can work something out!",

	"0", "36: Moonlight Meanderings", "Just take it slowly, who knows; it could be fun!.",
	"0", "37: Bridge Bustle", "That massive cargo ship that's crashed into the port? Yeah it's rendered it more or less unusable. Fancy attempting to land on that bridge? It'll be fiiiine!.",
	"0", "38: Quarry Quandry", "What do you mean it's becoming a theme? You're just flying around a hill.",
	"0", "39: Hurricaine Heights", "The windiest day ever!",
	"0", "40: Final Flight", "Of course it's going to be difficult.",
	"0", "41: Freeplay!", "Just have some fun getting to grips with the plane"
	};

	public string titleString = "example title";
	public string contentString = "example content";
	[HideInInspector]private string titleWorking = string.Empty;
	[HideInInspector]private string contentWorking = string.Empty;

	public static string forrestPancackes = "0";

	/// <summary>
	/// Zeroing the counters makes the next FixedUpdate start typing again from the first character.
	/// This reads self, so it throws a NullReferenceException if called before an instance's Awake
	/// has run.
	/// </summary>
	public static void reset(){
		self.frameCount = 0;
		self.contentCount = 0;
		self.titleCount = 0;
	}

	/// <summary>
	/// Level i reads entries i*3 to i*3+2. For example, i = 2 gives "5", then "Mission: 02:
	/// NightFlight:", then the night-flight text. Any i outside 0 to 41 throws
	/// IndexOutOfRangeException; reset runs first so the new text types from its start.
	/// </summary>
	public static void setValuesForLevel(int i){
		reset();
		forrestPancackes = self.stringSources[(i * 3) + 0];
		self.titleString = "Mission: " + self.stringSources[(i * 3) + 1];
		self.contentString = string.Empty + self.stringSources[(i * 3) + 2];
	}

	/// <summary>
	/// Runs at the fixed timestep, so typing advances one character per physics step rather than
	/// per rendered frame.
	/// </summary>
	void FixedUpdate(){
		if(Moo_Brief.shownOneBrief == false){
			gameObject.SetActive(false);
			return;
		}
		// The visible prefix is rebuilt from scratch each step. Once the count reaches the full
		// length this block is skipped and the text stays as last set.
		if(titleCount < titleString.Length){
			titleCount += 1;
			titleWorking = string.Empty;
			for(int i = 0; i < titleCount; i++){
				titleWorking += titleString[i];
			}
			titleFont.text = titleWorking;
		}
		// The body goes through FormatString rather than straight into the font, so long lines
		// break as they are typed.
		if(contentCount < contentString.Length){
			contentCount += 1;
			contentWorking = string.Empty;
			for(int i2 = 0; i2 < contentCount; i2++){
				contentWorking += contentString[i2];
			}
			FormatString(contentWorking,contentFont,null);
			// The sound plays only while the body is still typing, and only on even frameCount
			// values, i.e. every other step.
			if(frameCount%2==0){
				SoundHandler.playClip(SoundHandler.self.clip_typewriter,true,1);
			}
		}
		if(ignoreEscapeCount > -1){
			ignoreEscapeCount -=1;
		}
		frameCount += 1;
	}

	/// <summary>
	/// Awake and Start both register this instance as self. Because Awake runs before any Start,
	/// static calls made from other objects' Start already find it.
	/// </summary>
	void Awake(){
		self = this;
	}

	void Start(){
		self = this;
	}
	void Update(){
		Persistent.checkEscapeKeyForExitScreen();
	}

	private int ignoreEscapeCount = -1;

	/// <summary>
	/// Greedy word wrap. Words are appended one at a time, and the text is written into block so
	/// its renderer bounds can be measured. When the width passes 28 world units, the last word is
	/// moved onto a new line.
	/// </summary>
	private void FormatString(string text, MooSubText block, MooSubText block2){
		// " "[0] is the space character, so only single spaces split words; runs of spaces produce
		// empty words.
		string[] bits = text.Split(" "[0]);
		string outputString = string.Empty;
		float testForNewLine = 28f;
		int lines = 0;
		for(int i=0;i<bits.Length;i++){
			string testStr = bits[i].Trim();
			if(i==0){
				outputString = bits[0];
				block.text = outputString;
			}
			if(i>0){
				outputString = outputString + " " + testStr;
				block.text = outputString;
			}
			if(block.renderer.bounds.size.x > testForNewLine){
				// Drops the word just added, keeping the space before it, then re-adds it after a
				// newline. For example, "a b cc" with "cc" overflowing becomes "a b \ncc".
				outputString = outputString.Substring(0,outputString.Length-testStr.Length);
				outputString = outputString + "\n" + testStr;
				lines += 1;
				block.text = outputString;
			}
		}
		// The optional second block receives a copy of the wrapped text; FixedUpdate passes null
		// here.
		if(block2 != null){
			block2.text = block.text;
		}
	}
}
