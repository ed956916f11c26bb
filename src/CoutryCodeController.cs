/*
 * Opens a picker canvas from a prefab and gives it the Text field to fill. When a button is
 * clicked, it copies that button's label, or only the label's second space-separated word, into
 * the field and then destroys the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 选择国家
/// </summary>
public class CoutryCodeController : MonoBehaviour
{
    private Text ContryCodeText;
    private GameObject CoutryObject;
    private bool IsShowCoutry = true;
    public static void OpenCoutryCode(Text CoutryCodeText,bool IsShowCoutry)
    {
        GameObject CodeCanvas = (GameObject)Instantiate(Resources.Load("CoutryCodeCanvas"));
        CodeCanvas.name = "CoutryCodeCanvas";
        CodeCanvas.transform.localScale = new Vector3(1, 1, 1);
        CodeCanvas.GetComponent<CoutryCodeController>().ContryCodeText = CoutryCodeText;          //赋值显示国家、区号的Text          
        CodeCanvas.GetComponent<CoutryCodeController>().IsShowCoutry = IsShowCoutry;              //赋值是显示国家还是区号
        // The canvas keeps a reference to itself, so Close destroys the whole picker, whether it
        // is reached after a choice or called directly.
        CodeCanvas.GetComponent<CoutryCodeController>().CoutryObject = CodeCanvas;                      //赋值背景框
    }
    public void Code_Click(Button Btn)
    {
        if (ContryCodeText != null)
        {
            if (IsShowCoutry)
            {
                ContryCodeText.text = Btn.transform.FindChild("Text").GetComponent<Text>().text;    //显示国家
            }
            else
            {
                // The label must hold at least one space. For a label of the form "Name +12" only
                // "+12" is written, and a label with no space throws before Close runs.
                ContryCodeText.text = Btn.transform.FindChild("Text").GetComponent<Text>().text.Split(' ')[1];  //显示区号
            }
            Close();                                                                                //关闭UI
        }
    }
    public void Close()
    {
        Destroy(CoutryObject);                                                                      //关闭UI
    }
}
