/*
 * Maps each calibration scope to its localized description text through MultiLanguage.
 */
using ObdeVio;
using Channel;

namespace DORVAREN.Demarcate
{
    public static class DecmarcateScopeExtension
    {

        public static string GetDescription(this DemarcateScope scope)
        {
            switch (scope)
            {
                case DemarcateScope.FirstOpsonin: return MultiLanguage.GetText(35364);
                case DemarcateScope.SecondOpsonin: return MultiLanguage.GetText(35365);
                case DemarcateScope.ShuCai: return MultiLanguage.GetText(35366);
                case DemarcateScope.System: return MultiLanguage.GetText(35367);
            }
            // Any scope outside the four cases gets the same text as System.
            return MultiLanguage.GetText(35367);
        }
    }
}
