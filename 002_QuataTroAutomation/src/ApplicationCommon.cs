/*
 * Captures the process cultures once, when the class first initializes, and copies them onto a
 * given thread so it formats and localizes the same way.
 */
using System.Globalization;
using System.Threading;

namespace QuataTro.Automation
{
  public static class ApplicationCommon
  {
    public static CultureInfo CurrentUICulture = CultureInfo.CurrentUICulture;

    public static CultureInfo CurrentCulture = CultureInfo.CurrentCulture;

    public static void AssignCulture(Thread thread)
    {
      thread.CurrentCulture = CurrentCulture;
      thread.CurrentUICulture = CurrentUICulture;
    }
  }
}
