/*
 * Tags a room model with a BMType and the texture it shows, and converts between BMType values and
 * their names; parsing ignores case.
 */
using UnityEngine;

/// <summary>
/// 房间模型（造型）的类型，及随模型替换的贴图
/// </summary>
public class BJQType : MonoBehaviour {
    public BMType Type;
    public Texture2D Image;

    /// <summary>
    /// 类型的显示名（类型代号）
    /// </summary>
    public static string GetTypeString(BMType type) {
        return type.ToString();
    }

    public static BMType StringToBMType(string type) {
        return (BMType)System.Enum.Parse(typeof(BMType), type, true);
    }
}
