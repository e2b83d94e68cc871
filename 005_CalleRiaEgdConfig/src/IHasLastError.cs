/*
 * Last-error state of a repository: read it as status, code or message, and clear it.
 */
namespace CalleRia.EgdConfig
{
    using EgdCfgClientLibrary;

    public interface IHasLastError
    {
        bool IsError();

        IConfigStatus LastError { get; }

        EgdCfgClientLibrary.ConfigStatusCode LastErrorCode { get; }

        string LastErrorMsg { get; }

        void ClearLastError();
    }
}
