/*
 * One element shown in a tool. It combines its variable and live variable, display settings such
 * as precision, color, tooltip and visibility, and mostly read-only alarm, scaling, limit and
 * description attributes taken from the definition. Sample values go to and come back from binary
 * streams, and the same type represents comment rows. Elements are cloneable and disposable.
 */
using System;
using System.Drawing;
using System.IO;

namespace QuataTro.Automation
{
    public interface IToolCommonElement : System.ICloneable, System.IDisposable
    {
        string Name { get; }
        DataType ElementDataType { get; }
        string InitialValue { get; }
        string Units { get; }
        string Description { get; }
        string UserComment { get; set; }
        string DataSourceName { get; }
        bool IsControlConstant { get; }
        ControlConstant ControlConstantType { get; }

        /// <summary>
        /// Settable, unlike most definition members, so the backing variable can be replaced.
        /// </summary>
        IVariable Variable { get; set; }
        bool DspVariable { get; }

        ILiveClientVar LiveVariable { get;}

        /// <summary>
        /// Pairs with ReadSampleValues; only the read side reports success, through its bool
        /// result.
        /// </summary>
        void WriteSampleValues(BinaryWriter binWriter);
        bool ReadSampleValues(BinaryReader binReader);

        string Precision   { get; set; }
        string Address     { get; }
        string ToolTipText { get; set; }
        /// <summary>
        /// Settable, so one element can be pointed at a different array index without changing its
        /// variable.
        /// </summary>
        Int32 ArrayIndex   { get; set; }
        IEnumerationList Enumerations { get; }
        bool HasEnumerations { get; }
        Int32 IDNumber { get; }
        Color ToolElementColor { get; set; }

        // for comment rows
        bool IsCommentRow      { get; set; }
        string CommentRow      { get; set; }
        bool Visible           { get; set; }

        string FullName        { get; }
        string HmiResource     { get; }
        bool IsHold            { get; }
        uint NormalSeverity    { get; }
        string PlantArea       { get; }
        uint ActiveSeverity    { get; }
        /// <summary>
        /// A string, whereas the related IsHold and IsEvent flags are bools.
        /// </summary>
        string IsAlarm         { get; }
        string AlarmClass      { get; }
        bool AlarmOnZero       { get; }
        Int32 ArrayLength      { get; }
        string Connection      { get; }
        /// <summary>
        /// Display limits are strings, while the entry limits below are doubles.
        /// </summary>
        string DisplayHighLimit { get; }
        string DisplayLowLimit { get;}
        string DisplayScreen   { get;}
        string EgdPage         { get;}
        double EntryLowLimit   { get;}
        double EntryHighLimit  { get;}
        bool   IsEvent         { get;}
        string FormatSpecification { get; }
        string SoeDescription  { get;}
        /// <summary>
        /// The alternate description, kept alongside Description and DescriptionPrimary.
        /// </summary>
        string DescriptionAlt  { get;}
        string Alias           { get;}
        string DescriptionPrimary { get;}
        /// <summary>
        /// Scaling flag, with the multiplier and offset applied alongside it.
        /// </summary>
        bool ScaleValue        { get;}
        double ScalingMultiplier { get;}
        double ScalingOffset   { get; }
        /// <summary>
        /// Takes the variable as an argument instead of reading the element's own Variable
        /// property.
        /// </summary>
        IFormatSpecification GetFormatSpecfication(IVariable var);
    }
}
