/*
 * Lazily created singleton that loads a language-specific list of hint strings from a JSON config
 * and returns one of them at random.
 */
using UnityEngine;

public class HintManager : RootManager
{
    /// <summary>
    /// 读json
    /// </summary>
    public const string JSON_CONTENT = "content";

    /// <summary>
    /// 配置文件的载入前缀
    /// </summary>
    private const string CONFIG_PREFIX_NAME = "GameConfigHint";
    private string[] data_;


    private static HintManager instance_;
    public static HintManager GetInstance()
    {
        if(instance_ == null)
        {
            instance_ = new HintManager();
        }
        return instance_;
    }

    public override void Clear()
    {
        data_ = null;
    }

    public override void Init()
    {
        // The config name is CONFIG_PREFIX_NAME followed by the current language suffix; each
        // element under "root" supplies its unescaped "content" string, in file order.
        var json = HTUtility.LoadJsonConfig (CONFIG_PREFIX_NAME + LanguageManager.GetInstance().GetLanguageSuffix());
        MiniJson.JsonValue hintJson = json.Get("root");
        data_ = new string[hintJson.GetLength()];
        for (int i = 0; i < hintJson.GetLength (); i++) {
            data_ [i] = MiniJson.JsonUtility.UnEscapeJavascriptString( hintJson.Get (i).Get(JSON_CONTENT).GetString ());

        }
    }

    public string GetRandomHint(){
        string hint = "";
        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length - 1;
        // Init must have run, because Clear sets data_ to null.
        int randomIndex = Random.Range (0, data_.Length);
        hint = data_ [randomIndex];
        return hint;
    }

}
