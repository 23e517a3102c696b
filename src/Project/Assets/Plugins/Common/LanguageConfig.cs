/*
 * Stores the chosen language in PlayerPrefs and passes it to NGUI's Localization, falling back to
 * a language derived from the system language when none is stored. Localization is set up before
 * the first scene loads. The constants are the language keys used by the localization CSV.
 */
using UnityEngine;

/// <summary>
/// 言語設定を管理するクラス
/// </summary>
public static class LanguageConfig
{
    public const string Japanese = "Japanese";
    public const string English = "English";
    public const string Korean = "Korean";
    public const string Spanish = "Spanish";
    public const string Portuguese = "Portuguese";
    
    /// <summary>
    /// 現在の言語を取得/設定。
    /// </summary>
    public static string CurrentLanguage
    {
        get
        {
            // The fallback is computed on every read and is not saved, so it follows the system
            // language until a language is set explicitly.
            var result = PlayerPrefs.GetString("Language", string.Empty);
            if (string.IsNullOrEmpty(result))
            {
                result = GetDefaultLanguage(Application.systemLanguage);
            }
            return result;
        }
        set
        {
            // Save writes PlayerPrefs to disk right away instead of waiting for the application to
            // quit.
            PlayerPrefs.SetString("Language", value);
            PlayerPrefs.Save();
            
            ApplyLanguage(value);
        }
    }

    /// <summary>
    /// ProjectSettingでExecution Orderを設定しなくても確実にNGUILocalizationを初期化
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        // The language is set before the CSV is loaded.
        ApplyLanguage(CurrentLanguage);
        Localization.LoadCSV(Resources.Load<TextAsset>("Nobo/Localization"), true);
    }

    /// <summary>
    /// CSVの文字列カウントにより言語切り替え
    /// </summary>
    /// <param name="languageString">csvに設定しているキー文字列</param>
    static void ApplyLanguage(string languageString)
    {
        Localization.language = languageString;
    }

    /// <summary>
    /// 太古の端末用に英語切り替わらないように妥協
    /// </summary>
    static string GetDefaultLanguage(SystemLanguage language)
    {
        switch (language)
        {
            case SystemLanguage.Japanese: return LanguageConfig.Japanese;
            case SystemLanguage.Korean: return LanguageConfig.Korean;

            case SystemLanguage.Spanish: return LanguageConfig.Spanish;
            case SystemLanguage.Portuguese: return LanguageConfig.Portuguese;

            // Any system language without its own case here, including an unknown one, falls back
            // to English.
            default: return LanguageConfig.English;
        }
    }
}
