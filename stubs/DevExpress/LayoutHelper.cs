// Part of the stand-in for the DevExpress containers (SplitContainerControl, XtraTabControl),
// written for this project: re-takes the anchors of designer-placed children once their
// container has the size the designer saw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress
{
    static class LayoutHelper
    {
        // The designer adds children before it sizes their container, so their anchors were taken
        // against the container's default size. resize gives the containers their designed size;
        // the anchors are then taken again from there.
        public static void Reanchor(IEnumerable<Control> containers, Action resize)
        {
            List<KeyValuePair<Control, AnchorStyles>> anchors = new List<KeyValuePair<Control, AnchorStyles>>();
            foreach (Control child in containers.SelectMany(c => c.Controls.Cast<Control>()).Where(c => c.Dock == DockStyle.None))
            {
                anchors.Add(new KeyValuePair<Control, AnchorStyles>(child, child.Anchor));
                child.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            resize();
            foreach (KeyValuePair<Control, AnchorStyles> anchor in anchors)
            {
                anchor.Key.Anchor = anchor.Value;
            }
        }
    }
}
