/*
 * Holds login details, and the password can be set but not read.
 */
namespace EgdCfgClientLibrary
{
  public interface IEgdCredentials
  {
    string UserName { get; set; }
    string ToolName { get; set; }
    string Password  { set; }
    string Role { get; set; }
  }
}
