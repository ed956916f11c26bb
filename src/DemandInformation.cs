/*
 * Holds one demand record as eight public strings, and the constructor copies each parameter into
 * the field of the matching name.
 */
using UnityEngine;

public struct DemandInformation{
    public string Demand_Number, Scene_Image, Scene_Number, Scene_Style, PutInThePosition, 
    PutInThePositionInformation, State, Products;

    public DemandInformation(string demand_number, string scene_image, string scene_number,string scene_style, string putintheposition, string putinthepositioninformation, string state, string products)
    {
        this.Demand_Number = demand_number;
        this.Scene_Image = scene_image;
        this.Scene_Number = scene_number;
        this.Scene_Style = scene_style;
        this.PutInThePosition = putintheposition;
        this.PutInThePositionInformation = putinthepositioninformation;
        this.State = state;
        this.Products = products;
    }
}
