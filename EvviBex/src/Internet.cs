/*
 * Sends the program's requests to the web server. A background login posts the credentials as
 * hand-built multipart form data and turns the reply into a result code and a patient list. The
 * credentials it keeps in static fields are reused by later file uploads. Every request passes
 * through SendRequest, which attaches the configured proxy, writes any POST body and reads the
 * reply as text. When the proxy answers 407, SendRequest prompts for proxy settings and sends a
 * fresh copy of the request.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using EvviBex.Classes.Forms;
using EvviBex.Properties;
using static EvviBex.Classes.ServerSide;
using Newtonsoft.Json;

namespace EvviBex.Classes
{
    public static class Internet
    {
        /// <summary>
        /// These credentials are shared by all callers: a LoginWorker constructor sets them, a
        /// rejected or empty login clears them to null, and SendFile posts whatever they hold, so
        /// uploads carry the most recent login's values.
        /// </summary>
        private static string _username;
        private static string _password;
        /// <summary>
        /// The proxy address starts from the saved setting; SetWebProxy replaces it with what the
        /// dialog returns, and Dispose copies it back.
        /// </summary>
        private static string proxy_address = Settings.Default.ProxyAddress;
        private static string proxy_username = "";
        private static string proxy_password = "";
        /// <summary>
        /// While this is null, requests keep their default proxy, because SendRequest only sets
        /// request.Proxy when a proxy has been built.
        /// </summary>
        private static WebProxy _proxy = null;

        /// <summary>
        /// DefaultValue is what loginResult holds until TestLogin assigns it. A second-opinion
        /// login maps to the email/case codes, and any other login maps to the username/patients
        /// codes.
        /// </summary>
        public enum LoginResult
        {
            DefaultValue,
            Success,
            NoPatients,
            NoCase,
            InvalidEmailAddressOrCaseNumber,
            InvalidUsernameOrPassword,
            Exception
        }

        /// <summary>
        /// TestLogin runs as DoWork on the worker thread and sets loginResult, _serverPatients and
        /// exception. LoginCompleted then hands those and the credentials to the callback given
        /// here.
        /// </summary>
        public class LoginWorker : BackgroundWorker
        {
            private PatientInfo[] _serverPatients;

            private Action<LoginResult, PatientInfo[], string, string>
                OnCompletion;
            LoginResult loginResult;
            private readonly string _loginUrl;
            private readonly bool _forSecondOpinion;
            private readonly bool _forResearch;

            public Exception exception { get; private set; }

            public LoginWorker(Action<LoginResult, PatientInfo[], string, string>
            onCompletion, string loginUrl, string username, string password, bool forSecondOpinion, bool forResearch)
            {
                OnCompletion = onCompletion;
                _loginUrl = loginUrl;
                // These assign the class's static fields, so constructing a worker replaces any
                // earlier credentials before the login has even run.
                _username = username;
                _password = password;
                _forSecondOpinion = forSecondOpinion;
                _forResearch = forResearch;

                RunWorkerCompleted += LoginCompleted;
                DoWork += TestLogin;
            }

            private void LoginCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // An error TestLogin does not catch, such as a reply without "=", is reported as
                // the login's exception.
                if (e.Error != null)
                {
                    loginResult = LoginResult.Exception;
                    exception = e.Error;
                }
                // After a "fail" or "none" reply, _serverPatients stays null and both credentials
                // are passed on as null.
                OnCompletion.Invoke(loginResult, _serverPatients, _username, _password);
            }

            /// <summary>
            /// Tries logging in to the server
            /// </summary>
            private void TestLogin(object sender, EventArgs e)
            {
                // The multipart body is built by hand with the fixed Boundary, the one named in
                // ContentType.
                var data = "--" + Boundary + "\r\n" +
                           "Content-Disposition: form-data; name=\"username\"\r\n" +
                           "Content-Type: text/plain; charset=UTF-8\r\n\r\n" + _username;

                data += "\r\n--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"password\"\r\n" +
                        "Content-Type: text/plain\r\n\r\n" + _password;

                data += Tail;

                // UTF-8, as the username part declares, so non-ASCII credentials arrive intact.
                var postData = Encoding.UTF8.GetBytes(data);
                var request = WebRequest.Create(Settings.Default.Website + _loginUrl);
                request.Method = "POST";
                request.ContentType = ContentType;
                request.ContentLength = postData.Length;

                try
                {

                    string response = SendRequest(request, postData);

                    // "fail" maps to invalid credentials and "none" to no patients or no case. The
                    // stored credentials are cleared on either reply, so later uploads send empty
                    // credential fields.
                    if (response == "fail" || response == "none")
                    {
                        _username = null;
                        _password = null;

                        if (response == "fail")
                        {
                            loginResult = _forSecondOpinion
                                ? LoginResult.InvalidEmailAddressOrCaseNumber
                                : LoginResult.InvalidUsernameOrPassword;
                        }
                        else
                        {
                            loginResult = _forSecondOpinion ? LoginResult.NoCase : LoginResult.NoPatients;
                        }
                    }
                    else
                    {
                        if (_forResearch || _forSecondOpinion)
                        {
                            // Research and second-opinion replies are plain text such as "ABC=7".
                            // "ABC" becomes the patient's name and id, and "7" becomes the repeat
                            // number and the anonymization start sequence. Any further "=" parts
                            // are ignored.
                            var patientinfo = response.Split('=');
                            _serverPatients = new[] { new PatientInfo(patientinfo[0], new Dictionary<string, string> { { WildCards.PatientName, patientinfo[0] }, { WildCards.PatientId, patientinfo[0] }, { WildCards.RepeatNumber, patientinfo[1] } }, null) };

                            // Int32.Parse throws FormatException here, and only WebException is
                            // caught, so a badly formed reply reaches LoginCompleted as an error.
                            MainForm.anonymizationArguments.startSequence = Int32.Parse(patientinfo[1]);
                        }
                        else
                        {
                            // Any other login expects a JSON array of PatientInfo objects.
                            _serverPatients = JsonConvert.DeserializeObject<PatientInfo[]>(response);
                        }
                        loginResult = LoginResult.Success;
                    }
                }
                catch (WebException exc)
                {
                    Logging.Log(exc);
                    loginResult = LoginResult.Exception;
                    exception = exc;
                }
            }
        }

        /// <summary>
        /// Fetches the active studies as raw text with a GET. When the request fails, its message
        /// is shown to the user in a message box.
        /// </summary>
        public static string GetActiveStudies()
        {
            string studies = null;
            try
            {
                var request = WebRequest.Create(Settings.Default.Website + Urls.ActiveStudies);

                request.Method = "GET";

                var result = SendRequest(request);
                // This returns null when the server says "fail", and also when the request
                // fails with a WebException.
                if (result != "fail") studies = result;
            }
            catch (WebException exception)
            {
                Logging.Log(exception);
                MessageBox.Show(exception.Message);
            }

            return studies;
        }

        /// <summary>
        /// Posts one file as multipart form data together with the stored credentials and the
        /// patient id, and returns the server's reply text. A WebException from SendRequest
        /// propagates to the caller.
        /// </summary>
        public static string SendFile(string uploadUrl, byte[] file, string patient_Db_Id, string visitId = null)
        {
            var data = "--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"i_username\"\r\n" +
                        "Content-Type: text/plain\r\n\r\n" + _username;
            data += "\r\n--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"i_password\"\r\n" +
                        "Content-Type: text/plain\r\n\r\n" + _password;
            data += "\r\n--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"i_patient_id\"\r\n" +
                        "Content-Type: text/plain\r\n\r\n" + patient_Db_Id;
            // A visit id of null or "-1" leaves the visit field out of the form entirely.
            if (visitId != null && visitId != "-1")
            {
                data += "\r\n--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"i_visit_ind\"\r\n" +
                        "Content-Type: text/plain\r\n\r\n" + visitId;
            }

            data += "\r\n--" + Boundary + "\r\n" +
                        "Content-Disposition: form-data; name=\"i_file\"; filename=\"image\"\r\n" +
                        "Content-Type: application/octet-stream\r\n" +
                        "Content-Transfer-Encoding: binary\r\n\r\n";

            // The file bytes go between the header and the closing boundary untouched, so binary
            // image data is not re-encoded. The header is UTF-8, as the login's, so non-ASCII
            // credentials arrive intact.
            var preFile = Encoding.UTF8.GetBytes(data);
            var postFile = Encoding.ASCII.GetBytes(Tail);

            // Example: a 100-byte header, a 5000-byte file and a 40-byte tail give a 5140-byte
            // body, with the file starting at offset 100 and the tail at offset 5100.
            var postData = new byte[preFile.Length + file.Length + postFile.Length];
            Buffer.BlockCopy(preFile, 0, postData, 0, preFile.Length);
            Buffer.BlockCopy(file, 0, postData, preFile.Length, file.Length);
            Buffer.BlockCopy(postFile, 0, postData, preFile.Length + file.Length, postFile.Length);

            WebRequest request = WebRequest.Create(Settings.Default.Website + uploadUrl);
            // Need 10 minute timeout.
            request.Timeout = 10 * 60 * 1000;
            request.Method = "POST";
            request.ContentType = ContentType;
            request.ContentLength = postData.Length;

            return SendRequest(request, postData);
        }

        /// <summary>
        /// Shows the proxy dialog filled with the current values. On OK it stores the returned
        /// values and saves the address. A proxy is built only when the address, username and
        /// password are all non-empty. On cancel, or when any of them is empty, _proxy becomes
        /// null.
        /// </summary>
        public static void SetWebProxy()
        {
            WebProxy proxy = null;
            var proxySettings = new ProxySettings(proxy_address, proxy_username, proxy_password);
            if (proxySettings.ShowDialog() == DialogResult.OK)
            {
                proxy_address = proxySettings.address;
                proxy_username = proxySettings.username;
                proxy_password = proxySettings.password;
                if (proxy_address.Length > 0 && proxy_username.Length > 0 && proxy_password.Length > 0)
                {
                    // The true argument makes requests to local addresses bypass the proxy.
                    proxy = new WebProxy(proxy_address, true)
                    {
                        Credentials = new NetworkCredential(proxy_username, proxy_password)
                    };
                }
                Settings.Default.ProxyAddress = proxy_address;
                Settings.Default.Save();
            }
            _proxy = proxy;
        }

        /// <summary>
        /// Returns the whole reply body as a string. A body is written only for a POST that has
        /// data, so the GETs here send no body.
        /// </summary>
        private static string SendRequest(WebRequest request, byte[] data = null)
        {
            try
            {
                if (_proxy != null)
                {
                    request.Proxy = _proxy;
                }
                if (request.Method == "POST" && data != null)
                {
                    using (Stream stream = request.GetRequestStream())
                        stream.Write(data, 0, data.Length);
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (WebException e)
            {
                Logging.Log(e);
                // Only a 407 from the proxy leads to a retry. Any other WebException, or a
                // WebException thrown during the retry, is logged, and the original exception is
                // then rethrown.
                if (e.Status == WebExceptionStatus.ProtocolError &&
                    ((HttpWebResponse)e.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    try
                    {
                        Logging.Log("Setting proxy and trying again");
                        MessageBox.Show(@"Proxy authentication is required.", @"Proxy Authentication Required",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        SetWebProxy();
                        // A new request is built from the used one's address, method, content type
                        // and timeout. The same body bytes are sent through SendRequest again,
                        // which can prompt once more if the proxy answers 407 again.
                        var newRequest = WebRequest.Create(request.RequestUri);
                        newRequest.Proxy = _proxy;
                        newRequest.Method = request.Method;
                        newRequest.ContentType = request.ContentType;
                        newRequest.Timeout = request.Timeout;
                        // ContentLength is -1 when never set, as for the GETs here, so it is
                        // copied only when a body length was given.
                        if (request.ContentLength > -1)
                        {
                            newRequest.ContentLength = request.ContentLength;
                        }

                        return SendRequest(newRequest, data);
                    }
                    catch (WebException e1)
                    {
                        Logging.Log(e1);
                    }
                }
                throw e;
            }
        }

        /// <summary>
        /// Asks the server for its current version string with a GET.
        /// </summary>
        public static string CurrentVersion()
        {
            var request = WebRequest.Create(Settings.Default.Website + Urls.CheckVersion);

            request.Method = "GET";

            // "fail" tells the caller that the server could not be reached.
            try
            {
                return SendRequest(request);
            }
            catch (WebException)
            {
                return "fail";
            }
        }

        /// <summary>
        /// Copies the current proxy address back into the settings object; unlike SetWebProxy, this
        /// does not call Save.
        /// </summary>
        public static void Dispose()
        {
            Settings.Default.ProxyAddress = proxy_address;
        }
    }
}
