/*
 * Replaces a UI Text's content with its localized text at Start, reading the current text as the
 * lookup key after Awake has filled the shared translation table.
 */
using UnityEngine;
using UnityEngine.UI;
public class LangaugeLocalize : MonoBehaviour
{
    void Awake()
    {
        LocalizationText.InitText();
    }

    void Start()
    {
        string textKey = transform.GetComponent<Text>().text;
        string translationText = LocalizationText.GetLocalizeTextByKey(textKey);
        transform.GetComponent<Text>().text = translationText;
    }

}
