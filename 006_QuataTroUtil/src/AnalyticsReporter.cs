using System.Net;
using System.Text;
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;
using System.Web;
using System.Configuration;

namespace QuataTro.Util
{
    /// <summary>
    /// Process-wide singleton. The static Track methods dereference _Instance, so they throw until
    /// Initialize has been called.
    /// </summary>
    public class AnalyticsReporter
    {
        private static AnalyticsReporter _Instance;

        private string _CommonText;
        private Random _Random;
        private string _UserAgent;
        private bool _UseSecureConnection;
        private string _Url;

        private AnalyticsReporter(string trackingID, string appName, string appVersion)
        {
            _Random = new Random();
            // May be empty if the registry key is missing or access fails, in which case cid is
            // sent blank.
            var clientID = GetClientID(appName);
            var workingArea = Screen.PrimaryScreen.WorkingArea;
            // These values are embedded unencoded in every request body.
            var cultureName = CultureInfo.CurrentCulture.Name.ToLower();
            var bitsPerPixel = Screen.PrimaryScreen.BitsPerPixel;

            // Built once and prefixed to every hit, ending in '&' so each hit type can append its
            // own fields directly. aip=1 asks the service to anonymize the IP.
            _CommonText = string.Format("v=1&ul={0}&sd={1}-bit&sr={2}x{3}&vp={2}x{3}&tid={4}&an={5}&av={6}&aip=1&cid={7}&", cultureName, bitsPerPixel, workingArea.Width, workingArea.Height, trackingID, appName, appVersion, clientID);
            
            // Version.Parse throws on a version string that is not dotted numbers, so Initialize
            // fails for such input.
            var version = System.Version.Parse(appVersion);
            _UserAgent = string.Format("{0}/{1}.{2} ({3}; {4} bit)", Application.ProductName, version.Major, version.Minor, Environment.OSVersion.VersionString, Environment.Is64BitOperatingSystem ? "64" : "32");

            // If not specified in the configuration file, default to a secure connection.
            var secureSetting = ConfigurationManager.AppSettings["UseSecureAnalyticsConnection"];
            // Only the exact lowercase value "false" turns secure off; "False" or any other text
            // keeps HTTPS.
            _UseSecureConnection = (string.IsNullOrEmpty(secureSetting) || secureSetting != "false");
            // An AnalyticsUrl setting in the configuration file replaces the service address.
            _Url = ConfigurationManager.AppSettings["AnalyticsUrl"];
        }

        private string GetClientID(string appName)
        {
            var clientID = string.Empty;

            try {
                using (var softWareKey = Registry.CurrentUser.OpenSubKey("Software")) {
                    if (softWareKey != null) {
                        var appKeyPath = string.Format(@"{0}\{1}", Application.CompanyName, appName);
                        // Opened writable so a newly generated ID can be stored. The company\app
                        // key must already exist; it is never created here.
                        using (var appKey = softWareKey.OpenSubKey(appKeyPath, true)) {
                            if (appKey != null) {
                                clientID = (string)appKey.GetValue("ClientID", "<none>");
                                if (clientID == "<none>") {
                                    clientID = Guid.NewGuid().ToString();
                                    appKey.SetValue("ClientID", clientID);
                                }
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                JalmeDor.WriteException(ex);
            }

            return clientID;
        }

        public static bool Initialize(string trackingID, string appName, string appVersion)
        {
            // Only the first call creates the instance and sends the Start event; later calls
            // return false and ignore their arguments.
            if (_Instance == null) {
                _Instance = new AnalyticsReporter(trackingID, appName, appVersion);
                _Instance.TrackEventInt("Start", "ApplicationLifecycle", "No Label");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Makes the POST request to Google Analytics. Can be safely called from the UI thread without causing a hang.
        /// </summary>
        /// <param name="args"></param>
        private async void SendMessageToAnalyticsServer(string args)
        {
            try {
                // The POST is being done manually instead of using the http client libraries.
                // This is because the library only works against the .net framework on Windows 8,
                // so the request is created by hand.

                string url;
                if (!string.IsNullOrEmpty(_Url)) {
                    url = _Url;
                } else if (_UseSecureConnection) {
                    url = "https://ssl.google-analytics.com/collect";
                } else {
                    url = "http://www.google-analytics.com/collect";
                }

                var uriObject = new Uri(url);
                var request = WebRequest.CreateHttp(uriObject);
                request.UserAgent = _UserAgent;
                request.Method = "POST";
                var bodyData = Encoding.UTF8.GetBytes(args);
                using (var stream = await request.GetRequestStreamAsync()) {
                    stream.Write(bodyData, 0, bodyData.Length);
                    // Close inside using is redundant with Dispose but harmless.
                    stream.Close();
                }

                // Non-success HTTP codes usually raise WebException here, landing in the catch
                // rather than the status check.
                using (var httpResponse = await request.GetResponseAsync()) {
                    var response = httpResponse as HttpWebResponse;
                    if (response != null) {
                        if (response.StatusCode != HttpStatusCode.OK) {
                            JalmeDor.WriteLine("AnalyticsReporter GetResponseAsync returned: " + response.StatusDescription);
                        }
                    }
                }
            } catch (Exception ex) {
                JalmeDor.WriteException(ex);
            }
        }

        /// <summary>
        /// Provides the ability to track latency for operations.
        /// </summary>
        /// <param name="timingVariable">Eg. Load HTML Viewer Object</param>
        /// <param name="duration">Actual time to call this tracking event. Normally a stopwatch does the arithmetic.</param>
        /// <param name="timingCategory">Logical grouping of event. Eg. "Spreadsheet", "Startup", "HTML Viewer"</param>
        /// <param name="timingLabel">Anything. Use this to differentiate between two otherwise identical events.</param>
        public static void TrackTimingEvent(TimeSpan duration, string timingCategory, string timingVariable,
            string timingLabel)
        {
            // Throws NullReferenceException if Initialize has not run.
            _Instance.TrackTimingEventInt(duration, timingCategory, timingVariable, timingLabel);
        }

        private void TrackTimingEventInt(TimeSpan duration, string timingCategory, string timingVariable,
            string timingLabel)
        {
            // UrlPathEncode encodes spaces as %20 but leaves '&' and '=' as is, so such characters
            // in arguments would split the form fields.
            timingCategory = HttpUtility.UrlPathEncode(timingCategory);
            timingVariable = HttpUtility.UrlPathEncode(timingVariable);
            timingLabel = HttpUtility.UrlPathEncode(timingLabel);

            // utt is whole milliseconds, e.g. 1234.6 ms is sent as 1235. z is a random cache
            // buster.
            var timingArgs = string.Format(@"{0}t=timing&utc={1}&utv={2}&utl={3}&utt={4}&z={5}", _CommonText, timingCategory,
                timingVariable, timingLabel, Math.Round(duration.TotalMilliseconds), _Random.Next());
            // Fire-and-forget; returns before the request finishes.
            SendMessageToAnalyticsServer(timingArgs);
        }

        /// <summary>
        /// Use this for tracking when events occur within the Data Source tree, ribbon bar, style ribbon bar, settings ribbon bar and properties grid.
        /// </summary>
        /// <param name="action">For example, use this for Send to HTML2PDF, row selected event, etc.</param>
        /// <param name="category">Give a uniformly defined category for this application. Something short and relevant to the event being tracked.</param>
        /// <param name="description">Optional description of tracked event/action.</param>
        public static void TrackEvent(string action, string category, string description)
        {
            _Instance.TrackEventInt(action, category, description);
        }

        private void TrackEventInt(string action, string category, string eventLabel)
        {
            action = HttpUtility.UrlPathEncode(action);
            category = HttpUtility.UrlPathEncode(category);
            eventLabel = HttpUtility.UrlPathEncode(eventLabel);

            var eventArgs = string.Format(@"{0}t=event&ec={1}&ea={2}&el={3}&z={4}", _CommonText, category, action, eventLabel,
                _Random.Next());
            SendMessageToAnalyticsServer(eventArgs);
        }

        /// <summary>
        /// Use this to track when your UI elements are displayed (Screens and Tabs)
        /// </summary>
        /// <param name="location">Name of the screen or tab being displayed.</param>
        public static void TrackUILocation(string location)
        {
            // Throws NullReferenceException if Initialize has not run.
            _Instance.TrackUILocationInt(location);
        }

        private void TrackUILocationInt(string location)
        {
            location = HttpUtility.UrlPathEncode(location);
            // cd carries the screen name for a screenview hit.
            var uiArgs = String.Format(@"{0}t=screenview&cd={1}&z={2}", _CommonText, location, _Random.Next());
            SendMessageToAnalyticsServer(uiArgs);
        }
    }
}
