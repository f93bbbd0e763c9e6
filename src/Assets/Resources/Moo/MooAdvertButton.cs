/*
 * Shows an ad image on a button and opens a link when it is clicked. updateAdvert marks an ad as
 * pending, and FixedUpdate then polls IAS_Manager every 20 counted fixed frames until a texture
 * exists; setTexture applies that texture and rescales the button. A click opens the ad's URL when
 * IAS_Manager is ready, and otherwise the stored url.
 */
using UnityEngine;

public class MooAdvertButton : MooButton {
	
	public bool isBackScreen = false;
	public int backScreenID = 1;
	
	int fixedFrameCount = 0;
	
	bool adPending = false;
	bool useWideAd = false;
	
	bool shownIgnoringIASAds = false;
	
	public string url = StaticBits.moreGamesURL;
	
	public void updateAdvert(bool _useWideAd = false)
	{
		if(IAS_Manager.Instance != null)
			IAS_Manager.Instance.ResetMainBanners();
		
		adPending = true;
		useWideAd = _useWideAd;
		
		
	}
	
	public override void performClick ()
	{
		
		base.performClick ();
		
		if(IAS_Manager.Instance != null)
		{
			if((isBackScreen && IAS_Manager.Instance.Backscreen_IASReady) || 
				(!isBackScreen && IAS_Manager.Instance.Main_IASReady))
			{
				int adIndex = 1;
				// Main banners use slot 1; back-screen buttons use backScreenID.
				if(isBackScreen)	adIndex = backScreenID;
				
				url = IAS_Manager.Instance.GetAdURL(adIndex,isBackScreen);
				IAS_Manager.Instance.IAS_Log.LogEvent("IAS Clicks",
					StaticBits.bundleID + " " + (isBackScreen ? "(backscreen)":"(main)"),
					url.Replace("https://play.google.com/store/apps/details?id=",string.Empty),0);
			}
		}
		
		
		
		GoogleAnalytics.LogEvent("IAS: IAS Ad Clicked: " + url);
		Application.OpenURL(url);
	}
	
	
	public void FixedUpdate()
	{
		
		// When IAS is disabled, the pending ad is dropped once and FixedUpdate does nothing
		// further.
		if(Persistent.disableIAS && shownIgnoringIASAds==false)
		{
			shownIgnoringIASAds = true;
			adPending = false;
			
			if(Persistent.inEditor)
			{
				Debug.Log("Ignoring IAS ads");
			}
			return;
		}
		if(Persistent.disableIAS)	return;
		
		if(IAS_Manager.Instance == null)	return;
		if((isBackScreen && !IAS_Manager.Instance.Backscreen_IASReady) ||
			(!isBackScreen && !IAS_Manager.Instance.Main_IASReady))	return;
		
		if(adPending && fixedFrameCount%20 == 0 )
		{
			int adIndex = 1;
			if(isBackScreen)	adIndex = backScreenID;
			
			if(IAS_Manager.Instance.GetAdTexture(adIndex,isBackScreen) != null)
			{
				url = IAS_Manager.Instance.GetAdURL(adIndex,isBackScreen);
				Texture t = IAS_Manager.Instance.GetAdTexture(adIndex,isBackScreen);
				
				setTexture(t);
			}
			
			
		}
		
		// Counted only after the readiness checks pass, so the 20-frame spacing counts ready
		// frames only.
		fixedFrameCount++;
		
	}
	
	public void setTexture(Texture adTexture)
	{
		if(adTexture != null)
		{
			adPending = false;
			renderer.material.mainTexture = adTexture;
			
			
			float widthRatio = (float)adTexture.width/(float)Screen.width;
			float heightRatio = (float)adTexture.height/(float)Screen.height;
			
			// Keeps the texture's shape relative to the screen. A 512x256 texture on a 1024x768
			// screen gives ratios 0.5 and 0.333, so newRatio is 0.667 and an x scale of 2 gives a
			// y scale of 1.333. Wide ads keep their scale.
			float newRatio = heightRatio/widthRatio;
			
			float sizeToUse = transform.localScale.x;
			
			if(useWideAd==false)
			{
				transform.localScale = new Vector3 ( sizeToUse, sizeToUse*newRatio , 1);	
			}
			
			
			renderer.enabled = true;
		}else{
			Debug.LogWarning("MooAdvertButton: Could not get ad texture on updateAdvert()");	
		}
	}
	
}
