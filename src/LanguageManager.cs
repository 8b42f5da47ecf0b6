/*
 * Scenes are laid out for Chinese. A scene registers a callback per object whose layout depends on
 * the language, then calls autoChangeLanguage: the language is taken from the system, and every
 * registered object not yet laid out for it has its callback run with it. Callbacks of destroyed
 * objects are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager
{
    public enum LanguageType
    {
        Chinese,
        Enlish,
        ChineseNomal = Chinese,
    }

    public delegate void LanguageChangeCallBack( GameObject target, LanguageType type );

    private class Entry
    {
        public GameObject               target;
        public LanguageChangeCallBack   callBack;
        public LanguageType             language = LanguageType.Chinese;
    }

    private static List<Entry>          _listEntry = new List<Entry>();
    private static LanguageType         _changedLanguage = LanguageType.Chinese;

    public static void setLanguageChangeCallBack( GameObject target, LanguageChangeCallBack callBack )
    {
        Entry entry = new Entry();
        entry.target = target;
        entry.callBack = callBack;
        _listEntry.Add( entry );
    }

    public static void autoChangeLanguage()
    {
        SystemLanguage system = Application.systemLanguage;
        if( system == SystemLanguage.Chinese || system == SystemLanguage.ChineseSimplified || system == SystemLanguage.ChineseTraditional )
        {
            _changedLanguage = LanguageType.Chinese;
        }
        else
        {
            _changedLanguage = LanguageType.Enlish;
        }

        _listEntry.RemoveAll( item => item.target == null );
        foreach( Entry entry in _listEntry.ToArray() )
        {
            if( entry.language != _changedLanguage )
            {
                entry.language = _changedLanguage;
                entry.callBack( entry.target, _changedLanguage );
            }
        }
    }

    public static LanguageType getChangedLanguage()
    {
        return _changedLanguage;
    }

    public static void TranslateWithLocalPosition( GameObject target, Vector3 offset )
    {
        target.transform.localPosition += offset;
    }
}
