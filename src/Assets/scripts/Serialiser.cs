/*
 * Stores int, float and string arrays in PlayerPrefs with one key per element, named prefix plus
 * array name plus index. The serialise methods write each element, delete leftover higher-index
 * keys from a longer earlier array up to the first missing index, and then save. The load methods
 * scan indices 0 to max-1 and return an array sized by the highest index found. UnitTest
 * round-trips one array of each type and logs the contents and lengths.
 */
using UnityEngine;

public class Serialiser : MonoBehaviour {

	/// <summary>
	/// Part of every key, so arrays written under a different prefix are not found by the loaders.
	/// </summary>
	static public string prefix = "beta_01_";
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	static private void warn(string inString){
		Debug.LogError("Serialiser - " + inString);
	}
	
	static public void UnitTest(){
		string check = string.Empty;
		
		// ints
		serialiseIntArray("intsOne", new int[]{0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 4, 4, 4, 7, 4});
		int[] iInts = loadIntArray("intsOne");
		check = "Length: " + iInts.Length.ToString() + ":: ";
		foreach(int i in iInts)
			check += "| " + i.ToString() + " |";
		Debug.Log("ints: " + check);
		// floats
		serialiseFloatArray("floatsOne", new float[]{9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 4, 4, 7, 4});
		float[] iFloats = loadFloatArray("floatsOne");
		check = "Length: " + iFloats.Length.ToString() + ":: ";
		foreach(float s in iFloats)
			check += "| " + s + " |";
		Debug.Log("floats: " + check);
		// strings
		serialiseStringArray("stringsOne", new string[]{"nine", "eight", "seven", "six", "five", "four", "three", "two", "one", "zero", "four", "four", "seven", "four"});
		string[] iStrings = loadStringArray ("stringsOne");
		check = "Length: " + iStrings.Length.ToString() + ":: ";
		foreach(string s in iStrings)
			check += "| " + s + " |";
		Debug.Log("strings: " + check);
		
		// The expected lengths match the literals above (15, 14 and 14). Only lengths are
		// compared, not values.
		if ((iInts.Length == 15) && (iFloats.Length == 14) && (iStrings.Length == 14)){
			Debug.Log("Unit test probably passed");
		}else{
			Debug.Log("Unit test probably failed");
		}
	}
	
	
	// array loads and serialisation
	
	static public int[] loadIntArray(string inName, int max = 255, int defaultValue = -1){
		int[] inInts = new int[max];
		// Holds the highest index that has a key, or -1 if none, so a missing array loads as an
		// empty array. Gaps below it stay 0; keys at 0 and 3 give {v0, 0, 0, v3}. Keys at max or
		// above are ignored.
		int realLength = -1;
		for (int i = 0; i < max; i++){
			string key = prefix + inName + i.ToString();
			if (PlayerPrefs.HasKey(key))
			{
				realLength = i;
				inInts[i] = PlayerPrefs.GetInt(key, defaultValue);
			}
		}
		
		// Copies only indices 0 to realLength, trimming the max-sized scratch buffer.
		int[] outInts = new int[realLength + 1];
		for (int i = 0; i < realLength + 1; i++){
			outInts[i] = inInts[i];
		}
		inInts = null;
		return outInts;
	}
	
	static public float[] loadFloatArray(string inName, int max = 255, float defaultValue = -1f){
		float[] inFloats = new float[max];
		// Same scan as loadIntArray; gaps below the highest index stay 0f.
		int realLength = -1;
		for (int i = 0; i < max; i++){
			string key = prefix + inName + i.ToString();
			if (PlayerPrefs.HasKey(key))
			{
				realLength = i;
				inFloats[i] = PlayerPrefs.GetFloat(key, defaultValue);
			}
		}
		
		float[] outFloats = new float[realLength + 1];
		for (int i = 0; i < realLength + 1; i++){
			outFloats[i] = inFloats[i];
		}
		inFloats = null;
		return outFloats;
	}
	
	static public string[] loadStringArray(string inName, int max = 255, string defaultValue = "empty"){
		
		string[] inStrings = new string[max];
		// Same scan as loadIntArray; gaps below the highest index are null rather than
		// defaultValue.
		int realLength = -1;
		
		for (int i = 0; i < max; i++){
			string key = prefix + inName + i.ToString();
			if (PlayerPrefs.HasKey(key))
			{
				realLength = i;
				inStrings[i] = PlayerPrefs.GetString(key, defaultValue);
			}
		}
		
		string[] outStrings = new string[realLength + 1];
		for (int i = 0; i < realLength + 1; i++){
			outStrings[i] = inStrings[i];
		}
		inStrings = null;
		return outStrings;
	}
	
	static public void serialiseIntArray(string inName, int[] inInts){
		if (inInts != null){
			for (int i = 0; i < inInts.Length; i++){
				string key = prefix + inName + i.ToString();
				PlayerPrefs.SetInt(key, inInts[i]);
			}
			// Deletion stops at the first missing index; shrinking from 10 to 4 elements removes
			// keys 4 through 9.
			for (int i = inInts.Length; PlayerPrefs.HasKey(prefix + inName + i.ToString()); i++){
				PlayerPrefs.DeleteKey(prefix + inName + i.ToString());
			}
		}else
			warn("Attempt to serialise null int array");
		// Save runs even when the input was null and nothing was written.
		PlayerPrefs.Save();
	}
	
	static public void serialiseFloatArray(string inName, float[] inFloats){
		if (inFloats != null){
			for (int i = 0; i < inFloats.Length; i++){
				string key = prefix + inName + i.ToString();
				PlayerPrefs.SetFloat(key, inFloats[i]);
			}
			for (int i = inFloats.Length; PlayerPrefs.HasKey(prefix + inName + i.ToString()); i++){
				PlayerPrefs.DeleteKey(prefix + inName + i.ToString());
			}
		}else
			warn("Attempt to serialise null float array");
		PlayerPrefs.Save();
	}
	
	static public void serialiseStringArray(string inName, string[] inStrings){
		if (inStrings != null){
			for (int i = 0; i < inStrings.Length; i++){
				string key = prefix + inName + i.ToString();
				PlayerPrefs.SetString(key, inStrings[i]);
			}
			for (int i = inStrings.Length; PlayerPrefs.HasKey(prefix + inName + i.ToString()); i++){
				PlayerPrefs.DeleteKey(prefix + inName + i.ToString());
			}
		}else
			warn("Attempt to serialise null string array");
		PlayerPrefs.Save();
	}
}
