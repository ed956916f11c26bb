/*
 * Relays a button click to every ButtonOnClick subscriber, passing the clicked Button; with no
 * subscribers nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClick : MonoBehaviour {
    public delegate void ButtonClickEventHandler(Button Btn);
    public event ButtonClickEventHandler ButtonOnClick;
    public void Button_Click(Button Btn) 
    {
        if(ButtonOnClick!=null)
        ButtonOnClick(Btn);
    }
}
