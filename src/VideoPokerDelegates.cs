/// <summary>
/// Asks the handler whether card index is now held.
/// </summary>
public delegate void BoolDelegateW(int index, out bool state);

public delegate void UpdateCallback(int value);

/// <summary>
/// A value with a flag, e.g. the new bet step and whether it was set by max bet.
/// </summary>
public delegate void UpdateCallbackW(int value, bool flag);
