/*
 * A fixed dialog that shows the product name with its version, the company, site and support
 * address from Comm, and an OK button whose DialogResult closes it when shown modally.
 */
using System;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>The product, its version, maker, site and support address.</summary>
    public class About : Form
    {
        private System.Windows.Forms.Label lblProduct;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblSite;
        private System.Windows.Forms.Label lblSupport;
        private System.Windows.Forms.Button btnOK;

        public About()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblSite = new System.Windows.Forms.Label();
            this.lblSupport = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblProduct
            // 
            this.lblProduct.AutoSize = true;
            this.lblProduct.Location = new System.Drawing.Point(20, 20);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Text = Comm.ProductName + " " + Comm.Version;
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new System.Drawing.Point(20, 45);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Text = Comm.CompanyName;
            // 
            // lblSite
            // 
            this.lblSite.AutoSize = true;
            this.lblSite.Location = new System.Drawing.Point(20, 70);
            this.lblSite.Name = "lblSite";
            this.lblSite.Text = Comm.SiteURL;
            // 
            // lblSupport
            // 
            this.lblSupport.AutoSize = true;
            this.lblSupport.Location = new System.Drawing.Point(20, 95);
            this.lblSupport.Name = "lblSupport";
            this.lblSupport.Text = Comm.SupportEmail;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(200, 125);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            // 
            // About
            // 
            this.ClientSize = new System.Drawing.Size(300, 165);
            this.Controls.Add(this.lblProduct);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.lblSite);
            this.Controls.Add(this.lblSupport);
            this.Controls.Add(this.btnOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About " + Comm.ProductName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
