/*
 * A dialog that the assembly fills through its internal picture, label and link fields before
 * showing it; both handlers read the link's Tag as a file path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>Says whether a book was published; opens the book or the folder that holds it.</summary>
    public class BuildOk : Form
    {
        internal System.Windows.Forms.PictureBox picShow;
        internal System.Windows.Forms.Label lblPublished;
        internal System.Windows.Forms.LinkLabel linklblOpen;
        internal System.Windows.Forms.Button btnOpen;

        public BuildOk()
        {
            InitializeComponent();
        }

        private void linklblOpen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the path itself with its associated program.
            Process.Start((string)linklblOpen.Tag);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            // Opens the folder that holds the path, e.g. C:\Books\a.epub gives C:\Books.
            Process.Start(Path.GetDirectoryName((string)linklblOpen.Tag));
        }

        private void InitializeComponent()
        {
            this.picShow = new System.Windows.Forms.PictureBox();
            this.lblPublished = new System.Windows.Forms.Label();
            this.linklblOpen = new System.Windows.Forms.LinkLabel();
            this.btnOpen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // picShow
            // 
            this.picShow.Location = new System.Drawing.Point(20, 20);
            this.picShow.Name = "picShow";
            this.picShow.Size = new System.Drawing.Size(32, 32);
            // 
            // lblPublished
            // 
            this.lblPublished.AutoSize = true;
            this.lblPublished.Location = new System.Drawing.Point(70, 22);
            this.lblPublished.Name = "lblPublished";
            // 
            // linklblOpen
            // 
            this.linklblOpen.AutoSize = true;
            this.linklblOpen.Location = new System.Drawing.Point(70, 45);
            this.linklblOpen.Name = "linklblOpen";
            this.linklblOpen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linklblOpen_LinkClicked);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(70, 75);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(100, 23);
            this.btnOpen.Text = "Open folder";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // BuildOk
            // 
            this.ClientSize = new System.Drawing.Size(320, 120);
            this.Controls.Add(this.picShow);
            this.Controls.Add(this.lblPublished);
            this.Controls.Add(this.linklblOpen);
            this.Controls.Add(this.btnOpen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BuildOk";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
