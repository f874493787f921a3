// Stand-in for the DevExpress GridView and GridColumn, written for this project. The view puts
// its visible columns on the GridControl's DataGridView, tracks the focused row and raises
// FocusedRowChanged and CellValueChanged. A row handle is the row's index in the view.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ScrollVisibility { Auto, Never }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }
        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle; Column = column; Value = value;
        }
        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public GridControl GridControl { get; set; }
        internal abstract void Bind(object dataSource);
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    public class GridColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// Visible and VisibleIndex are separate here and only both together show a column; in
        /// DevExpress a column is visible exactly when its VisibleIndex is zero or more, and
        /// setting either one changes the other.
        /// </summary>
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Views.Base;

    public class GridOptionsSelection { public bool MultiSelect { get; set; } }
    public class GridOptionsView { public bool ShowGroupPanel { get; set; } = true; }
    public class GridOptionsFind { public bool AllowFindPanel { get; set; } = true; }

    public class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowFilterIncrementalSearch { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool AllowMultiSelectInCheckedFilterPopup { get; set; } = true;
        public bool ShowAllTableValuesInCheckedFilterPopup { get; set; } = true;
    }

    public class GridView : BaseView
    {
        const int InvalidRowHandle = int.MinValue;

        DataGridView grid;
        int focusedRowHandle = InvalidRowHandle;
        bool binding;

        /// <summary>
        /// A column added to this list shows only at the next Bind, that is, when DataSource or
        /// MainView is set; DevExpress's column collection updates the view as it changes.
        /// </summary>
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public ScrollVisibility VertScrollVisibility { get; set; }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CellValueChangedEventHandler CellValueChanged;

        internal override void Bind(object dataSource)
        {
            if (grid == null)
            {
                grid = GridControl.Grid;
                grid.CurrentCellChanged += (s, e) => { if (!binding) UpdateFocusedRow(); };
                grid.CellValueChanged += Grid_CellValueChanged;
                grid.DataError += (s, e) => e.ThrowException = false;
            }

            binding = true;
            try
            {
                grid.DataSource = null;
                grid.Columns.Clear();
                grid.MultiSelect = OptionsSelection.MultiSelect;
                if (dataSource != null)
                {
                    foreach (GridColumn column in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                    {
                        grid.Columns.Add(CreateGridColumn(column));
                    }
                    grid.DataSource = dataSource;
                }
            }
            finally
            {
                binding = false;
            }
            // A newly bound grid focuses its first row.
            if (grid.Rows.Count > 0) FocusRow(0); else UpdateFocusedRow();
        }

        DataGridViewColumn CreateGridColumn(GridColumn column)
        {
            DataGridViewColumn result;
            RepositoryItemComboBox combo = column.ColumnEdit as RepositoryItemComboBox;
            if (combo != null)
            {
                DataGridViewComboBoxColumn comboColumn = new DataGridViewComboBoxColumn { FlatStyle = FlatStyle.Flat };
                comboColumn.Items.AddRange(combo.Items.ToArray());
                result = comboColumn;
            }
            else if (column.ColumnEdit is RepositoryItemButtonEdit)
            {
                result = new DataGridViewColumn(new ButtonEditCell());
            }
            else
            {
                result = new DataGridViewTextBoxColumn();
            }
            result.Name = column.FieldName;
            result.DataPropertyName = column.FieldName;
            result.HeaderText = column.Caption ?? column.FieldName;
            result.Width = column.Width;
            result.ReadOnly = !column.OptionsColumn.AllowEdit;
            result.Tag = column;
            return result;
        }

        void FocusRow(int rowHandle)
        {
            DataGridViewCell cell = grid.Rows[rowHandle].Cells.Cast<DataGridViewCell>().FirstOrDefault(c => c.Visible);
            if (cell != null)
            {
                binding = true;
                try { grid.CurrentCell = cell; } finally { binding = false; }
                grid.Rows[rowHandle].Selected = true;
            }
            UpdateFocusedRow(true);
        }

        void UpdateFocusedRow(bool always = false)
        {
            int handle = grid.CurrentCell != null ? grid.CurrentCell.RowIndex : InvalidRowHandle;
            if (handle == focusedRowHandle && !always) return;
            int previous = focusedRowHandle;
            focusedRowHandle = handle;
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(previous, handle));
        }

        void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (binding || e.RowIndex < 0 || e.ColumnIndex < 0) return;
            DataRowView row = GetRow(e.RowIndex) as DataRowView;
            // Commit the pending edit so the value is in the row before handlers read it.
            if (row != null && row.IsEdit) row.EndEdit();

            GridColumn column = grid.Columns[e.ColumnIndex].Tag as GridColumn;
            RepositoryItemComboBox combo = column != null ? column.ColumnEdit as RepositoryItemComboBox : null;
            if (combo != null) combo.RaiseSelectedIndexChanged(grid);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, column, grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value));
        }

        public object GetRow(int rowHandle)
        {
            if (grid == null || rowHandle < 0 || rowHandle >= grid.Rows.Count) return null;
            return grid.Rows[rowHandle].DataBoundItem;
        }

        public int[] GetSelectedRows()
        {
            if (grid == null) return new int[0];
            int[] selected = grid.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray();
            if (selected.Length == 0 && focusedRowHandle >= 0) selected = new[] { focusedRowHandle };
            return selected;
        }

        // Adds an empty row to the bound table and focuses it, ready to be edited.
        public void AddNewRow()
        {
            DataTable table = GridControl.DataSource as DataTable;
            DataView view = GridControl.DataSource as DataView;
            if (table == null && view != null) table = view.Table;
            if (table == null) return;
            // The row goes straight into the table and takes an ordinary row handle, its index,
            // while in DevExpress the added row has the special new-item row handle until its edit
            // is ended. A source that is neither a DataTable nor a DataView gets no row here.
            table.Rows.Add(table.NewRow());
            FocusRow(grid.Rows.Count - 1);
        }
    }
}
