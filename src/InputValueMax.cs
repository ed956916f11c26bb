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
			double Value;
			// Partial input such as a lone "-" is left as typed; a number past int's range is still clamped.
			if(TextBox.text != string.Empty && double.TryParse(TextBox.text, out Value)){
				if(Value >= 10000){
					TextBox.text = "10000";
					AddButton.interactable = false;
				}
				if(Value <= 0){
					TextBox.text = "0" ;
					MinusButton.interactable = false;
				}
			}
	}

	public void AddSum(){
		int Value;
		if(!int.TryParse(TextBox.text, out Value)){
			TextBox.text = "100";
		}else{
			TextBox.text = (Value+100).ToString();
		}
	}

	public void MinusSum(){
		int Value;
		if(!int.TryParse(TextBox.text, out Value)){
			TextBox.text = "0";
		}else{
			TextBox.text = (Value-100).ToString();
		}
	}
}
