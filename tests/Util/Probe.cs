using System; using System.Net; using System.Text;
namespace Tests.Util { public class Probe { [Xunit.Fact] public void P() { 
 var loc = typeof(QuataTro.Util.AnalyticsReporter).Assembly.Location;
 throw new Exception(loc + " has=" + System.IO.File.ReadAllText(loc, Encoding.Unicode).Contains("AnalyticsUrl") + " " + System.IO.File.GetLastWriteTime(loc)); } } }
