// Part of the stand-in for the DevExpress GridControl, written for this project: the grid cell
// of a column whose ColumnEdit is a RepositoryItemButtonEdit. While edited it shows a ButtonEdit;
// after a button's handler has run, the editor's text is posted into the cell.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid
{
    class ButtonEditCell : DataGridViewTextBoxCell
    {
        public override Type EditType { get { return typeof(ButtonEditEditingControl); } }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The base text box cell is not called: it expects its own text box editing control.
            ButtonEditEditingControl editor = DataGridView.EditingControl as ButtonEditEditingControl;
            if (editor == null) return;
            editor.Text = initialFormattedValue == null ? string.Empty : initialFormattedValue.ToString();
            editor.EditingControlValueChanged = false;
        }
    }

    class ButtonEditEditingControl : Control, IDataGridViewEditingControl
    {
        ButtonEdit editor;
        string text = string.Empty;

        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        public Cursor EditingPanelCursor { get { return Cursors.Default; } }
        public bool RepositionEditingControlOnValueChange { get { return false; } }

        public override string Text
        {
            get { return editor != null ? editor.Text : text; }
            set { text = value ?? string.Empty; if (editor != null) editor.Text = text; }
        }

        public object EditingControlFormattedValue
        {
            get { return Text; }
            set { Text = value == null ? string.Empty : value.ToString(); }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context) { return Text; }
        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle style) { Font = style.Font; }
        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey) { return !dataGridViewWantsInputKey; }

        // The editor is built for the column being edited, from that column's repository item.
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            DataGridViewColumn column = EditingControlDataGridView.CurrentCell.OwningColumn;
            RepositoryItemButtonEdit item = (RepositoryItemButtonEdit)((GridColumn)column.Tag).ColumnEdit;
            if (editor == null || editor.Properties != item)
            {
                if (editor != null) { Controls.Remove(editor); editor.Dispose(); }
                editor = new ButtonEdit(item) { Dock = DockStyle.Fill, Text = text };
                editor.TextChanged += (s, e) => EditingControlValueChanged = true;
                item.ButtonClick -= Item_ButtonClick;
                item.ButtonClick += Item_ButtonClick;
                Controls.Add(editor);
            }
        }

        // Runs after the column's own ButtonClick handlers: the text they left is posted.
        void Item_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            if (sender != editor || !EditingControlValueChanged) return;
            DataGridView grid = EditingControlDataGridView;
            if (grid.IsCurrentCellInEditMode)
            {
                grid.NotifyCurrentCellDirty(true);
                grid.EndEdit();
            }
            else
            {
                grid.Rows[EditingControlRowIndex].Cells[grid.CurrentCell.ColumnIndex].Value = Text;
            }
        }
    }
}
