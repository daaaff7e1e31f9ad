/*
 * A form for the book's title, author and language. The caller sets mepub before showing it; Load
 * copies the three fields in, and OK copies the boxes back into mepub and closes. Cancel or
 * closing the window leaves mepub untouched and isok false.
 */
using System;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>Edits the book's title, author and language.</summary>
    public class aut : Form
    {
        public EPUB mepub;
        /// <summary>
        /// The caller's only sign that OK was pressed, since the form sets no DialogResult.
        /// </summary>
        public bool isok = false;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Label lblAuthor;
        private System.Windows.Forms.TextBox txtAuthor;
        private System.Windows.Forms.Label lblLanguage;
        private System.Windows.Forms.TextBox txtLanguage;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public aut()
        {
            InitializeComponent();
        }

        private void aut_Load(object sender, EventArgs e)
        {
            txtTitle.Text = mepub.Title;
            txtAuthor.Text = mepub.Creator;
            txtLanguage.Text = mepub.Language;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            mepub.Title = txtTitle.Text;
            mepub.Creator = txtAuthor.Text;
            mepub.Language = txtLanguage.Text;
            isok = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.lblAuthor = new System.Windows.Forms.Label();
            this.txtAuthor = new System.Windows.Forms.TextBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.txtLanguage = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(20, 23);
            this.lblTitle.Size = new System.Drawing.Size(70, 20);
            this.lblTitle.Text = "Title";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(100, 20);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(260, 21);
            // 
            // lblAuthor
            // 
            this.lblAuthor.Location = new System.Drawing.Point(20, 58);
            this.lblAuthor.Size = new System.Drawing.Size(70, 20);
            this.lblAuthor.Text = "Author";
            // 
            // txtAuthor
            // 
            this.txtAuthor.Location = new System.Drawing.Point(100, 55);
            this.txtAuthor.Name = "txtAuthor";
            this.txtAuthor.Size = new System.Drawing.Size(260, 21);
            // 
            // lblLanguage
            // 
            this.lblLanguage.Location = new System.Drawing.Point(20, 93);
            this.lblLanguage.Size = new System.Drawing.Size(70, 20);
            this.lblLanguage.Text = "Language";
            // 
            // txtLanguage
            // 
            this.txtLanguage.Location = new System.Drawing.Point(100, 90);
            this.txtLanguage.Name = "txtLanguage";
            this.txtLanguage.Size = new System.Drawing.Size(80, 21);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(100, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(190, 130);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // aut
            // 
            this.ClientSize = new System.Drawing.Size(390, 175);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.lblAuthor);
            this.Controls.Add(this.txtAuthor);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.txtLanguage);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "aut";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Book Information";
            this.Load += new System.EventHandler(this.aut_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
