/*
 * Applies a chosen theme's sprites to this panel's Image and to its Yes and No child Images
 * whenever inspector values change through OnValidate, unless Editing is set. ThemeSpriter holds
 * one theme's sprites, and TipPanl picks Themes[0], [1] or [2] for ThemeType A, B or C.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class ThemeSpriter {
    public Sprite[] Theme;
    public void CustomArray() {
        Theme = new Sprite[3];
    }
    public Sprite this[int index] {
        get {
            return Theme[index];
        }
    }
}
public class TipPanl : MonoBehaviour
{

    [Header("正在编辑主题库"), SerializeField] public bool Editing;
    [Header("主题选择"),SerializeField] public ThemeType Theme;
    [Header("主题库")]
    [SerializeField] public ThemeSpriter[] Themes;
    Image[] Panls = new Image[3];
    public enum ThemeType {
        A,B,C
    }
    void Start()
    {
    }
    private void OnValidate()
    {
        if (Editing) {
          return;
        }
        Panls[0] = GetComponent<Image>();
        Panls[1] = transform.Find("Yes").GetComponent<Image>();
        Panls[2] = transform.Find("No").GetComponent<Image>();
        switch (Theme)
        {
            case ThemeType.A:
                 ChangeTheme(Themes[0].Theme);
                break;
            case ThemeType.B:
                 ChangeTheme(Themes[1].Theme);
                break;
            case ThemeType.C:
                 ChangeTheme(Themes[2].Theme);
                break;
           
        }
    }
    private void ChangeTheme(Sprite[] sprites) {
        for (int i = 0; i < sprites.Length; i++)
        {
           
            // Sprites map by index to the panel, Yes and No images, and the first null ends
            // assignment. With [s0, null, s2], only the panel image changes.
            if (sprites[i] == null) {
                return;
            } 
            Panls[i].sprite = sprites[i];
        }
    }
}
