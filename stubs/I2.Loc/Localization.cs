// Stand-in for I2 Localization: no language sources ship, so a term is its own translation.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            return term;
        }
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; } = "English";
    }
}
