using System.Collections;
/// <summary>
/// One paving read from a plan's paving.xml: its paving name (常规铺贴, 组合铺贴…), its pattern
/// number and the cids of the products it uses.
/// </summary>
public struct ModePavingInformation
{
    public string PavingName;
    public string PavingNum;
    public ArrayList ProductNames;
    public ModePavingInformation(string name, string num, ArrayList products)
    {
        PavingName = name;
        PavingNum = num;
        ProductNames = products;
    }
}
