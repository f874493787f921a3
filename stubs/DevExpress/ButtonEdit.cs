// Stand-in for the DevExpress ButtonEdit, written for this project: a text box with the
// buttons of a RepositoryItemButtonEdit beside it. Pressing one raises the item's ButtonClick
// with this editor as sender.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class ButtonEdit : UserControl
    {
        readonly TextBox textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None };

        public ButtonEdit() : this(new RepositoryItemButtonEdit()) { }

        internal ButtonEdit(RepositoryItemButtonEdit properties)
        {
            Properties = properties;
            textBox.ReadOnly = properties.ReadOnly;
            textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(textBox);
            foreach (EditorButton editorButton in properties.Buttons)
            {
                if (!editorButton.Visible) continue;
                EditorButton pressed = editorButton;
                Button button = new Button { Text = pressed.DisplayText, Dock = DockStyle.Right, Width = 24, Enabled = pressed.Enabled };
                button.Click += (s, e) => OnButtonPressed(pressed);
                Controls.Add(button);
            }
        }

        public RepositoryItemButtonEdit Properties { get; }

        public override string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? string.Empty; }
        }

        protected virtual void OnButtonPressed(EditorButton button)
        {
            Properties.RaiseButtonClick(this, button);
        }
    }
}
