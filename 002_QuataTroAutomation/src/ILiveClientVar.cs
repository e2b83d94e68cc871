using System;

namespace QuataTro.Automation
{
    // Represents an IO-NET UdpLiveClientVar.
    public interface ILiveClientVar
    {
        /// <summary>
        /// Type and array length of the live value.
        /// </summary>
        DataType LiveDataType { get; }
        int LiveArrayLength { get; }
        bool IsArray { get; }

        /// <summary>
        /// When true, SetValue is refused.
        /// </summary>
        bool ReadOnly { get; }

        /*
         * This one will be NULL when the object has been added to a UdpLiveClientList.
         */
        Object Variable { get; }

        /// <summary>
        /// Opaque caller data.
        /// </summary>
        Object ClientHandle { get; set; }
        /// <summary>
        /// Returns a snapshot of the current value.
        /// </summary>
        ILiveValueSample GetCurrentValue();

        /// <summary>
        /// On failure returns false, and errorText says why.
        /// </summary>
        bool SetValue(object newDataValue, out string errorText);

        bool SetValue(string newDataValue, out string errorText);

    }
}
