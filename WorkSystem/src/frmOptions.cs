/*
 * Lets the user pick an interface language from CommonLib.Settings.LangList and saves the choice.
 * On load, the combo box is filled with each language's string form, and then curLangName is set
 * as its text to preselect it. OK copies the selected item back into curLangName and writes the
 * settings. Cancel only sets DialogResult. The constructor translates control texts through
 * curLanguage, but a new choice is only stored: this form does not re-translate itself afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CommonLib.Language;

namespace WorkSystem
{
	/// <summary>
	/// Summary description for frmOptions.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The tab control fills the whole form, and General is its only page.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage_General;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox_Language;
        private System.Windows.Forms.ComboBox comboBox_Language;
        private System.Windows.Forms.Label label_Language;

		/// <summary>
		/// InitializeComponent must run first so the controls exist before ApplyControls translates
		/// their texts.
		/// </summary>
		public frmOptions() 
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Language Interface
            if (CommonLib.Settings.curLanguage != null)
            {
                // Translates this form's control texts only when a language has been loaded.
                CommonLib.Settings.curLanguage.ApplyControls(this);
            }
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage_General = new System.Windows.Forms.TabPage();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox_Language = new System.Windows.Forms.GroupBox();
            this.comboBox_Language = new System.Windows.Forms.ComboBox();
            this.label_Language = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabPage_General.SuspendLayout();
            this.groupBox_Language.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage_General);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(352, 154);
            this.tabControl.TabIndex = 0;
            // 
            // tabPage_General
            // 
            this.tabPage_General.Controls.Add(this.btnOK);
            this.tabPage_General.Controls.Add(this.btnCancel);
            this.tabPage_General.Controls.Add(this.groupBox_Language);
            this.tabPage_General.Location = new System.Drawing.Point(4, 24);
            this.tabPage_General.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPage_General.Name = "tabPage_General";
            this.tabPage_General.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tabPage_General.Size = new System.Drawing.Size(344, 126);
            this.tabPage_General.TabIndex = 0;
            this.tabPage_General.Text = "General";
            this.tabPage_General.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(190, 82);
            this.btnOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(265, 82);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 29);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox_Language
            // 
            this.groupBox_Language.Controls.Add(this.comboBox_Language);
            this.groupBox_Language.Controls.Add(this.label_Language);
            this.groupBox_Language.Location = new System.Drawing.Point(6, 8);
            this.groupBox_Language.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox_Language.Name = "groupBox_Language";
            this.groupBox_Language.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox_Language.Size = new System.Drawing.Size(328, 68);
            this.groupBox_Language.TabIndex = 1;
            this.groupBox_Language.TabStop = false;
            this.groupBox_Language.Text = "Language";
            // 
            // comboBox_Language
            // 
            this.comboBox_Language.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Language.FormattingEnabled = true;
            this.comboBox_Language.Location = new System.Drawing.Point(79, 26);
            this.comboBox_Language.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.comboBox_Language.Name = "comboBox_Language";
            this.comboBox_Language.Size = new System.Drawing.Size(121, 23);
            this.comboBox_Language.TabIndex = 5;
            // 
            // label_Language
            // 
            this.label_Language.Location = new System.Drawing.Point(18, 26);
            this.label_Language.Name = "label_Language";
            this.label_Language.Size = new System.Drawing.Size(55, 25);
            this.label_Language.TabIndex = 4;
            this.label_Language.Text = "Language:";
            this.label_Language.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(352, 154);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPage_General.ResumeLayout(false);
            this.groupBox_Language.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private void frmOptions_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Items must be added before InitControls, since a DropDownList only takes a Text
                // that matches an existing item.
                ImportLanguages();

                InitControls();
            }
            catch (System.Exception ex)
            {
                // After a failure the dialog stays open with whatever was filled in.
                MessageBox.Show(ex.Message);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The choice is applied before writing so the saved settings hold it.
            ApplySettings();

            // Settings are written on every OK, even when the selection did not change.
            CommonLib.Settings.WriteSettings();

            // Setting DialogResult closes the form when it was shown modally.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Cancel leaves curLangName untouched, because only ApplySettings on OK changes it.
            this.DialogResult = DialogResult.Cancel ;
        }

        private void ImportLanguages()
        {
            foreach (Language lang in CommonLib.Settings.LangList)
            {  
                // Items hold lang.ToString() text, and curLangName must match it exactly to be
                // preselected.
                comboBox_Language.Items.Add(lang.ToString());
            }
        }

        private void InitControls()
        {
            // In a DropDownList, a name that matches no item leaves the list with no selection.
            comboBox_Language.Text = CommonLib.Settings.curLangName;
        }

        private void ApplySettings()
        {
            // SelectedItem is null if curLangName matched no item and the user picked none, and
            // the saved name is then kept.
            if (comboBox_Language.SelectedItem != null)
                CommonLib.Settings.curLangName = comboBox_Language.SelectedItem.ToString();
        }
    }
}
