using System;

namespace RenroZo
{
    /// <summary>
    /// Raised by ServerSetting after new connection settings have been written.
    /// </summary>
    public delegate void ConfChanged(object sender, EventArgs e);
}
