/*
 * Pairs a remote-control request type with its parameter string. The comparer treats two requests
 * as equal when their types match and ignores parameters, so a hashed collection keyed by it holds
 * one request per type.
 */
using System.Collections.Generic;

namespace VelvaTra
{
  #region Classes
  internal class FTPServer_Request_EqualityComparer : IEqualityComparer<FTPServer_Request>
  {
    /// <summary>
    /// Parameters are not compared, so two requests with the same type and different parameters
    /// count as duplicates.
    /// </summary>
    public bool Equals(FTPServer_Request obj1, FTPServer_Request obj2)
    {
      return obj1.Request == obj2.Request;
    }

    /// <summary>
    /// Hashes only the request type, which matches Equals.
    /// </summary>
    public int GetHashCode(FTPServer_Request obj)
    {
      return obj.Request.GetHashCode();
    }
  }
  #endregion
  public class FTPServer_Request
  {
    private FTPServerRC_RequestTypes request;
    private string parameters;

    #region Properties
    public FTPServerRC_RequestTypes Request
    {
      get { return request; }
    }

    public string Parameters
    {
      get { return parameters; }
    }
    #endregion

    #region Constructor
    public FTPServer_Request(FTPServerRC_RequestTypes request, string parameters)
    {
      this.request = request;
      this.parameters = parameters;
    }
    #endregion
  }
}
