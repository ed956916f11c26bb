[System.Serializable]
public enum Direction
{
    Horizontal, Vertical
};

[System.Serializable]
public enum CombinationType
{
    huapian, zjbdx
};

[System.Serializable]
public enum UguiMessageButtonStyle
{
    OkAndCanel,
    Ok
}

[System.Serializable]
public enum UguiMessageButton
{
    Ok,
    Canel
}

[System.Serializable]
public enum CameraRotationType
{
    /// <summary>
    /// The values are ±1: the camera scripts multiply the drag by them, so Outside turns the other way.
    /// </summary>
    Inside = 1,
    Outside = -1
}

[System.Serializable]
public enum UniWebViewTransitionEdge
{
    None = 0,
    Top = 1,
    Left = 2,
    Bottom = 3,
    Right = 4
}

[System.Serializable]
public enum UniWebViewOrientation
{
    Portrait = 0,
    LandScape = 1
}

//家具类型
[System.Serializable]
public enum BMType
{
    DJX, HQB, HQBQB, FZ, FZQB, BJK, BJKQB, QX, TJX, QT, BJZS, QXZSB
};

[System.Serializable]
public enum PinhuaType
{
    oneBodaxian,twoBodaxian,monomer
};
