// Stand-in for the imaging portal that EvviBex talks to (the real server can't be had here). A small
// HTTP server on 127.0.0.1 that answers the requests in the formats the program reads, from its own
// data file (portal.json), and stores the uploaded files under a folder.
// Usage: Portal.exe PORT UPLOAD_FOLDER [DATA_FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RENTAREX;
using RENTAREX.DataElements;

namespace Portal
{
    public class PortalServer : IDisposable
    {
        private const string CheckVersion = "mriportal/checkversion/dicomanonwin/";
        private const string ActiveStudies = "mriportal/anonymizerstudies/";
        private const string StaticLogin = "mriprtl/uploads_html.login";
        private const string StaticUpload = "mriprtl/uploads_html.auto_upload";

        private readonly HttpListener listener = new HttpListener();
        private readonly JObject data;
        private readonly string uploadFolder;

        public PortalServer(int port, string uploadFolder, string dataFile)
        {
            data = JObject.Parse(File.ReadAllText(dataFile));
            this.uploadFolder = uploadFolder;
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            string dataFile = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "portal.json");
            using (var server = new PortalServer(int.Parse(args[0]), args[1], dataFile))
            {
                server.Start();
                Console.WriteLine("Portal stand-in on http://127.0.0.1:{0}/, uploads in {1}", args[0], args[1]);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // the listener was closed
            }
            int status = 200;
            string answer;
            try
            {
                answer = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimStart('/'), context.Request, ref status);
            }
            catch (Exception e)
            {
                status = 500;
                answer = e.Message;
            }
            Console.WriteLine("{0} /{1} -> {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath.TrimStart('/'), status);
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private string Answer(string method, string path, HttpListenerRequest request, ref int status)
        {
            JArray studies = (JArray)data["studies"];
            if (method == "GET" && path == CheckVersion)
                return (string)data["version"];
            if (method == "GET" && path == ActiveStudies)
                return studies.ToString(Formatting.None);
            if (method == "POST")
            {
                Dictionary<string, byte[]> form = ReadForm(request);
                if (path == StaticLogin || studies.Any(s => (string)s["loginUrl"] == path))
                    return Login(path, Text(form, "username"), Text(form, "password"));
                string loginUrl = path == StaticUpload ? StaticLogin : (string)studies.FirstOrDefault(s => (string)s["uploadUrl"] == path)?["loginUrl"];
                if (loginUrl != null)
                {
                    if (Account(loginUrl, Text(form, "i_username"), Text(form, "i_password")) == null || !form.ContainsKey("i_file"))
                    {
                        status = 403;
                        return "fail";
                    }
                    return Store(Text(form, "i_patient_id"), Text(form, "i_visit_ind"), form["i_file"]);
                }
            }
            status = 404;
            return "not found";
        }

        private JToken Account(string loginUrl, string username, string password) =>
            data["accounts"].FirstOrDefault(a => (string)a["loginUrl"] == loginUrl && (string)a["username"] == username && (string)a["password"] == password);

        /// <summary>
        /// "fail" for wrong credentials; on the static login "id=count", where count is one more than
        /// the patients already uploaded under that id (the distinct Patient IDs of its stored files);
        /// else the account's patients, or "none".
        /// </summary>
        private string Login(string loginUrl, string username, string password)
        {
            JToken account = Account(loginUrl, username, password);
            if (account == null)
                return "fail";
            if (loginUrl == StaticLogin)
            {
                string id = (string)account["id"];
                string folder = Path.Combine(uploadFolder, id);
                int uploaded = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dcm", SearchOption.AllDirectories).Select(PatientId).Distinct().Count() : 0;
                return string.Format("{0}={1}", id, uploaded + 1);
            }
            JArray patients = (JArray)account["patients"];
            return patients == null || patients.Count == 0 ? "none" : patients.ToString(Formatting.None);
        }

        private static string PatientId(string file)
        {
            DICOM_File.Parse(file, out DataSet dataSet, out _);
            return (dataSet[Tag.Identifier.PatientID] as ValueDataElement)?.GetString();
        }

        /// <summary>
        /// The first folder is the patient id the program sends: the study patient's Db_Id, or on the
        /// static login the id it answered (RES7 for every patient, whose files carry RES71, RES72);
        /// the second is the visit.
        /// </summary>
        private string Store(string patientId, string visit, byte[] file)
        {
            string folder = Path.Combine(uploadFolder, Path.GetFileName(patientId), visit == null ? "no visit" : "visit " + Path.GetFileName(visit));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, string.Format("{0:D4}.dcm", Directory.GetFiles(folder).Length + 1));
            File.WriteAllBytes(path, file);
            return "success";
        }

        private static string Text(Dictionary<string, byte[]> form, string name) =>
            form.TryGetValue(name, out byte[] value) ? Encoding.UTF8.GetString(value) : null;

        /// <summary>Reads a multipart/form-data body into its named parts.</summary>
        private static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, byte[]>();
            string type = request.ContentType ?? "";
            int at = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (at < 0)
                return form;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            byte[] boundary = Encoding.ASCII.GetBytes("--" + type.Substring(at + 9).Trim('"'));
            int start = IndexOf(body, boundary, 0);
            while (start >= 0)
            {
                int partStart = start + boundary.Length;
                int next = IndexOf(body, boundary, partStart);
                if (next < 0)
                    break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                if (headerEnd > 0 && headerEnd < next)
                {
                    string headers = Encoding.ASCII.GetString(body, partStart, headerEnd - partStart);
                    int nameAt = headers.IndexOf("name=\"", StringComparison.Ordinal);
                    if (nameAt >= 0)
                    {
                        string name = headers.Substring(nameAt + 6, headers.IndexOf('"', nameAt + 6) - nameAt - 6);
                        int valueStart = headerEnd + 4;
                        int valueEnd = next - 2; // the CRLF before the boundary
                        form[name] = body.Skip(valueStart).Take(Math.Max(valueEnd - valueStart, 0)).ToArray();
                    }
                }
                start = next;
            }
            return form;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
