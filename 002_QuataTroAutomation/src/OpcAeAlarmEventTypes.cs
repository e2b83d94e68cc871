/*
 * Alarm through SOE take the implicit values 0 to 4, while Ignore is set apart at 8.
 */
namespace QuataTro.Automation
{
    public enum OpcAeAlarmEventTypes : int
    {
        Alarm = 0,
        
        Event,
        
        Diagnostic,
        
        Hold,
        
        SOE,
        
        Ignore = 8
    }
}
