/*
 * Keeps a static translation table shared by every caller and fills it for the current language.
 * Chinese fills it once, keyed by the English source text. English empties it, so the lookups fall
 * back to the key itself or to a caller's default. LangaugeLocalize calls InitText on every Awake,
 * which is why filling is guarded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LEGO.CoreSDK;
public class LocalizationText : MonoBehaviour
{
    public enum GameLanguage
    {
        Language_ZH,
        Language_EN
    };

    public static GameLanguage Curlanguage;
    public static TextAsset[] languageFiles;
    public static Dictionary<string, string> translations = new Dictionary<string, string>();

    public static void InitText()
    {
        PutValueInDictionary(Curlanguage);
    }

    //d字典给赋值
    public static void PutValueInDictionary(GameLanguage lan)
    {
        Debug.Log("dictionary.add");

        // The Count check stops repeated calls from throwing on duplicate Add. Switching ZH, then
        // EN, then ZH refills it, because EN leaves the table empty.
        if (lan == GameLanguage.Language_ZH && translations.Count == 0)
        {
            Debug.Log("language==" + lan);
            translations.Add("SFX", "音量");
            translations.Add("Music", "音乐");
            //GameMenu
            translations.Add("Show Rotation Button", "显示旋转按钮");

            //行为树
            translations.Add("Building...", "建造中...");
            translations.Add("Finished.", "建造完成.");
            translations.Add("Connection failed.", "建造失败.");

            //查找建筑
            translations.Add("Finding a build...", "查找建筑...");

            //上传
            translations.Add("UPLOADING...", "更新中...");

            //倒计时
            translations.Add("TIME'S UP", "时间到了");

            //关闭按钮按下弹窗
            translations.Add("QUIT", "退出游戏");
            translations.Add("RESUME", "继续游戏");
            translations.Add("S", "次");

            //中间名字
            translations.Add("{0} MORE BRICK{1}", "至少移动 {0} {1}");
            translations.Add("SAVE", "完成");
        }
        // English clears the table, so lookups return the keys themselves.
        if (lan == GameLanguage.Language_EN)
        {
            Debug.Log("language==" + lan);
            translations.Clear();
            //不做赋值
        }
    }

    //方法1
    public static string GetLocalizeTextByKey(string key, string defValue)
    {
        string value = defValue;
        string found;

        //添加空判断
        if (!string.IsNullOrEmpty(key))
        {
            if (translations.TryGetValue(key, out found))
            {
                return found;
            }
        }
        Debug.Log("33333333333" + (!string.IsNullOrEmpty(key) && translations.TryGetValue(key, out found)));
        Debug.Log("44444" + key);
        Debug.Log("55555" + value);
        return value;
    }

    //方法2
    public static string GetLocalizeTextByKey(string key)
    {
        string value = string.Empty;

        if (!string.IsNullOrEmpty(key))
        {
            if (translations.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                if (translations.ContainsValue(key))
                {
                    return key;
                }
                else
                {
                    return key;
                }
            }
        }
        return value;
    }

}
