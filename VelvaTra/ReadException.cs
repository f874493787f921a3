/*
 * Exception that carries a ReplyCode alongside its message, set once by the constructor.
 */
namespace VelvaTra
{
  internal class ReadException : System.Exception
  {
    private ReplyCode code;

    #region Properties
    public ReplyCode ReplyCode
    {
      get { return code; }
    }
    #endregion

    public ReadException(ReplyCode code, string message) : base(message)
    {
      this.code = code;
    }
  }
}
