/*
 * Holds one entry's DataType, name, creation time and size. The constructor sets them once, and
 * they are exposed only through read-only properties, so a Data value never changes after
 * construction.
 */
using System;

namespace VelvaTra
{
  public class Data
  {

    private string name;

    private long size;

    private DateTime creationDate;

    private DataType dataType;

    public DataType DataType
    {
      get { return dataType; }
    }
    public string Name
    {
      get { return name; }
    }

    public DateTime CreationDate
    {
      get { return creationDate; }
    }

    public long Size
    {
      get { return size; }
    }

    /// <summary>
    /// Size is a long, so values beyond the int range fit.
    /// </summary>
    public Data(DataType dataType, string name, System.DateTime creationDate, long size)
    {
      this.dataType = dataType;
      this.name = name;
      this.creationDate = creationDate;
      this.size = size;
    }
  }
}
