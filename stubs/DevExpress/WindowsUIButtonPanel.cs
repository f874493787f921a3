// Stand-in for the DevExpress WindowsUIButtonPanel and WindowsUIButton, written for this
// project. The panel shows one WinForms Button per WindowsUIButton and raises ButtonClick
// with the pressed one.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.ButtonPanel;

namespace DevExpress.XtraEditors.ButtonPanel
{
    public class ButtonProperties
    {
        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public interface IBaseButton
    {
        ButtonProperties Properties { get; }
    }
}

namespace DevExpress.XtraBars.Docking2010
{
    public enum ImageLocation { Default }
    public enum ButtonStyle { PushButton }

    public class WindowsUIButton : IBaseButton
    {
        /// <summary>
        /// Only caption, tag, enabled and visible are kept; image, tool tip, style, width and the
        /// rest are dropped, though DevExpress keeps them.
        /// </summary>
        public WindowsUIButton(string caption, Image image, int imageIndex, ImageLocation imageLocation,
            ButtonStyle style, string toolTip, bool useCaption, int width, bool enabled, object superTip,
            bool visible, bool isChecked, bool useImage, object imageUri, object tag, int groupIndex,
            bool isSeparator, bool isLeft)
        {
            Properties.Caption = caption;
            Properties.Tag = tag;
            Properties.Enabled = enabled;
            Properties.Visible = visible;
        }

        public ButtonProperties Properties { get; } = new ButtonProperties();
    }

    public class ButtonEventArgs : EventArgs
    {
        public ButtonEventArgs(IBaseButton button) { Button = button; }
        public IBaseButton Button { get; }
    }

    public delegate void ButtonEventHandler(object sender, ButtonEventArgs e);

    public class WindowsUIButtonCollection : Collection<IBaseButton>
    {
        readonly WindowsUIButtonPanel owner;
        internal WindowsUIButtonCollection(WindowsUIButtonPanel owner) { this.owner = owner; }

        public void AddRange(IBaseButton[] buttons)
        {
            foreach (IBaseButton button in buttons) Add(button);
        }

        /// <summary>
        /// Only additions rebuild the panel here; removing, replacing or clearing buttons, or
        /// changing a button's Properties later, leaves the shown buttons as they were, whereas
        /// DevExpress updates the panel.
        /// </summary>
        protected override void InsertItem(int index, IBaseButton item) { base.InsertItem(index, item); owner.RebuildButtons(); }
    }

    public class WindowsUIButtonPanel : Panel
    {
        public WindowsUIButtonPanel()
        {
            Buttons = new WindowsUIButtonCollection(this);
        }

        public WindowsUIButtonCollection Buttons { get; }
        public event ButtonEventHandler ButtonClick;

        internal void RebuildButtons()
        {
            Controls.Clear();
            foreach (IBaseButton item in Buttons)
            {
                if (!item.Properties.Visible) continue;
                IBaseButton pressed = item;
                Button button = new Button { Text = item.Properties.Caption, Enabled = item.Properties.Enabled, Tag = item };
                button.Click += (s, e) => OnButtonClick(new ButtonEventArgs(pressed));
                Controls.Add(button);
            }
        }

        // The buttons share the panel's width in one row, centred vertically.
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int count = Controls.Count;
            if (count == 0) return;
            int width = ClientSize.Width / count;
            int height = Math.Min(ClientSize.Height, 26);
            for (int i = 0; i < count; i++)
            {
                Controls[i].SetBounds(i * width + 1, (ClientSize.Height - height) / 2, width - 2, height);
            }
        }

        protected virtual void OnButtonClick(ButtonEventArgs e)
        {
            ButtonClick?.Invoke(this, e);
        }
    }
}
