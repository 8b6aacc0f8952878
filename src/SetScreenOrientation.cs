using UnityEngine;

/// <summary>
/// Set screen orientation on iOS and Android devices.
/// Attempt to set the device orientation to the value specified at start
/// Allow or disallow auto rotation to the individual modes specified
/// Restore the original values when the object is destroyed. 
/// </summary>
public class SetScreenOrientation : MonoBehaviour
{
    // Value to force or set when starting
    public ScreenOrientation m_StartOrientation;

    // Value to set orientation to when the scene starts 
    public ScreenOrientation m_Orientation;

    // Corresponding manual orientation settings
    public bool m_LandscapeLeft;
    public bool m_LandscapeRight;
    public bool m_Portrait;
    public bool m_PortraitUpsideDown;

    // Save for destruction
    protected ScreenOrientation mOldOrientation;
    protected bool mOldLandscapeLeft;
    protected bool mOldLandscapeRight;
    protected bool mOldPortrait;
    protected bool mOldPortraitUpsideDown;

    /// <summary>
    /// Awake runs before Start, so m_StartOrientation is applied first and m_Orientation replaces
    /// it once Start runs.
    /// </summary>
    void Awake()
    {
        // Save the current state
        mOldOrientation = Screen.orientation;

        // Force the start value
        Screen.orientation = m_StartOrientation;
    }

    /// <summary>
    /// The autorotate flags are saved here, not in Awake, so OnDestroy restores whatever they held
    /// just before this component changed them.
    /// </summary>
    void Start()
    {
        // Save the current auto values
        mOldLandscapeLeft = Screen.autorotateToLandscapeLeft;
        mOldLandscapeRight = Screen.autorotateToLandscapeRight;
        mOldPortrait = Screen.autorotateToPortrait;
        mOldPortraitUpsideDown = Screen.autorotateToPortraitUpsideDown;

        // Set to new requested orientation
        Screen.orientation = m_Orientation;

        // Set individual values
        Screen.autorotateToLandscapeLeft = m_LandscapeLeft;
        // Unity applies these flags only while Screen.orientation is AutoRotation.
        Screen.autorotateToLandscapeRight = m_LandscapeRight;
        Screen.autorotateToPortrait = m_Portrait;
        Screen.autorotateToPortraitUpsideDown = m_PortraitUpsideDown;
    }

    /// <summary>
    /// If the object is destroyed before Start runs, the saved autorotate fields still hold their
    /// default of false, and OnDestroy writes false to all four.
    /// </summary>
    void OnDestroy()
    {
        // Restore the orientation 
        Screen.orientation = mOldOrientation;

        // Restore the individual auto orientations
        Screen.autorotateToLandscapeLeft = mOldLandscapeLeft;
        Screen.autorotateToLandscapeRight = mOldLandscapeRight;
        Screen.autorotateToPortrait = mOldPortrait;
        Screen.autorotateToPortraitUpsideDown = mOldPortraitUpsideDown;
    }
}
