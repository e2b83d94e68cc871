namespace QuataTro.Automation
{
    /// <summary>
    /// Defines an interface to access data in an AlarmInhibitGroupObj that is stored
    /// within an AlarmInhibitGroupContainerObj, which is stored with other AlarmInhibitGroupContainerObjs
    /// in the HdfsNinApp class.
    /// </summary>
    public interface IAlarmInhibitGroup: IModifiable
    {
        /// <summary>
        /// Alarm inhibit group name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Alarm inhibit group description.
        /// </summary>
        string Description { get; set; }

    }

}
