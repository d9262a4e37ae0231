// Stand-in for the Lean Localization plug-in (namespace Lean; not here): the phrase texts are
// editor data, so a phrase's translation is its own name.
namespace Lean
{
    public static class LeanLocalization
    {
        public static string GetTranslationText(string phraseName) => phraseName;
    }
}
