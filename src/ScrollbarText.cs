using UnityEngine;
using UnityEngine.UI;


public class ScrollbarText : MonoBehaviour {
	// Use this for initialization
	private Text PercentText;
	private Scrollbar Scroll;
	void Start () {
		Scroll = GetComponent<Scrollbar>();
		PercentText = GetComponent<RectTransform>().FindChild("Text").GetComponent<Text>();
	}

	// Update is called once per frame
	void Update () {
		// Shows the 0 to 1 scrollbar value as a whole percentage, e.g. 0.456 reads "46%".
		PercentText.text = (Scroll.value / 1f * 100f).ToString("0") + "%";
	}
}
