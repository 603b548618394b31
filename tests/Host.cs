using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace wcfhumanity.Tests
{
    // Calls the started host over HTTP, as the app does.
    public static class Host
    {
        /// <summary>
        /// WCFHUMANITY_URL points the tests at another host; without it they call a host on the
        /// local port 8080.
        /// </summary>
        public static readonly string Url = Environment.GetEnvironmentVariable("WCFHUMANITY_URL") ?? "http://127.0.0.1:8080";
        /// <summary>
        /// One client serves every test. The two-minute timeout gives slow operations time to
        /// answer before a call fails.
        /// </summary>
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
        static readonly Random Rnd = new Random();

        // POST /EventService.svc/<op> with {"requestData": "<request as JSON text>"}; the answer's JSON text, parsed.
        public static JsonElement Call(string op, object request)
        {
            // A string is sent as it stands, so a test can pass raw JSON text such as "{}".
            // Anything else is serialized first.
            string requestData = request as string ?? JsonSerializer.Serialize(request);
            // The request's JSON travels as the text of one field, so it is encoded twice, e.g.
            // {"requestData":"{\"MobileNo\":\"9…\"}"}.
            string body = JsonSerializer.Serialize(new { requestData });
            var resp = Client.PostAsync(Url + "/EventService.svc/" + op, new StringContent(body, Encoding.UTF8, "application/json")).Result;
            // The answer is a JSON string that holds JSON text, so it is unwrapped once here and
            // parsed below.
            string text = JsonSerializer.Deserialize<string>(resp.Content.ReadAsStringAsync().Result);
            // An empty answer becomes a null element, because parsing empty text throws.
            return JsonDocument.Parse(text == "" ? "null" : text).RootElement;
        }

        public static string Soap(string op, string inner)
        {
            var content = new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + op
                + " xmlns=\"http://tempuri.org/\">" + inner + "</" + op + "></s:Body></s:Envelope>", Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"http://tempuri.org/IService1/" + op + "\"");
            return Client.PostAsync(Url + "/Service1.svc", content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Expects the answer to be an array. It throws if the first element lacks the property.
        /// </summary>
        public static string First(this JsonElement answer, string name) => answer[0].GetProperty(name).ToString();

        // The rows of a success answer; none when it answers an error such as "No Records Found.".
        public static JsonElement[] Data(this JsonElement answer) =>
            answer[0].TryGetProperty("responseData", out var rows) ? rows.EnumerateArray().ToArray() : new JsonElement[0];

        public static object Individual(string mobileNo) => new
        {
            RegistartionId = 0, ContactPersonName = "Asha Patel", Address1 = "12 Ring Road", Address2 = "Adajan", State = "Gujarat", City = "Surat",
            Pincode = "395009", EmailId1 = "asha@example.in", EmailId2 = "", ContactNO1 = mobileNo, ContactNO2 = "", DateOfBirth = "01/02/1990",
            Qualification = "BSc", Gender = "F", Age = "35"
        };

        // Registers an individual, sets the password and logs in: the session's LoginId and SessionId.
        public static (string LoginId, string SessionId) SignUp(string mobileNo)
        {
            Call("Add_Individual_Save", Individual(mobileNo));
            Call("Change_Password", new { MobileNo = mobileNo, Password = "secret1", FirstTimePasswordChanged = 1 });
            var login = Call("User_login", new { MobileNo = mobileNo, Password = "secret1" });
            return (login.First("LoginId"), login.First("SessionId"));
        }

        // A signed-up user's session and RegistartionId.
        public static (string LoginId, string SessionId, string RegistartionId) Member(string mobileNo)
        {
            var s = SignUp(mobileNo);
            // The profile's first row carries the RegistartionId.
            string registartionId = Call("GetProfileInfo", new { s.LoginId, s.SessionId, MobileNo = mobileNo }).Data()[0].GetProperty("RegistartionId").ToString();
            return (s.LoginId, s.SessionId, registartionId);
        }

        // The bytes of the site file an image URL names (profile-images/ or event-images/).
        public static byte[] SiteFile(string url) =>
            System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../src/wcfhumanity", string.Join("/", url.Split('/').TakeLast(2))));

        // A member's session, which the catalogue's changes ask for.
        public static readonly Lazy<(string LoginId, string SessionId)> Editor = new Lazy<(string LoginId, string SessionId)>(() => SignUp(NewMobileNo()));

        // Adds a service to the catalogue: its ServiceId.
        public static string NewService()
        {
            // The random number keeps the name unique, so Single below finds exactly this row.
            string name = "Service " + NewMobileNo();
            Call("AddService", new { ServiceID = 0, ServiceName = name, ServiceNameGuj = "g", Editor.Value.LoginId, Editor.Value.SessionId });
            return Call("GetAllService", "{}").Data().Single(r => r.GetProperty("ServiceName").GetString() == name).GetProperty("ServiceId").ToString();
        }

        /// <summary>
        /// Random is not thread-safe and tests may run in parallel, hence the lock. Each call gives
        /// a 10-digit number starting with 9, e.g. 9123456789.
        /// </summary>
        public static string NewMobileNo() { lock (Rnd) return "9" + Rnd.Next(100000000, 999999999); }
    }
}
