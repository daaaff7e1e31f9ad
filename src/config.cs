using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using eEditor;
namespace eEditor
{
    /// <summary>
    /// Dialog that loads the output folder, naming scheme and book type from the "config" section
    /// of the settings file and writes them back on confirm.
    /// </summary>
    public class config : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser;
        private System.Windows.Forms.TextBox txtBox;
        private System.Windows.Forms.Label lbloutput;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label lblfilename;
        private System.Windows.Forms.Label lblbooktype;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.ListBox lBox;
        private System.Windows.Forms.ListBox lName;

        public config()
        {
            InitializeComponent();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // When the form is shown with ShowDialog, this closes it after the handler returns, so
            // the settings below are still written first.
            DialogResult = DialogResult.OK;
            string OutputPath = txtBox.Text;
            // An empty or missing path falls back to the documents folder, so a nonexistent folder
            // is never saved.
            if (!System.IO.Directory.Exists(OutputPath))
            {
                OutputPath = eCore_Converter.MyDocumentspath;
            }
            Globals.ThisAddIn.writeIni("config", "OUTPath", OutputPath); 
            Globals.ThisAddIn.writeIni("config", "SaveFileName", lName.Text);
            Globals.ThisAddIn.writeIni("config", "SaveType", lBox.Text.ToString());
            Ribbon1 rib = Globals.Ribbons.GetRibbon<Ribbon1>();
            rib.ribbonShow(true);
        }

        private void config_Load(object sender, EventArgs e)
        {
            // The path can only be changed through the Browse dialog.
            this.txtBox.ReadOnly = true;
            this.txtBox.Text = Globals.ThisAddIn.readIni("config", "OUTPath");            
            // Setting Text selects the item with exactly that text; a saved value that matches no
            // item leaves nothing selected.
            lName.Text = Globals.ThisAddIn.readIni("config", "SaveFileName");
            this.lBox.Text=Globals.ThisAddIn.readIni("config", "SaveType");
            lbloutput.Text = getLang.getString("outputpath");
            lblfilename.Text = getLang.getString("filename");
            lblbooktype.Text = getLang.getString("booktype");
            btnBrowse.Text = getLang.getString("browse");
            btnConfirm.Text = getLang.getString("confirm");
            this.Text = Resources.Resource.setting;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                txtBox.Text = folderBrowser.SelectedPath;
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

        private void InitializeComponent()
        {
            this.folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.txtBox = new System.Windows.Forms.TextBox();
            this.lbloutput = new System.Windows.Forms.Label();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.lblfilename = new System.Windows.Forms.Label();
            this.lblbooktype = new System.Windows.Forms.Label();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.lBox = new System.Windows.Forms.ListBox();
            this.lName = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // txtBox
            // 
            this.txtBox.Location = new System.Drawing.Point(110, 47);
            this.txtBox.Name = "txtBox";
            this.txtBox.Size = new System.Drawing.Size(260, 21);
            this.txtBox.TabIndex = 0;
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
            this.btnBrowse.Click += new System.EventHandler(this.button1_Click);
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
            this.btnConfirm.Click += new System.EventHandler(this.button2_Click);
            // 
            // lBox
            // 
            this.lBox.FormattingEnabled = true;
            this.lBox.ItemHeight = 12;
            this.lBox.Items.AddRange(new object[] {
            "EPUB",
            "MOBI",
            "AZW",
            "PDF"});
            this.lBox.Location = new System.Drawing.Point(110, 178);
            this.lBox.Name = "lBox";
            this.lBox.Size = new System.Drawing.Size(216, 64);
            this.lBox.TabIndex = 10;
            // 
            // lName
            // 
            this.lName.FormattingEnabled = true;
            this.lName.ItemHeight = 12;
            this.lName.Items.AddRange(new object[] {
            "yy-mm-dd-hh",
            "title-author",
            "the same as \"word file name\""});
            this.lName.Location = new System.Drawing.Point(110, 96);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(216, 52);
            this.lName.TabIndex = 11;
            // 
            // config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(480, 327);
            this.Controls.Add(this.lName);
            this.Controls.Add(this.lBox);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.lblbooktype);
            this.Controls.Add(this.lblfilename);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.lbloutput);
            this.Controls.Add(this.txtBox);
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
