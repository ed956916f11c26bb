using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景封面
/// </summary>
[Serializable]
public struct MySceneFile
{
    public byte[] AbByte;

    public string Version;

    /// <summary>
    /// 实例化封面
    /// </summary>
    /// <param name="abbyte">封面图片的字节</param>
    /// <param name="version">场景包文件的版本号</param>
    public MySceneFile(byte[] abbyte, string version)
    {
        AbByte = abbyte;
        Version = version;
    }
}
