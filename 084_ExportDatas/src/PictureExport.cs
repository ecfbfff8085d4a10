/*
 * Writes picture output: SaveData creates a PictureSave, sets the file name from text id 4055 and
 * returns the Save result for this exporter.
 */
using ExportDataPlugin;
using Algorithm;
using ExportDatas.Source.DataExport;
using ViewControl;

namespace ExportDatas
{
    /// <summary>
    /// Joint Photographic Experts Group
    /// </summary>
    internal class PictureExport : DataExport
    {
        public PictureExport()
        {
        }

        protected override int SaveData()
        {
            return SaveAsPicture();
        }

        protected int SaveAsPicture()
        {
            PictureSave excelSave = CreateSavePicture();

            // The file name has to be set before Save, because Save is handed this exporter.
            SetFileName(4055);
            return excelSave.Save(this);
        }

        protected PictureSave CreateSavePicture()
        {
            PictureSave excelSave = new PictureSave();
            return excelSave;
        }
    }
}
