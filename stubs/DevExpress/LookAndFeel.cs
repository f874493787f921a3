// Stand-in for the DevExpress look-and-feel and appearance classes (UserLookAndFeel,
// SerializableAppearanceObject, KeyShortcut), written for this project. They only style, so
// they are plain property holders here.
using System.Windows.Forms;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}

namespace DevExpress.Utils
{
    public class SerializableAppearanceObject { }

    public class KeyShortcut
    {
        public KeyShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }
}
