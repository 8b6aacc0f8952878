/// <summary>
/// UniWebView orientations.
/// </summary>
public enum UniWebViewOrientation {
    /// <summary>
    /// Orientation values used when showing a web view.
    /// </summary>
    Portrait = 0,
    LandScape = 1,
}
