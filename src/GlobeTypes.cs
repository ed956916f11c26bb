/*
 * Declares shared callback delegates taking zero to three arguments, and ModePaving, a plain
 * struct grouping a texture with its tiling, offset, scale and related paving values.
 */
using UnityEngine;

//带参数的委托
public delegate void CallBack();

public delegate void CallBack<T>(T t);

public delegate void CallBack<T, V>(T t, V v);

public delegate void CallBack<T, V, U>(T t, V v, U u);

//声明铺贴模式结构
public struct ModePaving
{
    public string ModeName;
    public Texture ModeTexture;
    public Vector2 Tiling;
    public Vector2 Offset;
    public bool Meshenable;
    public Vector3 ModeLocalScale;
    public string PavingPropertie;
    public Vector2 ZFTiling;
    public Vector3 ZFOffset;
}
