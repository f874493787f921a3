/*
 * Four result codes named for success, timeout, overlong input and other errors.
 */
namespace VelvaTra
{
    public enum ReplyCode
    {
        Ok,
        TimeOut,
        LengthExceeded,
        UnKnownError
    }
}
