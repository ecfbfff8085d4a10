/*
 * Translates System.Printing page media sizes into short display names. A static constructor fills
 * one shared dictionary, keyed by PageMediaSizeName, before the type is first used.
 * ConvertPaperMediaSizeToString then looks up the requested size in that dictionary. When no entry
 * exists, it falls back to the enum's own name. Because the map is a public static field, every
 * instance and caller reads the same table and can change it. The method needs no instance state
 * of its own.
 */
using System.Collections.Generic;
using System.Printing;
namespace LORDELIX.UserControls
{
    /// <summary>
    /// Keeps no instance fields; each instance works only through the shared static map.
    /// </summary>
    public class PaperTypeDefinition
    {
        /// <summary>
        /// Public, static and writable. Code anywhere can reassign it or add and remove entries,
        /// and each change is seen by every later call of ConvertPaperMediaSizeToString. Setting it
        /// to null would make that method throw NullReferenceException on its first line.
        /// </summary>
        public static Dictionary<PageMediaSizeName, string> PaperKindMap;

        /// <summary>
        /// Returns the mapped name when the size has an entry, otherwise the enum member's name.
        /// For example, ISOA4 gives "A4", NorthAmericaLetter gives "Letter", and Unknown gives
        /// "Custom". ISOA0, which has no entry, gives "ISOA0".
        /// </summary>
        public string ConvertPaperMediaSizeToString(PageMediaSizeName paperMedia)
        {
            // ContainsKey runs first so the indexer below is reached only for a present key.
            // Without it, a missing key would make the indexer throw KeyNotFoundException instead
            // of falling back.
            if (PaperTypeDefinition.PaperKindMap.ContainsKey(paperMedia) == true)
            {
                return PaperTypeDefinition.PaperKindMap[paperMedia];
            }
            else
            {
                // Fallback for any size left out of the map. Enum.ToString returns the member
                // name, or the number as text if the value matches no named member.
                return paperMedia.ToString();
            }
        }

        /// <summary>
        /// The runtime runs this once, before any static member is read or any instance is created.
        /// The map is therefore full before the first lookup.
        /// </summary>
        static PaperTypeDefinition()
        {
            // A fresh empty dictionary is created, so any earlier contents are not kept.
            PaperTypeDefinition.PaperKindMap = new Dictionary<PageMediaSizeName, string>();
            // Keys must be unique, because Dictionary.Add throws ArgumentException on a duplicate.
            // An exception in a static constructor leaves the type unusable: every later access
            // throws TypeInitializationException. A repeated line added to this list would
            // therefore break every use of the class.
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC1Envelope, "PrcEnvelopeNumber1");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC2Envelope, "PrcEnvelopeNumber2");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaPersonalEnvelope, "PersonalEnvelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC32KBig, "Prc32KBig");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLegalExtra, "LegalExtra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.OtherMetricInviteEnvelope, "InviteEnvelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLetterExtra, "LetterExtra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA3Rotated, "A3Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA4Rotated, "A4Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA5Rotated, "A5Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC32KRotated, "Prc32KRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC1EnvelopeRotated, "PrcEnvelopeNumber1Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA2, "A2");
            // Names drop the region prefix of the enum member and sometimes reorder words.
            // NorthAmericaLetter becomes "Letter", and JISB4Rotated becomes "B4JisRotated".
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLetter, "Letter");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA4Extra, "A4Extra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNumber12Envelope, "Number12Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JISB4Rotated, "B4JisRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOC5Envelope, "C5Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaStatement, "Statement");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaExecutive, "Executive");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOB4Envelope, "B4Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOB5Envelope, "B5Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.OtherMetricA4Plus, "A4Plus");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLegal, "Legal");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC6EnvelopeRotated, "PrcEnvelopeNumber6Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JISB6Rotated, "B6JisRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaTabloid, "Tabloid");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanKaku3Envelope, "JapaneseEnvelopeKakuNumber3");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanChou3Envelope, "JapaneseEnvelopeChouNumber3");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanChou4Envelope, "JapaneseEnvelopeChouNumber4");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLetterRotated, "LetterRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.OtherMetricFolio, "Folio");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA3Extra, "A3Extra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaCSheet, "CSheet");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaDSheet, "DSheet");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaESheet, "ESheet");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanHagakiPostcardRotated, "JapanesePostcardRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA6Rotated, "A6Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC8EnvelopeRotated, "PrcEnvelopeNumber8Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC9EnvelopeRotated, "PrcEnvelopeNumber9Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JISB5Rotated, "B5JisRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanKaku3EnvelopeRotated, "JapaneseEnvelopeKakuNumber3Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISODLEnvelope, "DLEnvelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanKaku2Envelope, "JapaneseEnvelopeKakuNumber2");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOC6Envelope, "C6Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOC3Envelope, "C3Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOC4Envelope, "C4Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC10EnvelopeRotated, "PrcEnvelopeNumber10Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanHagakiPostcard, "JapanesePostcard");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOC6C5Envelope, "C65Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC2EnvelopeRotated, "PrcEnvelopeNumber2Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA6, "A6");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC3Envelope, "PrcEnvelopeNumber3");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNumber9Envelope, "Number9Envelope");
            // The common ISO sizes A2 to A6 appear in scattered order. Entry order does not matter
            // for lookups, only key uniqueness.
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA4, "A4");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA3, "A3");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA5, "A5");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOB4, "B4");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC8Envelope, "PrcEnvelopeNumber8");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNumber10Envelope, "Number10Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC10Envelope, "PrcEnvelopeNumber10");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC16KRotated, "Prc16KRotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNumber11Envelope, "Number11Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC4Envelope, "PrcEnvelopeNumber4");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC5Envelope, "PrcEnvelopeNumber5");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC6Envelope, "PrcEnvelopeNumber6");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC7Envelope, "PrcEnvelopeNumber7");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC7EnvelopeRotated, "PrcEnvelopeNumber7Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC3EnvelopeRotated, "PrcEnvelopeNumber3Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC4EnvelopeRotated, "PrcEnvelopeNumber4Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNote, "Note");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanKaku2EnvelopeRotated, "JapaneseEnvelopeKakuNumber2Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaGermanLegalFanfold, "GermanLegalFanfold");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaTabloidExtra, "TabloidExtra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaGermanStandardFanfold, "GermanStandardFanfold");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanDoubleHagakiPostcard, "JapaneseDoublePostcard");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanYou4Envelope, "JapaneseEnvelopeYouNumber4");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanYou4EnvelopeRotated, "JapaneseEnvelopeYouNumber4Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaNumber14Envelope, "Number14Envelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaQuarto, "Quarto");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.OtherMetricItalianEnvelope, "ItalyEnvelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaMonarchEnvelope, "MonarchEnvelope");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.NorthAmericaLetterPlus, "LetterPlus");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JISB6, "B6Jis");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanChou3EnvelopeRotated, "JapaneseEnvelopeChouNumber3Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.JapanChou4EnvelopeRotated, "JapaneseEnvelopeChouNumber4Rotated");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC16K, "Prc16K");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC32K, "Prc32K");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC5EnvelopeRotated, "PrcEnvelopeNumber5Rotated");
            // Unknown is mapped to "Custom", so an unrecognised size reported by a printer shows
            // that name rather than "Unknown".
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.Unknown, "Custom");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOA5Extra, "A5Extra");
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.ISOB5Extra, "B5Extra");
            // This is the last entry. Any PageMediaSizeName member not listed above is left to the
            // ToString fallback in ConvertPaperMediaSizeToString.
            PaperTypeDefinition.PaperKindMap.Add(PageMediaSizeName.PRC9Envelope, "PrcEnvelopeNumber9");
        }
    }
}
