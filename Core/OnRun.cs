/*
 * Declares a void callback type whose only argument is the sender object.
 */
namespace Core
{
    public delegate void OnRun(object sender);
}
