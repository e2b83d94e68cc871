using QuataTro.Automation;

namespace QuataTro.Automation
{
    /// <summary>Subset of IVariableDocReader which workstation apps handle.</summary>
    /// <remarks>
    /// This interface is added to support:
    /// 1) cscconfigure editor ECA.
    /// 2) media pipeline device configuration utility.
    /// 3) cscuser.
    /// All of these applications load master ecd file and minimum info to
    /// figure out the PIM.  They need access to additional workstation variable
    /// utility methods such as new format spec methods and binary file reading.
    /// </remarks>
    public interface IWorkstationConfigReader : IEgdRepositoryReaderWithPrivateFormatSpecSets,
            IRepositoryReaderBinaryFileGet,
            IWorkstationproductIntrinsicSupport
    {
        /// <summary>
        /// Both revisions come back through out parameters as TimeType values, minor first.
        /// </summary>
        void GetWorkstationAppRevision(out TimeType minorRev, out TimeType majorRev);
        /// <summary>
        /// Returns object, so the caller must cast the processed initial value to the type it
        /// expects.
        /// </summary>
        object PreProcessInitialValue(IVariable var, DataType dType, int arrayLength, string overridenInitialValue);
    }
}
