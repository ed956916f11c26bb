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
        // Each character is put on its own line with no trailing newline, so "ABC" becomes
        // "A\nB\nC".
        string result = string.Empty;
        // The loop reads the component's current text, not the parameter, so the argument has no
        // effect.
        for(int i=0;i<GetComponent<Text>().text.Length;i++) {
            if(i!= GetComponent<Text>().text.Length-1) {
                result = result +GetComponent<Text>().text.Substring(i, 1) + "\n";
            }else {
                result += GetComponent<Text>().text.Substring(i, 1);
            }
        }
        GetComponent<Text>().text = result;
    }
}
