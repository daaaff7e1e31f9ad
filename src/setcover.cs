/*
 * A dialog that lists the files in the EPUB workspace's OEBPS\Images folder, previews the selected
 * one, and on OK passes it to mepub.SetCover. mepub must be set before showing, and its FilePath
 * must end with a separator, since the folder name is appended directly. Browse adds any image
 * file and selects it; with nothing selected, OK leaves the cover unchanged.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace eEditor
{
    /// <summary>Picks the book's cover from the document's images or any image file.</summary>
    public class setcover : Form
    {
        public EPUB mepub;
        private System.Windows.Forms.ListBox lstImages;
        private System.Windows.Forms.PictureBox picPreview;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.OpenFileDialog openImage;

        public setcover()
        {
            InitializeComponent();
        }

        private void setcover_Load(object sender, EventArgs e)
        {
            foreach (string image in Directory.GetFiles(mepub.FilePath + "OEBPS\\Images"))
            {
                lstImages.Items.Add(image);
            }
            if (lstImages.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, so the first image is previewed
                // at once.
                lstImages.SelectedIndex = 0;
            }
        }

        private void lstImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Image.FromFile takes no backslash paths here, so the image is read from memory.
            picPreview.Image = new Bitmap(new MemoryStream(File.ReadAllBytes((string)lstImages.SelectedItem)));
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openImage.ShowDialog() == DialogResult.OK)
            {
                // Add returns the new item's index, so the picked file is selected and previewed.
                lstImages.SelectedIndex = lstImages.Items.Add(openImage.FileName);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (lstImages.SelectedItem != null)
            {
                mepub.SetCover((string)lstImages.SelectedItem);
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lstImages = new System.Windows.Forms.ListBox();
            this.picPreview = new System.Windows.Forms.PictureBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.openImage = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lstImages
            // 
            this.lstImages.HorizontalScrollbar = true;
            this.lstImages.Location = new System.Drawing.Point(12, 12);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(240, 240);
            this.lstImages.SelectedIndexChanged += new System.EventHandler(this.lstImages_SelectedIndexChanged);
            // 
            // picPreview
            // 
            this.picPreview.Location = new System.Drawing.Point(264, 12);
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(180, 240);
            this.picPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(12, 265);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(288, 265);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(369, 265);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // openImage
            // 
            this.openImage.Filter = "Images (*.jpg;*.jpeg;*.png;*.gif)|*.jpg;*.jpeg;*.png;*.gif";
            // 
            // setcover
            // 
            this.ClientSize = new System.Drawing.Size(456, 300);
            this.Controls.Add(this.lstImages);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "setcover";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cover";
            this.Load += new System.EventHandler(this.setcover_Load);
            this.ResumeLayout(false);
        }
    }
}
