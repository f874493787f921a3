/*
 * Event data that adds a user root and a path to the user ID and IP address held by FtpEventArg;
 * the constructor sets all four values.
 */
namespace VelvaTra
{
  public class ChangePermissionEventArg : FtpEventArg
  {

    private string userRoot;

    private string path;

    public string UserRoot
    {
      get { return userRoot; }
      set { userRoot = value; }
    }

    public string Path
    {
      get { return path; }
      set { path = value; }
    }

    public ChangePermissionEventArg(string userID, string userRoot, string path, string ipAddress)
    {
      this.UserID = userID;
      this.IpAddress = ipAddress;
      this.userRoot = userRoot;
      this.path = path;
    }
  }
}
