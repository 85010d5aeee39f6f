/*
 * A caller sets Title, Filter, FilterIndex, InitialDirectory, FileName and CheckFileExists on
 * OpenDialog and calls ShowDialog. ShowDialog builds the form, fills the filter list, picks a
 * start folder, lists it through ShowFolder and runs the form modally. List, button and text box
 * events either navigate with ShowFolder or end with Accept, and they call the virtual hooks along
 * the way. The form and the control fields that point into it exist only between BuildForm and the
 * finally block of ShowDialog, which also takes the add-on control back out before the form is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// Where the add-on control (the preview of OpenFileDialogEx) is shown next to the file list.
    /// None hides it.
    /// </summary>
    public enum AddonWindowLocation
    {
        None = 0,
        /// <summary>
        /// BuildForm tests only for None; Right and ParentRightTop both dock the control on the
        /// right of the form.
        /// </summary>
        Right = 1,
        ParentRightTop = 2,
    }

    /// <summary>
    /// View of the file list. The values are the shell's view command numbers, which callers may
    /// pass as plain numbers (0x702C is Details).
    /// </summary>
    public enum FolderViewMode
    {
        /// <summary>
        /// GetListViewMode maps these values to a ListView view; Default, Details and any unlisted
        /// number all show Details.
        /// </summary>
        Default = 0x7028,
        Icon = Default + 1,
        SmallIcon = Default + 2,
        List = Default + 3,
        Details = Default + 4,
        Thumbnails = Default + 5,
        Tiles = Default + 6,
    }

    /// <summary>
    /// Base of OpenFileDialogEx: a user control that is shown beside a file-open dialog and is
    /// told when the chosen file or folder changes. OpenDialog carries the settings (title,
    /// filter, initial folder) in and the chosen FileName out, as with a plain OpenFileDialog.
    /// The dialog itself is a form built here: a folder path with an "up" button, the list of
    /// sub-folders and of the files that match the current filter, a file name box and the
    /// filter list, with this control on its right.
    /// </summary>
    public class FileDialogExControl : UserControl
    {
        /// <summary>
        /// Holds the settings that ShowDialog reads and receives FileName and FilterIndex back;
        /// this class reads it but does not show it.
        /// </summary>
        private OpenFileDialog _openDialog = new OpenFileDialog();
        private AddonWindowLocation _startLocation = AddonWindowLocation.Right;
        private FolderViewMode _defaultViewMode = FolderViewMode.Default;

        // controls of the dialog form, alive only during ShowDialog
        private Form _dlgForm;
        private TextBox _txtFolder;
        private ListView _lvFiles;
        private TextBox _txtFileName;
        private ComboBox _cboFilter;
        /// <summary>
        /// Empty until the first listing, which keeps the filter handler from listing while
        /// ParseFilter sets the first filter.
        /// </summary>
        private string _currentFolder = "";
        /// <summary>
        /// Pattern arrays in the same order as the items of _cboFilter, so a combo index picks its
        /// patterns.
        /// </summary>
        private List<string[]> _filters = new List<string[]>();

        public FileDialogExControl()
        {
        }

        /// <summary>
        /// Where this control is shown; None leaves it out of the dialog.
        /// </summary>
        public AddonWindowLocation StartLocation
        {
            get { return _startLocation; }
            set { _startLocation = value; }
        }

        public FolderViewMode DefaultViewMode
        {
            get { return _defaultViewMode; }
            set { _defaultViewMode = value; }
        }

        public OpenFileDialog OpenDialog
        {
            get { return _openDialog; }
        }

        /// <summary>
        /// Called with the full path when a listed file is selected; selecting a folder does not
        /// call it.
        /// </summary>
        public virtual void OnFileNameChanged(string filePath)
        {
        }

        /// <summary>
        /// Called after every listing, partial ones included, with the full folder path.
        /// </summary>
        public virtual void OnFolderNameChanged(string folderName)
        {
        }

        /// <summary>
        /// Called from the finally block of ShowDialog, whatever the result, while the form still
        /// exists.
        /// </summary>
        public virtual void OnClosingDialog()
        {
        }

        public DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            // Cancel stands unless the form returns another result.
            DialogResult result = DialogResult.Cancel;
            BuildForm();
            try
            {
                // ParseFilter needs the combo box that BuildForm has just made.
                ParseFilter();
                string folder = _openDialog.InitialDirectory;
                // The start folder falls back from InitialDirectory to the folder of FileName and
                // then to the current directory: an empty InitialDirectory with FileName
                // D:\work\b.txt, where that folder exists, starts in D:\work.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    string fileFolder = string.IsNullOrEmpty(_openDialog.FileName) ? "" : Path.GetDirectoryName(_openDialog.FileName);
                    folder = (!string.IsNullOrEmpty(fileFolder) && Directory.Exists(fileFolder)) ? fileFolder : Environment.CurrentDirectory;
                }
                // Only the name part goes into the box; Open joins it with the current folder
                // again.
                if (!string.IsNullOrEmpty(_openDialog.FileName))
                    _txtFileName.Text = Path.GetFileName(_openDialog.FileName);
                ShowFolder(folder);

                // The form is shown modally with the owner when one is given, so CenterParent can
                // centre it on that owner.
                result = (owner != null) ? _dlgForm.ShowDialog(owner) : _dlgForm.ShowDialog();
            }
            finally
            {
                OnClosingDialog();
                // This control belongs to the caller, who disposes it; it leaves the form first.
                if (_dlgForm.Controls.Contains(this))
                    _dlgForm.Controls.Remove(this);
                // Disposing a form disposes the controls on it, which is why the caller's control
                // was taken out just before.
                _dlgForm.Dispose();
                _dlgForm = null;
            }
            return result;
        }

        private void BuildForm()
        {
            _dlgForm = new Form();
            _dlgForm.Text = string.IsNullOrEmpty(_openDialog.Title) ? "Open" : _openDialog.Title;
            _dlgForm.StartPosition = FormStartPosition.CenterParent;
            _dlgForm.MinimizeBox = false;
            _dlgForm.MaximizeBox = false;
            _dlgForm.ShowInTaskbar = false;
            // The width is 560 plus the add-on's width when the add-on is shown, and the height is
            // at least 380: an add-on of 200 by 300 gives 760 by 380.
            _dlgForm.ClientSize = new Size(560 + ((_startLocation != AddonWindowLocation.None) ? this.Width : 0), Math.Max(380, this.Height + 8));

            Panel panTop = new Panel();
            panTop.Dock = DockStyle.Top;
            panTop.Height = 30;
            Button btnUp = new Button();
            btnUp.Text = "Up";
            btnUp.Size = new Size(50, 24);
            btnUp.Location = new Point(4, 3);
            btnUp.Click += new EventHandler(btnUp_Click);
            _txtFolder = new TextBox();
            _txtFolder.Location = new Point(58, 4);
            _txtFolder.Width = 494;
            _txtFolder.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            _txtFolder.KeyDown += new KeyEventHandler(txtFolder_KeyDown);
            panTop.Controls.Add(btnUp);
            panTop.Controls.Add(_txtFolder);

            Panel panBottom = new Panel();
            panBottom.Dock = DockStyle.Bottom;
            panBottom.Height = 64;
            Label lblName = new Label();
            lblName.Text = "File name:";
            lblName.Location = new Point(4, 8);
            lblName.AutoSize = true;
            _txtFileName = new TextBox();
            _txtFileName.Location = new Point(80, 4);
            _txtFileName.Width = 380;
            Label lblType = new Label();
            lblType.Text = "Files of type:";
            lblType.Location = new Point(4, 38);
            lblType.AutoSize = true;
            _cboFilter = new ComboBox();
            _cboFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboFilter.Location = new Point(80, 34);
            _cboFilter.Width = 380;
            _cboFilter.SelectedIndexChanged += new EventHandler(cboFilter_SelectedIndexChanged);
            Button btnOpen = new Button();
            btnOpen.Text = "Open";
            btnOpen.Location = new Point(470, 3);
            btnOpen.Size = new Size(82, 24);
            btnOpen.Click += new EventHandler(btnOpen_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(470, 33);
            btnCancel.Size = new Size(82, 24);
            btnCancel.DialogResult = DialogResult.Cancel;
            panBottom.Controls.Add(lblName);
            panBottom.Controls.Add(_txtFileName);
            panBottom.Controls.Add(lblType);
            panBottom.Controls.Add(_cboFilter);
            panBottom.Controls.Add(btnOpen);
            panBottom.Controls.Add(btnCancel);

            _lvFiles = new ListView();
            _lvFiles.Dock = DockStyle.Fill;
            _lvFiles.MultiSelect = false;
            _lvFiles.HideSelection = false;
            _lvFiles.Columns.Add("Name", 300);
            _lvFiles.Columns.Add("Size", 80, HorizontalAlignment.Right);
            _lvFiles.Columns.Add("Modified", 130);
            _lvFiles.View = GetListViewMode(_defaultViewMode);
            _lvFiles.SelectedIndexChanged += new EventHandler(lvFiles_SelectedIndexChanged);
            _lvFiles.DoubleClick += new EventHandler(lvFiles_DoubleClick);

            // Fill is docked last so that it takes what the other panels leave; this control, added
            // last, is docked first and keeps the whole height on the right.
            _dlgForm.Controls.Add(_lvFiles);
            _dlgForm.Controls.Add(panTop);
            _dlgForm.Controls.Add(panBottom);
            if (_startLocation != AddonWindowLocation.None)
            {
                // Dock stays Right on the caller's control after the dialog closes.
                this.Dock = DockStyle.Right;
                _dlgForm.Controls.Add(this);
            }

            // Enter clicks Open; Escape clicks Cancel, whose DialogResult closes the modal form
            // with Cancel.
            _dlgForm.AcceptButton = btnOpen;
            _dlgForm.CancelButton = btnCancel;
        }

        private static View GetListViewMode(FolderViewMode mode)
        {
            switch (mode)
            {
                case FolderViewMode.Icon:
                case FolderViewMode.Thumbnails:
                    return View.LargeIcon;
                case FolderViewMode.SmallIcon:
                    return View.SmallIcon;
                case FolderViewMode.List:
                    return View.List;
                case FolderViewMode.Tiles:
                    return View.Tile;
                default:
                    return View.Details;
            }
        }

        /// <summary>
        /// Splits "text|pattern;pattern|text|pattern" into pairs; FilterIndex (1-based) picks the
        /// first shown.
        /// </summary>
        private void ParseFilter()
        {
            _filters.Clear();
            _cboFilter.Items.Clear();
            string filter = _openDialog.Filter;
            if (!string.IsNullOrEmpty(filter))
            {
                string[] parts = filter.Split('|');
                // Text and pattern come in pairs, so a trailing text without a pattern is dropped:
                // "Images|*.png;*.jpg|All|*.*" gives two entries, the first with two patterns.
                for (int i = 0; i + 1 < parts.Length; i += 2)
                {
                    _filters.Add(parts[i + 1].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    _cboFilter.Items.Add(parts[i]);
                }
            }
            // An empty filter or a one-part filter falls back to all files.
            if (_filters.Count == 0)
            {
                _filters.Add(new string[] { "*.*" });
                _cboFilter.Items.Add("All files (*.*)");
            }
            // FilterIndex is 1-based; 0 or a value past the last filter selects the first filter.
            int idx = _openDialog.FilterIndex - 1;
            if (idx < 0 || idx >= _filters.Count) idx = 0;
            // This raises cboFilter_SelectedIndexChanged, which writes the index back, so an
            // out-of-range FilterIndex becomes 1.
            _cboFilter.SelectedIndex = idx;
        }

        private string[] CurrentPatterns()
        {
            int idx = _cboFilter.SelectedIndex;
            // With no selection yet, all files are listed.
            if (idx < 0 || idx >= _filters.Count) return new string[] { "*.*" };
            return _filters[idx];
        }

        private void ShowFolder(string folder)
        {
            // A missing folder leaves the listing and _currentFolder as they were.
            if (!Directory.Exists(folder)) return;

            // Stored as a full path so that Up and relative names in the Open box resolve from it.
            _currentFolder = Path.GetFullPath(folder);
            _txtFolder.Text = _currentFolder;
            _lvFiles.BeginUpdate();
            _lvFiles.Items.Clear();
            try
            {
                // Folders come first, sorted without regard to case, with their full path in Tag;
                // the handlers tell folders from files by testing that path.
                List<string> dirs = new List<string>(Directory.GetDirectories(_currentFolder));
                dirs.Sort(StringComparer.OrdinalIgnoreCase);
                foreach (string dir in dirs)
                {
                    ListViewItem item = new ListViewItem(new string[] { Path.GetFileName(dir), "", Directory.GetLastWriteTime(dir).ToString("g") });
                    item.Tag = dir;
                    item.ForeColor = Color.DarkBlue;
                    _lvFiles.Items.Add(item);
                }

                // A file listed by two patterns of one filter is shown once.
                SortedDictionary<string, string> files = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string pattern in CurrentPatterns())
                {
                    // Patterns are trimmed, so "*.png; *.jpg" works as well.
                    foreach (string file in Directory.GetFiles(_currentFolder, pattern.Trim()))
                    {
                        if (!files.ContainsKey(file)) files.Add(file, file);
                    }
                }
                foreach (string file in files.Keys)
                {
                    FileInfo fi = new FileInfo(file);
                    // The size is whole kilobytes plus one: 0 bytes shows 1 KB and 2048 bytes
                    // shows 3 KB.
                    ListViewItem item = new ListViewItem(new string[] { fi.Name, (fi.Length / 1024 + 1).ToString() + " KB", fi.LastWriteTime.ToString("g") });
                    item.Tag = file;
                    _lvFiles.Items.Add(item);
                }
            }
            catch (Exception)
            {
                // an unreadable folder shows what could be listed
            }
            // The catch above swallows listing errors, so updating ends even when the listing
            // fails partway.
            _lvFiles.EndUpdate();

            OnFolderNameChanged(_currentFolder);
        }

        /// <summary>
        /// Only an existing file fills the name box and calls OnFileNameChanged; a selected folder
        /// changes neither.
        /// </summary>
        private void lvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_lvFiles.SelectedItems.Count == 0) return;
            string path = (string)_lvFiles.SelectedItems[0].Tag;
            if (File.Exists(path))
            {
                _txtFileName.Text = Path.GetFileName(path);
                OnFileNameChanged(path);
            }
        }

        private void lvFiles_DoubleClick(object sender, EventArgs e)
        {
            if (_lvFiles.SelectedItems.Count == 0) return;
            string path = (string)_lvFiles.SelectedItems[0].Tag;
            // A double-click enters a folder or accepts a file directly, without the
            // CheckFileExists test that Open makes.
            if (Directory.Exists(path))
                ShowFolder(path);
            else if (File.Exists(path))
                Accept(path);
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            DirectoryInfo parent = Directory.GetParent(_currentFolder);
            // GetParent gives null at a drive root, where Up does nothing.
            if (parent != null) ShowFolder(parent.FullName);
        }

        private void txtFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ShowFolder(_txtFolder.Text);
                // Stops the Enter from going on as a key press once the typed folder has been
                // listed.
                e.SuppressKeyPress = true;
            }
        }

        private void cboFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Kept 1-based like OpenFileDialog.FilterIndex, so the caller can read which filter
            // was used last.
            _openDialog.FilterIndex = _cboFilter.SelectedIndex + 1;
            if (_currentFolder != "") ShowFolder(_currentFolder);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            string name = _txtFileName.Text.Trim();
            if (name == "")
            {
                // With no name, Open enters the selected folder.
                if (_lvFiles.SelectedItems.Count > 0 && Directory.Exists((string)_lvFiles.SelectedItems[0].Tag))
                    ShowFolder((string)_lvFiles.SelectedItems[0].Tag);
                return;
            }

            // A rooted name is used as typed, and any other name joins the current folder: a.txt
            // in D:\work becomes D:\work\a.txt.
            string path = Path.IsPathRooted(name) ? name : Path.Combine(_currentFolder, name);
            // A typed folder is entered and the name box cleared instead of closing the dialog.
            if (Directory.Exists(path))
            {
                _txtFileName.Text = "";
                ShowFolder(path);
                return;
            }
            // With CheckFileExists on, which is the OpenFileDialog default, a missing file brings
            // a warning and keeps the dialog open.
            if (_openDialog.CheckFileExists && !File.Exists(path))
            {
                MessageBox.Show(_dlgForm, "The file \"" + name + "\" does not exist.", _dlgForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Accept(path);
        }

        private void Accept(string path)
        {
            // The full path goes to FileName; setting DialogResult ends the modal loop, so
            // ShowDialog returns OK and runs its finally block.
            _openDialog.FileName = path;
            _dlgForm.DialogResult = DialogResult.OK;
            _dlgForm.Close();
        }
    }
}
