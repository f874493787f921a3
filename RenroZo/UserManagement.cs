/*
 * Manages application users in two panes: a user grid on the left and, for the focused user, an
 * editable ID, a password box and a root-path grid on the right. The constructor does not fill the
 * user grid; LoadAllUserIDs is public and does that, and the handlers call it again after an add,
 * delete or ID change. Focusing a user row sets selectedUserIndex and calls LoadUserInformation,
 * which in turn calls LoadUserRootPaths. Every later ID, password or root-path edit is sent to
 * DBManager keyed by selectedUserIndex, so that field must match the focused user before any of
 * them runs. Grid rows carry database indexes as strings, which the handlers parse back to ints.
 */
#region namespace
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Core;
using VelvaTra;
using System.IO;
#endregion

namespace RenroZo
{
    /// <summary>
    /// Settings panel with the user list on the left and the selected user's ID, password and root
    /// folders on the right. Every edit is written straight through the shared DBManager.
    /// </summary>
    public class UserManagement : UserControl
    {
        #region Local Variables
        /// <summary>
        /// Set once in InitializeMyComponent and used by every load method and handler for all
        /// reads and writes.
        /// </summary>
        DBManager dbManager;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first: it creates repositoryItemComboBox_permissions, which
        /// InitializeMyComponent fills with items.
        /// </summary>
        public UserManagement()
        {
            InitializeComponent();
            InitializeMyComponent();
        }
        #endregion

        #region Initialize Method
        private void InitializeMyComponent()
        {
            // Taken from DBManager.Instance, so this control works on the same object as any other
            // code that reads that property.
            dbManager = DBManager.Instance;

            #region Add items into comboBox
            // The chosen text is passed as-is to Users_UpdateRootPath and Users_InsertNewRootPath.
            // Renaming these items changes the permission values written to the database.
            repositoryItemComboBox_permissions.Items.Add("Deny");
            repositoryItemComboBox_permissions.Items.Add("Read Only");
            repositoryItemComboBox_permissions.Items.Add("Read/Write");
            #endregion
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// load all user id from database and show it on the user table
        /// </summary>
        /// <returns></returns>
        public bool LoadAllUserIDs()
        {
            try
            {
                // Every call builds a new DataTable from this array, so nothing from the earlier
                // binding is reused.
                VelvaTraUser[] userList = dbManager.Users_SelectAllUserIDs();

                // A null or empty result unbinds the grid, leaving it blank.
                if (userList != null && userList.Length > 0)
                {
                    DataTable dt = new DataTable();
                    // These column names must match the FieldName of the gridView1 columns and the
                    // view["index"] lookups in the handlers. The columns are untyped, so they hold
                    // strings.
                    dt.Columns.Add("index");
                    dt.Columns.Add("userID");

                    // One row per user, in the order the array returns them. userIndex is the key
                    // the handlers parse back, and id is the only visible column.
                    for (int ix = 0; ix < userList.Length; ix++)
                    {
                        DataRow dr = dt.NewRow();
                        dr["index"] = userList[ix].userIndex;
                        dr["userID"] = userList[ix].id;
                        dt.Rows.Add(dr);
                    }

                    gridControl_users.DataSource = dt;
                }
                else
                {
                    gridControl_users.DataSource = null;
                }

                // Returns true even when there are no users. It returns false only when an
                // exception was swallowed.
                return true;
            }
            catch (Exception)
            {
                // The grid is emptied rather than left showing users that may be gone.
                gridControl_users.DataSource = null;
            }

            // Reached only from the catch block.
            return false;
        }
        private bool LoadUserRootPaths(int userIndex)
        {
            try
            {
                // The result is read for the given user only. The same method is reached with -1
                // when LoadUserInformation clears the fields.
                VelvaTraUser[] userRootPaths = dbManager.Users_SelectUserRootPath(userIndex);

                // The table is built before the empty check so the grid always has the three
                // columns. The blank row added below needs them.
                DataTable dt = new DataTable();
                dt.Columns.Add("index");
                dt.Columns.Add("permission");
                dt.Columns.Add("rootPath");

                if (userRootPaths != null && userRootPaths.Length > 0)
                {
                    for (int ix = 0; ix < userRootPaths.Length; ix++)
                    {
                        DataRow dr = dt.NewRow();
                        // rootPathIndex goes into "index", and gridView2_CellValueChanged parses
                        // it to choose update over insert. For example, a record with index 12 is
                        // stored as "12", so edits to that row update record 12.
                        dr["index"] = userRootPaths[ix].rootPathIndex;
                        // The stored permission text is shown as is in the combo-box column and
                        // sent back unchanged on the next edit of the row.
                        dr["permission"] = userRootPaths[ix].rootPath.Permission;
                        dr["rootPath"] = userRootPaths[ix].rootPath.path;
                        dt.Rows.Add(dr);
                    }

                    gridControl_userRootPathList.DataSource = dt;
                }
                else
                {
                    gridControl_userRootPathList.DataSource = dt;
                    // With no root paths, a blank row is offered so the first path can be entered.
                    // Its "index" stays empty, which gridView2_CellValueChanged treats as an
                    // insert.
                    gridView2.AddNewRow();
                }

                return true;
            }
            catch (Exception)
            {
                // The grid is emptied rather than left showing another user's root paths.
                gridControl_userRootPathList.DataSource = null;
            }

            // Reached only from the catch block.
            return false;
        }
        /// <summary>
        /// userIndex -1 clears the fields. The stored password is never read back, so the password
        /// box always starts empty.
        /// </summary>
        private bool LoadUserInformation(int userIndex)
        {
            try
            {
                // -1 is the no-selection value that the delete handler passes in.
                if (userIndex != -1)
                {
                    // The ID is read from the database by index rather than copied from the grid
                    // row, so the box shows the stored value.
                    textEdit_userID.Text = dbManager.Users_SelectUserIDAt(userIndex);
                    textEdit_password.Text = string.Empty;
                }
                else
                {
                    textEdit_userID.Text = string.Empty;
                    textEdit_password.Text = string.Empty;
                }

                // Runs for -1 as well, so the root-path grid is rebuilt even when the fields are
                // cleared. Its result is not checked, because LoadUserRootPaths handles its own
                // exceptions and returns false itself.
                LoadUserRootPaths(userIndex);

                return true;
            }
            catch (Exception)
            {
                
            }

            // Reached only if the ID lookup or a text assignment threw, so the boxes may hold
            // partly updated values.
            return false;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Edits are written when they happen, so there is nothing pending here and this always
        /// returns true.
        /// </summary>
        public bool Save()
        {
            return true;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Holds -1 while no user is selected. It is set on focus change and reset after a delete.
        /// </summary>
        int selectedUserIndex = -1;
        /// <summary>
        /// The user grid allows multi-select, but only the focused row decides which user the right
        /// pane shows and edits.
        /// </summary>
        private void gridView1_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            DataRowView view = (DataRowView)gridView1.GetRow(e.FocusedRowHandle);
            // Focus moved to no data row, so the current selection is kept.
            if (view == null)
            {
                return;
            }

            // "index" is held as a string in the DataTable, hence the parse.
            selectedUserIndex = int.Parse(view["index"].ToString());
            LoadUserInformation(selectedUserIndex);
        }
        private void simpleButton_addNewUser_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Dispatches on the button Tag values set in InitializeComponent: "delete" and "add" (the
        /// button captioned New). Any other tag matches no case and does nothing.
        /// </summary>
        private void windowsUIButtonPanel_userManagementButtons_ButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            string tag = e.Button.Properties.Tag.ToString();

            switch (tag)
            {
                case "add":
                    // Filling the split panel covers the user list until Add or Cancel hides it
                    // again.
                    panel_addNewUser.Dock = DockStyle.Fill;
                    panel_addNewUser.Visible = true;
                    break;
                case "delete":
                    // Each handle is resolved to its user index before LoadAllUserIDs rebinds the
                    // grid. Handles would not point at the same rows after the reload.
                    int[] selectedRows = gridView1.GetSelectedRows();

                    if (selectedRows != null && selectedRows.Length > 0)
                    {
                        if (MessageBox.Show(Properties.Resources.User_Delete_Confirm, string.Empty, MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            // Users are deleted one at a time, using the indexes read from the
                            // rows captured before the dialog.
                            for (int ix = 0; ix < selectedRows.Length; ix++)
                            {
                                DataRowView view = (DataRowView)gridView1.GetRow(selectedRows[ix]);
                                int userIndex = int.Parse(view["index"].ToString());

                                // Root paths are removed only when the user row itself was
                                // deleted.
                                if (dbManager.Users_DeleteUser(userIndex))
                                {
                                    dbManager.Users_DeleteUserRootPath(userIndex);
                                }
                            }

                            MessageBox.Show(Properties.Resources.User_Deletion_Succeed);
                            // Rebinds the user grid so deleted users disappear.
                            LoadAllUserIDs();
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.User_Delete_Empty);
                    }

                    // Runs on both paths, including when nothing was selected, so the detail panel
                    // never shows a deleted user.
                    selectedUserIndex = -1;
                    LoadUserInformation(selectedUserIndex);
                    break;
            }
        }
        /// <summary>
        /// Handles the Add and Cancel buttons of panel_addNewUser, matched by their "add" and
        /// "cancel" tags.
        /// </summary>
        private void windowsUIButtonPanel_addNewUser_ButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            string tag = e.Button.Properties.Tag.ToString();

            switch (tag)
            {
                case "add":
                    // If either field is empty, nothing happens and no message is shown.
                    if (textEdit_newUserID.Text.Length > 0 && textEdit_newUserPW.Text.Length > 0)
                    {
                        // The ID and password are passed exactly as typed; the KeyPress filter on
                        // the ID box limits which characters can reach here.
                        if (dbManager.Users_InsertNewUser(textEdit_newUserID.Text, textEdit_newUserPW.Text))
                        {
                            MessageBox.Show(Properties.Resources.Add_User_Succeed);
                            // The fields are cleared only on success, so a failed add can be
                            // retried without retyping.
                            textEdit_newUserID.Text = string.Empty;
                            textEdit_newUserPW.Text = string.Empty;
                            LoadAllUserIDs();
                            // Only Visible is reset. Dock stays Fill, and the "add" case of the
                            // user-list buttons sets it again anyway.
                            panel_addNewUser.Visible = false;
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Add_User_Failed);
                        }
                    }
                    break;
                case "cancel":
                    // Unlike a failed add, Cancel discards what was typed.
                    textEdit_newUserID.Text = string.Empty;
                    textEdit_newUserPW.Text = string.Empty;
                    panel_addNewUser.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Accepts only backspace, digits, and the lowercase ASCII letters a to z.
        /// char.IsLetterOrDigit lets any Unicode digit through, and other letters are rejected by
        /// the range test.
        /// </summary>
        private void textEdit_newUserID_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Example: '-' fails IsLetterOrDigit and is dropped here. 'A' passes this test but is
            // dropped by the range check below, and '5' passes both.
            if (!char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }

            // Digits skip this block, so only letters are held to the a to z range.
            if (char.IsLetter(e.KeyChar))
            {
                if (e.KeyChar < 'a' || e.KeyChar > 'z')
                {
                    e.Handled = true;
                }
            }
        }
        private void repositoryItemComboBox_permissions_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// A parseable index means the row already exists and is updated. Otherwise the row is
        /// inserted for the selected user.
        /// </summary>
        private void gridView2_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // The row can be the blank one added by AddNewRow, whose "index" has not been filled
            // yet.
            DataRowView view = (DataRowView)gridView2.GetRow(e.RowHandle);

            // Empty DataTable cells hold DBNull.Value rather than null, so a blank row passes this
            // check. The TryParse below is what separates new rows from stored ones.
            if (view["index"] != null && view["permission"] != null && view["rootPath"] != null)
            {
                int rootPathIndex = -1;

                // Example: "12" parses to 12 and record 12 is updated. A blank index gives an
                // empty string, TryParse fails, and the row is treated as new.
                if (int.TryParse(view["index"].ToString(), out rootPathIndex))
                {
                    string permission = view["permission"].ToString();
                    string rootPath = view["rootPath"].ToString();

                    if (!dbManager.Users_UpdateRootPath(rootPathIndex, rootPath, permission))
                    {
                        MessageBox.Show(Properties.Resources.User_Update_RootDir_Failed);
                    }
                }
                else if (selectedUserIndex != -1)
                {
                    string permission = view["permission"].ToString();
                    string rootPath = view["rootPath"].ToString();

                    // The first edited cell of a blank row triggers the insert, so the other
                    // column may be sent as an empty string. For example, picking a path first
                    // inserts it with an empty permission; choosing the permission afterwards then
                    // goes through the update branch.
                    dbManager.Users_InsertNewRootPath(selectedUserIndex, rootPath, permission);
                    // The new record's index is written back into the row, so later edits to it
                    // update rather than insert again.
                    int lastIndex = dbManager.Users_SelectLastInsertedRootPath(selectedUserIndex);
                    // The insert must come before this lookup, which reads back the last root-path
                    // index for the same user.
                    view["index"] = lastIndex;
                }
            }
        }
        /// <summary>
        /// The current path is normalized and used as the dialog's starting folder only if it
        /// exists. Otherwise the dialog opens where it last was, or at My Computer.
        /// </summary>
        private void repositoryItemButtonEdit_browse_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // "browse" is the Tag of the ellipsis button on repositoryItemButtonEdit_browse.
            switch (e.Button.Tag.ToString())
            {
                case "browse":
                    // sender is the in-place editor of the cell being edited, so its Text is the
                    // cell's current value.
                    ButtonEdit edit = sender as ButtonEdit;
                    // The normalized text is written back before the existence check, so the cell
                    // keeps it even when the dialog is cancelled.
                    edit.Text = VelvaTraHelper.NormalizePath_quick(edit.Text);

                    if (Directory.Exists(edit.Text))
                    {
                        folderBrowserDialog_selectRootPath.SelectedPath = edit.Text;
                    }

                    if (folderBrowserDialog_selectRootPath.ShowDialog() == DialogResult.OK)
                    {
                        // The repository item is ReadOnly, so the dialog is the only way this
                        // column's text changes.
                        edit.Text = folderBrowserDialog_selectRootPath.SelectedPath;
                        // Moving focus off the in-place editor ends the edit, so the grid posts
                        // the chosen path into the cell.
                        panel_dummy.Focus();
                    }
                    break;
            }
        }
        /// <summary>
        /// InitializeComponent creates this button panel with Visible set to false.
        /// </summary>
        private void windowsUIButtonPanel_userRootDir_ButtonClick(object sender, DevExpress.XtraBars.Docking2010.ButtonEventArgs e)
        {
            string tag = e.Button.Properties.Tag.ToString();

            switch (tag)
            {
                case "add":
                    // A row is added only when the user has no root paths yet. This limits each
                    // user to one root path from this button.
                    int rootPathCount = dbManager.Users_SelectUserRootPathCount(selectedUserIndex);

                    if (rootPathCount == 0)
                    {
                        gridView2.AddNewRow();
                    }
                    break;
                // This tag is matched but performs no action.
                case "delete":
                    break;
            }
        }
        /// <summary>
        /// Like the ID, an empty password is not written; the box starts empty for every user.
        /// </summary>
        private void simpleButton_updatePW_Click(object sender, EventArgs e)
        {
            // An empty box is skipped, so leaving the password blank keeps the stored one
            // unchanged.
            if (textEdit_password.Text.Length > 0)
            {
                // The target is the user last focused in the user grid, not anything typed in the
                // ID box.
                if (dbManager.Users_UpdateUserPW(selectedUserIndex, textEdit_password.Text))
                {
                    MessageBox.Show(Properties.Resources.User_Update_PW_Succeed);
                }
                else
                {
                    MessageBox.Show(Properties.Resources.User_Update_PW_Failed);
                }
            }
        }
        /// <summary>
        /// Same filter as textEdit_newUserID_KeyPress, so a renamed ID follows the same character
        /// rules as a new one.
        /// </summary>
        private void textEdit_userID_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsLetterOrDigit(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }

            if (char.IsLetter(e.KeyChar))
            {
                if (e.KeyChar < 'a' || e.KeyChar > 'z')
                {
                    e.Handled = true;
                }
            }
        }
        private void simpleButton_updateID_Click(object sender, EventArgs e)
        {
            // An empty ID is never sent. Other text goes to the user last focused in the grid.
            if (textEdit_userID.Text.Length > 0)
            {
                if (dbManager.Users_UpdateUserID(selectedUserIndex, textEdit_userID.Text))
                {
                    MessageBox.Show(Properties.Resources.User_Update_ID_Succeed);
                    // The list is reloaded so the new ID shows in the user grid.
                    LoadAllUserIDs();
                }
                else
                {
                    MessageBox.Show(Properties.Resources.User_Update_ID_Failed);
                }
            }
        }
        #endregion

        #region Dispose Method
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is the designer container. Disposing it releases the parts registered
            // with it, and base.Dispose handles the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            this.gridControl_users = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn_userIndex = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_userID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEdit_userSel = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.simpleButton_updateID = new DevExpress.XtraEditors.SimpleButton();
            this.panel_dummy = new System.Windows.Forms.Panel();
            this.simpleButton_updatePW = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.windowsUIButtonPanel_userRootDir = new DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel();
            this.gridControl_userRootPathList = new DevExpress.XtraGrid.GridControl();
            this.gridView2 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumn_index = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumn_rootPath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemButtonEdit_browse = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.gridColumn_permission = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemComboBox_permissions = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.repositoryItemToggleSwitch1 = new DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch();
            this.gridView3 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.textEdit_password = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_userID = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.panel_addNewUser = new System.Windows.Forms.Panel();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.windowsUIButtonPanel_addNewUser = new DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel();
            this.textEdit_newUserPW = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_newUserID = new DevExpress.XtraEditors.TextEdit();
            this.windowsUIButtonPanel_userManagementButtons = new DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel();
            this.folderBrowserDialog_selectRootPath = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_users)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit_userSel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_userRootPathList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_browse)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_permissions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemToggleSwitch1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_password.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_userID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            this.panel_addNewUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_newUserPW.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_newUserID.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl_users
            // 
            this.gridControl_users.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl_users.Location = new System.Drawing.Point(0, 0);
            this.gridControl_users.LookAndFeel.SkinName = "Office 2013";
            this.gridControl_users.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl_users.MainView = this.gridView1;
            this.gridControl_users.Name = "gridControl_users";
            this.gridControl_users.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit_userSel});
            this.gridControl_users.Size = new System.Drawing.Size(250, 284);
            this.gridControl_users.TabIndex = 1;
            this.gridControl_users.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn_userIndex,
            this.gridColumn_userID});
            this.gridView1.GridControl = this.gridControl_users;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsSelection.MultiSelect = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView1_FocusedRowChanged);
            // 
            // gridColumn_userIndex
            // 
            this.gridColumn_userIndex.Caption = "UserIndex";
            this.gridColumn_userIndex.FieldName = "index";
            this.gridColumn_userIndex.Name = "gridColumn_userIndex";
            this.gridColumn_userIndex.OptionsColumn.AllowEdit = false;
            // 
            // gridColumn_userID
            // 
            this.gridColumn_userID.Caption = "User ID";
            this.gridColumn_userID.FieldName = "userID";
            this.gridColumn_userID.Name = "gridColumn_userID";
            this.gridColumn_userID.OptionsColumn.AllowEdit = false;
            this.gridColumn_userID.Visible = true;
            this.gridColumn_userID.VisibleIndex = 0;
            this.gridColumn_userID.Width = 152;
            // 
            // repositoryItemCheckEdit_userSel
            // 
            this.repositoryItemCheckEdit_userSel.AutoHeight = false;
            this.repositoryItemCheckEdit_userSel.Caption = "Check";
            this.repositoryItemCheckEdit_userSel.Name = "repositoryItemCheckEdit_userSel";
            this.repositoryItemCheckEdit_userSel.NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked;
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.simpleButton_updateID);
            this.groupControl1.Controls.Add(this.panel_dummy);
            this.groupControl1.Controls.Add(this.simpleButton_updatePW);
            this.groupControl1.Controls.Add(this.groupControl2);
            this.groupControl1.Controls.Add(this.textEdit_password);
            this.groupControl1.Controls.Add(this.textEdit_userID);
            this.groupControl1.Controls.Add(this.labelControl2);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.LookAndFeel.SkinName = "Office 2013";
            this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(409, 354);
            this.groupControl1.TabIndex = 2;
            this.groupControl1.Text = "User Information";
            // 
            // simpleButton_updateID
            // 
            this.simpleButton_updateID.Location = new System.Drawing.Point(172, 32);
            this.simpleButton_updateID.LookAndFeel.SkinName = "Metropolis Dark";
            this.simpleButton_updateID.LookAndFeel.UseDefaultLookAndFeel = false;
            this.simpleButton_updateID.Name = "simpleButton_updateID";
            this.simpleButton_updateID.Size = new System.Drawing.Size(75, 20);
            this.simpleButton_updateID.TabIndex = 9;
            this.simpleButton_updateID.Text = "Update";
            this.simpleButton_updateID.Click += new System.EventHandler(this.simpleButton_updateID_Click);
            // 
            // panel_dummy
            // 
            this.panel_dummy.Location = new System.Drawing.Point(253, 32);
            this.panel_dummy.Name = "panel_dummy";
            this.panel_dummy.Size = new System.Drawing.Size(20, 20);
            this.panel_dummy.TabIndex = 8;
            // 
            // simpleButton_updatePW
            // 
            this.simpleButton_updatePW.Location = new System.Drawing.Point(172, 63);
            this.simpleButton_updatePW.LookAndFeel.SkinName = "Metropolis Dark";
            this.simpleButton_updatePW.LookAndFeel.UseDefaultLookAndFeel = false;
            this.simpleButton_updatePW.Name = "simpleButton_updatePW";
            this.simpleButton_updatePW.Size = new System.Drawing.Size(75, 20);
            this.simpleButton_updatePW.TabIndex = 7;
            this.simpleButton_updatePW.Text = "Update";
            this.simpleButton_updatePW.Click += new System.EventHandler(this.simpleButton_updatePW_Click);
            // 
            // groupControl2
            // 
            this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl2.Controls.Add(this.windowsUIButtonPanel_userRootDir);
            this.groupControl2.Controls.Add(this.gridControl_userRootPathList);
            this.groupControl2.Location = new System.Drawing.Point(5, 89);
            this.groupControl2.LookAndFeel.SkinName = "Office 2013";
            this.groupControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl2.Name = "groupControl2";
            this.groupControl2.Size = new System.Drawing.Size(399, 260);
            this.groupControl2.TabIndex = 6;
            // 
            // windowsUIButtonPanel_userRootDir
            // 
            this.windowsUIButtonPanel_userRootDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.windowsUIButtonPanel_userRootDir.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Delete", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "delete", -1, false, false),
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Add", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "add", -1, false, false)});
            this.windowsUIButtonPanel_userRootDir.Location = new System.Drawing.Point(284, 194);
            this.windowsUIButtonPanel_userRootDir.Name = "windowsUIButtonPanel_userRootDir";
            this.windowsUIButtonPanel_userRootDir.Size = new System.Drawing.Size(110, 61);
            this.windowsUIButtonPanel_userRootDir.TabIndex = 6;
            this.windowsUIButtonPanel_userRootDir.Text = "windowsUIButtonPanel1";
            this.windowsUIButtonPanel_userRootDir.Visible = false;
            this.windowsUIButtonPanel_userRootDir.ButtonClick += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.windowsUIButtonPanel_userRootDir_ButtonClick);
            // 
            // gridControl_userRootPathList
            // 
            this.gridControl_userRootPathList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            gridLevelNode1.RelationName = "Level1";
            this.gridControl_userRootPathList.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.gridControl_userRootPathList.Location = new System.Drawing.Point(2, 21);
            this.gridControl_userRootPathList.LookAndFeel.SkinName = "Office 2013";
            this.gridControl_userRootPathList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl_userRootPathList.MainView = this.gridView2;
            this.gridControl_userRootPathList.Name = "gridControl_userRootPathList";
            this.gridControl_userRootPathList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemToggleSwitch1,
            this.repositoryItemComboBox_permissions,
            this.repositoryItemButtonEdit_browse});
            this.gridControl_userRootPathList.Size = new System.Drawing.Size(395, 167);
            this.gridControl_userRootPathList.TabIndex = 5;
            this.gridControl_userRootPathList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView2,
            this.gridView3});
            // 
            // gridView2
            // 
            this.gridView2.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumn_index,
            this.gridColumn_rootPath,
            this.gridColumn_permission});
            this.gridView2.GridControl = this.gridControl_userRootPathList;
            this.gridView2.Name = "gridView2";
            this.gridView2.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gridView2.OptionsFilter.AllowFilterEditor = false;
            this.gridView2.OptionsFilter.AllowFilterIncrementalSearch = false;
            this.gridView2.OptionsFilter.AllowMRUFilterList = false;
            this.gridView2.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            this.gridView2.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            this.gridView2.OptionsFind.AllowFindPanel = false;
            this.gridView2.OptionsSelection.MultiSelect = true;
            this.gridView2.OptionsView.ShowGroupPanel = false;
            this.gridView2.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Never;
            this.gridView2.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.gridView2_CellValueChanged);
            // 
            // gridColumn_index
            // 
            this.gridColumn_index.FieldName = "index";
            this.gridColumn_index.Name = "gridColumn_index";
            // 
            // gridColumn_rootPath
            // 
            this.gridColumn_rootPath.Caption = "Root Directory";
            this.gridColumn_rootPath.ColumnEdit = this.repositoryItemButtonEdit_browse;
            this.gridColumn_rootPath.FieldName = "rootPath";
            this.gridColumn_rootPath.Name = "gridColumn_rootPath";
            this.gridColumn_rootPath.Visible = true;
            this.gridColumn_rootPath.VisibleIndex = 0;
            this.gridColumn_rootPath.Width = 220;
            // 
            // repositoryItemButtonEdit_browse
            // 
            this.repositoryItemButtonEdit_browse.AutoHeight = false;
            this.repositoryItemButtonEdit_browse.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis, "", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", "browse", null, true)});
            this.repositoryItemButtonEdit_browse.LookAndFeel.SkinName = "Office 2013";
            this.repositoryItemButtonEdit_browse.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repositoryItemButtonEdit_browse.Name = "repositoryItemButtonEdit_browse";
            this.repositoryItemButtonEdit_browse.ReadOnly = true;
            this.repositoryItemButtonEdit_browse.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.repositoryItemButtonEdit_browse_ButtonClick);
            // 
            // gridColumn_permission
            // 
            this.gridColumn_permission.Caption = "Permission";
            this.gridColumn_permission.ColumnEdit = this.repositoryItemComboBox_permissions;
            this.gridColumn_permission.FieldName = "permission";
            this.gridColumn_permission.Name = "gridColumn_permission";
            this.gridColumn_permission.Width = 142;
            // 
            // repositoryItemComboBox_permissions
            // 
            this.repositoryItemComboBox_permissions.AutoHeight = false;
            this.repositoryItemComboBox_permissions.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemComboBox_permissions.LookAndFeel.SkinName = "Office 2013";
            this.repositoryItemComboBox_permissions.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repositoryItemComboBox_permissions.Name = "repositoryItemComboBox_permissions";
            this.repositoryItemComboBox_permissions.SelectedIndexChanged += new System.EventHandler(this.repositoryItemComboBox_permissions_SelectedIndexChanged);
            // 
            // repositoryItemToggleSwitch1
            // 
            this.repositoryItemToggleSwitch1.AutoHeight = false;
            this.repositoryItemToggleSwitch1.LookAndFeel.SkinName = "Office 2013";
            this.repositoryItemToggleSwitch1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.repositoryItemToggleSwitch1.Name = "repositoryItemToggleSwitch1";
            this.repositoryItemToggleSwitch1.OffText = "Read Only";
            this.repositoryItemToggleSwitch1.OnText = "Read/Write";
            // 
            // gridView3
            // 
            this.gridView3.GridControl = this.gridControl_userRootPathList;
            this.gridView3.Name = "gridView3";
            // 
            // textEdit_password
            // 
            this.textEdit_password.EditValue = "";
            this.textEdit_password.Location = new System.Drawing.Point(66, 63);
            this.textEdit_password.Name = "textEdit_password";
            this.textEdit_password.Properties.LookAndFeel.SkinName = "Office 2013";
            this.textEdit_password.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textEdit_password.Properties.UseSystemPasswordChar = true;
            this.textEdit_password.Size = new System.Drawing.Size(100, 20);
            this.textEdit_password.TabIndex = 4;
            // 
            // textEdit_userID
            // 
            this.textEdit_userID.Location = new System.Drawing.Point(66, 32);
            this.textEdit_userID.Name = "textEdit_userID";
            this.textEdit_userID.Properties.LookAndFeel.SkinName = "Office 2013";
            this.textEdit_userID.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textEdit_userID.Size = new System.Drawing.Size(100, 20);
            this.textEdit_userID.TabIndex = 3;
            this.textEdit_userID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textEdit_userID_KeyPress);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(14, 66);
            this.labelControl2.LookAndFeel.SkinName = "Office 2013";
            this.labelControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(46, 13);
            this.labelControl2.TabIndex = 1;
            this.labelControl2.Text = "Password";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(24, 35);
            this.labelControl1.LookAndFeel.SkinName = "Office 2013";
            this.labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(36, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "User ID";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.LookAndFeel.SkinName = "Office 2013";
            this.splitContainerControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.panel_addNewUser);
            this.splitContainerControl1.Panel1.Controls.Add(this.windowsUIButtonPanel_userManagementButtons);
            this.splitContainerControl1.Panel1.Controls.Add(this.gridControl_users);
            this.splitContainerControl1.Panel1.MinSize = 250;
            this.splitContainerControl1.Panel1.Text = "Panel1";
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.groupControl1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(671, 354);
            this.splitContainerControl1.SplitterPosition = 244;
            this.splitContainerControl1.TabIndex = 3;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // panel_addNewUser
            // 
            this.panel_addNewUser.BackColor = System.Drawing.SystemColors.Control;
            this.panel_addNewUser.Controls.Add(this.labelControl5);
            this.panel_addNewUser.Controls.Add(this.labelControl4);
            this.panel_addNewUser.Controls.Add(this.windowsUIButtonPanel_addNewUser);
            this.panel_addNewUser.Controls.Add(this.textEdit_newUserPW);
            this.panel_addNewUser.Controls.Add(this.textEdit_newUserID);
            this.panel_addNewUser.Location = new System.Drawing.Point(3, 3);
            this.panel_addNewUser.Name = "panel_addNewUser";
            this.panel_addNewUser.Size = new System.Drawing.Size(241, 145);
            this.panel_addNewUser.TabIndex = 7;
            this.panel_addNewUser.Visible = false;
            // 
            // labelControl5
            // 
            this.labelControl5.Location = new System.Drawing.Point(13, 44);
            this.labelControl5.Name = "labelControl5";
            this.labelControl5.Size = new System.Drawing.Size(46, 13);
            this.labelControl5.TabIndex = 8;
            this.labelControl5.Text = "Password";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(48, 18);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(11, 13);
            this.labelControl4.TabIndex = 7;
            this.labelControl4.Text = "ID";
            // 
            // windowsUIButtonPanel_addNewUser
            // 
            this.windowsUIButtonPanel_addNewUser.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Add", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "add", -1, false, false),
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Cancel", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "cancel", -1, false, false)});
            this.windowsUIButtonPanel_addNewUser.Location = new System.Drawing.Point(113, 67);
            this.windowsUIButtonPanel_addNewUser.Name = "windowsUIButtonPanel_addNewUser";
            this.windowsUIButtonPanel_addNewUser.Size = new System.Drawing.Size(125, 62);
            this.windowsUIButtonPanel_addNewUser.TabIndex = 6;
            this.windowsUIButtonPanel_addNewUser.ButtonClick += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.windowsUIButtonPanel_addNewUser_ButtonClick);
            // 
            // textEdit_newUserPW
            // 
            this.textEdit_newUserPW.Location = new System.Drawing.Point(65, 41);
            this.textEdit_newUserPW.Name = "textEdit_newUserPW";
            this.textEdit_newUserPW.Properties.LookAndFeel.SkinName = "Office 2013";
            this.textEdit_newUserPW.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textEdit_newUserPW.Properties.MaxLength = 20;
            this.textEdit_newUserPW.Properties.NullValuePrompt = "Password";
            this.textEdit_newUserPW.Properties.NullValuePromptShowForEmptyValue = true;
            this.textEdit_newUserPW.Properties.UseSystemPasswordChar = true;
            this.textEdit_newUserPW.Size = new System.Drawing.Size(173, 20);
            this.textEdit_newUserPW.TabIndex = 5;
            // 
            // textEdit_newUserID
            // 
            this.textEdit_newUserID.Location = new System.Drawing.Point(65, 15);
            this.textEdit_newUserID.Name = "textEdit_newUserID";
            this.textEdit_newUserID.Properties.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
            this.textEdit_newUserID.Properties.LookAndFeel.SkinName = "Office 2013";
            this.textEdit_newUserID.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textEdit_newUserID.Properties.MaxLength = 20;
            this.textEdit_newUserID.Properties.NullValuePrompt = "ID";
            this.textEdit_newUserID.Properties.NullValuePromptShowForEmptyValue = true;
            this.textEdit_newUserID.Size = new System.Drawing.Size(173, 20);
            this.textEdit_newUserID.TabIndex = 4;
            this.textEdit_newUserID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textEdit_newUserID_KeyPress);
            // 
            // windowsUIButtonPanel_userManagementButtons
            // 
            this.windowsUIButtonPanel_userManagementButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.windowsUIButtonPanel_userManagementButtons.Buttons.AddRange(new DevExpress.XtraEditors.ButtonPanel.IBaseButton[] {
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("Delete", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "delete", -1, false, false),
            new DevExpress.XtraBars.Docking2010.WindowsUIButton("New", null, -1, DevExpress.XtraBars.Docking2010.ImageLocation.Default, DevExpress.XtraBars.Docking2010.ButtonStyle.PushButton, "", true, -1, true, null, true, false, true, null, "add", -1, false, false)});
            this.windowsUIButtonPanel_userManagementButtons.Location = new System.Drawing.Point(145, 290);
            this.windowsUIButtonPanel_userManagementButtons.Name = "windowsUIButtonPanel_userManagementButtons";
            this.windowsUIButtonPanel_userManagementButtons.Size = new System.Drawing.Size(105, 61);
            this.windowsUIButtonPanel_userManagementButtons.TabIndex = 2;
            this.windowsUIButtonPanel_userManagementButtons.Text = "v";
            this.windowsUIButtonPanel_userManagementButtons.ButtonClick += new DevExpress.XtraBars.Docking2010.ButtonEventHandler(this.windowsUIButtonPanel_userManagementButtons_ButtonClick);
            // 
            // folderBrowserDialog_selectRootPath
            // 
            this.folderBrowserDialog_selectRootPath.Description = "Select a Root Directory";
            this.folderBrowserDialog_selectRootPath.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // UserManagement
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainerControl1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "UserManagement";
            this.Size = new System.Drawing.Size(671, 354);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_users)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit_userSel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl_userRootPathList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEdit_browse)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox_permissions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemToggleSwitch1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_password.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_userID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            this.panel_addNewUser.ResumeLayout(false);
            this.panel_addNewUser.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_newUserPW.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_newUserID.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraGrid.GridControl gridControl_users;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_userID;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraGrid.GridControl gridControl_userRootPathList;
        private DevExpress.XtraEditors.TextEdit textEdit_password;
        private DevExpress.XtraEditors.TextEdit textEdit_userID;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        /// <summary>
        /// Main view of gridControl_userRootPathList. Its CellValueChanged event is where root-path
        /// edits reach the database.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView2;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_rootPath;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_permission;
        private DevExpress.XtraEditors.Repository.RepositoryItemToggleSwitch repositoryItemToggleSwitch1;
        /// <summary>
        /// Registered in the root-path grid's view collection, but it is not that grid's MainView.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView gridView3;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox_permissions;
        /// <summary>
        /// Bound to "index" and never set Visible, so the user key is carried in each row without
        /// being shown.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_userIndex;
        private DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel windowsUIButtonPanel_userManagementButtons;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit_userSel;
        private DevExpress.XtraEditors.TextEdit textEdit_newUserID;
        private DevExpress.XtraEditors.TextEdit textEdit_newUserPW;
        /// <summary>
        /// Created hidden. The "add" user-list button shows it filled over the list, and Add or
        /// Cancel hides it again.
        /// </summary>
        private Panel panel_addNewUser;
        private DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel windowsUIButtonPanel_addNewUser;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraBars.Docking2010.WindowsUIButtonPanel windowsUIButtonPanel_userRootDir;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit_browse;
        private FolderBrowserDialog folderBrowserDialog_selectRootPath;
        /// <summary>
        /// Hidden column bound to "index". It holds the root-path key that decides update versus
        /// insert.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn gridColumn_index;
        private DevExpress.XtraEditors.SimpleButton simpleButton_updatePW;
        /// <summary>
        /// Exists only to take focus in the browse handler, which ends the in-place edit so the
        /// chosen path is posted to the cell.
        /// </summary>
        private Panel panel_dummy;
        private DevExpress.XtraEditors.SimpleButton simpleButton_updateID;
    }
}
