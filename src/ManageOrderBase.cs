/*
 * Fills one order row's UI from plain strings and keeps those values in public fields for other
 * code to read back. SetOrderInformation and Clear both call GetUIControls first, which finds the
 * child Text and Image components once and caches them. SetOrderInformation then turns the way
 * code and state code into labels, writes labelled text to each field and shows the delete button
 * only for some states. Clear empties both the display and the stored values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManageOrderBase : MonoBehaviour {

    Text OrderNumberText;
    Text OrderTimeText;
    Text OrderWayText;
    Text OrderTotalText;
    Text OrderPayText;
    Text CustomerNameText;
    Text CustomerPhoneText;
    Text CustomerAddressText;
    Text OrderStateText;

    Image OrderImage;

    /// <summary>
    /// Each field holds the value as it was passed in, except OrderWay, which holds the chosen
    /// label rather than the raw code.
    /// </summary>
    public string OrderNumber;
    public string OrderTime;
    public string OrderWay;
    public string OrderTotal;
    public string OrderPay;
    public string OrderState;
    public string CustomerName;
    public string CustomerPhone;
    public string CustomerAddress;
    public Sprite MinImage;
    public string BigImage;
    public string JSSize;
    public string JSTotal;


    public void GetUIControls()
    {
        // OrderImage is assigned last, so once it is non-null every lookup above has run and later
        // calls skip the child searches.
        if (OrderImage == null)
        {
            OrderNumberText = transform.FindChild("OrderNumber").GetComponent<Text>();
            OrderTimeText = transform.FindChild("Information/TimeText").GetComponent<Text>();
            OrderWayText = transform.FindChild("Information/WayText").GetComponent<Text>();
            OrderTotalText = transform.FindChild("Information/TotalText").GetComponent<Text>();
            OrderPayText = transform.FindChild("Information/PayText").GetComponent<Text>();
            OrderStateText = transform.FindChild("Information/StateText").GetComponent<Text>();
            CustomerNameText = transform.FindChild("Information/CustomerNameText").GetComponent<Text>();
            CustomerPhoneText = transform.FindChild("Information/CustomerPhoneText").GetComponent<Text>();
            CustomerAddressText = transform.FindChild("Information/CustomerAddressText").GetComponent<Text>();
            OrderImage = transform.FindChild("OrderImage").GetComponent<Image>();
        }
    }
    public void SetOrderInformation(string _orderNumber, string _orderTime, string _orderWay, string _orderTotal, string _orderPay, string _orderState, string _customerName, string _customerPhone, string _customerAddress, Sprite _image, string _bigImage, string _jssize, string _jstotal)
    {
        // Runs first because this may be the first call on the row, before any component has been
        // cached; SetOrderInformation and Clear can come in either order.
        GetUIControls();

        OrderNumber = _orderNumber;
        OrderTime = _orderTime;
        // Only the exact string "0" picks the first label; any other value, including empty or
        // null, picks the second. For example, "1" gives the second label.
        OrderWay = _orderWay == "0" ? "物流" : "自提";
        OrderTotal = _orderTotal;
        OrderPay = _orderPay;
        OrderState = _orderState;
        CustomerName = _customerName;
        CustomerPhone = _customerPhone;
        CustomerAddress = _customerAddress;
        MinImage = _image;
        BigImage = _bigImage;
        JSSize = _jssize;
        JSTotal = _jstotal;

        OrderImage.sprite = _image;
        OrderNumberText.text = OrderNumber;
        OrderTimeText.text = "下单时间：" + OrderTime;
        OrderWayText.text = "提货方式：" + OrderWay;
        OrderTotalText.text = "合计：" + OrderTotal;
        OrderPayText.text = "实际付款："+ OrderPay;
        // The label is computed from the raw code each time and is not stored. An unknown code
        // such as "9" leaves only the prefix showing.
        OrderStateText.text = "订单状态：" + ConversionState(_orderState);
        CustomerNameText.text = "姓名：" + CustomerName;
        CustomerPhoneText.text = "电话：" + CustomerPhone;
        CustomerAddressText.text = "地址：" + CustomerAddress;

        // The delete button is shown only for state codes "0", "1" and "7"; every other code,
        // including empty, hides it. The child is searched by path on each call rather than
        // cached.
        if (_orderState == "0" || _orderState == "1" || _orderState == "7")
        {
            transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("Edit/DeleteBtn").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Maps the codes "0" to "8" to fixed labels. Any other input, null included, falls to default
    /// and returns string.Empty.
    /// </summary>
    string ConversionState(string _orderState)
    {
        string stateText = string.Empty;
        switch (_orderState)
        {
            case "0":
                stateText = "订单确认中";
                break;
            case "1":
                stateText = "未付款";
                break;
            case "2":
                stateText = "已付款";
                break;
            case "3":
                stateText = "处理中";
                break;
            case "4":
                stateText = "已发货";
                break;
            case "5":
                stateText = "已收货";
                break;
            case "6":
                stateText = "退货";
                break;
            case "7":
                stateText = "已完成";
                break;
            case "8":
                stateText = "异常订单";
                break;
            default:
                break;
        }
        return stateText;
    }
    /// <summary>
    /// Resets the row for reuse. After this call OrderWay is empty rather than one of the two
    /// labels, and MinImage and the image sprite are both null.
    /// </summary>
    public void Clear()
    {
        GetUIControls();

        OrderImage.sprite = null;
        OrderNumberText.text = string.Empty;
        OrderTimeText.text = string.Empty;
        OrderWayText.text = string.Empty;
        OrderTotalText.text = string.Empty;
        OrderPayText.text = string.Empty;
        OrderStateText.text = string.Empty;
        CustomerNameText.text = string.Empty;
        CustomerPhoneText.text = string.Empty;
        CustomerAddressText.text = string.Empty;

        OrderNumber = string.Empty;
        OrderTime = string.Empty;
        OrderWay = string.Empty;
        OrderTotal = string.Empty;
        OrderPay = string.Empty;
        OrderState = string.Empty;
        CustomerName = string.Empty;
        CustomerPhone = string.Empty;
        CustomerAddress = string.Empty;
        MinImage = null;
        BigImage = string.Empty;
        JSSize = string.Empty;
        JSTotal = string.Empty;
    }
}
