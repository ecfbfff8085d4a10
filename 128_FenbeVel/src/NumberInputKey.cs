/*
 * Defines four fixed sets of WPF keys for limiting numeric input: float or integer, each with and
 * without negative values. The static constructor fills all four lists once, before the class is
 * first used. Every set holds the top-row and keypad digits plus editing and navigation keys
 * (Delete, Back, Return, Tab, Left, Right). The float sets add both period keys. The signed sets
 * add both minus keys. Only the float sets include ImeProcessed. A caller tests a pressed key for
 * membership, usually with Contains, and blocks keys that are not listed. The lists are public
 * static fields, so every caller shares the same instances.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;

namespace FenbeVel
{
    /// <summary>
    /// 输入限制
    /// </summary>
    public class NumberInputKey
    {
        /// <summary>
        /// 浮点数(可为负数)允许的按键集合
        /// </summary>
        public static List<Key> FloatNumKeys;
        /// <summary>
        /// 大于0的浮点数允许的按键集合
        /// </summary>
        public static List<Key> FloatGreaterZeroNumKeys;
        /// <summary>
        /// 整数(可为负数)允许的按键集合
        /// </summary>
        public static List<Key> IntNumKeys;
        /// <summary>
        /// 大于0的整数允许的按键集合
        /// </summary>
        public static List<Key> IntGreaterZeroNumKeys;

        static NumberInputKey()
        {
            #region 浮点数、可为负数
            // This set holds 31 keys: 20 digit keys, 5 editing and navigation keys, 2 period keys,
            // 2 minus keys, and ImeProcessed. Membership is tested on the Key value alone, so
            // modifier state such as Shift is not part of the check.
            FloatNumKeys = new List<Key>();
            // 数字键
            FloatNumKeys.Add(Key.D0);
            FloatNumKeys.Add(Key.D1);
            FloatNumKeys.Add(Key.D2);
            FloatNumKeys.Add(Key.D3);
            FloatNumKeys.Add(Key.D4);
            FloatNumKeys.Add(Key.D5);
            FloatNumKeys.Add(Key.D6);
            FloatNumKeys.Add(Key.D7);
            FloatNumKeys.Add(Key.D8);
            FloatNumKeys.Add(Key.D9);
            // 小键盘数字键
            FloatNumKeys.Add(Key.NumPad0);
            FloatNumKeys.Add(Key.NumPad1);
            FloatNumKeys.Add(Key.NumPad2);
            FloatNumKeys.Add(Key.NumPad3);
            FloatNumKeys.Add(Key.NumPad4);
            FloatNumKeys.Add(Key.NumPad5);
            FloatNumKeys.Add(Key.NumPad6);
            FloatNumKeys.Add(Key.NumPad7);
            FloatNumKeys.Add(Key.NumPad8);
            FloatNumKeys.Add(Key.NumPad9);
            FloatNumKeys.Add(Key.Delete);
            FloatNumKeys.Add(Key.Decimal);// 小键盘上的小数点
            FloatNumKeys.Add(Key.Back);
            FloatNumKeys.Add(Key.Return);
            FloatNumKeys.Add(Key.Tab);
            FloatNumKeys.Add(Key.OemPeriod);
            FloatNumKeys.Add(Key.Right);
            FloatNumKeys.Add(Key.Left);
            FloatNumKeys.Add(Key.OemMinus);
            FloatNumKeys.Add(Key.Subtract);// 小键盘上的减号
            // ImeProcessed is the Key that WPF reports while an input method editor is handling a
            // keystroke. Allowing it keeps digits entered through an IME from being blocked.
            FloatNumKeys.Add(Key.ImeProcessed);
            #endregion

            #region 浮点数、大于0
            // This set matches the signed float set but leaves out OemMinus and Subtract, giving
            // 29 keys. D0 and NumPad0 are still allowed, so this list limits which keys can be
            // typed, not whether the final value is above zero.
            FloatGreaterZeroNumKeys = new List<Key>();
            // 数字键
            FloatGreaterZeroNumKeys.Add(Key.D0);
            FloatGreaterZeroNumKeys.Add(Key.D1);
            FloatGreaterZeroNumKeys.Add(Key.D2);
            FloatGreaterZeroNumKeys.Add(Key.D3);
            FloatGreaterZeroNumKeys.Add(Key.D4);
            FloatGreaterZeroNumKeys.Add(Key.D5);
            FloatGreaterZeroNumKeys.Add(Key.D6);
            FloatGreaterZeroNumKeys.Add(Key.D7);
            FloatGreaterZeroNumKeys.Add(Key.D8);
            FloatGreaterZeroNumKeys.Add(Key.D9);
            // 小键盘数字键
            FloatGreaterZeroNumKeys.Add(Key.NumPad0);
            FloatGreaterZeroNumKeys.Add(Key.NumPad1);
            FloatGreaterZeroNumKeys.Add(Key.NumPad2);
            FloatGreaterZeroNumKeys.Add(Key.NumPad3);
            FloatGreaterZeroNumKeys.Add(Key.NumPad4);
            FloatGreaterZeroNumKeys.Add(Key.NumPad5);
            FloatGreaterZeroNumKeys.Add(Key.NumPad6);
            FloatGreaterZeroNumKeys.Add(Key.NumPad7);
            FloatGreaterZeroNumKeys.Add(Key.NumPad8);
            FloatGreaterZeroNumKeys.Add(Key.NumPad9);
            FloatGreaterZeroNumKeys.Add(Key.Delete);
            FloatGreaterZeroNumKeys.Add(Key.Decimal);// 小键盘上的小数点
            FloatGreaterZeroNumKeys.Add(Key.Back);
            FloatGreaterZeroNumKeys.Add(Key.Return);
            FloatGreaterZeroNumKeys.Add(Key.Tab);
            FloatGreaterZeroNumKeys.Add(Key.OemPeriod);
            FloatGreaterZeroNumKeys.Add(Key.Right);
            FloatGreaterZeroNumKeys.Add(Key.Left);
            // Without ImeProcessed, keystrokes routed through an input method editor would be
            // rejected by a caller that checks this list.
            FloatGreaterZeroNumKeys.Add(Key.ImeProcessed);
            #endregion

            #region 整数、可为负数
            // This set drops both period keys and ImeProcessed from the signed float set, leaving
            // 28 keys. A decimal point cannot be typed, but a minus sign can still go at any
            // position.
            IntNumKeys = new List<Key>();
            // 数字键
            IntNumKeys.Add(Key.D0);
            IntNumKeys.Add(Key.D1);
            IntNumKeys.Add(Key.D2);
            IntNumKeys.Add(Key.D3);
            IntNumKeys.Add(Key.D4);
            IntNumKeys.Add(Key.D5);
            IntNumKeys.Add(Key.D6);
            IntNumKeys.Add(Key.D7);
            IntNumKeys.Add(Key.D8);
            IntNumKeys.Add(Key.D9);
            // 小键盘数字键
            IntNumKeys.Add(Key.NumPad0);
            IntNumKeys.Add(Key.NumPad1);
            IntNumKeys.Add(Key.NumPad2);
            IntNumKeys.Add(Key.NumPad3);
            IntNumKeys.Add(Key.NumPad4);
            IntNumKeys.Add(Key.NumPad5);
            IntNumKeys.Add(Key.NumPad6);
            IntNumKeys.Add(Key.NumPad7);
            IntNumKeys.Add(Key.NumPad8);
            IntNumKeys.Add(Key.NumPad9);
            IntNumKeys.Add(Key.Delete);
            IntNumKeys.Add(Key.Back);
            IntNumKeys.Add(Key.Return);
            IntNumKeys.Add(Key.Tab);
            IntNumKeys.Add(Key.Right);
            IntNumKeys.Add(Key.Left);
            // Both minus keys are allowed here: the top-row OemMinus and the keypad Subtract.
            IntNumKeys.Add(Key.OemMinus);
            IntNumKeys.Add(Key.Subtract);// 小键盘上的减号
            #endregion

            #region 整数、大于0
            // This is the smallest set, with 26 keys: digits plus Delete, Back, Return, Tab, Left
            // and Right. It has no period, minus or ImeProcessed key. As with the positive float
            // set, the zero keys remain, so a value of zero has to be rejected by a separate check
            // on the parsed number.
            IntGreaterZeroNumKeys = new List<Key>();
            // 数字键
            IntGreaterZeroNumKeys.Add(Key.D0);
            IntGreaterZeroNumKeys.Add(Key.D1);
            IntGreaterZeroNumKeys.Add(Key.D2);
            IntGreaterZeroNumKeys.Add(Key.D3);
            IntGreaterZeroNumKeys.Add(Key.D4);
            IntGreaterZeroNumKeys.Add(Key.D5);
            IntGreaterZeroNumKeys.Add(Key.D6);
            IntGreaterZeroNumKeys.Add(Key.D7);
            IntGreaterZeroNumKeys.Add(Key.D8);
            IntGreaterZeroNumKeys.Add(Key.D9);
            // 小键盘数字键
            IntGreaterZeroNumKeys.Add(Key.NumPad0);
            IntGreaterZeroNumKeys.Add(Key.NumPad1);
            IntGreaterZeroNumKeys.Add(Key.NumPad2);
            IntGreaterZeroNumKeys.Add(Key.NumPad3);
            IntGreaterZeroNumKeys.Add(Key.NumPad4);
            IntGreaterZeroNumKeys.Add(Key.NumPad5);
            IntGreaterZeroNumKeys.Add(Key.NumPad6);
            IntGreaterZeroNumKeys.Add(Key.NumPad7);
            IntGreaterZeroNumKeys.Add(Key.NumPad8);
            IntGreaterZeroNumKeys.Add(Key.NumPad9);
            IntGreaterZeroNumKeys.Add(Key.Delete);
            IntGreaterZeroNumKeys.Add(Key.Back);
            IntGreaterZeroNumKeys.Add(Key.Return);
            IntGreaterZeroNumKeys.Add(Key.Tab);
            IntGreaterZeroNumKeys.Add(Key.Right);
            IntGreaterZeroNumKeys.Add(Key.Left);
            #endregion
        }
    }
}
