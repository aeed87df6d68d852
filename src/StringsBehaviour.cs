using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class StringsBehaviour : MonoBehaviour {

    public string stringName;

    void Start () {
        UpdateText ();   
    }

    /// <summary>
    /// Устанавливает этот текст по ссылке на локализованные строки.
    /// </summary>
    public void UpdateText(){
        // An empty name leaves the text set in the inspector untouched.
        if (!string.IsNullOrEmpty (stringName)) {
            GetComponent<Text> ().text = StringsManager.GetStringValue (stringName);
        }
    }
}
