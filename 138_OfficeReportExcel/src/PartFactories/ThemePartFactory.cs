/*
 * Builds a theme part beneath a workbook part in three stages. BeginCreate adds the part under the
 * given relationship id and attaches an empty theme root. The Add methods set the name, declare
 * namespaces and append child elements in the order they are called. FinishedCreate returns the
 * part and clears both fields so the same factory can build another.
 */
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Packaging;
using System;
using System.Linq;

namespace OfficeReport.Excel.PartFactories
{
    public class ThemePartFactory
    {
        protected ThemePart part;
        protected Theme theme;

        public void BeginCreate(WorkbookPart workbook, string id)
        {
            if(workbook == null)
            {
                throw new System.ArgumentNullException("workbook参数不能为null");
            }
            part = workbook.AddNewPart<ThemePart>(id);
            theme = new Theme();
            part.Theme = theme;
        }

        /// <summary>
        /// Any Add method called before BeginCreate, or after FinishedCreate, dereferences a null
        /// theme and throws NullReferenceException.
        /// </summary>
        public void AddThemeName(string name)
        {
            theme.Name = name;
        }

        public void AddNamespaceDeclaration(string prefix, string uri)
        {
            theme.AddNamespaceDeclaration(prefix, uri);
        }

        public void AddThemeElements(ThemeElements elements)
        {
            theme.Append(elements);
        }

        public void AddObjectDefaults(ObjectDefaults objectDefaults)
        {
            theme.Append(objectDefaults);
        }

        public void AddExtraColorSchemeList(ExtraColorSchemeList extraColorSchemelist)
        {
            theme.Append(extraColorSchemelist);
        }

        public ThemePart FinishedCreate()
        {
            // A call without BeginCreate, or a second call in a row, finds part null and throws
            // NotSupportedException.
            if(part == null)
            {
                throw new System.NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            }
            var p = part;
            part = null;
            theme = null;
            return p;
        }
    }
}
