// The text ids of the strain-value template window; no file of the first commit holds them.
// MessageCaption is the caption id ReportHeaderControl gives the same message boxes (35348); the others are
// chosen ids 62650-62669, no file recording them.
namespace DORVAREN.Demarcate.StrainValue
{
    internal static class MultiLanguageResString
    {
        public const int MessageCaption = 35348;
        public const int TemplateNameMsg = 62650;        // chosen id: "Enter a template name."
        public const int LoopCountMsg = 62651;           // chosen id: "The loop count must be at least 1."
        public const int FirstZeroMsg = 62652;           // chosen id: "The first standard value must be 0."
        public const int OnlyOneZeroMsg = 62653;         // chosen id: "Give at least one standard value besides 0."
        public const int MeasureScope = 62654;           // chosen id: "Range "
        public const int ColDupName1 = 62655;            // chosen id: " repeats a standard value."
        public const int StdValueEQMinusZeroMsg = 62656; // chosen id: " is larger than the range "
        public const int StdValueError = 62657;          // chosen id: " is larger than the strain source maximum "
        public const int FiniticError = 62658;           // chosen id: "Range "
        public const int FiniticError1 = 62659;          // chosen id: " holds a value that is not a whole number."
        public const int StrainValueValL100 = 62660;     // chosen id: "Strain value (max. standard error)"
        public const int StrainValueValG100 = 62661;     // chosen id: "Strain value"
        public const int Selected = 62662;               // chosen id: "Selected"
        public const int StandardValue = 62663;          // chosen id: "Standard "
        public const int MicroStrain = 62664;            // chosen id: " (με)"
        public const int EscapeMsg = 62665;              // chosen id: "Close without saving the template?"
        public const int StandardCount = 62666;          // chosen id: "Standard values:"
        public const int StandardCountAutoSet = 62667;   // chosen id: "Standard values (set automatically):"
        public const int MinimumStandardError = 62668;   // chosen id: "The smallest standard value must be a multiple of 10."
        public const int MaxStandardError = 62669;       // chosen id: "The largest standard value must be a multiple of 10."
    }
}
