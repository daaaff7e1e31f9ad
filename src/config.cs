/*
 * Shows a settings dialog for an output folder, a file-naming choice and a book format, kept as
 * three ini values in the "config" section. Load fills the controls from those values and sets
 * localized captions. Browse replaces the folder path. Confirm writes all three values back and
 * calls ribbonShow(true) on Ribbon1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using eEditor;
namespace eEditor
{
    public class config : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private System.Windows.Forms.TextBox txtOutPath;
        private System.Windows.Forms.Label lbloutput;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblfilename;
        private System.Windows.Forms.Label lblbooktype;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.ListBox lstSaveType;
        private System.Windows.Forms.ListBox lstSaveFileName;

        public config()
        {
            InitializeComponent();
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            // An empty or nonexistent folder falls back to MyDocumentspath, so a missing directory
            // is never written to OUTPath.
            string OutputPath = txtOutPath.Text;
            if (!System.IO.Directory.Exists(OutputPath))
            {
                OutputPath = eCore_Converter.MyDocumentspath;
            }
            Globals.ThisAddIn.writeIni("config", "OUTPath", OutputPath); 
            // ListBox.Text yields the selected entry's text, so the chosen option's caption is
            // what gets stored.
            Globals.ThisAddIn.writeIni("config", "SaveFileName", lstSaveFileName.Text);
            Globals.ThisAddIn.writeIni("config", "SaveType", lstSaveType.Text);
            Globals.Ribbons.GetRibbon<Ribbon1>().ribbonShow(true);
        }

        private void config_Load(object sender, EventArgs e)
        {
            // The field is read-only, so the user can change the path only through the folder
            // dialog.
            this.txtOutPath.ReadOnly = true;
            this.txtOutPath.Text = Globals.ThisAddIn.readIni("config", "OUTPath");            
            // Assigning Text to a ListBox selects the entry whose text matches the saved value, if
            // one exists.
            lstSaveFileName.Text = Globals.ThisAddIn.readIni("config", "SaveFileName");
            this.lstSaveType.Text=Globals.ThisAddIn.readIni("config", "SaveType");
            lbloutput.Text = getLang.getString("outputpath");
            lblfilename.Text = getLang.getString("filename");
            lblbooktype.Text = getLang.getString("booktype");
            btnBrowse.Text = getLang.getString("browse");
            btnConfirm.Text = getLang.getString("confirm");
            this.Text = Resources.Resource.setting;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                txtOutPath.Text = folderBrowser.SelectedPath;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The two list boxes hold the fixed option captions that
        /// btnConfirm_Click saves as ini values.
        /// </summary>
        private void InitializeComponent()
        {
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.txtOutPath = new System.Windows.Forms.TextBox();
            this.lbloutput = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblfilename = new System.Windows.Forms.Label();
            this.lblbooktype = new System.Windows.Forms.Label();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.lstSaveType = new System.Windows.Forms.ListBox();
            this.lstSaveFileName = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // txtOutPath
            // 
            this.txtOutPath.Location = new System.Drawing.Point(110, 47);
            this.txtOutPath.Name = "txtOutPath";
            this.txtOutPath.Size = new System.Drawing.Size(260, 21);
            this.txtOutPath.TabIndex = 0;
            // 
            // lbloutput
            // 
            this.lbloutput.AutoSize = true;
            this.lbloutput.Location = new System.Drawing.Point(27, 50);
            this.lbloutput.Name = "lbloutput";
            this.lbloutput.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lbloutput.Size = new System.Drawing.Size(71, 12);
            this.lbloutput.TabIndex = 1;
            this.lbloutput.Text = "Output Path";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(376, 45);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // lblfilename
            // 
            this.lblfilename.AutoSize = true;
            this.lblfilename.Location = new System.Drawing.Point(39, 96);
            this.lblfilename.Name = "lblfilename";
            this.lblfilename.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblfilename.Size = new System.Drawing.Size(59, 12);
            this.lblfilename.TabIndex = 4;
            this.lblfilename.Text = "File name";
            // 
            // lblbooktype
            // 
            this.lblbooktype.AutoSize = true;
            this.lblbooktype.Location = new System.Drawing.Point(39, 178);
            this.lblbooktype.Name = "lblbooktype";
            this.lblbooktype.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblbooktype.Size = new System.Drawing.Size(59, 12);
            this.lblbooktype.TabIndex = 6;
            this.lblbooktype.Text = "Book Type";
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(110, 270);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 8;
            this.btnConfirm.Text = "Confirm";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // lstSaveType
            // 
            this.lstSaveType.FormattingEnabled = true;
            this.lstSaveType.ItemHeight = 12;
            this.lstSaveType.Items.AddRange(new object[] {
            "EPUB",
            "MOBI",
            "AZW",
            "PDF"});
            this.lstSaveType.Location = new System.Drawing.Point(110, 178);
            this.lstSaveType.Name = "lstSaveType";
            this.lstSaveType.Size = new System.Drawing.Size(216, 64);
            this.lstSaveType.TabIndex = 10;
            // 
            // lstSaveFileName
            // 
            this.lstSaveFileName.FormattingEnabled = true;
            this.lstSaveFileName.ItemHeight = 12;
            this.lstSaveFileName.Items.AddRange(new object[] {
            "yy-mm-dd-hh",
            "title-author",
            "the same as \"word file name\""});
            this.lstSaveFileName.Location = new System.Drawing.Point(110, 96);
            this.lstSaveFileName.Name = "lstSaveFileName";
            this.lstSaveFileName.Size = new System.Drawing.Size(216, 52);
            this.lstSaveFileName.TabIndex = 11;
            // 
            // config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 327);
            this.Controls.Add(this.lstSaveFileName);
            this.Controls.Add(this.lstSaveType);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.lblbooktype);
            this.Controls.Add(this.lblfilename);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lbloutput);
            this.Controls.Add(this.txtOutPath);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "config";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Setting";
            this.Load += new System.EventHandler(this.config_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
