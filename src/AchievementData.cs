/// <summary>
/// One achievement: its name, icon, description and the level reached (0 is the first).
/// </summary>
public class AchievementData
{
    public string name;
    public string iconID;
    public string description;
    public int level;
}
