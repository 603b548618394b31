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
        public static readonly string Url = Environment.GetEnvironmentVariable("WCFHUMANITY_URL") ?? "http://127.0.0.1:8080";
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromMinutes(2) };
        static readonly Random Rnd = new Random();

        // POST /EventService.svc/<op> with {"requestData": "<request as JSON text>"}; the answer's JSON text, parsed.
        public static JsonElement Call(string op, object request)
        {
            string requestData = request as string ?? JsonSerializer.Serialize(request);
            string body = JsonSerializer.Serialize(new { requestData });
            var resp = Client.PostAsync(Url + "/EventService.svc/" + op, new StringContent(body, Encoding.UTF8, "application/json")).Result;
            string text = JsonSerializer.Deserialize<string>(resp.Content.ReadAsStringAsync().Result);
            return JsonDocument.Parse(text == "" ? "null" : text).RootElement;
        }

        public static string Soap(string op, string inner)
        {
            var content = new StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><" + op
                + " xmlns=\"http://tempuri.org/\">" + inner + "</" + op + "></s:Body></s:Envelope>", Encoding.UTF8, "text/xml");
            content.Headers.Add("SOAPAction", "\"http://tempuri.org/IService1/" + op + "\"");
            return Client.PostAsync(Url + "/Service1.svc", content).Result.Content.ReadAsStringAsync().Result;
        }

        public static string First(this JsonElement answer, string name) => answer[0].GetProperty(name).ToString();

        // The rows of a success answer; none when it answers an error such as "No Records Found.".
        public static JsonElement[] Data(this JsonElement answer) =>
            answer[0].TryGetProperty("responseData", out var rows) ? rows.EnumerateArray().ToArray() : new JsonElement[0];

        public static string NewMobileNo() { lock (Rnd) return "9" + Rnd.Next(100000000, 999999999); }
    }
}
