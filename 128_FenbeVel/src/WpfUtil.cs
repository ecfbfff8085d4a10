/*
 * Static helpers for a WPF desktop front end: localized message boxes, tooltips for menu buttons,
 * validation-error collection, export of a visual to a bitmap, and save, open and folder dialogs.
 * Text comes from MultiLanguage ids, and the dialog title comes from AuthQuery. The save paths
 * share one flow: a dialog picks a path, ObdeVio.Utility.CheckFilePath adjusts it to the chosen
 * filter, CanNewFile asks before replacing an existing file, and only then does the caller's save
 * callback run. ExportToPicture and ExportToTxtXls sit on top of that flow, and WinMsgBox is the
 * common prompt used by all of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


using ObdeVio;

namespace FenbeVel
{
    /// <summary>
    /// Stateless utility class; every member is static, so calls do not depend on each other, and
    /// each dialog is created and discarded within one call.
    /// </summary>
    public class WpfUtil
    {
        /// <summary>
        /// MsgBox
        /// </summary>
        /// <param name="msg">Msg Content</param>
        /// <param name="mbi">MsgBox Icon : Question shows Yes/No, the others show OK</param>
        /// <returns>false when No is clicked</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool WinMsgBox(string msg, DHMsgBoxIcon mbi = DHMsgBoxIcon.Error)
        {
            MessageBoxImage boxIcon;
            MessageBoxButton boxButton;
            string title;
            Window w;

            // Error and any unmatched icon value fall back to the Hand icon with a single OK
            // button; only Question switches to Yes/No.
            boxIcon = MessageBoxImage.Hand;
            boxButton = MessageBoxButton.OK;

            switch (mbi)
            {
                case DHMsgBoxIcon.Question:
                    boxIcon = MessageBoxImage.Question;
                    boxButton = MessageBoxButton.YesNo;
                    break;
                case DHMsgBoxIcon.Information:
                    boxIcon = MessageBoxImage.Asterisk;
                    break;
                case DHMsgBoxIcon.Warning:
                    boxIcon = MessageBoxImage.Exclamation;
                    break;
                default:
                    break;
            }

            // The caption is the configured product name, with a fixed fallback when the setting
            // is an empty string.
            title = AuthQuery.GetValue(AuthQuery.CfgOption.productName) as string;
            if (title == "")
            {
                title = "DORVAREN";
            }

            // Application.Current is null when no WPF Application object exists, so the lookup of
            // the main window is guarded.
            if (Application.Current != null)
            {
                w = Application.Current.MainWindow;
            }
            else
            {
                w = null;
            }

            // Without a main window the box is shown unowned; otherwise the main window is passed
            // as owner, which keeps the box modal to it.
            if (w == null)
            {
                // Only an explicit No gives false. OK, Yes and any other result give true, so with
                // an OK-only box the method always returns true.
                if (MessageBoxResult.No == MessageBox.Show(msg, title, boxButton, boxIcon))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // Same result mapping as the unowned branch above.
            if (MessageBoxResult.No == MessageBox.Show(w, msg, title, boxButton, boxIcon))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// MsgBox
        /// </summary>
        /// <param name="id">Msg Content By MultiLanguage Id</param>
        /// <param name="mbi">MsgBox Icon : Question shows Yes/No, the others show OK</param>
        /// <returns>false when No is clicked</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool WinMsgBox(int id, DHMsgBoxIcon mbi = DHMsgBoxIcon.Error)
        {
            // Looks up the localized text for the id and delegates, so the icon and button rules
            // are identical.
            return WinMsgBox(MultiLanguage.GetText(id), mbi);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ResourceDictionary GetResourceDictionary()
        {
            ResourceDictionary r;
            ResourceDictionary resource;

            // Each call builds a new dictionary; assigning Source loads the XAML from the relative
            // pack URI in the referenced theming assembly.
            resource = new ResourceDictionary();
            resource.Source = new Uri("/LORDELIX.Theming;component/Source/DHAssets.xaml", UriKind.Relative);

            r = resource;

            return r;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CanNewFile(string fileName)
        {
            // Short-circuit order matters: the overwrite question appears only when the file
            // already exists. A missing file returns true without a prompt. For an existing file,
            // Yes returns true and No returns false.
            if (!File.Exists(fileName) || WinMsgBox(string.Format(MultiLanguage.GetText(261), Path.GetFileNameWithoutExtension(fileName)), DHMsgBoxIcon.Question))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the tooltip of a menu button
        /// </summary>
        /// <param name="element">element used to find the tooltip styles</param>
        /// <param name="btn">button that gets the tooltip</param>
        /// <param name="tipType">1 = Simple, 2 = With Title, 3 = With Help</param>
        /// <param name="tipTitle">tooltip title</param>
        /// <param name="tipContent">tooltip content</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SetMenuButtonToolTip(FrameworkElement element, FrameworkElement btn, string tipType, string tipTitle, string tipContent)
        {
            DHToolTip myToolTip;

            // A null element returns before btn is touched, so the button keeps any earlier
            // tooltip, placement and delay.
            if (element == null)
            {
                return;
            }

            myToolTip = new DHToolTip();
            // HelpUri receives the title text in every branch, including the simple and fallback
            // ones.
            myToolTip.HelpUri = tipTitle;
            myToolTip.FontFamily = new FontFamily("Microsoft YaHei");

            // With Help  3
            if (tipType == "3")
            {
                // Style lookups use TryFindResource on element, so a missing key yields a null
                // style instead of an exception.
                myToolTip.Style = (Style)element.TryFindResource("toolTipWithHelpStyle");

                // Bold title over wrapped content, stacked vertically; the 7-unit bottom margin
                // separates the two lines.
                StackPanel SP = new StackPanel();

                TextBlock tbHeader = new TextBlock();
                tbHeader.Text = tipTitle;
                tbHeader.Margin = new Thickness(0, 0, 0, 7);
                tbHeader.FontSize = 13;
                tbHeader.FontWeight = FontWeights.Bold;

                TextBlock HeadTip = new TextBlock();
                HeadTip.Text = tipContent;
                HeadTip.FontSize = 12;
                HeadTip.TextWrapping = TextWrapping.Wrap;

                SP.Children.Add(tbHeader);
                SP.Children.Add(HeadTip);
                myToolTip.Content = SP;
            }
            // With Title  2
            else if (tipType == "2")
            {
                // Builds the same title-plus-content layout as the help variant and differs only
                // in the style key.
                myToolTip.Style = (Style)element.TryFindResource("toolTipNormalStyle");

                StackPanel stHeader = new StackPanel();

                TextBlock tbHeader = new TextBlock();
                tbHeader.Text = tipTitle;
                tbHeader.Margin = new Thickness(0, 0, 0, 7);
                tbHeader.FontSize = 13;
                tbHeader.FontWeight = FontWeights.Bold;

                TextBlock tbHeadTip = new TextBlock();
                tbHeadTip.Text = tipContent;
                tbHeadTip.FontSize = 12;
                tbHeadTip.TextWrapping = TextWrapping.Wrap;

                stHeader.Children.Add(tbHeader);
                stHeader.Children.Add(tbHeadTip);
                myToolTip.Content = stHeader;
            }
            // Simple  1
            else if (tipType == "1")
            {
                // Single wrapped text block with no title.
                myToolTip.Style = (Style)element.TryFindResource("toolTipSimpleStyle");

                TextBlock tbContent = new TextBlock();
                tbContent.Text = tipContent;
                tbContent.FontSize = 12;
                tbContent.TextWrapping = TextWrapping.Wrap;

                myToolTip.Content = tbContent;
            }
            else
            {
                // Any other tipType reuses the button's own Content, but only when it is a string.
                // Otherwise the tooltip is left with no content and no style.
                if (btn is ContentControl)
                {
                    ContentControl cc;

                    cc = btn as ContentControl;

                    if (cc.Content is string)
                    {
                        myToolTip.Content = cc.Content;
                    }
                }
            }

            // Placement and delay are set for every tooltip type: the tooltip opens below the
            // button after 1000 ms.
            ToolTipService.SetPlacement(btn, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            ToolTipService.SetInitialShowDelay(btn, 1000);

            btn.ToolTip = myToolTip;
        }

        /// <summary>
        /// Get  Datagrid validation  Errors 
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ObservableCollection<ValidationError> GetErrors(DependencyObject reference)
        {
            // A fresh collection is filled depth-first from the logical tree of reference. The
            // root's own errors are not included, only those of its descendants.
            var errors = new ObservableCollection<ValidationError>();

            GetChildErrors(reference, errors);

            return errors;
        }

        /// <summary>
        /// Get Controls Validation's Errors [ recursion ]
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void GetChildErrors(DependencyObject reference, IList<ValidationError> collections)
        {
            // Walks the logical tree, not the visual tree, so elements produced only by templates
            // are not visited.
            foreach (object obj in LogicalTreeHelper.GetChildren(reference))
            {
                // Children that are not UIElement (for example strings or content elements) are
                // neither checked nor descended into.
                if (obj is UIElement)
                {
                    UIElement item = obj as UIElement;

                    // A parent's errors are added before those of its children, so the list
                    // follows document order.
                    if (Validation.GetHasError(item))
                    {
                        foreach (ValidationError error in Validation.GetErrors(item))
                        {
                            collections.Add(error);
                        }
                    }

                    // Recursion happens whether or not the item had errors, because nested
                    // controls may fail validation on their own.
                    GetChildErrors(item, collections);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ExportToPicture(FrameworkElement visual, bool isOpen = true, float scaleFactor = 1, string fileName = null)
        {
            int surfaceWidth;
            int surfaceHeight;

            // With no name given, a save dialog is shown and the lambda captures the chosen path
            // into fileName. If the dialog is cancelled, or overwriting is refused in CanNewFile,
            // the callback never runs and fileName stays null.
            if (fileName == null)
            {
                SaveFile(4055, ValteRio.Desktop, selectedName => fileName = selectedName, 4066, false);
            }

            if (fileName == null)
            {
                return;
            }

            // Pixel size is the laid-out size times scaleFactor, truncated by the int cast. For
            // example, 200.7 by 150 at scale 1.5 gives 301 by 225 pixels.
            surfaceWidth = (int)((visual.ActualWidth) * scaleFactor);
            surfaceHeight = (int)((visual.ActualHeight) * scaleFactor);

            DrawingVisual drawingVisual = new DrawingVisual();
            VisualBrush brush;

            // The element is painted through a VisualBrush stretched to fill the scaled rectangle,
            // so scaling happens in drawing rather than by changing the element itself.
            using (DrawingContext ctx = drawingVisual.RenderOpen())
            {
                brush = new VisualBrush(visual);

                brush.Stretch = System.Windows.Media.Stretch.Fill;

                ctx.DrawRectangle(brush, null, new System.Windows.Rect(0, 0, surfaceWidth, surfaceHeight));
            }

            var encoder = new BmpBitmapEncoder();

            // Rendering at 96 DPI makes one pixel equal one device-independent unit, so
            // scaleFactor alone sets the resolution.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(surfaceWidth, surfaceHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(drawingVisual);

            // The output is always BMP data, whatever extension the chosen file name carries.
            encoder.Frames.Add(BitmapFrame.Create(bitmap));

            // File.Create truncates an existing file; overwrite consent was already given in
            // SaveFile or by the caller supplying the name.
            using (FileStream file = File.Create(fileName))
            {
                encoder.Save(file);
            }

            // The open prompt appears only when isOpen is set; answering Yes hands the path to the
            // shell, which opens it with the associated program.
            if (isOpen && WinMsgBox(string.Format(ObdeVio.MultiLanguage.GetText(4064), fileName), DHMsgBoxIcon.Question))
            {
                Process.Start(fileName);
            }
        }

        /// <summary>
        /// Save Content To txt/Excel
        /// </summary>
        /// <param name="saveToTxt">save action for .txt files</param>
        /// <param name="saveToExcel">save action for the other files</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ExportToTxtXls(Action<string> saveToTxt, Action<string> saveToExcel)
        {
            // The dialog's last argument requests opening the saved file afterwards.
            SaveFile(4431, ValteRio.Desktop, fileName =>
            {
                // Routing depends only on the final extension, compared case-insensitively:
                // "a.TXT" goes to saveToTxt, and every other name goes to saveToExcel.
                if (fileName.EndsWith(".txt", StringComparison.CurrentCultureIgnoreCase))
                {
                    saveToTxt.Invoke(fileName);
                }
                else
                {
                    saveToExcel.Invoke(fileName);
                }
            }, 4030, true);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SaveFile(string rootPath, int fileExt, Action<string> save, int title = 4066)
        {
            string fileName = "";
            // Asks only for a bare name in a custom modal dialog; the folder and extension are
            // fixed by the caller.
            DHFileName contentName = new DHFileName(0);
            contentName.Title = MultiLanguage.GetText(title);
            contentName.ShowDialog();
            // On confirmation the path is rootPath joined with the name plus the localized
            // extension text. For example, root "C:\r", name "a" and extension text ".x" give
            // "C:\r\a.x". No existence check is made here.
            if (contentName.ReturnResult)
            {
                fileName = contentName.ContentName;

                save(Path.Combine(rootPath, fileName + MultiLanguage.GetText(fileExt)));
            }
            contentName = null;

            // Returns the bare name the user typed, or "" when the dialog was not confirmed.
            return fileName;
        }

        /// <summary>
        /// Save Object To File (.pdf,.bmp,.png)
        /// </summary>
        /// <param name="filter">sava file filter</param>
        /// <param name="initPath">sava file default disk path</param>
        /// <param name="save">save object</param>
        /// <param name="title">save form title</param>
        /// <param name="isOpen">open saved file after save object</param>
        /// <returns>return filter num</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int SaveFile(int filter, string initPath, Action<string> save, int title = 4030, bool isOpen = false)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // The built-in overwrite prompt is disabled because CanNewFile asks instead, with a
            // localized message.
            dialog.OverwritePrompt = false;
            dialog.Filter = MultiLanguage.GetText(filter);
            dialog.Title = MultiLanguage.GetText(title);
            // A null, empty or whitespace-only initPath leaves the dialog's default starting
            // folder.
            if (!string.IsNullOrEmpty(initPath) && initPath.Trim() != "") dialog.InitialDirectory = initPath;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The path passed on is the one returned by CheckFilePath for the selected filter,
                // not the raw dialog text.
                string fileName = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                if (CanNewFile(fileName))
                {
                    save(fileName);
                    // Opening is attempted only if the save callback actually produced the file.
                    if (isOpen && File.Exists(fileName)) Process.Start(fileName);
                }
            }
            // FilterIndex is returned even on cancel, so callers receive the last or default
            // filter position either way.
            int ret = dialog.FilterIndex;
            dialog = null;
            return ret;
        }


        /// <summary>
        /// Save Object To File (.pdf,.bmp,.png)
        /// </summary>
        /// <param name="filter">sava file filter</param>
        /// <param name="defaultFileName">sava file default name</param>
        /// <param name="initPath">sava file default disk path</param>
        /// <param name="save">save object</param>
        /// <param name="title">save form title</param>
        /// <param name="isOpen">open saved file after save object</param>
        /// <returns>return filter num</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int SaveFile(int filter, string initPath, Action<string> save, string defaultFileName, int title = 4030, bool isOpen = false)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.OverwritePrompt = false;
            dialog.Filter = MultiLanguage.GetText(filter);
            dialog.Title = MultiLanguage.GetText(title);
            // Pre-fills the name box. Apart from that and the cancel branch, the flow matches the
            // overload above.
            dialog.FileName = defaultFileName;
            if (!string.IsNullOrEmpty(initPath) && initPath.Trim() != "") dialog.InitialDirectory = initPath;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fileName = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                if (CanNewFile(fileName))
                {
                    save(fileName);
                    if (isOpen && File.Exists(fileName)) Process.Start(fileName);
                }
            }
            else
            {
                // On cancel the dialog's name is cleared; the dialog is discarded right after, so
                // only its FilterIndex leaves the method.
                dialog.FileName = "";
            }
            int ret = dialog.FilterIndex;
            dialog = null;
            return ret;
        }

        /// <summary>
        /// Save Object To File (.pdf,.bmp,.png)
        /// </summary>
        /// <param name="filter">sava file filter</param>
        /// <param name="initPath">sava file default disk path</param>
        /// <param name="fileName">sava file name, null when overwriting is refused</param>
        /// <returns>false when the overwrite question is closed without an answer</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool SaveFile(int filter, string initPath, ref string fileName)
        {
            bool ret;
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.OverwritePrompt = false;
            dialog.Filter = MultiLanguage.GetText(filter);
            dialog.Title = MultiLanguage.GetText(4030);
            // Unlike the other overloads, initPath is assigned without an empty check.
            dialog.InitialDirectory = initPath;
            // Starts true, so a cancelled dialog also returns true with fileName unchanged;
            // callers must inspect fileName to tell cancel from success.
            ret = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                fileName = ObdeVio.Utility.CheckFilePath(dialog.FilterIndex, dialog.Filter, dialog.FileName);
                dialog = null;

                // A name that does not exist yet is kept with no question asked.
                if (File.Exists(fileName))
                {
                    // The three-state answer is mapped as follows: Yes (true) keeps the name, No
                    // (false) clears it to null, and no answer (null) keeps the name but makes the
                    // method return false.
                    bool? b = DHMsgBox.ShowDialog(string.Format(MultiLanguage.GetText(263), Path.GetFileNameWithoutExtension(fileName)), DHMsgBoxIcon.Question, true, null, false);
                    if (b == false)
                    {
                        fileName = null;
                    }
                    else if (b == null)
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Open File
        /// </summary>
        /// <param name="filter">open file filter</param>
        /// <param name="initPath">open file default disk path</param>
        /// <param name="open">open file actions</param>
        /// <param name="title">open file form title</param>
        /// <returns>return true:successful false:not open</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool OpenFile(int filter, string initPath, Action<string> open, int title = 0)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            // title is optional: 0 or any negative value keeps the dialog's default caption.
            dialog.Filter = MultiLanguage.GetText(filter);
            if (!string.IsNullOrEmpty(initPath) && initPath.Trim() != "") dialog.InitialDirectory = initPath;
            if (title > 0) dialog.Title = MultiLanguage.GetText(title);
            bool ret = false;
            // open runs only on OK, with the raw selected path; no existence or extension
            // adjustment is done here.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                open(dialog.FileName);
                ret = true;
            }
            dialog = null;
            return ret;
        }
        #region others
        /// <summary>
        /// Open SelectDisk
        /// </summary>
        /// <param name="title">select path title</param>
        /// <returns>selected path</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string FolderBrowser(int title = 0, string root = "", bool isShowNewFolderButton = false)
        {
            string path;
            System.Windows.Forms.FolderBrowserDialog f = new System.Windows.Forms.FolderBrowserDialog();
            f.ShowNewFolderButton = isShowNewFolderButton;
            // With title 0 the description text is left empty.
            if (title > 0) f.Description = MultiLanguage.GetText(title);
            // root preselects a folder only when it is non-empty and exists; a missing path is
            // silently ignored.
            if (root != "" && Directory.Exists(root))
            {
                f.SelectedPath = root;
            }
            // Any result other than OK, such as Cancel or closing the window, yields an empty
            // string instead of null.
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                path = f.SelectedPath;
            }
            else
            {
                path = "";
            }
            // The dialog is disposed before returning, so only the selected path string leaves the
            // method.
            f.Dispose();
            f = null;

            return path;
        }
        #endregion others
    }
}
