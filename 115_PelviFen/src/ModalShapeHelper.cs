/*
 * Saves a list of single shapes as one named shape. The user types a name in a dialog owned by the
 * main window, the shapes are gathered under that name and handed to the shared model, and a
 * success message follows; if the dialog is not confirmed, nothing happens.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Display;
using ObdeVio;

namespace PelviFen
{
    /// <summary>
    /// 振型帮助类
    /// </summary>
    public class ModalShapeHelper
    {
        /// <summary>
        /// 保存多组数据
        /// </summary>
        /// <param name="singleShapeItems">多个结果</param>
        public static void Save(IList<ModalSingleShape> singleShapeItems)
        {
            FenbeVel.DHFileName dlg = new FenbeVel.DHFileName();
            dlg.Owner = Application.Current.MainWindow;
            dlg.Title = MultiLanguage.GetText((int)TextID.ModalShapeSaveTitleContent);
            dlg.LabelName = MultiLanguage.GetText((int)TextID.ModalShapeSaveTitleContent);
            dlg.ShowDialog();
            if (dlg.ReturnResult)
            {
                ModalShape newShape = new ModalShape() { ShapeName = dlg.ContentName };
                // An empty list still saves a named shape with no entries, and a null list makes
                // this foreach throw.
                foreach (ModalSingleShape shape in singleShapeItems)
                {
                    newShape.AddShape(shape);
                }
                bool saveForce = false;
                // saveForce becomes true only when a shape with this name already exists and the
                // message box returns false; in every other case AddShape gets false.
                if (ModelService.ST.ModalShape.GetShape(newShape.ShapeName) != null)
                {
                    string info = string.Format(MultiLanguage.GetText((int)TextID.ModalShapeExistMessage), newShape.ShapeName);
                    if (!FenbeVel.DHMsgBox.Show(info, FenbeVel.DHMsgBoxIcon.Question))
                        saveForce = true;
                }
                ModelService.ST.ModalShape.AddShape(newShape, saveForce);
                // Shown after every AddShape call, whatever saveForce was.
                FenbeVel.DHMsgBox.Show((int)TextID.ModalShapeSaveSuccess);
            }
        }

    }
}
