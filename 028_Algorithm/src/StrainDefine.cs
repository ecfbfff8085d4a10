/*
 * Identifiers for the strain analysis plugin, its group and its algorithm type.
 */
namespace Algorithm
{
     public class StrainDefine
    {
         internal const string ANALYSIS_STRAIN = "5B59DE35-DFA8-4526-8500-CEAC09CCAD0A";

         internal const int STRAIN_GROUP = 0;

        internal const int STRAIN_ALGORITHM = 0;
    }
}
