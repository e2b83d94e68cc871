namespace QuataTro.Automation
{
    /// <summary>
    /// Token and value pair with a read-only data type.
    /// </summary>
    public interface ISdiVariableInfo
    {
        uint     Token  { get;set;}
        object   Value  { get;set;}
        DataType DataType { get;  }
    }
}
