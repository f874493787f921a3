/*
 * Pairs a remote-control response type with its parameter string. Both fields are public and
 * writable, while the properties only read them.
 */
namespace VelvaTra
{
  public class FTPServer_Response
  {
    #region Methods
    public FTPServerRC_ResponseTypes response;
    public string parameters;
    public FTPServerRC_ResponseTypes Response
    {
      get { return response; }
    }

    public string Parameters
    {
      get { return parameters; }
    }
    #endregion

    public FTPServer_Response(FTPServerRC_ResponseTypes response, string parameters)
    {
      this.response = response;
      this.parameters = parameters;
    }
  }
}
