using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class StringsBehaviour : MonoBehaviour {

    public string stringName;

    void Start () {
        UpdateText ();   
    }

    /// <summary>
    /// Sets this text to the localized string of that name.
    /// </summary>
    public void UpdateText(){
        // An empty name leaves the text set in the inspector untouched.
        if (!string.IsNullOrEmpty (stringName)) {
            GetComponent<Text> ().text = StringsManager.GetStringValue (stringName);
        }
    }
}
