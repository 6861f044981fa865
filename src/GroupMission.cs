using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class GroupMission
{
    public int count;
    public int type;
    public int value;
    public string name;

    /// <summary>
    /// The levels of entry index of the JSON list, each carrying the entry's Name.
    /// </summary>
    public List<GroupMission> convertGroupMission(string json, int index)
    {
        JToken mission = JArray.Parse(json)[index];
        List<GroupMission> list = mission["Level"].ToObject<List<GroupMission>>();
        list.ForEach(level => level.name = (string)mission["Name"]);
        return list;
    }

    /// <summary>
    /// The first level whose Count is above the claimed marker, else the last, so that a claimed
    /// level gives way to the next.
    /// </summary>
    public GroupMission convertGroupMission(List<GroupMission> list, int index)
    {
        int received = MissionController.instance.getKey(MissionController.instance.keyGroupMission[index], 0);
        return list.Find(level => level.count > received) ?? list[list.Count - 1];
    }
}
