/*
 * Holds the string keys for alarm features such as shelving, out-of-service, parent/child links
 * and rate, each equal to its own field name.
 */
namespace QuataTro.Automation
{
  public static class AlarmFeaturesNames
  {
    public static string OutOfService     = "OutOfService";
    public static string AlarmQuality     = "AlarmQuality";
    public static string Shelving         = "Shelving";
    public static string Parent           = "Parent";
    public static string Child            = "Child";
    public static string DialogCondition  = "DialogCondition";
    public static string Rate             = "Rate";
  }
}
