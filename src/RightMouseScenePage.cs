/*
 * Two components size a UI LayoutElement to fit a child Text named "Label", adding 32 units of
 * padding. TypeSize sets the preferred width, and TypeSizeAndVertical first stacks the label's
 * characters and then sets the preferred height.
 */
using UnityEngine;

public class TypeSize : MonoBehaviour
{
    void Start()
    {
        GetComponent<UnityEngine.UI.LayoutElement>().preferredWidth = transform.FindChild("Label").GetComponent<UnityEngine.UI.Text>().preferredWidth + 32;
    }
}
public class TypeSizeAndVertical : MonoBehaviour
{
    private UnityEngine.UI.Text Label;

    void Start()
    {
        Label = transform.FindChild("Label").GetComponent<UnityEngine.UI.Text>();

        SetVerticalText(Label.text);

        GetComponent<UnityEngine.UI.LayoutElement>().preferredHeight = Label.preferredHeight + 32;
    }

    /// <summary>
    /// Rebuilds Label.text with a newline after every character but the last, so "AB" becomes
    /// "A\nB"; an empty label stays empty.
    /// </summary>
    public void SetVerticalText(string text)
    {
        string VerticalText = string.Empty;
        for (int i = 0; i < Label.text.Length; i++)
        {
            if (i != Label.text.Length - 1)
            {
                VerticalText += Label.text.Substring(i, 1) + "\n";
            }
            else
            {
                VerticalText += Label.text.Substring(i, 1);
            }
        }

        Label.text = VerticalText;
    }
}
