/// <summary>
/// A window's layer, set on its prefab (UIWindowInfo.windowType). The UI roots put Normal, Modal,
/// Tips and System windows on canvases of those names, and the overlay root puts LoadingWindow on
/// its loading canvas. None is left where it is and not moved to the top when opened. Flag is the
/// layer above the windows: UI effects default to it. SFXPlay sorts a UI effect at
/// 2500 + 1000 * value, so the order here is the drawing order.
/// </summary>
public enum WindowType
{
    Normal,
    Modal,
    Tips,
    System,
    Flag,
    LoadingWindow,
    None,
}
