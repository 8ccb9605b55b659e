/*
 * Edits the player's name in one input field. Line breaks typed into it are stripped and end
 * editing, and the buttons either save the name through Player or just close the panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NameInputPanel : MonoBehaviour
{
    public InputField inputField;


    void Start()
    {
        inputField.text = FindObjectOfType<Player>().GetPlayerName();
    }

    public void OnTextChange()
    {
        if (inputField.text.Contains("\r") || inputField.text.Contains("\n"))
        {
            inputField.text = inputField.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
            StartCoroutine(DeselectInputField());

        }
    }

    IEnumerator DeselectInputField()
    {

        // Turning the field off and back on over two frames drops its input focus.
        yield return null;
        inputField.gameObject.SetActive(false);
        yield return null;
        inputField.gameObject.SetActive(true);

    }

    public void OnButtonClick(string buttonName)
    {
        // Any other button name does nothing.
        switch (buttonName)
        {
            case "ok":

                FindObjectOfType<Player>().SetPlayerName(inputField.text);

                Destroy(gameObject);
                break;
            case "cancel":

                Destroy(gameObject);
                break;
        }
    }
}
