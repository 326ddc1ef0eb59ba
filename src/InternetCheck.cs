using UnityEngine;
using System;
using System.Net;
using System.IO;

public class InternetCheck {

    private delegate void InternetResultDelegate(bool connected);
    const int timeOut = 10000; //10 sec
    /// <summary>
    /// Read on every access. When INTERNET_CHECK_URL is unset, the default page is used.
    /// </summary>
    static string webAddress => Environment.GetEnvironmentVariable("INTERNET_CHECK_URL") ?? "http://www.google.com";

    public InternetCheck() {
    }

    /// <summary>
    /// Checks if internet is active in current network scene
    /// </summary>
    /// <param name="withInternet">Callback with internet</param>
    /// <param name="withOutInternet">Callback without internet</param>
    public static void CheckForInternet(Action withInternet, Action withOutInternet = null) {
        // Connect is synchronous and can block the calling thread for up to timeOut. The callback
        // runs on that thread before CheckForInternet returns.
        Connect(webAddress, (bool connected) => {
            if (connected) {
                if (withInternet != null) {
                    withInternet();
                }
            }
            else {
                if (withOutInternet != null) {
                    withOutInternet();
                }
            }
        });
    }

    /// <summary>
    /// Connect to resource 
    /// </summary>
    /// <param name="resource">Resource to connect to. eg:googleWebAddress</param>
    /// <param name="connected">Connection status, true if connected, false otherwise</param>
    static void Connect(string resource, InternetResultDelegate connected) {
        //Resource can be any web page, custom made webpage
        var httpWebRequest = (HttpWebRequest)WebRequest.Create(resource);

        //After time out, exception gets thrown or successfully reached web address
        httpWebRequest.Timeout = timeOut;

        // Errors from WebRequest.Create, such as a malformed URL, happen before this try and reach
        // the caller.
        try {
            using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse()) {
                var statusCode = (int)httpWebResponse.StatusCode;
                // Status 200 up to 298 counts as reached.
                bool success = statusCode < 299 && statusCode >= 200;
                // For any other status that does not throw, no callback runs.
                if (success) {
                    using (var streamReader = new StreamReader(httpWebResponse.GetResponseStream())) {
                        //reads to the end of resource ("<html>HTML Code here </html>")
                        string result = streamReader.ReadToEnd();

                        //if there's text in the html it means it's reached the resource
                        if (!string.IsNullOrEmpty(result)){
                            GCDebug.Log("Html Reached, Internet Connected");
                            // This call runs inside the try. If withInternet throws a WebException
                            // or IOException, it is caught below and connected(false) follows.
                            connected(true);
                        }
                        else { //otherwise, it couldn't reach it therefore no internet
                            GCDebug.Log("Html couldnt be reached, No Internet");
                            connected(false);
                        }
                    }
                }
            }
        }
        catch(WebException ex) {
            GCDebug.Log("No Internet, reason: + " + ex.Message + " with Status:" + ex.Status);
            connected(false);
        }
        catch(IOException ex) {
            GCDebug.Log("No Internet, reason: + " + ex.Message);
            connected(false);
        }
        
    }
}
