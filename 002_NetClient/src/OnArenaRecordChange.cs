/*
 * Callback signature that hands its handler a list of arena record entries.
 */
using System.Collections.Generic;

public delegate void OnArenaRecordChange(List<ArenaRecordData> arenaRecordList);
