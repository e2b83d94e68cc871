/*
 * Reads the test override state and drives its start, execute and complete steps, each taking a
 * string argument and returning a command result.
 */
namespace QuataTro.Automation
{
    public interface ITestOverrideConnection
    {
        ICommandReturn GetTestOverrideState(out int testState);
        ICommandReturn TestOverrideStart(string magicString);
        ICommandReturn TestOverrideExec(string magicString);
        ICommandReturn TestOverrideComplete(string magicString);
    }
}
