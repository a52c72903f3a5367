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
    public static Dictionary<string, string> dictionary1 = new Dictionary<string, string>();

    /// <summary>
    /// Fills the table for the current static language.
    /// </summary>
    public static void InitText()
    {
        PutValueInDictionary(Curlanguage);
    }

    //d字典给赋值
    public static void PutValueInDictionary(GameLanguage lan)
    {
        Debug.Log("dictionary.add");

        // The Count check keeps repeated calls from adding keys twice, since Add throws on a
        // duplicate key.
        if (lan == GameLanguage.Language_ZH && dictionary1.Count == 0)
        {
            Debug.Log("language==" + lan);
            dictionary1.Add("SFX", "音量");
            dictionary1.Add("Music", "音乐");
            //GameMenu
            dictionary1.Add("Show Rotation Button", "显示旋转按钮");

            //行为树
            dictionary1.Add("Building...", "建造中...");
            dictionary1.Add("Finished.", "建造完成.");
            dictionary1.Add("Connection failed.", "建造失败.");

            //查找建筑
            dictionary1.Add("Finding a build...", "查找建筑...");

            //上传
            dictionary1.Add("UPLOADING...", "更新中...");

            //倒计时
            dictionary1.Add("TIME'S UP", "时间到了");

            //关闭按钮按下弹窗
            dictionary1.Add("QUIT", "退出游戏");
            dictionary1.Add("RESUME", "继续游戏");
            dictionary1.Add("S", "次");

            //中间名字
            dictionary1.Add("{0} MORE BRICK{1}", "至少移动 {0} {1}");
            dictionary1.Add("SAVE", "完成");
        }
        // English clears the table, so lookups return the keys themselves.
        if (lan == GameLanguage.Language_EN)
        {
            Debug.Log("language==" + lan);
            dictionary1.Clear();
            //不做赋值
        }
    }

    //方法1
    public static string GetLocalizeTextByKey(string key, string defValue)
    {
        // Returns defValue when the key is null, empty or missing.
        string value = defValue;
        string found;

        //添加空判断
        if (!string.IsNullOrEmpty(key))
        {
            if (dictionary1.TryGetValue(key, out found))
            {
                return found;
            }
        }
        Debug.Log("33333333333" + (!string.IsNullOrEmpty(key) && dictionary1.TryGetValue(key, out found)));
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
            // A missing key returns the key itself, so untranslated text shows as written. Only a
            // null or empty key gives an empty string.
            if (dictionary1.TryGetValue(key, out value))
            {
                return value;
            }
            else
            {
                if (dictionary1.ContainsValue(key))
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
