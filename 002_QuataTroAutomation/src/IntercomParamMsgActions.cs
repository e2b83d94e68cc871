/*
 * Two enums for parameter messages: one lists message actions and the other lists data object
 * types.
 */
namespace QuataTro.Automation
{
    public enum IntercomParamMsgActions
	{
		/// <summary>
		/// default(IntercomParamMsgActions) is Undefined, because a new field or array element
		/// starts at zero.
		/// </summary>
		Undefined = 0,
        HmiScreenDownload = 1,
        HmiScreenStatus = 2,
        HmiScreenDownloadControl = 3,
        HmiScreenDownloadControlStop = 4,
        HmiScreenFileUtilityStop = 5,
        HmiScreenData = 6,
        HmiLocalScreenData = 7,
        WorkstationFileData = 8,
    }

    public enum IntercomParamMsgObjTypes
    {
        Undefined = 0,
        HmiScreenDownloadData = 1,
        HmiScreenStatusData = 2,
        HmiScreenDownloadControlData = 3,
    }

}
