/// <summary>
/// Names a platform request; None comes first, so it is the default value.
/// </summary>
public enum PlatformAction
{
    None,
    PickImage
}
