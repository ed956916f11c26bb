/*
 * Each frame, after other updates, keeps active only those children of GridList that fall inside
 * the band the Mask shows, widened by a 25-unit margin, and deactivates the rest.
 */
using UnityEngine;
/// <summary>
/// 用于优化内存
/// </summary>
public class ContryList : MonoBehaviour
{
    //遮罩
    public RectTransform Mask;
    //可滑动区域
    public RectTransform GridList;

    void LateUpdate()
    {
        float ObjectHeight = 25;
        // With GridList at y 100 and a 300-high Mask, TopPosition is -75 and Botton is -425, so a
        // child at y -80 stays active and one at -50 is hidden.
        float TopPosition = -GridList.anchoredPosition.y + ObjectHeight;
        float Botton = -(GridList.anchoredPosition.y + Mask.rect.height + ObjectHeight);
        for (int i = 0; i < GridList.childCount; i++)
        {
            //当前位置小于可视位置
            if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y + ObjectHeight / 2 < Botton)
            {
                GridList.GetChild(i).gameObject.SetActive(false);
            }
            else if (GridList.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - ObjectHeight / 2 > TopPosition)
            {
                GridList.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                GridList.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
