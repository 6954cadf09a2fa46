/*
 * Callback signature handing its handler a list of UGC opponent info entries.
 */
using System.Collections.Generic;

public delegate void OnUGCOpponentListChange(List<UGCSceneOpponentInfo> infoList);
