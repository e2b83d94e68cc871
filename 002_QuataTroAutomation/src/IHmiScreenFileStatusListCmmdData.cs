/*
 * Holds the local and master data locations, the master PC name and an untyped screen file list
 * that can be searched by name.
 */
using System.Collections;

namespace QuataTro.Automation
{
    public interface IHmiScreenFileStatusListCmmdData
    {
        string LocalDataLocation { get; set; }
        string MasterDataLocation { get; set; }
        string MasterPCName { get; set; }
        ArrayList ScreenFileList { get; set; }
        IHmiScreenFileStatusCmmdData Find(string name);
    }
}
