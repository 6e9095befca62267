/// <summary>
/// Resolves a language-config id to text in the language held in the static LanguageType, which is
/// shared by all callers. Unknown language values fall back to Chinese. An id with no config row
/// yields a fixed not-found message ending with the id.
/// </summary>
public class LaMgr
{
    private static LanguageType m_LanguageType;

    public static LanguageType LanguageType
    {
        get { return m_LanguageType; }
        set { m_LanguageType = value; }
    }

    public static string GetLa(string id)
    {
        var lo = Language.LanguageConfigLO.Get(id);
        if (lo != null)
        {
            switch (m_LanguageType)
            {
                case LanguageType.Chinese:
                    return lo.Chinese;
                case LanguageType.English:
                    return lo.English;
                case LanguageType.Spanish:
                    return lo.Spanish;
                default:
                    return lo.Chinese;
            }
        }
        else
        {
            return "找不到语言配置:" + id;
        }
    }

}
