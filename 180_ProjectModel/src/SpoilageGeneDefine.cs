/*
 * Shared constants: the gene signal type, XML names used when saving and loading, and text ids
 * passed to MultiLanguage.GetText.
 */
using ObdeVio;

namespace ProjectModel
{
    public class SpoilageGeneDefine
    {
        public const int Signal_Type_Gene = 801;
        public const int Gene_ALGORITHM = 1;
        public const int Gene_Group = 1;

        /// <summary>
        /// GeneAttri and GeneSignal rely on these names matching across save, load and parameter
        /// lookup.
        /// </summary>
        public const string Xml_GeneParam = "GeneParam";
        public const string Xml_CalResult = "CalResult";
        public const string Xml_Digits = "Digits";
        public const string Xml_Freq = "Freq";


        public const int Freq = 2752; // 频点
        public const int Gene = 33699; // 变质基因
        public const int ChatName = 33651; // 变质基因
        public const string ShortName = "SpoilageGene";
    }
}
