/*
 * Takes a ready bitmap from the caller and draws a new one through
 * WorkArea.GraphicsData.CreateObjectsBitmap only when the user switches the radio choice,
 * disposing the previous bitmap each time. ShowBitmap is the one place that pushes the current
 * bitmap to the preview, the size label and the Save button, so a null bitmap just leaves Save
 * disabled. Saving picks the image format through GetImageFormat and then closes with OK; a failed
 * save shows a message and leaves the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// Shows the design drawn as a bitmap and saves it as an image file. The bitmap handed in is
    /// for the choice made by the caller (the selection when something is selected); switching
    /// between "selected objects" and "all visible objects" draws it again from the work area.
    /// The dialog owns the bitmap and disposes it.
    /// </summary>
    public class frmExportImage : Form
    {
        private WorkArea WA;
        private Bitmap _bmp;
        /// <summary>
        /// Stays true while the constructor sets the radio buttons, whose CheckedChanged would
        /// otherwise dispose the caller's bitmap and draw a new one before the dialog is shown.
        /// </summary>
        private bool _bLoading = true;

        private IContainer components = null;
        private PictureBox picPreview;
        private RadioButton radSelectedObjs;
        private RadioButton radAllObjs;
        private Button btnSave;
        private Button btnCancel;
        private Label lblSize;

        public frmExportImage(WorkArea tWA, Bitmap bmp, bool bExportSelection)
        {
            InitializeComponent();
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }
            WA = tWA;
            _bmp = bmp;

            // "Selected objects only" is offered only when the caller exported a selection.
            radSelectedObjs.Enabled = bExportSelection;
            radSelectedObjs.Checked = bExportSelection;
            radAllObjs.Checked = !bExportSelection;
            _bLoading = false;

            ShowBitmap();
        }

        private void ShowBitmap()
        {
            picPreview.Image = _bmp;
            lblSize.Text = (_bmp == null) ? "" : string.Concat(_bmp.Width.ToString(), " x ", _bmp.Height.ToString(), " pixels");
            btnSave.Enabled = (_bmp != null);
        }

        private void radObjs_CheckedChanged(object sender, EventArgs e)
        {
            // A switch raises CheckedChanged on both buttons, once for the one losing its check
            // and once for the one gaining it; only the latter passes, so the bitmap is drawn once
            // per switch.
            if (_bLoading || !((RadioButton)sender).Checked) return;

            // The preview lets go of the bitmap before it is disposed, so it never paints a
            // disposed image; Dispose keeps the same order.
            picPreview.Image = null;
            if (_bmp != null) _bmp.Dispose();
            _bmp = WA.GraphicsData.CreateObjectsBitmap(radSelectedObjs.Checked, WA.bShowNeedle);
            ShowBitmap();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_bmp == null) return;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = this.Text;
            dlg.Filter = "PNG (*.png)|*.png|Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif";
            // The suggested name is the design's file name without its extension, or Design when
            // no file name is set.
            dlg.FileName = string.IsNullOrEmpty(WA.CurrFileName) ? "Design" : Path.GetFileNameWithoutExtension(WA.CurrFileName);
            dlg.AddExtension = true;
            try
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    _bmp.Save(dlg.FileName, GetImageFormat(dlg.FileName, dlg.FilterIndex));
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Export Image Error");
            }
            dlg.Dispose();
        }

        /// <summary>
        /// The format follows the file's extension; an unknown extension takes the one of the
        /// chosen filter.
        /// </summary>
        internal static ImageFormat GetImageFormat(string fileName, int filterIndex)
        {
            // ToLower lets .PNG or .Jpg match too; a name with no extension gives an empty string
            // and falls through to the filter.
            switch (Path.GetExtension(fileName).ToLower())
            {
                case ".png": return ImageFormat.Png;
                case ".bmp": return ImageFormat.Bmp;
                case ".jpg":
                case ".jpeg": return ImageFormat.Jpeg;
                case ".gif": return ImageFormat.Gif;
                case ".tif":
                case ".tiff": return ImageFormat.Tiff;
            }
            // The array follows the order of the dialog's filter string, whose FilterIndex is
            // 1-based: logo.xyz with filter 3 gives formats[2], JPEG; an index of 0 or above 5
            // falls back to PNG.
            ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Gif, ImageFormat.Tiff };
            return (filterIndex >= 1 && filterIndex <= formats.Length) ? formats[filterIndex - 1] : ImageFormat.Png;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                picPreview.Image = null;
                if (_bmp != null)
                {
                    _bmp.Dispose();
                    _bmp = null;
                }
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.radSelectedObjs = new System.Windows.Forms.RadioButton();
            this.radAllObjs = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSize = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // picPreview
            // 
            this.picPreview.BackColor = System.Drawing.Color.White;
            this.picPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picPreview.Location = new System.Drawing.Point(8, 8);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(360, 300);
            this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picPreview.TabIndex = 0;
            this.picPreview.TabStop = false;
            // 
            // lblSize
            // 
            this.lblSize.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSize.Location = new System.Drawing.Point(8, 312);
            this.lblSize.Name = "lblSize";
            this.lblSize.Size = new System.Drawing.Size(360, 20);
            this.lblSize.TabIndex = 1;
            this.lblSize.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // radSelectedObjs
            // 
            this.radSelectedObjs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radSelectedObjs.Location = new System.Drawing.Point(380, 12);
            this.radSelectedObjs.Name = "radSelectedObjs";
            this.radSelectedObjs.Size = new System.Drawing.Size(180, 24);
            this.radSelectedObjs.TabIndex = 2;
            this.radSelectedObjs.Text = "Selected Objects Only";
            this.radSelectedObjs.UseVisualStyleBackColor = true;
            this.radSelectedObjs.CheckedChanged += new System.EventHandler(this.radObjs_CheckedChanged);
            // 
            // radAllObjs
            // 
            this.radAllObjs.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radAllObjs.Location = new System.Drawing.Point(380, 40);
            this.radAllObjs.Name = "radAllObjs";
            this.radAllObjs.Size = new System.Drawing.Size(180, 24);
            this.radAllObjs.TabIndex = 3;
            this.radAllObjs.Text = "All Visible Objects";
            this.radAllObjs.UseVisualStyleBackColor = true;
            this.radAllObjs.CheckedChanged += new System.EventHandler(this.radObjs_CheckedChanged);
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSave.Location = new System.Drawing.Point(396, 240);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(150, 32);
            this.btnSave.TabIndex = 4;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(396, 278);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(150, 32);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmExportImage
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(568, 340);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.lblSize);
            this.Controls.Add(this.radSelectedObjs);
            this.Controls.Add(this.radAllObjs);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportImage";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export Image";
            ((System.ComponentModel.ISupportInitialize)(this.picPreview)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
