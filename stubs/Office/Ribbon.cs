// Stand-in for the VSTO runtime's ribbon (Microsoft.Office.Tools.Ribbon, Microsoft.Office.Tools.Word),
// which needs Office itself. Only the members that WordMate calls, and HostWindow, which shows a
// ribbon's tabs as Word would and follows every later change of its controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonUIEventArgs : EventArgs { }
    /// <summary>
    /// Empty in this stub, while VSTO's RibbonControlEventArgs gives the control that raised the
    /// event through its Control property.
    /// </summary>
    public class RibbonControlEventArgs : EventArgs { }
    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
    }

    public class RibbonBase : Component
    {
        public RibbonBase(RibbonFactory factory) { Factory = factory; }
        public RibbonFactory Factory { get; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public event RibbonUIEventHandler Load;

        /// <summary>The host's call once the ribbon is loaded.</summary>
        public void PerformLoad() => Load?.Invoke(this, new RibbonUIEventArgs());
    }

    public class RibbonComponent
    {
        private string label;
        private bool enabled = true, visible = true;
        internal Control View;
        public string Label { get => label; set { label = value; Sync(); } }
        public bool Enabled { get => enabled; set { enabled = value; Sync(); } }
        public bool Visible { get => visible; set { visible = value; Sync(); } }

        internal void Sync()
        {
            Control view = View;
            if (view == null) return;
            if (view.IsHandleCreated && view.InvokeRequired) view.BeginInvoke(new Action(Apply));
            else Apply();
        }

        internal virtual void Apply()
        {
            View.Text = Label;
            View.Enabled = Enabled;
            View.Visible = Visible;
        }
    }

    public class RibbonTab : RibbonComponent
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
    }

    public class RibbonGroup : RibbonComponent
    {
        /// <summary>
        /// Holds only buttons in this stub, whereas VSTO's RibbonGroup.Items is a list of
        /// RibbonControl and takes any ribbon control.
        /// </summary>
        public IList<RibbonButton> Items { get; } = new List<RibbonButton>();
    }

    public class RibbonButton : RibbonComponent
    {
        private Image image;
        public Image Image { get => image; set { image = value; Sync(); } }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public event RibbonControlEventHandler Click;

        /// <summary>The host's call when the button is pressed.</summary>
        public void PerformClick() => Click?.Invoke(this, new RibbonControlEventArgs());

        internal override void Apply()
        {
            base.Apply();
            ((Button)View).Image = image == null ? null : new Bitmap(image, 32, 32);
        }
    }
}

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();
        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }

    /// <summary>Word's window, as far as the add-in's ribbon goes: a page a tab, a box a group.</summary>
    public class HostWindow : Form
    {
        public HostWindow(RibbonBase ribbon)
        {
            Text = "Word";
            Size = new Size(1250, 190);
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (RibbonTab tab in ribbon.Tabs)
            {
                TabPage page = new TabPage();
                FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
                foreach (RibbonGroup group in tab.Groups)
                {
                    FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
                    foreach (RibbonButton item in group.Items)
                    {
                        RibbonButton button = item;
                        Button view = new Button { Size = new Size(74, 72), TextImageRelation = TextImageRelation.ImageAboveText };
                        view.Click += (s, e) => button.PerformClick();
                        Bind(button, view, buttons);
                    }
                    GroupBox box = new GroupBox { Size = new Size(group.Items.Count * 80 + 12, 115) };
                    box.Controls.Add(buttons);
                    Bind(group, box, groups);
                }
                page.Controls.Add(groups);
                Bind(tab, page, tabs);
            }
            Controls.Add(tabs);
        }

        private static void Bind(RibbonComponent component, Control view, Control parent)
        {
            component.View = view;
            parent.Controls.Add(view);
            component.Apply();
        }
    }
}
