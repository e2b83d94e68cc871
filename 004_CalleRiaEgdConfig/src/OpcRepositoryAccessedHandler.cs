/*
 * Declares a void callback that receives a sender object and a RepositoryAccessEventArgs instance.
 */
namespace CalleRia.EgdConfig
{
    public delegate void
    RepositoryAccessedHandler(object sender, RepositoryAccessEventArgs e);
}
