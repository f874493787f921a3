// Stand-in for the DevExpress TextEdit and its RepositoryItemTextEdit properties, written for
// this project. It is a WinForms TextBox; the properties pass their values to it.
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        public TextEdit() { Properties = new RepositoryItemTextEdit(this); }

        public RepositoryItemTextEdit Properties { get; }

        /// <summary>
        /// EditValue here always reads back as a string, with null as an empty one, unlike
        /// DevExpress, which keeps the object that was set.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        readonly TextBox owner;

        public RepositoryItemTextEdit(TextBox owner) { this.owner = owner; }

        public bool UseSystemPasswordChar
        {
            get { return owner.UseSystemPasswordChar; }
            set { owner.UseSystemPasswordChar = value; }
        }

        public int MaxLength
        {
            get { return owner.MaxLength; }
            set { owner.MaxLength = value; }
        }

        public CharacterCasing CharacterCasing
        {
            get { return owner.CharacterCasing; }
            set { owner.CharacterCasing = value; }
        }

        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }
    }
}
