using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Keeps an integer input between 0 and 10000 and turns off the button that would leave that range.
/// </summary>
public class InputValueMax : MonoBehaviour {
	public Button AddButton;
	public Button MinusButton;
	private InputField TextBox;


	// Use this for initialization
	void Start () {
		TextBox = GetComponent<InputField>();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so values set by AddSum or MinusSum are clamped on the next frame.
		AddButton.interactable = MinusButton.interactable = true;
			if(TextBox.text != string.Empty){
				// The field's content type (integer number) keeps text that int.Parse can't read out.
				if(int.Parse(TextBox.text) >= 10000){
					TextBox.text = "10000";
					AddButton.interactable = false;
				}
				if(int.Parse(TextBox.text) <= 0){
					TextBox.text = "0" ;
					MinusButton.interactable = false;
				}
			}
	}

	public void AddSum(){
		if(TextBox.text == string.Empty){
			TextBox.text = "100";
		}else{
			TextBox.text = (int.Parse(TextBox.text)+100).ToString();
		}
	}

	public void MinusSum(){
		if(TextBox.text == string.Empty){
			TextBox.text = "100";
		}else{
			TextBox.text = (int.Parse(TextBox.text)-100).ToString();
		}
	}
}
