/*
 * Two kinds of stored entry: a folder or a file.
 */
namespace VelvaTra
{
    public enum DataType
    {
        Folder,
        File
    }
}
