/*
 * Checks and then imports a list of files shown in a grid. Each row carries the path in its first
 * cell's Tag and the extension in its second cell's value. startcheck writes a status text into
 * the third cell and the pass result into that cell's Tag. btnImport_Click reads that Tag as a
 * bool, so startcheck must run before Import.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>Checks each file of a batch import, then imports those that passed, in order.</summary>
    public class ImportList : Form
    {
        /// <summary>
        /// Used only to test-unpack epub files; each check replaces its workspace.
        /// </summary>
        public EPUB import_Epub = new EPUB();
        internal System.Windows.Forms.DataGridView gvImportList;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStatus;
        private System.Windows.Forms.Button btnImport;
        private System.Windows.Forms.Button btnClose;

        public ImportList()
        {
            InitializeComponent();
        }

        public void startcheck()
        {
            foreach (DataGridViewRow row in gvImportList.Rows)
            {
                string file = (string)row.Cells[0].Tag;
                string type = ((string)row.Cells[1].Value).ToLower();
                bool passed = false;
                // This status is kept when the type is supported but the file does not exist.
                string status = "Failed: file not found";
                if (!new[] { "epub", "txt", "htm", "html", "doc", "docx", "rtf" }.Contains(type))
                {
                    status = "Failed: type not supported";
                }
                else if (File.Exists(file))
                {
                    try
                    {
                        // Non-epub files pass on existence alone; an epub passes when its spine
                        // lists at least one page.
                        passed = type != "epub" || import_Epub.ReadEpub(file).Count > 0;
                        status = passed ? "Ready" : "Failed: no pages";
                    }
                    catch (Exception e)
                    {
                        // Failures such as an unreadable archive become the status instead of
                        // stopping the loop.
                        status = "Failed: " + e.Message;
                    }
                }
                row.Cells[2].Value = status;
                row.Cells[2].Tag = passed;
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            // Disabled at once so that a second click cannot import the same files again.
            btnImport.Enabled = false;
            foreach (DataGridViewRow row in gvImportList.Rows)
            {
                if ((bool)row.Cells[2].Tag)
                {
                    Globals.ThisAddIn.cche.importfile((string)row.Cells[0].Tag);
                    row.Cells[2].Value = "Imported";
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.gvImportList = new System.Windows.Forms.DataGridView();
            this.colFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // gvImportList
            // 
            this.gvImportList.AllowUserToAddRows = false;
            this.gvImportList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colFile, this.colType, this.colStatus });
            this.gvImportList.Location = new System.Drawing.Point(12, 12);
            this.gvImportList.Name = "gvImportList";
            this.gvImportList.ReadOnly = true;
            this.gvImportList.Size = new System.Drawing.Size(560, 240);
            // 
            // colFile
            // 
            this.colFile.HeaderText = "File";
            this.colFile.Width = 300;
            // 
            // colType
            // 
            this.colType.HeaderText = "Type";
            this.colType.Width = 60;
            // 
            // colStatus
            // 
            this.colStatus.HeaderText = "Status";
            this.colStatus.Width = 150;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(416, 262);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(75, 23);
            this.btnImport.Text = "Import";
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(497, 262);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // ImportList
            // 
            this.ClientSize = new System.Drawing.Size(584, 297);
            this.Controls.Add(this.gvImportList);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Import";
            this.ResumeLayout(false);
        }
    }
}
