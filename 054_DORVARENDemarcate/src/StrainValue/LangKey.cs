// The text ids the strain revise-coefficient helper shows; no file records them. SELECT is the
// "Selected" column text of the strain-value window (MultiLanguageResString.Selected); the others are
// chosen ids 62677-62679, no file recording them.
namespace DORVAREN.Demarcate.StrainValue
{
    internal static class LangKey
    {
        public const int SELECT = MultiLanguageResString.Selected;
        public const int READ_REVISE_COEFF = 62677;          // chosen id: "Reading the revise coefficients..."
        public const int WRITE_REVISE_COEFF = 62678;         // chosen id: "Writing the revise coefficients..."
        public const int CALC_OPTIMUM_CORRECT_VALUE = 62679; // chosen id: "Calculating the best correction values..."
    }
}
