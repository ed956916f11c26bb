/*
 * Controls one customer row. A left swipe slides out a button panel, and a right swipe or a click
 * slides it back. The row can also switch to an edit form whose changes are posted to
 * LoginController.NetworkApi. The static ShowCustomerBase points to the one row whose panel is
 * open or opening, so at most one row starts opening at a time, and a click on any row closes that
 * row's fully open panel. Edit_Click closes the panel and sets IsEdit, which blocks swipes until
 * EndEdit_Click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class ManageCustomer :MonoBehaviour , IDragHandler, IEventSystemHandler, IEndDragHandler, IBeginDragHandler, IPointerClickHandler
{
    /// <summary>
    /// Rests at x 0 when hidden and at minus its own width when shown; it is deactivated whenever
    /// it rests at 0.
    /// </summary>
    public RectTransform ButtonPanel;
    /// <summary>
    /// Pointer x at drag start, compared with the x at drag end.
    /// </summary>
    private float OldX;
    private float OldPressX;
    /// <summary>
    /// True only after the open tween finishes; cleared when the close completes or editing starts.
    /// </summary>
    public bool IsShow;
    public static ManageCustomer ShowCustomerBase;

    #region 编辑
    private Text NameText, PhoneText, AddressText;
    private InputField NameInput, PhoneInput, AddressInput;
    public bool IsEdit = false;
    #endregion
    void Awake()
    {
        // Looked up once by child path, so the row must contain CustomerInformation and
        // CustomerEdit with these children.
        NameText = transform.FindChild("CustomerInformation/NameText").GetComponent<Text>();
        PhoneText = transform.FindChild("CustomerInformation/PhoneText").GetComponent<Text>();
        AddressText = transform.FindChild("CustomerInformation/AddressText").GetComponent<Text>();

        NameInput = transform.FindChild("CustomerEdit/NameInputField").GetComponent<InputField>();
        PhoneInput = transform.FindChild("CustomerEdit/PhoneInputField").GetComponent<InputField>();
        AddressInput = transform.FindChild("CustomerEdit/AddressInputField").GetComponent<InputField>();
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        OldX = eventData.position.x;
    }
    /// <summary>
    /// Implementing IDragHandler is what makes the EventSystem choose this object as the drag
    /// target, so the begin and end callbacks reach it; the body needs nothing.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        // Swipes are ignored while editing, so the panel cannot open over the form.
        if (IsEdit) return;
        float newX = eventData.position.x;
        // More than 10 pixels right closes and more than 10 left opens. Example: start 300, end
        // 285 gives -15 and opens; end 295 gives -5 and does nothing.
        if (newX - OldX > 10)
        {
            if (IsShow)
            {
                // Closes only a fully shown panel, clearing the static when the slide ends.
                ButtonPanel.DOAnchorPos(new Vector2(0, 0), 0.3f).OnComplete(() =>
                {
                    ButtonPanel.gameObject.SetActive(false);
                    IsShow = false;
                    ShowCustomerBase = null;
                });
            }
        }
        else if (newX - OldX < -10)
        {
            if (!IsShow)
            {
                if (ShowCustomerBase == null)
                {
                    // The row is taken as the open one at once, so a swipe on another row during
                    // the animation opens nothing; IsShow is set when the tween completes.
                    ShowCustomerBase = this;
                    ButtonPanel.gameObject.SetActive(true);
                    // Slides left by the panel's own width so it sits fully in view.
                    ButtonPanel.DOAnchorPos(new Vector2(-ButtonPanel.sizeDelta.x, 0), 0.3f).OnComplete(() =>
                    {
                        IsShow = true;
                    });
                }
            }
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Unity's object-to-bool test is also false for a destroyed row, and a row still opening
        // has IsShow false, so it is left alone.
        if (ShowCustomerBase && ShowCustomerBase.IsShow)
        {
            // The tween closes the row it started on, even if the static was cleared meanwhile.
            ManageCustomer Current = ShowCustomerBase;
            Current.ButtonPanel.DOAnchorPos(new Vector2(0, 0), 0.3f).OnComplete(() =>
            {
                Current.ButtonPanel.gameObject.SetActive(false);
                Current.IsShow = false;
                ShowCustomerBase = null;
            });
        }
    }
    /// <summary>
    /// Copies the shown texts into the inputs and snaps the panel shut without a tween, clearing
    /// the static so another row can open.
    /// </summary>
    public void Edit_Click()
    {
        transform.FindChild("CustomerInformation").gameObject.SetActive(false);
        transform.FindChild("CustomerEdit").gameObject.SetActive(true);
        NameInput.text = NameText.text;
        PhoneInput.text = PhoneText.text;
        AddressInput.text = AddressText.text;
        ButtonPanel.gameObject.SetActive(false);
        ButtonPanel.anchoredPosition = new Vector2(0, 0);
        IsShow = false;
        ShowCustomerBase = null;
        IsEdit = true;
    }
    /// <summary>
    /// Returns to the display view and empties the inputs without writing them back; SaveNetwork
    /// calls this after a successful save.
    /// </summary>
    public void EndEdit_Click()
    {
        transform.FindChild("CustomerInformation").gameObject.SetActive(true);
        transform.FindChild("CustomerEdit").gameObject.SetActive(false);
        NameInput.text = string.Empty;
        PhoneInput.text = string.Empty;
        AddressInput.text = string.Empty;
        IsEdit = false;
    }
    /// <summary>
    /// Checks name, phone and address in that order and reports the first empty one. If all three
    /// match the shown texts, nothing is sent.
    /// </summary>
    public void Save_Click()
    {
        if (NameInput.text != string.Empty)
        {
            if (PhoneInput.text != string.Empty)
            {
                if (AddressInput.text != string.Empty)
                {
                    if (NameInput.text != NameText.text || PhoneInput.text != PhoneText.text || AddressInput.text != AddressText.text)
                    {
                        // The GameObject's name is sent as the customer id.
                        StartCoroutine(SaveNetwork(name, NameInput.text, PhoneInput.text, AddressInput.text));
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "信息没有变动");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入地址");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入联系电话");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入姓名");
        }
    }
    /// <summary>
    /// The saved row's customer in its page's list (the design screen's Customer rows have their own page).
    /// </summary>
    protected virtual void UpdateItem(string cName, string cPhone, string cAddress)
    {
        // The row's grandparent must hold a ManageCustomerPage.
        transform.parent.parent.GetComponent<ManageCustomerPage>().UpdateItem(this.gameObject, cName, cPhone, cAddress);
    }
    /// <summary>
    /// Posts the edit with action editcustomer. The reply is split on '*': "1" means saved, "-1"
    /// shows the second part as the message, and anything else shows a generic failure.
    /// </summary>
    private IEnumerator SaveNetwork(string Id, string cName, string cPhone, string cAddress)
    {
        UguiWaitingBox.Show("保存中...");
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "editcustomer");
        message.AddField("id", Id);
        message.AddField("customername", cName);
        message.AddField("customerphone", cPhone);
        message.AddField("customeraddress", cAddress);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);

        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string[] Relust = NetworkObject.text.Split('*');
            switch (Relust[0])
            {
                case "1":
                    UguiMessageBox.Show("提示", "保存成功");
                    // Labels take the saved values before EndEdit_Click empties the inputs.
                    NameText.text = cName;
                    PhoneText.text = cPhone;
                    AddressText.text = cAddress;
                    UpdateItem(cName, cPhone, cAddress);
                    EndEdit_Click();
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", Relust[1]);
                    break;
                default:
                    UguiMessageBox.Show("提示", "系统故障，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误");
        }
    }

}
