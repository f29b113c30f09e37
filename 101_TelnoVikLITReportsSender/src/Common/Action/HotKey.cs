/*
 * Holds a key plus exact modifier flags. Accept compares them with a KeyEventArgs. ToString gives
 * text such as "Ctrl+Shift+F5". ToShortcut converts the combination to a WinForms Shortcut value
 * by building the enum member name and looking it up among Shortcut's fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using JetBrains.Annotations;

namespace TelnoVik.LIT.ReportsSender.Common.Action
{
    public class HotKey
    {
        private readonly Keys key;
        private readonly bool alt;
        private readonly bool control;
        private readonly bool shift;

        public HotKey(Keys key, bool alt, bool control, bool shift)
        {
            this.key = key;
            this.alt = alt;
            this.control = control;
            this.shift = shift;
        }

        public HotKey(Keys key)
            : this(key, false, false, false)
        {
        }

        /// <summary>
        /// This overload sets only the Ctrl flag.
        /// </summary>
        public HotKey(Keys keys, bool control)
            : this(keys, false, control, false)
        {
        }

        public bool Accept(KeyEventArgs keyEventArgs)
        {
            // All four parts must match exactly, so a Ctrl+S hot key rejects Ctrl+Shift+S.
            return key == keyEventArgs.KeyCode && alt == keyEventArgs.Alt && control == keyEventArgs.Control && shift == keyEventArgs.Shift;
        }

        [NotNull]
        public Shortcut ToShortcut()
        {
            // Insert and Delete are mapped by hand because their Keys names ("Insert", "Delete")
            // differ from the Shortcut names ("Ins", "Del"). Alt is ignored for these keys.
            if (key == Keys.Insert)
            {
                // With both Ctrl and Shift, Ctrl wins: Ctrl+Shift+Insert gives CtrlIns. Delete
                // follows the same rule.
                if (Control)
                    return Shortcut.CtrlIns;
                if (Shift)
                    return Shortcut.ShiftIns;
                return Shortcut.Ins;
            }
            if (key == Keys.Delete)
            {
                if (Control)
                    return Shortcut.CtrlDel;
                if (Shift)
                    return Shortcut.ShiftDel;
                return Shortcut.Del;
            }
            // Builds a name such as "CtrlShiftF5" from the parts in Ctrl, Alt, Shift, key order,
            // matching how Shortcut members are named.
            var strShortcut = string.Join(string.Empty, ToStrings(this));
            if (key >= Keys.D0 && key <= Keys.D9)
                strShortcut = strShortcut.Substring(0, strShortcut.Length - 2) + (key - Keys.D0);
            foreach (var fieldInfo in shorcutValues)
                if (fieldInfo.Name == strShortcut)
                    return (Shortcut)fieldInfo.GetRawConstantValue();
            // Thrown for any combination with no Shortcut member of the same name.
            throw new HotKeyToShortcutTransformException(ToString());
        }

        public override string ToString()
        {
            return string.Join("+", ToStrings(this));
        }

        public Keys Key => key;

        public bool Alt => alt;

        public bool Control => control;

        public bool Shift => shift;

        [NotNull]
        private static string[] ToStrings(HotKey hotKey)
        {
            var result = new List<string>();
            if (hotKey.Control)
                result.Add("Ctrl");
            if (hotKey.Alt)
                result.Add("Alt");
            if (hotKey.Shift)
                result.Add("Shift");
            result.Add(hotKey.Key.ToString());
            return result.ToArray();
        }

        /// <summary>
        /// Shortcut's public static fields are its enum members; they are reflected once and reused
        /// by every ToShortcut call.
        /// </summary>
        private static readonly FieldInfo[] shorcutValues = typeof(Shortcut).GetFields(BindingFlags.Static | BindingFlags.Public);
    }

    public class HotKeyToShortcutTransformException : ApplicationException
    {
        public HotKeyToShortcutTransformException(string hotKey)
            : base("Горячая клавиша " + hotKey + " не может быть преобразована в сочетание клавиш.")
        {
        }
    }
}
