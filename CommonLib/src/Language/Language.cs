using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace CommonLib.Language
{
    /// <summary>
    /// One user-interface language: a clsLangMembers instance (English by default, or with its
    /// fields overwritten from a language file) and the lookups the forms use.
    /// Field names are &lt;Area&gt;_&lt;Form&gt;_&lt;Section&gt;_&lt;n&gt;_&lt;m&gt;_&lt;Key&gt;; the key starts at
    /// token clsLangMembers.NameRulerCt (1-based) and may itself hold '_'.
    /// ApplyMessage looks a key up by itself; ApplyControls matches the form name and the control name.
    /// An empty string means "no text", so callers keep their built-in English.
    /// </summary>
    public class Language
    {
        /// <summary>Name shown in the language list, e.g. "English".</summary>
        public string Name;
        /// <summary>The text table this language reads from.</summary>
        public clsLangMembers Members;

        // key -> text (first field with that key wins)
        private Dictionary<string, string> _messages = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // form name -> (key -> text)
        private Dictionary<string, Dictionary<string, string>> _forms = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Form token of the buttons shared by every form (OK, Cancel, Yes, No ...).
        /// </summary>
        private const string CommonFormName = "FORM";

        public Language(string name) : this(name, new clsLangMembers())
        {
        }

        public Language(string name, clsLangMembers members)
        {
            Name = name;
            Members = members;
            BuildTables();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Reads a language file: one "FieldName=Text" per line over the English table. Lines whose
        /// field name clsLangMembers does not have are skipped; "\n" in a text stands for a line break.
        /// </summary>
        public static Language FromFile(string fileName)
        {
            clsLangMembers members = new clsLangMembers();
            Type t = typeof(clsLangMembers);
            foreach (string line in File.ReadAllLines(fileName, Encoding.UTF8))
            {
                int pos = line.IndexOf('=');
                if (pos <= 0) continue;
                FieldInfo fi = t.GetField(line.Substring(0, pos).Trim(), BindingFlags.Public | BindingFlags.Instance);
                if (fi == null || fi.FieldType != typeof(string)) continue;
                fi.SetValue(members, line.Substring(pos + 1).Replace("\\n", "\n"));
            }
            return new Language(Path.GetFileNameWithoutExtension(fileName), members);
        }

        /// <summary>
        /// Splits every string field of Members into form and key, and fills the two lookups.
        /// </summary>
        private void BuildTables()
        {
            _messages.Clear();
            _forms.Clear();
            int keyToken = clsLangMembers.NameRulerCt - 1;
            foreach (FieldInfo fi in typeof(clsLangMembers).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (fi.FieldType != typeof(string)) continue;
                string[] tokens = fi.Name.Split('_');
                if (tokens.Length <= keyToken) continue;
                string key = string.Join("_", tokens, keyToken, tokens.Length - keyToken);
                string form = tokens[1];
                string text = (string)fi.GetValue(Members);
                if (text == null) text = "";

                if (!_messages.ContainsKey(key))
                    _messages.Add(key, text);

                Dictionary<string, string> formTable;
                if (!_forms.TryGetValue(form, out formTable))
                {
                    formTable = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    _forms.Add(form, formTable);
                }
                if (!formTable.ContainsKey(key))
                    formTable.Add(key, text);
            }
        }

        /// <summary>
        /// Text of the message key, e.g. "Msg_CPFMissing" or "Fabric_Heavy"; "" when there is none.
        /// </summary>
        public string ApplyMessage(string key)
        {
            string text;
            if (key != null && _messages.TryGetValue(key, out text))
                return text;
            return "";
        }

        /// <summary>
        /// Sets the text of the form (or user control) and of every control, menu and tool strip
        /// item in it whose name has an entry for this form; shared buttons come from the common
        /// "FORM" entries. Controls without a (non-empty) entry keep their text.
        /// </summary>
        public void ApplyControls(Control ctrl)
        {
            if (ctrl == null) return;
            string formName = string.IsNullOrEmpty(ctrl.Name) ? ctrl.GetType().Name : ctrl.Name;
            Dictionary<string, string> formTable;
            if (!_forms.TryGetValue(formName, out formTable) && !_forms.TryGetValue(ctrl.GetType().Name, out formTable))
                formTable = null;

            string text = FindText(formTable, formName);
            if (text == "") text = FindText(formTable, ctrl.GetType().Name);
            if (text != "") ctrl.Text = text;

            ApplyChildren(ctrl, formTable);
        }

        private void ApplyChildren(Control parent, Dictionary<string, string> formTable)
        {
            foreach (Control child in parent.Controls)
            {
                string text = FindText(formTable, child.Name);
                if (text != "") child.Text = text;

                ToolStrip strip = child as ToolStrip;
                if (strip != null)
                    ApplyItems(strip.Items, formTable);

                ApplyChildren(child, formTable);
            }
            if (parent.ContextMenuStrip != null)
                ApplyItems(parent.ContextMenuStrip.Items, formTable);
        }

        private void ApplyItems(ToolStripItemCollection items, Dictionary<string, string> formTable)
        {
            foreach (ToolStripItem item in items)
            {
                string text = FindText(formTable, item.Name);
                if (text != "") item.Text = text;

                ToolStripDropDownItem dropDown = item as ToolStripDropDownItem;
                if (dropDown != null && dropDown.HasDropDownItems)
                    ApplyItems(dropDown.DropDownItems, formTable);
            }
        }

        /// <summary>
        /// Text for one control name: the form's own entry first, then the shared one.
        /// </summary>
        private string FindText(Dictionary<string, string> formTable, string name)
        {
            if (string.IsNullOrEmpty(name)) return "";
            string text;
            if (formTable != null && formTable.TryGetValue(name, out text) && !string.IsNullOrEmpty(text))
                return text;
            Dictionary<string, string> common;
            if (_forms.TryGetValue(CommonFormName, out common) && common.TryGetValue(name, out text) && text != null)
                return text;
            return "";
        }
    }
}
