using UnityEngine;

public class Foggy : MonoBehaviour {
    public Foggy()
    {
    }

    bool previousFogState;
    [SerializeField]
    bool enableFog = true;

    /// <summary>
    /// Fog override for this camera only. Because the global setting is restored after rendering,
    /// other cameras keep the scene's fog state.
    /// </summary>
    void OnPreRender() {
        //make a copy of the current fog state
        previousFogState = RenderSettings.fog;

        //set the fog to the serialized state (controled via script, rather than the Lighting dialog)
        RenderSettings.fog = enableFog;
    }

    void OnPostRender() {
        //set the fog back to the way it previously was before rendering
        RenderSettings.fog = previousFogState;
    }

}
