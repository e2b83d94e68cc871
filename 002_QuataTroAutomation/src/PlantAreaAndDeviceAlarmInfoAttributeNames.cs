/*
 * Names the alarm-count and display attributes of a plant area or device; each constant's text
 * equals its identifier, so callers share one spelling.
 */
namespace QuataTro.Automation
{
    public class PlantAreaAndDeviceAlarmInfoAttributeNames
    {
        public const string TotalActiveU = @"TotalActiveU";
        public const string TotalActiveA = @"TotalActiveA";
        public const string TotalNormalU = @"TotalNormalU";
        public const string TotalNormalA = @"TotalNormalA";
        public const string SymbolKey = @"SymbolKey";
        public const string IncludeChildren = @"IncludeChildren";
        public const string TotalShelved = @"TotalShelved";
        public const string TotalOutOfSvc = @"TotalOutOfSvc";
    }
}
