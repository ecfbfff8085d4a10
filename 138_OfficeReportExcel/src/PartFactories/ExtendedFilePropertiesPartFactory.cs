/*
 * Builds the extended file properties part of a spreadsheet package one element at a time.
 * BeginCreate adds a new part under the given relationship id and attaches an empty Properties
 * root. Each Add method then appends one child element to that root, in the order it is called.
 * FinishedCreate returns the part and clears the build state so the factory can start again. The
 * Add methods must be called between BeginCreate and FinishedCreate, because partProperties is
 * null before the first and after the second.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.ExtendedProperties;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.VariantTypes;

namespace OfficeReport.Excel.PartFactories
{
    public class ExtendedFilePropertiesPartFactory
    {
        /// <summary>
        /// The build state shared by every method: BeginCreate sets both fields and FinishedCreate
        /// resets both to null.
        /// </summary>
        protected ExtendedFilePropertiesPart part;
        protected Properties partProperties;

        public void BeginCreate(SpreadsheetDocument document, string id)
        {
            if (document == null) throw new ArgumentNullException("document参数不能为null");
            // The id becomes the relationship id that links the new part to the document.
            this.part = document.AddNewPart<ExtendedFilePropertiesPart>(id);
            this.partProperties = new Properties();
            // Linking the root here means every later Append lands inside this part.
            this.part.Properties = this.partProperties;
        }

        public void AddNamespaceDeclaration(string prefix, string uri)
        {
            this.partProperties.AddNamespaceDeclaration(prefix, uri);
        }

        public void AddApplicatoin(string text)
        {
            Application app = new Application { Text = text };
            this.partProperties.Append(app);
        }

        public void AddDocumentSecurity(DocSecturities security)
        {
            // The enum is written as its integer value, so a member with value 0 becomes the text
            // "0".
            DocumentSecurity sec = new DocumentSecurity { Text = ((int)security).ToString() };
            this.partProperties.Append(sec);
        }

        public void AddScaleCrop(bool canScale)
        {
            string value = BooleanExtended.ToBooleanString(canScale);
            ScaleCrop scale = new ScaleCrop { Text = value };
            this.partProperties.Append(scale);
        }

        public void AddHeadingPairs(string headName, uint sheetCount)
        {
            HeadingPairs heading = CreateHeadingPairs(headName, sheetCount);
            this.partProperties.Append(heading);
        }
        
        /// <summary>
        /// Returns the element without appending it, so it can be built even when no part is under
        /// construction.
        /// </summary>
        public HeadingPairs CreateHeadingPairs(string headName, uint sheetCount)
        {
            HeadingPairs heading = new HeadingPairs();
            // Size is 2 because the vector holds exactly two variants, the heading name followed
            // by its count.
            VTVector vector = new VTVector { BaseType = VectorBaseValues.Variant, Size = 2 };
            Variant nameVariant = new Variant();
            VTLPSTR variant1 = new VTLPSTR { Text = headName };
            nameVariant.Append(variant1);
            Variant countVariant = new Variant();
            // For ("Worksheets", 3) the pair becomes the string "Worksheets" followed by the
            // integer text "3".
            VTInt32 variant2 = new VTInt32 { Text = sheetCount.ToString() };
            countVariant.Append(variant2);
            vector.Append(nameVariant);
            vector.Append(countVariant);
            heading.Append(vector);
            return heading;
        }

        public void AddTitlesOfParts(params string[] titles)
        {
            TitlesOfParts parts = CreateTitlesOfParts(titles);
            this.partProperties.Append(parts);
        }

        public TitlesOfParts CreateTitlesOfParts(params string[] titles)
        {
            TitlesOfParts parts = new TitlesOfParts();
            // Size follows the number of titles, so an empty call yields a vector of Size 0 with
            // no children.
            VTVector vector = new VTVector { BaseType = VectorBaseValues.Lpstr, Size = (UInt32)titles.Length };
            // The titles are appended in argument order.
            foreach (string item in titles)
            {
                VTLPSTR vt = new VTLPSTR { Text = item };
                vector.Append(vt);
            }
            parts.Append(vector);
            return parts;
        }

        public void AddManager(string manager)
        {
            Manager manag = new Manager { Text = manager };
            this.partProperties.Append(manag);
        }

        public void AddCompany(string company)
        {
            Company comp = new Company { Text = company };
            this.partProperties.Append(comp);
        }

        public void AddLinksUpToDate(bool linksUpToDate)
        {
            string value = BooleanExtended.ToBooleanString(linksUpToDate);
            LinksUpToDate link = new LinksUpToDate { Text = value };
            this.partProperties.Append(link);
        }

        public void AddSharedDocument(bool canShare)
        {
            string value = BooleanExtended.ToBooleanString(canShare);
            SharedDocument shared = new SharedDocument { Text = value };
            this.partProperties.Append(shared);
        }

        public void AddHyperlinksChanged(bool hyperLinksChanged)
        {
            string value = BooleanExtended.ToBooleanString(hyperLinksChanged);
            HyperlinksChanged changed = new HyperlinksChanged { Text = value };
            this.partProperties.Append(changed);
        }

        public void AddApplicationVersion(string version)
        {
            ApplicationVersion appver = new ApplicationVersion { Text = version };
            this.partProperties.Append(appver);
        }

        public ExtendedFilePropertiesPart FinishedCreate()
        {
            // Guards against finishing before BeginCreate has been called, or finishing twice.
            if (this.part == null) throw new NotSupportedException("还没有开始进行建造，在调用此方法前请先调用BeginCreate方法");
            // The part is copied to a local first because the field is cleared before the method
            // returns.
            ExtendedFilePropertiesPart part = this.part;
            this.part = null;
            this.partProperties = null;
            return part;
        }
    }
}
