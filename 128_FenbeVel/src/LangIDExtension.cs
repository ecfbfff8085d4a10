/*
 * XAML markup extension that parses its ID string as an integer and returns the text
 * MultiLanguage.GetText gives for that number.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using ObdeVio;

namespace FenbeVel
{
    public class LangIDExtension : MarkupExtension {
        public string ID { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            int id = 0;
            // A null, empty or non-numeric ID fails to parse here and throws.
            if (int.TryParse(ID, out id))
                return MultiLanguage.GetText(id);
            else
                throw new ArgumentException("The ID property of language ID markup extention must be a positive integer");
        }
    }
}
