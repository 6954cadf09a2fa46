/// <summary>
/// Callback signature whose handler receives a single int count value.
/// </summary>
public delegate void OnCloudNumChange(int num);
