/*
 * Lets the user rename or remove navMap entries without touching the XML until OK. The caller sets
 * xmldoc before the form loads. Load lists the first text element of each navPoint, and points
 * stays index-aligned with the list. OK deletes from xmldoc every navPoint that is no longer in
 * points, writes the list's names back and renumbers playOrder from 1, then sets isok. Cancel
 * leaves xmldoc unchanged and isok false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace eEditor
{
    /// <summary>Shows the book's chapters (the NCX navPoints); one can be renamed or removed.</summary>
    public class BuildPath : Form
    {
        public XmlDocument xmldoc;
        public bool isok = false;
        private List<XmlElement> points;
        private System.Windows.Forms.ListBox lstChapters;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public BuildPath()
        {
            InitializeComponent();
        }

        private void BuildPath_Load(object sender, EventArgs e)
        {
            points = xmldoc.GetElementsByTagName("navPoint").Cast<XmlElement>().ToList();
            foreach (XmlElement point in points)
            {
                lstChapters.Items.Add(point.GetElementsByTagName("text")[0].InnerText);
            }
        }

        private void lstChapters_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtName.Text = (string)lstChapters.SelectedItem;
        }

        private void btnRename_Click(object sender, EventArgs e)
        {
            if (lstChapters.SelectedIndex >= 0)
            {
                // Only the list changes here; the name reaches the XML on OK.
                lstChapters.Items[lstChapters.SelectedIndex] = txtName.Text;
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstChapters.SelectedIndex >= 0)
            {
                // points is changed first because removing the list item changes SelectedIndex, so
                // the other order would drop the wrong element.
                points.RemoveAt(lstChapters.SelectedIndex);
                lstChapters.Items.RemoveAt(lstChapters.SelectedIndex);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Except compares node references; ToList takes the nodes out before removal changes
            // the live node list.
            foreach (XmlElement point in xmldoc.GetElementsByTagName("navPoint").Cast<XmlElement>().Except(points).ToList())
            {
                point.ParentNode.RemoveChild(point);
            }
            for (int i = 0; i < points.Count; i++)
            {
                points[i].GetElementsByTagName("text")[0].InnerText = (string)lstChapters.Items[i];
                // Example: removing the second of three chapters leaves playOrder 1 and 2.
                points[i].SetAttribute("playOrder", (i + 1).ToString());
            }
            isok = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.lstChapters = new System.Windows.Forms.ListBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnRename = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstChapters
            // 
            this.lstChapters.Location = new System.Drawing.Point(12, 12);
            this.lstChapters.Name = "lstChapters";
            this.lstChapters.Size = new System.Drawing.Size(360, 200);
            this.lstChapters.SelectedIndexChanged += new System.EventHandler(this.lstChapters_SelectedIndexChanged);
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(12, 222);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(198, 21);
            // 
            // btnRename
            // 
            this.btnRename.Location = new System.Drawing.Point(216, 220);
            this.btnRename.Name = "btnRename";
            this.btnRename.Size = new System.Drawing.Size(75, 23);
            this.btnRename.Text = "Rename";
            this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(297, 220);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(216, 260);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(297, 260);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // BuildPath
            // 
            this.ClientSize = new System.Drawing.Size(384, 295);
            this.Controls.Add(this.lstChapters);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnRename);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BuildPath";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chapters";
            this.Load += new System.EventHandler(this.BuildPath_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
