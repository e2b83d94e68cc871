/*
 * Callback delegate that receives one ProfilerListData and returns nothing.
 */
namespace QuataTro.Automation
{
    public delegate void ProfilerDelegate(ProfilerListData listData);
}
