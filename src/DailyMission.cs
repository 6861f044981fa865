using System.Collections.Generic;
using Newtonsoft.Json;

public class DailyMission
{
    public int count;
    public int type;
    public int value;
    public string name;

    /// <summary>
    /// Entry index of the JSON list of missions.
    /// </summary>
    public DailyMission convertDailyMission(string json, int index)
    {
        return JsonConvert.DeserializeObject<List<DailyMission>>(json)[index];
    }
}
