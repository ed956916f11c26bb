using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mirrors the Toggle's on state onto Mark every frame; the Toggle must sit on the same object.
/// </summary>
public class ToggleMark : MonoBehaviour
{
    public GameObject Mark;

    // Update is called once per frame
    private void Update()
    {
        Mark.SetActive(GetComponent<Toggle>().isOn);
    }
}
