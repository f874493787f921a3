/*
 * Tests the ServerSetting control and its UserManagement page through their real controls. Each
 * test gets a fresh database file and a shown Form, and private controls are reached by field name
 * through reflection. Actions use PerformClick followed by Application.DoEvents, so that handlers
 * and grid rebinding finish before the assertions run. Modal dialogs block the calling thread, so
 * Answering runs a WinForms timer whose ticks, pumped by the dialog's own message loop, click the
 * expected buttons in order. Outcomes are checked both on the grids and directly through
 * DBManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core;
using RenroZo;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives ServerSetting in a shown Form on a temporary database. Message boxes and the folder
    /// dialog are answered by a timer that clicks the expected button of the dialog on screen.
    /// </summary>
    [Collection("db")]
    public class ServerSettingTests : IDisposable
    {
        /// <summary>
        /// A GUID in the file name keeps each test's database apart, and Dispose deletes the file.
        /// </summary>
        readonly string dbPath = Path.Combine(Path.GetTempPath(), "renrozo-" + Guid.NewGuid() + ".bin");
        /// <summary>
        /// DBManager is a shared singleton. That is why the class is in the "db" collection, whose
        /// tests xUnit does not run in parallel.
        /// </summary>
        readonly DBManager db = DBManager.Instance;
        readonly Form form = new Form { Width = 800, Height = 600 };
        readonly ServerSetting settings = new ServerSetting { Dock = DockStyle.Fill };
        readonly UserManagement users;

        public ServerSettingTests()
        {
            // The database has to exist before ServerConfiguration reads from it and before the
            // control loads its settings.
            db.InitializeDB(dbPath, "pw");
            ServerConfiguration.LoadFromDB();
            users = Field<UserManagement>(settings, "userManagement1");
            form.Controls.Add(settings);
            // Showing the form creates the controls' handles before LoadSettings fills them.
            form.Show();
            settings.LoadSettings(ServerSetting.SettingMode.Users);
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Close();
            form.Dispose();
            // The database is closed before its file is deleted.
            db.Close();
            File.Delete(dbPath);
        }

        static T Field<T>(object owner, string name)
        {
            // A wrong field name makes GetField return null, and the GetValue call then throws
            // NullReferenceException.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Flattens the tree depth-first, each control followed by all its descendants, so
            // buttons nested in panels and editors are found.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        // Clicks the button with this caption inside the named control (a button panel or editor).
        void Click(Control parent, string caption)
        {
            // Single needs exactly one button with this caption under parent; none or several
            // throw.
            All(parent).OfType<Button>().Single(b => b.Text == caption).PerformClick();
            Application.DoEvents();
        }

        // Runs the action while a timer answers the dialogs it opens, in order, by clicking the
        // given buttons. Every answer must be used, and any other dialog fails the test.
        void Answering(Action action, params string[] answers)
        {
            Queue<string> queue = new Queue<string>(answers);
            List<string> unexpected = new List<string>();
            // A Forms timer ticks on the UI thread through whichever message loop is running. That
            // includes the nested loop of a modal message box or folder dialog, so it can click
            // while action is still blocked.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // Every visible form other than the test form counts as a dialog. ToArray
                    // takes a snapshot because clicking closes forms and changes OpenForms.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToArray())
                    {
                        // Ampersands are removed before comparing, so a caption such as "&Yes"
                        // matches "Yes". Once the queue is empty, no button is matched and every
                        // dialog is unexpected.
                        Button button = queue.Count == 0 ? null : All(dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == queue.Peek());
                        if (button != null) { queue.Dequeue(); button.PerformClick(); }
                        else { unexpected.Add(dialog.Text); dialog.Close(); }
                    }
                };
                timer.Start();
                action();
            }
            // One more pump lets handlers queued by the last click finish before the checks.
            Application.DoEvents();
            Assert.Empty(unexpected);
            // Together the two checks fix the dialog count: answers "No", "OK" need exactly two
            // dialogs, clicked in that order.
            Assert.Empty(queue);
        }

        DataGridView Grid(string name)
        {
            // Each named field holds a container whose only DataGridView child is the grid that is
            // read.
            return Field<Control>(users, name).Controls.OfType<DataGridView>().Single();
        }

        string[] ListedUsers()
        {
            return Grid("gridControl_users").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["userID"].Value.ToString()).ToArray();
        }

        void SelectUser(string id)
        {
            DataGridView grid = Grid("gridControl_users");
            // Setting CurrentCell moves the selection the way a click would, and DoEvents lets the
            // page react before the caller asserts.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["userID"].Value.ToString() == id).Cells["userID"];
            Application.DoEvents();
        }

        int UserIndex(string id)
        {
            // The userIndex is assigned by the database, so it is looked up by id.
            return db.Users_SelectAllUserIDs().Single(u => u.id == id).userIndex;
        }

        void Seed()
        {
            // Alice gets no root path and bob gets one, so tests can use both cases.
            db.Users_InsertNewUser("alice", "pa");
            db.Users_InsertNewUser("bob", "pb");
            db.Users_InsertNewRootPath(UserIndex("bob"), "/srv/bob", "Read/Write");
            // Reloads the list so the grid shows the rows inserted directly into the database.
            users.LoadAllUserIDs();
            Application.DoEvents();
        }

        [Fact]
        public void LoadSettings_FillsConnectionFields()
        {
            // The expected values come from ServerConfiguration as loaded in the constructor, so
            // the check holds for whatever a new database stores.
            Assert.Equal(ServerConfiguration.Port.ToString(), Field<TextBox>(settings, "textBox_port").Text);
            Assert.Equal(ServerConfiguration.WelcomeMessage, Field<TextBox>(settings, "textBox_welcomeMessage").Text);
            Assert.Equal(ServerConfiguration.MaxiumConnections.ToString(), Field<TextBox>(settings, "textBox_maximumConnections").Text);
            ComboBox ip = Field<ComboBox>(settings, "comboBox_ip");
            Assert.Equal("all", ip.Items[0].ToString());
            Assert.Equal(ServerConfiguration.IPAddress, ip.Text);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ApplyPort_StoredOnlyWithYes(bool yes)
        {
            bool raised = false;
            settings.ConfChanged += (s, e) => raised = true;
            Field<DevExpress.XtraTab.XtraTabControl>(settings, "tabControl").SelectedTabPageIndex = 1;
            Field<TextBox>(settings, "textBox_port").Text = "2121";
            Control ok = Field<Control>(settings, "simpleButton_ok");
            // With yes, one dialog is answered Yes. Otherwise the No is followed by a second
            // dialog answered OK. Only Yes may store 2121 and raise ConfChanged; otherwise the
            // port stays 21.
            Answering(() => ((Button)ok).PerformClick(), yes ? new[] { "Yes" } : new[] { "No", "OK" });
            // Reloading from the database checks what was stored, not what is in the text box.
            ServerConfiguration.LoadFromDB();
            Assert.Equal(yes ? 2121 : 21, ServerConfiguration.Port);
            Assert.Equal(yes, raised);
        }

        [Fact]
        public void ApplyWithAnEmptyNumber_NothingStored()
        {
            bool raised = false;
            settings.ConfChanged += (s, e) => raised = true;
            Field<DevExpress.XtraTab.XtraTabControl>(settings, "tabControl").SelectedTabPageIndex = 1;
            Field<TextBox>(settings, "textBox_port").Text = "2121";
            // An empty maximum-connections box is expected to make Ok store nothing at all, not
            // even the valid port, even after Yes and a following OK.
            Field<TextBox>(settings, "textBox_maximumConnections").Text = "";
            Control ok = Field<Control>(settings, "simpleButton_ok");
            Answering(() => ((Button)ok).PerformClick(), "Yes", "OK");
            ServerConfiguration.LoadFromDB();
            Assert.Equal(21, ServerConfiguration.Port);
            Assert.False(raised);
        }

        [Fact]
        public void StoredUsers_AreListed()
        {
            Seed();
            Assert.Equal(new[] { "alice", "bob" }, ListedUsers());
        }

        [Fact]
        public void NewUser_AddedAndListed()
        {
            Click(Field<Control>(users, "windowsUIButtonPanel_userManagementButtons"), "New");
            Field<TextBox>(users, "textEdit_newUserID").Text = "carol";
            Field<TextBox>(users, "textEdit_newUserPW").Text = "pc";
            // Adding is expected to show exactly one dialog, answered OK.
            Answering(() => Click(Field<Control>(users, "windowsUIButtonPanel_addNewUser"), "Add"), "OK");
            Assert.Contains("carol", ListedUsers());
            Assert.Contains(db.Users_SelectAllUserIDs(), u => u.id == "carol");
        }

        [Fact]
        public void NewUser_WithEmptyPassword_NotAdded()
        {
            Click(Field<Control>(users, "windowsUIButtonPanel_userManagementButtons"), "New");
            Field<TextBox>(users, "textEdit_newUserID").Text = "carol";
            // No answers are given, so an empty password must be refused without any dialog at
            // all.
            Answering(() => Click(Field<Control>(users, "windowsUIButtonPanel_addNewUser"), "Add"));
            // The null check turns a null result into an empty array before Assert.Empty.
            Assert.Empty(db.Users_SelectAllUserIDs() ?? new VelvaTra.VelvaTraUser[0]);
        }

        [Fact]
        public void Delete_RemovesSelectedUserAndRootFolders()
        {
            Seed();
            // The index is captured before deletion, because the user row is gone afterwards.
            int bob = UserIndex("bob");
            SelectUser("bob");
            // Delete is expected to show two dialogs, both answered OK.
            Answering(() => Click(Field<Control>(users, "windowsUIButtonPanel_userManagementButtons"), "Delete"), "OK", "OK");
            Assert.DoesNotContain(db.Users_SelectAllUserIDs(), u => u.id == "bob");
            Assert.Equal(0, db.Users_SelectUserRootPathCount(bob));
            Assert.Equal(new[] { "alice" }, ListedUsers());
        }

        [Fact]
        public void SelectingUser_ShowsItsID()
        {
            Seed();
            SelectUser("bob");
            Assert.Equal("bob", Field<TextBox>(users, "textEdit_userID").Text);
        }

        [Fact]
        public void UpdateID_RenamesUser()
        {
            Seed();
            SelectUser("bob");
            Field<TextBox>(users, "textEdit_userID").Text = "robert";
            Answering(() => Field<Button>(users, "simpleButton_updateID").PerformClick(), "OK");
            // Reading the id back at robert's index shows that the renamed row is the one stored
            // under that index.
            Assert.Equal("robert", db.Users_SelectUserIDAt(UserIndex("robert")));
            Assert.Contains("robert", ListedUsers());
        }

        [Fact]
        public void UpdatePassword_NewOneAuthenticates()
        {
            Seed();
            SelectUser("bob");
            // The box starts empty: clicking then changes nothing and says nothing.
            Answering(() => Field<Button>(users, "simpleButton_updatePW").PerformClick());
            // An empty box leaves the old password working.
            Assert.NotEmpty(db.Users_Autenticate("bob", "pb"));
            Field<TextBox>(users, "textEdit_password").Text = "newpw";
            Answering(() => Field<Button>(users, "simpleButton_updatePW").PerformClick(), "OK");
            Assert.NotEmpty(db.Users_Autenticate("bob", "newpw"));
            // After the change the old password no longer authenticates.
            Assert.Empty(db.Users_Autenticate("bob", "pb"));
        }

        [Fact]
        public void RootFolder_BlankRowInsertsThenUpdates()
        {
            Seed();
            SelectUser("alice");
            DataGridView grid = Grid("gridControl_userRootPathList");
            // A user without root paths shows exactly one blank row for entering a new path.
            Assert.Equal(1, grid.Rows.Count);
            Assert.Equal("", grid.Rows[0].Cells["rootPath"].FormattedValue);

            string first = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string second = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            FolderBrowserDialog dialog = Field<FolderBrowserDialog>(users, "folderBrowserDialog_selectRootPath");
            // Puts the first row's path cell into edit mode, clicks the "..." button inside its
            // editing control, and answers the folder dialog with OK. The SelectedPath set
            // beforehand is taken as the chosen folder.
            Action browse = () =>
            {
                grid.CurrentCell = grid.Rows[0].Cells["rootPath"];
                grid.BeginEdit(true);
                Answering(() => Click(grid.EditingControl, "..."), "OK");
            };

            dialog.SelectedPath = first;
            browse();
            // Single means the first browse inserted exactly one root path.
            VelvaTra.VelvaTraUser stored = db.Users_SelectUserRootPath(UserIndex("alice")).Single();
            Assert.Equal(first, stored.rootPath.path);
            // The bound row's "index" column now holds the stored rootPathIndex. The second browse
            // below has to update that entry rather than insert a new one.
            Assert.Equal(stored.rootPathIndex.ToString(), ((System.Data.DataRowView)grid.Rows[0].DataBoundItem)["index"].ToString());

            // With the current folder gone, the dialog opens where it last was.
            Directory.Delete(first);
            dialog.SelectedPath = second;
            browse();
            // Single again, now with the second path, so the existing entry was updated and no
            // second one was added.
            stored = db.Users_SelectUserRootPath(UserIndex("alice")).Single();
            Assert.Equal(second, stored.rootPath.path);
            Directory.Delete(second);
        }
    }
}
