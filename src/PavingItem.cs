/*
 * Keeps a paving row as tall as its product list. Each frame it compares the list height with the
 * last height seen, and only on a change does it renumber the entries and set the row's minimum
 * height.
 */
using UnityEngine;
using UnityEngine.UI;
public class PavingItem : MonoBehaviour
{

    /// <summary>
    /// Starts at 0, so nothing happens until the list first has a non-zero height.
    /// </summary>
    private float Height;

    // Update is called once per frame
    void Update()
    {
        var ListHeight = transform.FindChild("ProductList").GetComponent<RectTransform>().sizeDelta.y;
        if (ListHeight != Height)
        {
            // Entries are numbered from 1, and only the last one hides its separator line.
            for (int i = 0; i < transform.FindChild("ProductList").childCount; i++)
            {
                transform.FindChild("ProductList").GetChild(i).FindChild("Num/Text").GetComponent<Text>().text = (i + 1).ToString();
                if (i == transform.FindChild("ProductList").childCount - 1)
                {
                    transform.FindChild("ProductList").GetChild(i).transform.FindChild("Line").gameObject.SetActive(false);
                }
                else
                {
                    transform.FindChild("ProductList").GetChild(i).transform.FindChild("Line").gameObject.SetActive(true);
                }
            }
            GetComponent<LayoutElement>().minHeight = ListHeight;
            Height = ListHeight;
        }
    }
}
