using System;

namespace VelvaTra
{
    /// <summary>
    /// A user's root folder and what the user may do there.
    /// </summary>
    public class VelvaTraRootPath
    {
        public string path;

        private VelvaTraPermissionTypes permission;

        public VelvaTraPermissionTypes Permission
        {
            get { return permission; }
            set { permission = value; }
        }

        public VelvaTraRootPath(string path, string permission)
        {
            this.path = path;
            // The screen stores "Read Only" and "Read/Write"; anything unknown is Deny.
            Enum.TryParse((permission ?? string.Empty).Replace(" ", "").Replace("/", ""), true, out this.permission);
        }
    }
}
