/*
 * Packs a scene package and its version string into one byte array, and unpacks such an array back
 * into a MySceneFile.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 场景包文件的读写：版本号和场景包字节一起保存
/// </summary>
public static class PressData
{
    /// <summary>
    /// 文件格式：版本号长度(4字节)、版本号(UTF-8)、场景包字节
    /// </summary>
    public static byte[] StructToByte(MySceneFile SceneFile)
    {
        // A null version is written with length 0 and reads back as an empty string, not null.
        // BinaryWriter writes the length as a 4-byte little-endian int.
        byte[] Version = Encoding.UTF8.GetBytes(SceneFile.Version ?? string.Empty);
        using (MemoryStream Stream = new MemoryStream())
        {
            BinaryWriter Writer = new BinaryWriter(Stream);
            Writer.Write(Version.Length);
            Writer.Write(Version);
            Writer.Write(SceneFile.AbByte ?? new byte[0]);
            Writer.Flush();
            return Stream.ToArray();
        }
    }

    public static MySceneFile ByteToStruct(byte[] Bytes)
    {
        // Example: version "1.0" in a 20-byte array gives Length 3. The version is read from bytes
        // 4 to 6, and AbByte gets 20 - 4 - 3 = 13 bytes starting at offset 7.
        int Length = BitConverter.ToInt32(Bytes, 0);
        string Version = Encoding.UTF8.GetString(Bytes, 4, Length);
        byte[] AbByte = new byte[Bytes.Length - 4 - Length];
        Array.Copy(Bytes, 4 + Length, AbByte, 0, AbByte.Length);
        return new MySceneFile(AbByte, Version);
    }
}
