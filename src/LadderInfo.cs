using System;
using System.Collections.Generic;

/// <summary>
/// A ladder season: its name, when it ends or whether it has ended, its prizes and its top
/// entries.
/// </summary>
public class LadderInfo
{
    public string name;
    public DateTime endTime;
    public bool bEnded;
    public List<LadderPrizeInfo> prizes;
    public List<LadderEntry> leaderboard;
}
