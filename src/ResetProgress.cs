/*
 * Confirms a progress reset by typed text. OnTyping copies the label text as it changes, and
 * AcceptButton calls the service's reset only when that text equals RESET exactly, otherwise
 * writing a red message back into the label.
 */
using UnityEngine;

public class ResetProgress : MonoBehaviour 
{
    string currentString;
    string correctString = "RESET";

    [SerializeField]
    GoogleService service;

    [SerializeField]
    UILabel inputLabel;

    public void OnTyping() 
    {
        inputLabel.color = Color.black;
        currentString = inputLabel.text;

    }

    public void AcceptButton() 
    {
        // The comparison is case-sensitive, and a null string, when nothing was typed yet, falls
        // to the final message.
        if(correctString == currentString) 
        {
            service.ResetProgress();
        }
        else if(currentString == "exactly") {
            inputLabel.text = "RESET not exactly.";
			inputLabel.color = Color.red;
        }
        else if(currentString != null && currentString.ToLower().Replace(" ",string.Empty) == "chronolegend") {
            inputLabel.text = "Nice Try.";
            inputLabel.color = Color.red;
        }
        else 
        {
            inputLabel.text = "Please enter exactly to confirm.";
			inputLabel.color = Color.red;
        }

    }
}
