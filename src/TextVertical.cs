/*
 * Rewrites the attached Text in Start so that each character sits on its own line.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextVertical:MonoBehaviour {

    void Start() {
        SetVerticalText(GetComponent<Text>().text);
    }

    /// <summary>
    /// 内容竖版展示
    /// </summary>
    /// <param name="text"></param>
    public void SetVerticalText(string text) {
        string result = string.Empty;
        for(int i=0;i<text.Length;i++) {
            // Adds no newline after the last character, so "AB" becomes "A\nB".
            if(i!= text.Length-1) {
                result = result +text.Substring(i, 1) + "\n";
            }else {
                result += text.Substring(i, 1);
            }
        }
        GetComponent<Text>().text = result;
    }
}
