/*
 * Sets one string on the main TextMesh and, with rich-text tags stripped, on a child TextMesh,
 * then grows an optional back panel's render bounds to cover the child text. Missing parts are
 * looked up on first use, so text can be set before Start. wrapText first breaks the string into
 * lines of at most overrideWrapSize characters.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[RequireComponent(typeof(TextMesh))]
public class MooSubText : MonoBehaviour {
    
    public TextMesh mainMesh;
    public TextMesh subMesh;
    public GameObject backPanel;
	public bool overrideWrap;
		private string _text;

		public string text {
			get {
				if (mainMesh == null) {
					findSubParts();
				}
				// An empty stored string falls back to whatever the mesh currently shows.
				if (_text != null && _text != string.Empty) {
					return _text;
				}
				if (mainMesh != null) {
					return mainMesh.text;	
				}
				return "not initialised";
			}
			set {
			if (mainMesh == null) {
				findSubParts();
			}
			_text = value;
            if (mainMesh) {
			if (overrideWrap) {
				mainMesh.text = _text;
			}else{
				mainMesh.text = _text;
			}
            }
            if (subMesh) {
            // The lazy pattern removes each tag separately: "<color=red>locked</color>" becomes
            // "locked".
            subMesh.text = Regex.Replace(_text,"<.*?>",string.Empty);
            }

            if (backPanel && subMesh) {
                Renderer rend = backPanel.GetComponent<Renderer>();
                Bounds panelBounds = rend.bounds;
                panelBounds.Encapsulate(subMesh.GetComponent<Renderer>().bounds);
                rend.bounds = panelBounds;
            }

			}
	}

	public int overrideWrapSize = 28;
	
	public string wrapText {
		get {
			return text;
		}
		set {
			text = ResolveTextSize(value, overrideWrapSize);	
		}
	}
	
	/// <summary>
	/// Greedy word wrap on single spaces. Each word is tried with a leading space, so the result
	/// starts with one that the final Substring drops: with limit 6, "aa bb cc" becomes "aa
	/// bb\ncc". A first word longer than the limit instead emits a lone newline first, which the
	/// Substring drops. Long words are never split.
	/// </summary>
	string ResolveTextSize(string input, int lineLength) {
		// Split string by char " "         
		string[] words = input.Split(" "[0]);
		
		// Prepare result
		string result = "";
		
		// Temp line string
		string line = "";
		
		// for each all words           
		foreach(string s in words) {
			// Append current word into line
			string temp = line + " " + s;
			
			// If line length is bigger than lineLength
			if(temp.Length > lineLength) {
				
				// Append current line into result
				result += line + "\n";
				// Remain word append into new line
				line = s;
			}
			// Append current word into line
			else {
				line = temp;
			}
		}
		
		// Append last line into result   
		result += line;
		
		// Remove first " " char
		return result.Substring(1,result.Length-1);
	}
	
	/// <summary>
	/// Each child lookup keeps the last match when several children qualify.
	/// </summary>
	void findSubParts () {
        if (mainMesh == null) {
            mainMesh = GetComponent<TextMesh>();
        }

        if (subMesh == null) {
            foreach (Transform child in transform) {
                TextMesh childMesh = child.GetComponent<TextMesh>();
                if (childMesh != null) {
                    subMesh = childMesh;
                }
            }
        }

        if (backPanel == null) {
            foreach (Transform child in transform) {
                if (child.name.ToLower() == "backpanel") {
                    backPanel = child.gameObject;
                }
            }
        }
	}

    void Start () {
        findSubParts();
    }
}
