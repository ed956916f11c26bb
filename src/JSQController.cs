/*
 * Computes how many tiles a floor or the walls of a room need, and what they cost, from Unity UI
 * input fields. A toggle handler switches between the wall panel and the floor panel and clears
 * the fields of the panel being left. Each panel's submit method checks its inputs in a fixed
 * order. It then either writes the rounded-up tile count and optional cost into its Text fields,
 * or shows the first problem it finds through UguiMessageBox. A preset handler fills the tile size
 * from a "length*width" string, and a reset method empties the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class JSQController : MonoBehaviour 
{
    /// <summary>
    /// Only one of these two panels is active at a time; Type_ValueChange swaps them.
    /// </summary>
    public GameObject WallPanel;
    public GameObject FloorPanel;
    /// <summary>
    /// Floor room sides, which FloorSumbit requires to lie in (0, 100].
    /// </summary>
    public InputField floorHeight;
    public InputField floorWidth;
    /// <summary>
    /// Floor tile sides must lie in (0, 1500] and are divided by 1000 before use; FloorCombox_Click
    /// can fill both from a preset.
    /// </summary>
    public InputField floorzhuanHeight;
    public InputField floorzhuanWidth;
    public InputField floorzhuanPrice;
    /// <summary>
    /// Label of the floor tile preset selection; this class only clears it, in FloorRigest.
    /// </summary>
    public Text floorComboxText;
    /// <summary>
    /// Output: the rounded-up floor tile count, which FloorSumbit parses back to price the total.
    /// </summary>
    public Text floorSumText;
    public Text floorTotal;

    /// <summary>
    /// Wall inputs: room length, width and wall height must each lie in (0, 100]. The door and
    /// window fields are optional and reduce the wall area only when all three fields of a group
    /// are filled.
    /// </summary>
    public InputField houseLong;
    public InputField houseWidth;
    public InputField houseHeight;
    public InputField doorWidth;
    public InputField doorHeight;
    public InputField doorSum;
    public InputField windowWidth;
    public InputField windowHeight;
    public InputField windowSum;
    /// <summary>
    /// Wall tile sides and price, handled like the floor tile fields.
    /// </summary>
    public InputField wallzhuanHeight;
    public InputField wallzhuanWidth;
    public InputField wallzhuanPrice;
    public Text wallComboxText;
    public Text wallSumText;
    public Text wallTotal;
    /// <summary>
    /// Records the shown panel, 0 for walls and 1 for floor; Type_ValueChange sets it.
    /// </summary>
    public int type = 0;
    /// <summary>
    ///  init
    /// </summary>
    public static JSQController UserJSQ;
    /// <summary>
    /// Publishes this instance through UserJSQ. Each Awake overwrites it, so with several instances
    /// the last one to wake is kept.
    /// </summary>
    void Awake()
    {
        UserJSQ = this;
    }
    /// <summary>
    /// Handler for the wall and floor toggles, chosen by the toggle's GameObject name. The toggle
    /// that is switched on is made non-interactable, so clicking it again cannot switch it off; it
    /// becomes interactable again when it goes off. Before showing a panel, the handler clears the
    /// other panel's fields, so coming back to a panel starts from empty inputs.
    /// </summary>
    public void Type_ValueChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            // Names other than WallBtn and FloorBtn only lock the toggle and change no panel.
            switch (Tog.name)
            {
                case "WallBtn":
                    FloorRigest();
                    WallPanel.SetActive(true);
                    FloorPanel.SetActive(false);
                    type = 0;
                    break;
                case "FloorBtn":
                    WallRigest();
                    WallPanel.SetActive(false);
                    FloorPanel.SetActive(true);
                    type = 1;
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
  

    #region  地砖块数计算
    /// <summary>
    /// 地砖块数计算
    /// </summary>
    public void FloorSumbit()
    {
        // Required fields are checked one at a time, and the first empty one produces its own
        // message; the price field is not required.
        if (floorHeight.text != string.Empty)
        {
            if (floorWidth.text != string.Empty)
            {
                if (floorzhuanHeight.text != string.Empty)
                {
                    if (floorzhuanWidth.text != string.Empty)
                    {
                        // The fields' content type (number) keeps text that float.Parse can't read out;
                        // empty fields are caught by the checks above.
                        float height = float.Parse(floorHeight.text);//房间长度
                        float width = float.Parse(floorWidth.text);//房间的宽度
                        float zhuanheight = float.Parse(floorzhuanHeight.text);//砖的长度
                        float zhuanwidth = float.Parse(floorzhuanWidth.text);//砖的宽度
                        // Out-of-range sizes stop the calculation with a message and leave the
                        // output fields as they were.
                        if (height > 0 && height <= 100 && width > 0 && width <= 100)
                        {
                            if (zhuanheight > 0 && zhuanheight <= 1500 && zhuanwidth > 0 && zhuanwidth <= 1500)
                            {
                                // Tile count is room area divided by tile area, with each tile
                                // side divided by 1000. Example: a 4 by 3 room with 600 by 600
                                // tiles gives 12 / (0.6 × 0.6) ≈ 33.33.
                                float sum = (height * width) / ((zhuanheight / 1000) * (zhuanwidth / 1000));
                                // Any fractional part rounds the count up to a whole tile: 33.33
                                // becomes 34, while an exact 20 stays 20.
                                if (sum % 1 > 0)
                                {

                                    sum = Mathf.Floor(sum) + 1;
                                }
                                // Formatted with no decimals. Because the value is already whole,
                                // this text is exactly the count that the price step below reads
                                // back with long.Parse.
                                floorSumText.text = sum.ToString("0");
                                // The price is optional. Without it only the tile count is filled
                                // in, and the total is emptied.
                                if (floorzhuanPrice.text != string.Empty)
                                {
                                    float price = float.Parse(floorzhuanPrice.text);
                                    // The price multiplies the displayed whole count: 34 tiles at
                                    // 12.5 give 425.0, shown with one decimal place.
                                    float total = long.Parse(floorSumText.text) * price;
                                    floorTotal.text = total.ToString("0.0");
                                }
                                else
                                {
                                    floorTotal.text = string.Empty;
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "砖的长和宽范围在0-1500之间", UguiMessageButtonStyle.Ok);
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "房间的长和宽范围在0-100之间", UguiMessageButtonStyle.Ok);
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入地砖宽度", UguiMessageButtonStyle.Ok);
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入地砖长度", UguiMessageButtonStyle.Ok);
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入房间宽度", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入房间长度", UguiMessageButtonStyle.Ok);
        }

    }
     #endregion

    #region 地砖下拉框赋值
    /// <summary>
    /// 地砖下拉框赋值
    /// </summary>
    /// <param name="size"></param>
    public void FloorCombox_Click(string size)
    {
        // An empty preset leaves the tile fields unchanged. Otherwise the text is split on '*':
        // the first part becomes the tile length and the second the tile width, so "600*300" sets
        // 600 and 300.
        if (size != string.Empty)
        {
            string[] s = size.Split('*');
            floorzhuanHeight.text = s[0];
            floorzhuanWidth.text = s[1];
        }
    }
     #endregion

    #region  地砖查询条件清空
    /// <summary>
    /// 地砖查询条件清空
    /// </summary>
    public void FloorRigest()
    {
        // Empties every floor input and output, including the preset label; Type_ValueChange calls
        // it when the wall panel is selected.
        floorWidth.text = string.Empty;
        floorHeight.text = string.Empty;

        floorzhuanHeight.text = string.Empty;
        floorzhuanWidth.text = string.Empty;
        floorzhuanPrice.text = string.Empty;
        floorComboxText.text = string.Empty;
        floorSumText.text = string.Empty;
        floorTotal.text = string.Empty;

    }
    #endregion

    #region 墙砖用量计算
    /// <summary>
    /// 墙砖用量计算
    /// </summary>
    public void WallSumbit()
    {
        // Same nested checks as the floor: room length, width and height, then tile length and
        // width must be filled, and each has its own message.
        if (houseLong.text != string.Empty)
        {
            if (houseWidth.text != string.Empty)
            {
                if (houseHeight.text != string.Empty)
                {
                    if (wallzhuanHeight.text != string.Empty)
                    {
                        if (wallzhuanWidth.text != string.Empty)
                        {
                            float length = float.Parse(houseLong.text);//房间长度
                            float width = float.Parse(houseWidth.text);//房间的宽度
                            float wallHeight = float.Parse(houseHeight.text);//房间高度
                            float zhuanheight = float.Parse(wallzhuanHeight.text);//砖的长度
                            float zhuanwidth = float.Parse(wallzhuanWidth.text);//砖的宽度
                            // Total area of doors and windows to subtract; it stays 0 when neither
                            // group is complete.
                            float mjareatotal = 0;
                            if (length > 0 && length <= 100 && width > 0 && width <= 100 && wallHeight > 0 && wallHeight <= 100)
                            {
                                if (zhuanheight > 0 && zhuanheight <= 1500 && zhuanwidth > 0 && zhuanwidth <= 1500)
                                {
                                    // A door group counts only when height, width and number are
                                    // all filled; a partly filled group is ignored without a
                                    // message. Example: one door of 0.9 by 2 adds 1.8.
                                    if (doorHeight.text != string.Empty && doorWidth.text != string.Empty && doorSum.text != string.Empty)
                                    {
                                        float doorHeighf = float.Parse(doorHeight.text);
                                        float doorWidthf = float.Parse(doorWidth.text);
                                        float doorSumf = float.Parse(doorSum.text);
                                        mjareatotal = doorHeighf * doorWidthf * doorSumf;
                                    }
                                    // Windows add to the door area under the same all-three rule.
                                    // Two windows of 1.5 by 1.2 add 3.6, for 5.4 together with the
                                    // door above.
                                    if (windowHeight.text != string.Empty && windowWidth.text != string.Empty && windowSum.text != string.Empty)
                                    {
                                        float windowHeighf = float.Parse(windowHeight.text);
                                        float windowWidthf = float.Parse(windowWidth.text);
                                        float windowSumf = float.Parse(windowSum.text);
                                        mjareatotal = mjareatotal + windowHeighf * windowWidthf * windowSumf;
                                    }
                                    // Wall area is the room's perimeter times its height: a 4 by 3
                                    // room that is 2.5 high gives 2 × 7 × 2.5 = 35.
                                    float areatotal = 2 * (length + width) * wallHeight;

                                    // The openings must be smaller than the wall area. An equal or
                                    // larger value shows a message and leaves the outputs as they
                                    // were.
                                    if (mjareatotal < areatotal)
                                    {
                                        // Net area divided by tile area, with sides divided by
                                        // 1000. For 300 by 600 tiles, (35 − 5.4) / (0.3 × 0.6) =
                                        // 29.6 / 0.18 ≈ 164.44, which the next step rounds up to
                                        // 165.
                                        float sum = (areatotal - mjareatotal) / ((zhuanheight / 1000) * (zhuanwidth / 1000));
                                        if (sum % 1 > 0)
                                        {

                                            sum = Mathf.Floor(sum) + 1;
                                        }
                                        wallSumText.text = sum.ToString("0");
                                        if (wallzhuanPrice.text != string.Empty)
                                        {
                                            float price = float.Parse(wallzhuanPrice.text);
                                            // Same as the floor total: the price times the
                                            // displayed whole count, shown with one decimal place.
                                            float total = price * long.Parse(wallSumText.text);
                                            wallTotal.text = total.ToString("0.0");
                                        }
                                        else
                                        {
                                            wallTotal.text = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        UguiMessageBox.Show("提示", "门窗的总面积大于墙砖总面积", UguiMessageButtonStyle.Ok);
                                    }
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "砖的长和宽范围在0-1500之间", UguiMessageButtonStyle.Ok);
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "房间的长,宽,高,范围在0-100之间", UguiMessageButtonStyle.Ok);
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请输入墙砖宽度", UguiMessageButtonStyle.Ok);
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入墙砖长度", UguiMessageButtonStyle.Ok);
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入墙面高度", UguiMessageButtonStyle.Ok);
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入房间宽度", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入房间长度", UguiMessageButtonStyle.Ok);
        }
    }
     #endregion

    #region 墙砖下拉框赋值
    /// <summary>
    /// 墙砖下拉框赋值
    /// </summary>
    /// <param name="size"></param>
    public void WallCombox_Click(string size)
    {
        // Same preset parsing as FloorCombox_Click, filling the wall tile length and width from
        // "length*width".
        if (size != string.Empty)
        {
            string[] s = size.Split('*');
            wallzhuanHeight.text = s[0];
            wallzhuanWidth.text = s[1];
        }
    }
    #endregion

    #region  墙砖查询条件清空
    /// <summary>
    /// 墙砖查询条件清空
    /// </summary>
    public void WallRigest()
    {
        // Empties every wall input and output; Type_ValueChange calls it when the floor panel is
        // selected.
        houseLong.text = string.Empty;
        houseWidth.text = string.Empty;
        houseHeight.text = string.Empty;
        doorWidth.text = string.Empty;
        doorHeight.text = string.Empty;
        doorSum.text = string.Empty;
        windowWidth.text = string.Empty;
        windowHeight.text = string.Empty;
        windowSum.text = string.Empty;
        wallzhuanHeight.text = string.Empty;
        wallzhuanWidth.text = string.Empty;
        wallzhuanPrice.text = string.Empty;
        wallComboxText.text = string.Empty;
        wallSumText.text = string.Empty;
        wallTotal.text = string.Empty;
    }
     #endregion

}
