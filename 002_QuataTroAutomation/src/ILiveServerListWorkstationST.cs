/*
 * Adds a SetValue overload that also takes a user name.
 */
namespace QuataTro.Automation
{
   public interface ILiveServerListWorkstationST
	{
        bool SetValue( ILiveServerVar var, object newDataValue, out string errorText, string userName );
	}
}
