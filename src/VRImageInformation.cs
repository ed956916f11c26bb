public struct VRImageInformation
{
    public string VR_ID;
    public string VR_Name;
    public string VR_Image;
    public string VR_Path;

    public VRImageInformation(string id, string name, string image, string path)
    {
        VR_ID = id;
        VR_Name = name;
        VR_Image = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + image);
        VR_Path = "file://" + GlobeClass.EscapeURL(GlobeClass.GetProduct_Path() + "/" + path);
    }
}
