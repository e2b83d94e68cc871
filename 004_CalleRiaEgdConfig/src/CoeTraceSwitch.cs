/*
 * Defines a trace switch type that adds nothing beyond its base class.
 */
namespace CalleRia.EgdConfig
{
    public class CoeTraceSwitch : QuataTro.Util.ValteNia
    {
        /// <summary>
        /// Passes both strings unchanged to the base constructor.
        /// </summary>
        public CoeTraceSwitch( string displayName,  string description) : base(displayName, description)
        {
        }
    }
}
