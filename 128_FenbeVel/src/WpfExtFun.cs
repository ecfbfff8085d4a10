/*
 * Static extension helpers for WPF windows: filling, replacing and sorting item collections,
 * turning colors into packed ARGB integers, binding TextBox text to validating sources, filtering
 * keystrokes in PreviewKeyDown handlers, checking and cleaning file names, and adding or removing
 * keyboard shortcuts. The validation helpers all reuse one DataErrorValidationRule created in the
 * static constructor, and the single-path overload also reuses one shared RuleValidator source.
 * AddShortcutKey stores each command as a resource under a text key built from the modifier and
 * key, and RemoveShortKey rebuilds the same text to find that command and its bindings, so both
 * must build the key the same way.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Windows.Documents;

namespace FenbeVel
{
    public static class WpfExtFun
    {
        /// <summary>
        /// Creates the shared instances once, before any member of the class is first used, so
        /// every binding made here can reference them.
        /// </summary>
        static WpfExtFun()
        {
            RuleValidator = new RuleValidator();
            DataErrorValidationRule = new DataErrorValidationRule();
        }
        /// <summary>
        /// Shared binding source for the single-path ValidateBinding overload, so every TextBox
        /// bound through that overload reads and writes this one object.
        /// </summary>
        private static RuleValidator RuleValidator;
        /// <summary>
        /// One rule instance is added to every binding made here; it reports errors that the
        /// binding source exposes through IDataErrorInfo.
        /// </summary>
        private static DataErrorValidationRule DataErrorValidationRule;
        /// <summary>
        /// Replaces the contents rather than appending: the collection is cleared first, even when
        /// items is not enumerable, which leaves it empty. A string argument is enumerable, so each
        /// of its characters becomes a separate item.
        /// </summary>
        public static void AddRange(this ItemCollection collection, object items)
        {
            System.Collections.IEnumerable enumerable = items as System.Collections.IEnumerable;
            collection.Clear();
            if (enumerable == null)
            {
                return;
            }
            foreach (var item in enumerable)
            {
                collection.Add(item);
            }
        }
        /// <summary>
        /// Replaces the contents with items[index] through items[index + count - 1]. With 5 items,
        /// index 3 and count 2 adds items[3] and items[4]; index 4 and count 2 needs 6 elements, so
        /// the collection is left empty.
        /// </summary>
        public static void SetRange<T>(this ItemCollection collection, T[] items, int index, int count)
        {
            collection.Clear();
            if (items == null || items.Length < index + count)
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                collection.Add(items[i + index]);
            }
        }
        /// <summary>
        /// Compares channel names of the form "number-number", first by the part before the dash
        /// and then by the part after it. For "2-10" against "2-3" the first parts tie at 2, then
        /// 10 &gt; 3 returns 1. Both strings need a dash, or reading element 1 of the split result
        /// fails.
        /// </summary>
        public static int SortChannel(string str1, string str2)
        {
            String[] str1s = str1.Split('-');
            String[] str2s = str2.Split('-');
            int iLeft = ObdeVio.ExtFun.ToInt(str1s[0]);
            int iRight = ObdeVio.ExtFun.ToInt(str2s[0]);
            if (iLeft > iRight)
            {
                return 1;
            }
            else if (iLeft < iRight)
            {
                return -1;
            }
            else
            {
                iLeft = ObdeVio.ExtFun.ToInt(str1s[1]);
                iRight = ObdeVio.ExtFun.ToInt(str2s[1]);
                if (iLeft > iRight)
                {
                    return 1;
                }
                else if (iLeft < iRight)
                {
                    return -1;
                }
            }
            return 0;
        }
        /// <summary>
        /// Sorts the items in place and returns the same collection. Every item must be a string,
        /// or the foreach cast throws.
        /// </summary>
        public static ItemCollection Sort(this ItemCollection collections)
        {
            bool bIsChangeChannel = true;
            ObdeVio.StrList chList = new ObdeVio.StrList();
            foreach (string str in collections)
            {
                chList.Add(str);
                // A single item without a dash turns off the numeric channel order, because
                // SortChannel needs two parts in every string.
                if (!str.Contains("-"))
                {
                    bIsChangeChannel = false;
                }
            }
            if (bIsChangeChannel)
            {
                chList.Sort(new Comparison<string>(SortChannel));
            }
            else
            {
                // Fallback for mixed or plain names: the list's parameterless Sort.
                chList.Sort();
            }
            // Items are put back in sorted order by clearing the collection and re-adding them
            // from the sorted copy.
            collections.Clear();
            foreach (string str in chList)
            {
                collections.Add(str);
            }
            return collections;
        }
        /// <summary>
        /// Packs the four channels into one int through System.Drawing.Color. Opaque red (A=255,
        /// R=255) gives 0xFFFF0000, which is -65536 as a signed int.
        /// </summary>
        public static int ToArgb(this System.Windows.Media.Color color)
        {
            System.Drawing.Color c = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            return c.ToArgb();
        }
        /// <summary>
        /// Only a SolidColorBrush has a single color. Any other brush returns 0, the same value as
        /// fully transparent black, so callers cannot tell the two apart.
        /// </summary>
        public static int ToArgb(this System.Windows.Media.Brush brush)
        {
            if (brush is System.Windows.Media.SolidColorBrush)
            {
                return (brush as System.Windows.Media.SolidColorBrush).Color.ToArgb();
            }
            return 0;
        }
        /// <summary>
        /// Builds a new ShowPop for each call and passes it the message lines, the second count and
        /// the element.
        /// </summary>
        public static void ShowTip(this FrameworkElement element, System.Collections.Generic.List<string> lstInfo, int second)
        {
            ShowPop pop = new ShowPop();
            pop.ShowTip(lstInfo, second, element);
        }
        /// <summary>
        /// 为TextBox的Text绑定字段提供数据错误模板
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ValidateBinding(this TextBox textbox, string path)
        {
            // Updating the source on PropertyChanged validates on every keystroke rather than when
            // focus leaves. Exceptions thrown by the setter also become validation errors.
            Binding binding = new Binding(path);
            binding.Source = RuleValidator;
            binding.ValidatesOnExceptions = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidationRules.Add(DataErrorValidationRule);
            textbox.SetBinding(TextBox.TextProperty, binding);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ValidateBinding(this TextBox textbox, string path, bool Differ)
        {
            // Unlike the overload above, this one gives the TextBox its own RuleValidator instead
            // of the shared one.
            RuleValidator ruleValidator = new RuleValidator();
            Binding binding = new Binding(path);
            binding.Source = ruleValidator;
            binding.ValidatesOnExceptions = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidationRules.Add(DataErrorValidationRule);
            textbox.SetBinding(TextBox.TextProperty, binding);
        }
        /// <summary>
        /// 为TextBox的Text绑定到指定对象的字段提供数据错误模板
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ValidateBinding<T>(this TextBox textbox, T t, string path) where T : System.ComponentModel.IDataErrorInfo
        {
            // The constraint makes sure the source implements IDataErrorInfo, which
            // DataErrorValidationRule reads to find errors.
            Binding binding = new Binding(path);
            binding.Source = t;
            binding.ValidatesOnExceptions = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidationRules.Add(DataErrorValidationRule);
            textbox.SetBinding(TextBox.TextProperty, binding);
        }
        /// <summary>
        /// 为TextBox的Text绑定字段提供自定义错误
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RuleValidator RuleValidatorBinding(TextBox textbox, string path)
        {
            // Returns the new source so the caller can work with the same object the TextBox is
            // bound to.
            RuleValidator ruleValidator = new RuleValidator();
            Binding binding = new Binding(path);
            binding.ValidatesOnExceptions = true;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding.ValidationRules.Add(DataErrorValidationRule);
            binding.Source = ruleValidator;
            textbox.SetBinding(TextBox.TextProperty, binding);
            return ruleValidator;
        }
        /// <summary>
        /// 为2个TextBox的Text绑定字段提供自定义错误规则
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RuleValidator ValidateBinding(TextBox textbox1, string path1, TextBox textbox2, string path2)
        {
            // Both TextBoxes bind to the same returned RuleValidator, so each box's path is read
            // and written on one object.
            RuleValidator ruleValidator = new RuleValidator();
            Binding binding1 = new Binding(path1);
            binding1.ValidatesOnExceptions = true;
            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding1.ValidationRules.Add(DataErrorValidationRule);
            Binding binding2 = new Binding(path2);
            binding1.Source = ruleValidator;
            binding1.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            textbox1.SetBinding(TextBox.TextProperty, binding1);
            binding2.ValidatesOnExceptions = true;
            binding2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            binding2.ValidationRules.Add(DataErrorValidationRule);
            binding2.Source = ruleValidator;
            textbox2.SetBinding(TextBox.TextProperty, binding2);
            return ruleValidator;
        }
        /// <summary>
        /// 单位控件过滤KeyDown事件,输入长度不超过15个字符
        /// </summary>
        public static void cmbUnit_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Precondition: sender must be a ComboBox, or cmb is null when Text is read.
            ComboBox cmb = sender as ComboBox;
            // Backspace always passes, so a box already at the limit can still be shortened.
            if (e.Key == Key.Back)
            {
                return;
            }
            // Once the text has 15 or more characters, every other key is swallowed, including
            // arrows and Delete.
            if (cmb.Text.Length >= 15)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 浮点数字键盘
        /// </summary>
        public static void FloatNumKeys_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Without Shift, only keys in FloatNumKeys get through.
            if (Keyboard.Modifiers != ModifierKeys.Shift)
            {
                if (NumberInputKey.FloatNumKeys.Contains(e.Key))
                {
                    return;
                }
                e.Handled = true;
            }
            else
            {
                // With Shift held, every key is marked handled, whether or not it is in
                // FloatNumKeys.
                if (NumberInputKey.FloatNumKeys.Contains(e.Key))
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// 大于0的浮点数字键盘
        /// </summary>
        public static void FloatGreaterZeroNumKeys_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Shift)
            {
                if (NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
                {
                    return;
                }
                e.Handled = true;
            }
            else
            {
                // With Shift held, keys in FloatNumKeys are blocked first; a key gets through only
                // if it is in FloatGreaterZeroNumKeys and not in FloatNumKeys.
                if (NumberInputKey.FloatNumKeys.Contains(e.Key))
                {
                    e.Handled = true;
                    return;
                }
                if (NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
                {
                    return;
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// 检查名称合法性
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckNameValid(this string fileName)
        {
            bool flag = true;
            // Null, empty and whitespace-only names are rejected before the character check.
            if (string.IsNullOrEmpty(fileName) || fileName.Trim() == "")
            {
                return false;
            }
            // Rejects a name holding any character the platform forbids in file names.
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                return false;
            }
            return flag;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CheckFileName(this string fileName)
        {
            // Null or empty input gives an empty string, never null.
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            char[] fileNameNoChars = Path.GetInvalidFileNameChars();
            string sResultName = "";
            // Keeps each character not in the invalid set, in its original order, so on Windows
            // "a/b" becomes "ab".
            for (int iName = 0; iName < fileName.Length; iName++)
            {
                char CValue = fileName[iName];
                bool bFindFlag = false;
                for (int i = 0; i < fileNameNoChars.Length; i++)
                {
                    if (fileNameNoChars[i] == CValue)
                    {
                        bFindFlag = true;
                        break;
                    }
                }
                if (bFindFlag)
                {
                    continue;
                }
                sResultName = sResultName + CValue;
            }
            return sResultName;
        }
        public static void AddItems<T>(this System.Windows.Controls.ComboBox cb, params T[] values)
        {
            // An empty argument returns early, so existing items stay. Otherwise the call reaches
            // the AddRange extension above, which clears the ComboBox before adding, so values
            // replace the current items.
            if (values.Length == 0)
            {
                return;
            }
            cb.Items.AddRange(values);
        }
        public static void AddShortcutKey(this FrameworkElement frame, ModifierKeys modifierKey, Key key,
            ExecutedRoutedEventHandler executedEventHandler, CanExecuteRoutedEventHandler canExecutedEventHandler = null)
        {
            // Without a real key or an Executed handler no command is created and nothing is
            // registered.
            if (key == Key.None)
            {
                return;
            }
            if (executedEventHandler == null)
            {
                return;
            }
            if (canExecutedEventHandler == null)
            {
                // With no CanExecute handler given, the default one always allows the command.
                canExecutedEventHandler = new CanExecuteRoutedEventHandler(command_CanExecute);
            }
            RoutedUICommand command = new RoutedUICommand();
            // The text doubles as the resource key, for example Control with S gives "ControlS".
            // RemoveShortKey rebuilds this same text to find the command.
            command.Text = modifierKey != ModifierKeys.None ? modifierKey.ToString() + key.ToString() : key.ToString();
            CommandBinding commandBinding = new CommandBinding();
            commandBinding.CanExecute += canExecutedEventHandler;
            commandBinding.Executed += executedEventHandler;
            commandBinding.Command = command;
            KeyBinding keyBinding = new KeyBinding();
            keyBinding.Gesture = modifierKey != ModifierKeys.None ? new KeyGesture(key, modifierKey) : new KeyGesture(key);
            keyBinding.Command = command;
            // The command is stored as a resource on the element, and its CommandBinding and
            // KeyBinding are added to the same element, so the gesture works while focus is within
            // it.
            frame.Resources.Add(command.Text, command);
            frame.CommandBindings.Add(commandBinding);
            frame.InputBindings.Add(keyBinding);
        }
        public static void RemoveShortKey(this FrameworkElement frame, ModifierKeys modifierKey, Key key)
        {
            if (key == Key.None)
            {
                return;
            }

            string sText = modifierKey != ModifierKeys.None ? modifierKey.ToString() + key.ToString() : key.ToString();
            // TryFindResource also searches ancestor elements and application resources, so the
            // command found may belong to another element.
            object obj = frame.TryFindResource(sText);
            if (obj == null)
            {
                return;
            }
            RoutedUICommand command = obj as RoutedUICommand;
            if (command == null)
            {
                return;
            }
            frame.Resources.Remove(sText);
            //移除commandbinding 绑定
            if (frame.CommandBindings != null && frame.CommandBindings.Count > 0)
            {
                foreach (CommandBinding cmd in frame.CommandBindings)
                {
                    if (cmd.Command == command)
                    {
                        // The loop stops right after removing one binding, because going on
                        // enumerating a collection that has just changed would throw.
                        frame.CommandBindings.Remove(cmd);
                        break;
                    }
                }
            }
            if (frame.InputBindings == null || frame.InputBindings.Count <= 0)
            {
                return;
            }
            //移除绑定
            foreach (KeyBinding cmd in frame.InputBindings)
            {
                if (cmd.Command == command)
                {
                    // Only the first KeyBinding found for the command is removed, with the same
                    // break for the same reason.
                    frame.InputBindings.Remove(cmd);
                    break;
                }
            }
        }
        /// <summary>
        /// Default CanExecute handler used by AddShortcutKey: the command is always enabled.
        /// </summary>
        private static void command_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        public static void LoadConfigImage(this System.Windows.Controls.Image image, string imagePath)
        {
            // When no bitmap is returned, the Image keeps its current source and size.
            BitmapImage bitmapImg = ImageNameDefine.GetConfigImageSource(imagePath);
            if (bitmapImg == null)
            {
                return;
            }
            image.Source = bitmapImg;
            // Sizes the control to the bitmap's pixel dimensions.
            image.Height = bitmapImg.PixelHeight;
            image.Width = bitmapImg.PixelWidth;
        }

        /// <summary>
        /// 串口波特率列表（项为 int，调用者按数值选中）
        /// </summary>
        public static void InitBoteRate(System.Windows.Controls.ComboBox cmb)
        {
            // Appends without clearing first, so calling this twice on one ComboBox lists each
            // rate twice.
            foreach (int rate in new int[] { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 })
            {
                cmb.Items.Add(rate);
            }
        }
    }
}
