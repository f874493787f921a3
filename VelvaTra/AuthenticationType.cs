/*
 * Lists four login schemes: plain, APOP, LOGIN and CRAM-MD5 authentication.
 */
namespace VelvaTra
{
    public enum AuthenticationType
    {
        Plain,
        APOP,
        LOGIN,
        CRAM_MD5
    }
}
