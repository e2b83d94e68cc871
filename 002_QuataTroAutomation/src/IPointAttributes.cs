/*
 * XML-serializable point attributes: UTF-8 and ASCII point names, alarm ID and description, and
 * attached device translator and data conversion objects.
 */
namespace QuataTro.Automation
{
    using System.Xml.Serialization;

    public interface IPointAttributes : IXmlSerialize
    {
        string UTF8PointName { get; }
        string ASCIIPointName { get; }
        ushort AlarmID { get; }
        string AlarmDescription { get; }
        IGSMDeviceTranslator MyGSMDeviceTranslator { get; }
        IDataConvertAttributes MyDataConvertAttributes { get; }
    }
}
