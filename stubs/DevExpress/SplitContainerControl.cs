// Stand-in for the DevExpress SplitContainerControl, written for this project. It hosts a
// WinForms SplitContainer; Panel1 and Panel2 are panels docked in its two halves.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// Hosts a WinForms SplitContainer and copies SplitterPosition and each panel's MinSize onto it
    /// through ApplySplit, which runs after every setter, on resize and in EndInit. ApplySplit fits
    /// Panel1's minimum and the splitter distance into the width left after Panel2's minimum and
    /// silently drops values the SplitContainer rejects. EndInit also sizes the inner control and
    /// re-takes the panels' children's anchors.
    /// </summary>
    public class SplitGroupPanel : Panel
    {
        readonly SplitContainerControl owner;
        int minSize;

        internal SplitGroupPanel(SplitContainerControl owner) { this.owner = owner; Dock = DockStyle.Fill; }

        public int MinSize
        {
            get { return minSize; }
            set { minSize = value; owner.ApplySplit(); }
        }
    }

    public class SplitContainerControl : Control, ISupportInitialize
    {
        readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
        int splitterPosition = 100;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel(this);
            Panel2 = new SplitGroupPanel(this);
            split.Panel1.Controls.Add(Panel1);
            split.Panel2.Controls.Add(Panel2);
            Controls.Add(split);
        }

        public SplitGroupPanel Panel1 { get; }
        public SplitGroupPanel Panel2 { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public int SplitterPosition
        {
            get { return splitterPosition; }
            set { splitterPosition = value; ApplySplit(); }
        }

        // The SplitContainer rejects a distance or minimum that does not fit its current width,
        // so the values are applied again whenever the control is resized.
        internal void ApplySplit()
        {
            if (Panel1 == null || Panel2 == null) return;
            int width = split.Width - split.SplitterWidth - Panel2.MinSize;
            if (width <= 0) return;
            try
            {
                split.Panel1MinSize = Math.Min(Panel1.MinSize, width);
                split.Panel2MinSize = Panel2.MinSize;
                split.SplitterDistance = Math.Max(split.Panel1MinSize, Math.Min(splitterPosition, width));
            }
            catch (InvalidOperationException) { }
            catch (ArgumentOutOfRangeException) { }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplySplit();
        }

        public void BeginInit() { }

        public void EndInit()
        {
            LayoutHelper.Reanchor(new Control[] { Panel1, Panel2 }, () =>
            {
                split.Size = ClientSize;
                ApplySplit();
                split.Panel1.PerformLayout();
                split.Panel2.PerformLayout();
            });
        }
    }
}
