/// <summary>
/// Delegate type for a callback that takes one string result and returns nothing.
/// </summary>
public delegate void PickImageCallback(string resultData);
