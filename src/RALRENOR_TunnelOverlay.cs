/*
 * Replaces the tunnel overlay's vignette settings with values picked for the headset platform in
 * use. Start reads the platform once from the scene's ControllerSetup and applies the matching
 * Oculus or SteamVR override set. Update then reapplies the same set every frame. Non-VR and
 * simulator platforms keep the base component's own values.
 */
using RALRENOR;
using UnityEngine;
using VRTK;

[AddComponentMenu("VRTK/Scripts/Locomotion/RALRENOR_TunnelOverlay")]
public class RALRENOR_TunnelOverlay : VRTK_TunnelOverlay
{
   

    /// <summary>
    /// The Oculus fields below are used only when the cached platform is Oculus; the SteamVR group
    /// is used only for SteamVR.
    /// </summary>
    [Range(-1f, 1f)] // Allows field to be changed in Editor
    [Header("Oculus Overrides")]
    [Header("Fabrikam Janky Overrides")]
    public float initialEffectSizeOculusOverride;

    [Range(0f, 1f)]
    public float maximumEffectSizeOculusOverride = 0.65f;

    [Range(0f, 0.5f)]
    public float featherSizeOculusOverride = 0.1f;

    public float smoothingTimeOculusOverride = 0.15f;


    [Header("Vive Overrides")]
    [Range(-1f, 1f)]
    public float initialEffectSizeSteamVROverride;

    [Range(0f, 1f)]
    public float maximumEffectSizeSteamVROverride = 0.65f;

    [Range(0f, 0.5f)]
    public float featherSizeSteamVROverride = 0.1f;

    public float smoothingTimeSteamVROverride = 0.15f;


    /// <summary>
    /// Set in Start and read by _setDefaults and Update, so it must be assigned before those copies
    /// mean anything.
    /// </summary>
    ControllerSetup.ControllerPlatform platform;
    // Start is called before the first frame update
    public void Start()
    {
        // When the rig reports VR disabled, the object is switched off and Start returns before
        // the platform is read, so no overrides are applied.
        if (FindObjectOfType<VRRig>().DisableVR)
        {
            gameObject.SetActive(false);
            return;
        }


        
        ControllerSetup controllerSetup = FindObjectOfType<ControllerSetup>();


        platform = controllerSetup.controllerPlatform;


        _setDefaults();


      
    }

    void _setDefaults()
    {
        // Copies one whole override group into the inherited settings; the other group is ignored.
        switch (platform)
        {
            case ControllerSetup.ControllerPlatform.Oculus:
                {
                    initialEffectSize = initialEffectSizeOculusOverride;

                    maximumEffectSize = maximumEffectSizeOculusOverride;

                    featherSize = featherSizeOculusOverride;

                    smoothingTime = smoothingTimeOculusOverride;
                    break;
                }

            case ControllerSetup.ControllerPlatform.SteamVR:
                {
                    initialEffectSize = initialEffectSizeSteamVROverride;

                    maximumEffectSize = maximumEffectSizeSteamVROverride;

                    featherSize = featherSizeSteamVROverride;

                    smoothingTime = smoothingTimeSteamVROverride;
                    break;
                }

            // These platforms leave every inherited setting as it was.
            case ControllerSetup.ControllerPlatform.NonVRKeyboard:
            case ControllerSetup.ControllerPlatform.NonVRJoypad:
            case ControllerSetup.ControllerPlatform.Simulator:
                break;
        }

    }

    public void Update()
    {
        // Repeats the copy each frame, so Inspector edits to the override fields show up on the
        // next frame. Any other writes to these four inherited settings are overwritten on Oculus
        // and SteamVR.
        switch (platform)
        {
            case ControllerSetup.ControllerPlatform.Oculus:
                {
                    initialEffectSize = initialEffectSizeOculusOverride;

                    maximumEffectSize = maximumEffectSizeOculusOverride;

                    featherSize = featherSizeOculusOverride;

                    smoothingTime = smoothingTimeOculusOverride;
                    break;
                }

            case ControllerSetup.ControllerPlatform.SteamVR:
            {
                initialEffectSize = initialEffectSizeSteamVROverride;

                maximumEffectSize = maximumEffectSizeSteamVROverride;

                featherSize = featherSizeSteamVROverride;

                smoothingTime = smoothingTimeSteamVROverride;
                break;
            }

            case ControllerSetup.ControllerPlatform.NonVRKeyboard:
            case ControllerSetup.ControllerPlatform.NonVRJoypad:
            case ControllerSetup.ControllerPlatform.Simulator:
                break;
        }


    }
}
