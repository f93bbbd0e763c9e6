/*
 * Button for one shop upgrade: a click sends functionString up the hierarchy with the button
 * itself as argument, and setAvailable stores the upgrade's state, renames the object after it and
 * writes the price or status text.
 */
using UnityEngine;

public class MooUpgradeButton : MooButton {
	
	string defaultValue = "defaultValue";
	public bool isAvailable;
	public bool isAffordable;
	public bool isBought;
	public int hike;
	public int price;
	public int upgradeIndex;
	public MooSubText myText;

	/// <summary>
	/// Lets one button be reused for another upgrade by changing the message name and index.
	/// </summary>
	public void overrideFuntions(string newFunction, int newIndex) {
		functionString = newFunction;
		upgradeIndex = newIndex;
	}
	
	public override void Start () {
        base.Start();
		findMyText();
	}
	
	void findMyText () {
		if (myText == null) {
		}
	}
	
	public override void performClick () {
		SendMessageUpwards(functionString,this);
	}
	
	public void setAvailable (bool inAvailable, bool inAffordable, bool inBought, int inHike, int inPrice) {
		isAvailable = inAvailable;
		isAffordable = inAffordable;
		isBought = inBought;
		hike = inHike;
		price = inPrice;
		
		findMyText();
		
        if (myText == null) {
            Debug.Log("Skipping hidden button " + name);
            return;
        }
        
        // The name follows the flags, e.g. available, unaffordable and unbought gives
        // "available_unaffordable_unbought".
        if (inAvailable) name = "available";
        else name="unavailable";
        
        if (inAffordable) name+= "_affordable";
        else name+="_unaffordable";
        
        if (inBought) name+= "_bought";
        else name+= "_unbought";
        
		string newValue = string.Empty;
		
		// Bought upgrades show defaultValue; otherwise the price is green when affordable and red
		// when not, and unavailable ones show "Locked".
		if (isBought) {
			myText.text = defaultValue;
		} else {
			if (isAvailable) {
				if (isAffordable) {
					newValue += TT.blue("$")+TT.green(TT.formatLargeCurrency(price));
				}else{
					newValue += TT.blue("$")+TT.red(TT.formatLargeCurrency(price));
				}
				
			} else {
				newValue += TT.grey("Locked");
			}
			
			myText.text = (newValue);
		}
	}
}
