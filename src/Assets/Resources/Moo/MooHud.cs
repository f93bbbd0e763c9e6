/*
 * Shows and hides the in-game HUD through static methods that use the instance Start stores in
 * self, so that Start must run first; only hideEverything tolerates a missing instance. The
 * default mode also toggles the on-screen controls.
 */
using UnityEngine;
public class MooHud : MonoBehaviour {
	
	public static MooHud self;
	
	public MooSubText topText;
	
	public GameObject radar_quad;
	public GameObject velo_quad;
	public GameObject altimeter_quad;
	
	
	void Start () {
		self = this;	
	}
	
	static string lastTopText = string.Empty;
	
	public static void setText(string inString)
	{
		// Skips the write when the text is unchanged; hideEverything resets the cache so the same
		// text can be set again.
		if(lastTopText != inString)
		{
			self.topText.text = inString;
			lastTopText = inString;
		}	
	}
	
	public static void showGameStuff(bool defaultMode = true)
	{
		
		show(self.topText);
		
		
		// Detaches the radar from its parent, so from then on it stays at the scene root.
		self.radar_quad.transform.parent = null;
		
		
		show(self.radar_quad);
		show(self.velo_quad);
		show(self.altimeter_quad);
		
		
		if(defaultMode){
			
			ControlHandler.showControls(true);
			
			ControlHandler.update_switches();
		}
		
		
	}
	
	public static void hideEverything(bool defaultMode = true)
	{
		if(self != null)
		{
			self.topText.text = string.Empty;
			lastTopText = string.Empty;
			hide(self.topText);
			
			
			hide(self.radar_quad);
			hide(self.velo_quad);
			hide(self.altimeter_quad);
			
			if(defaultMode){
				
				ControlHandler.hideControls(true);
				Instructor.hideAll(false);
			}
		}
	}
	
	
	public static void hideIngamePanel()
	{
		Debug.Log("not implemented");
	}
	
	public static void showIngamePanel()
	{
		Debug.Log("not implemented");
	}
	
	
	
	
	
	//Generic methods
	public static void hide(GameObject o)
	{
		// Each hide and show overload acts on the whole GameObject, not just the given component.
		o.SetActive(false);
	}
	public static void hide(Transform t)
	{
		t.gameObject.SetActive(false);
	}
	public static void hide(Component c)
	{
		c.gameObject.SetActive(false);
	}
	public static void hide(MonoBehaviour m)
	{
		m.gameObject.SetActive(false);
	}
	
	
	public static void show(GameObject o)
	{
		o.SetActive(true);
	}
	public static void show(Transform t)
	{
		t.gameObject.SetActive(true);
	}
	public static void show(Component c)
	{
		c.gameObject.SetActive(true);
	}
	public static void show(MonoBehaviour m)
	{
		m.gameObject.SetActive(true);
	}
}
