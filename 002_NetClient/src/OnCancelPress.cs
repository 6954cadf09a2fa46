/// <summary>
/// Void, parameterless callback signature; handlers get no press details at all.
/// </summary>
public delegate void OnCancelPress();
