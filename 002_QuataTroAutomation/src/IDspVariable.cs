using System.Collections.Specialized;

namespace QuataTro.Automation
{
   /// <summary>
   /// Scaled variable with menu, help and diagram metadata.
   /// </summary>
   public interface IDspVariable : IScaledVariable
   {
      string LongName { get; }
      string ScaleGroup { get; }
      bool IsOnMenu { get; }
      int HelpFileRef { get; }
      StringCollection RelatedDiagrams { get; }
      /// <summary>
      /// Usage is the only property here that can be set.
      /// </summary>
      uint Usage { get; set; }


      // Uses the FunctionalTestApplication's ScaleExpedite
      // to scale the given ILiveValueSample's value
      // with the ScaleMultiplier and ScaleOffset of the IDspVariable.
      // The returned string is in the form: "{value} {ScaledUnits}".
      // If the DspVariable is an Enumeration or Time attribute,
      // no scaling is done.
      // ScaledValue does not return {ScaledUnits} when used with an Enumeration Type.
      // THIS IS FOR BACKWARDS COMPATABILITY ONLY
      // FOR NEW PLUGINS, USE PluginData::ConvertLiveSampleDataToEngUnit!!!
      string ScaledValue( ILiveValueSample sample );
      /// <summary>
      /// Units string that ScaledValue appends to the value.
      /// </summary>
      string ScaleUnits { get; }
   }
}
