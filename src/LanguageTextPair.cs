/*
 * Base for serializable pairs that bind a UILabel to a localization key; subclasses supply the key
 * string and report whether it is the null key.
 */
using UnityEngine;

[System.Serializable]
public abstract class LanguageTextPair
{
    public UILabel label;

    protected abstract bool CheckNull();
    public abstract string GetKeyStr();

    /// <summary>
    /// Every Refresh and AddStr overload leaves the label's current text alone when CheckNull is
    /// true; otherwise it fetches the text for GetKeyStr from LanguageManager.
    /// </summary>
    public void Refresh()
    {
        if(!CheckNull())
        {
            label.text = LanguageManager.GetInstance().GetText(GetKeyStr());
        }
    }

    public void Refresh(string arg)
    {
        if(!CheckNull())
        {
            // The fetched text is used as a composite format string, so "Level {0}" with "5" gives
            // "Level 5".
            label.text = string.Format(LanguageManager.GetInstance().GetText(GetKeyStr()),arg);
        }
    }
    
    public void AddStr(string arg)
    {
        if(!CheckNull())
        {
            // Appends arg directly after the localized text, with no separator.
            label.text = LanguageManager.GetInstance().GetText(GetKeyStr()) + arg;
        }
    }

    public void Refresh(string[] args)
    {
        if(!CheckNull())
        {
            label.text = string.Format(LanguageManager.GetInstance().GetText(GetKeyStr()),args);
        }
    }

    public void Refresh(string arg1,string arg2)
    {
        if(!CheckNull())
        {
            label.text = string.Format(LanguageManager.GetInstance().GetText(GetKeyStr()),arg1,arg2);
        }
    }

    /// <summary>
    /// Unlike the Refresh methods, Replace looks up the key it is given and skips CheckNull.
    /// </summary>
    public void Replace(string key)
    {
        label.text = LanguageManager.GetInstance().GetText(key);
    }

    public void Active(bool isActive)
    {
        label.gameObject.SetActive(isActive);
    }
    
    public void SetNull()
    {
        label.text = string.Empty;
    }
    
    public bool GetActive()
    {
        return label.gameObject.activeSelf;
    }
}
