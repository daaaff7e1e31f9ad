/*
 * A form that checks an email and a code through the license object, saves the license on success,
 * and shows the buy link from Comm as read-only text.
 */
using System;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>Registers WordMate with an email and a registration code.</summary>
    public class RegForm : Form
    {
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox txtCode;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.Label lblBuy;
        private System.Windows.Forms.TextBox txtBuyUrl;

        public RegForm()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // On success the license is written and the form closes; otherwise it stays open with
            // its input for another try.
            if (Globals.ThisAddIn.m_LicenseInfo.VerifySN(txtEmail.Text, txtCode.Text))
            {
                Globals.ThisAddIn.m_LicenseInfo.Write();
                MessageBox.Show("Thank you for registering " + Comm.ProductName + ".", Comm.ProductName);
                Close();
            }
            else
            {
                MessageBox.Show("The email or the registration code is wrong.", Comm.ProductName);
            }
        }

        private void InitializeComponent()
        {
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.btnRegister = new System.Windows.Forms.Button();
            this.lblBuy = new System.Windows.Forms.Label();
            this.txtBuyUrl = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(20, 23);
            this.lblEmail.Size = new System.Drawing.Size(80, 20);
            this.lblEmail.Text = "Email";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(110, 20);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(280, 21);
            // 
            // lblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(20, 58);
            this.lblCode.Size = new System.Drawing.Size(80, 20);
            this.lblCode.Text = "Code";
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(110, 55);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(280, 21);
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(110, 90);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(75, 23);
            this.btnRegister.Text = "Register";
            this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
            // 
            // lblBuy
            // 
            this.lblBuy.Location = new System.Drawing.Point(20, 133);
            this.lblBuy.Size = new System.Drawing.Size(80, 20);
            this.lblBuy.Text = "Buy at";
            // 
            // txtBuyUrl
            // 
            this.txtBuyUrl.Location = new System.Drawing.Point(110, 130);
            this.txtBuyUrl.Name = "txtBuyUrl";
            this.txtBuyUrl.ReadOnly = true;
            this.txtBuyUrl.Size = new System.Drawing.Size(280, 21);
            this.txtBuyUrl.Text = Comm.ProductBuyUrl;
            // 
            // RegForm
            // 
            this.ClientSize = new System.Drawing.Size(420, 170);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.lblBuy);
            this.Controls.Add(this.txtBuyUrl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Register " + Comm.ProductName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
