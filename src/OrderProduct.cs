using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// One ordered line item; PriceChange fires after price or quantity is committed so a listener can
/// recompute totals.
/// </summary>
public class OrderProduct : MonoBehaviour {
	private InputField PriceInput;
	private InputField SumInput;
	private InputField NoteInput;
	public float Price;
	public int Sum=1;
	public string ProductNumber;
	public string Note=string.Empty;
	public string SceneNumber;
	public string ModeType;
	public delegate void PriceChangeEventHandler();
	public event PriceChangeEventHandler PriceChange;

	/// <summary>
	/// Finds the row's price, quantity and note fields.
	/// </summary>
	void Awake(){
		PriceInput=transform.FindChild ("PriceInputField").GetComponent<InputField>();
		SumInput=transform.FindChild ("SumInputField").GetComponent<InputField>();
		NoteInput=transform.FindChild("NoteInputField").GetComponent<InputField>();
	}
	public void PriceEndEdit(){
		// Empty text, or text that is not a number such as a lone "." or "-", becomes "0".
		if (!float.TryParse (PriceInput.text, out Price)) {
			PriceInput.text="0";
			Price=0;
		}
		Price = float.Parse (PriceInput.text);
		if (PriceChange != null) {
			PriceChange();
		}
	}
	public void PriceEdit(){
		if (PriceInput == null) {
			PriceInput=transform.FindChild ("PriceInputField").GetComponent<InputField>();
		}
		// Keeps at most two decimals: "3.14159" becomes "3.14".
		if (PriceInput.text.Contains (".") && PriceInput.text.IndexOf (".") < PriceInput.text.Length - 2) {
			PriceInput.text = PriceInput.text.Substring (0, PriceInput.text.IndexOf (".") + 3);
		}
		// Drops one leading zero unless a decimal point follows: "05" becomes "5", while "0.5" is
		// kept.
		if(PriceInput.text.Length>1 && PriceInput.text.Substring(0,1)=="0" && PriceInput.text.Substring(1,1)!="."){
			PriceInput.text=PriceInput.text.Remove(0,1);
		}
		// Text not yet a number while typing (empty, "." or "-") counts as 0.
		float.TryParse (PriceInput.text, out Price);
	}

	public void SumEndEdit(){
		// An empty, unreadable or below-1 quantity is reset to 1, so a committed quantity is at least 1.
		if (!int.TryParse (SumInput.text, out Sum) || Sum < 1) {
			SumInput.text="1";
			Sum=1;
		}
		Sum = int.Parse (SumInput.text);
		if (PriceChange != null) {
			PriceChange();
		}
	}
	public void SumEdit(){
		if (SumInput.text.Length > 1 && SumInput.text.Substring (0, 1) == "0") {
			SumInput.text = SumInput.text.Remove (0, 1);
		}
	}
	public void ChangeSum(Button Btn){
		switch (Btn.name) {
		case "Add":
			// Buttons keep the quantity between 1 and 999999; the match is on the button's
			// GameObject name.
			if(Sum<999999){Sum++;}
			break;
		case "Minus":
			if(Sum>1){Sum--;}
			break;
		default:
			break;
		}
		SumInput.text = Sum.ToString ();
		if (PriceChange != null) {
			PriceChange();
		}
	}

	public void NoteEndEdit(){
		// Asterisks and dollar signs, the order's field and product separators, are stripped from notes.
		NoteInput.text = NoteInput.text.Replace("*",string.Empty).Replace("$",string.Empty);
		Note = NoteInput.text;
	}
}
