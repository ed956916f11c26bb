/// <summary>
/// Holds one saved plan's id, name, scene number, folder path and time as strings; PlanPage reads
/// these to fill and name its rows.
/// </summary>
public struct PlanItem
{
    public string Plan_Id;
    public string Plan_Name;
    public string Scene_Number;
    public string Plan_Path;
    public string Plan_Time;
    public PlanItem(string plan_id,string plan_name, string scene_number, string plan_path, string plan_time)
    {
        Plan_Id = plan_id;
        Plan_Name = plan_name;
        Scene_Number = scene_number;
        Plan_Path = plan_path;
        Plan_Time = plan_time;
    }
}
