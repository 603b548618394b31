/*
 * Exercises the service catalogue endpoints against a running host: adding, renaming, listing and
 * deleting a service under the shared Editor session, refusing requests that lack a ServiceID or
 * carry a forged session, and the SOAP operations of Service1. Tests that change the catalogue use
 * names made unique with NewMobileNo, so lookups by name match only the row just added.
 */
using System.Linq;
using Xunit;
using static wcfhumanity.Tests.Host;

namespace wcfhumanity.Tests
{
    public class ServiceCatalogueTests
    {
        [Fact]
        public void Service_is_added_renamed_listed_and_deleted()
        {
            // The quotes and apostrophe check that the name survives the JSON text nested inside
            // requestData, and the random digits keep Single from meeting an earlier run's row.
            string name = "Catalogue \"" + NewMobileNo() + "\" Seva's";
            var (loginId, sessionId) = Editor.Value;
            Assert.Equal("Success", Call("AddService", new { ServiceID = 0, ServiceName = name, ServiceNameGuj = "g", LoginId = loginId, SessionId = sessionId }).First("Status"));
            // AddService answers only a status, so the new ServiceId is found by looking up the
            // unique name in the full listing.
            var added = Call("GetAllService", "{}").Data().Single(r => r.GetProperty("ServiceName").GetString() == name);
            string id = added.GetProperty("ServiceId").ToString();

            Assert.Equal("Success", Call("UpdateService", new { ServiceID = id, ServiceName = name + " renamed", ServiceNameGuj = "g2", LoginId = loginId, SessionId = sessionId }).First("Status"));
            // Looked up by id rather than name, since the name has just changed.
            var renamed = Call("GetAllService", "{}").Data().Single(r => r.GetProperty("ServiceId").ToString() == id);
            Assert.Equal(name + " renamed", renamed.GetProperty("ServiceName").GetString());
            Assert.Equal("g2", renamed.GetProperty("ServiceNameGuj").GetString());

            Assert.Equal("Success", Call("DeleteService", new { ServiceID = id, LoginId = loginId, SessionId = sessionId }).First("Status"));
            Assert.DoesNotContain(Call("GetAllService", "{}").Data(), r => r.GetProperty("ServiceId").ToString() == id);
        }

        [Fact]
        public void Missing_ServiceID_is_refused()
        {
            foreach (string op in new[] { "AddService", "UpdateService", "DeleteService" })
            {
                // No ServiceID and no session are sent, yet the refusal names the missing ID, not
                // the session.
                var answer = Call(op, new { ServiceName = "x", ServiceNameGuj = "y" });
                Assert.Equal("error", answer.First("Status"));
                Assert.Equal("Service ID Missing", answer.First("StatusMsg"));
            }
        }

        [Fact]
        public void Catalogue_changes_refuse_an_invalid_session()
        {
            string id = NewService();
            foreach (string op in new[] { "AddService", "UpdateService", "DeleteService" })
            {
                // Only the SessionId is wrong here, so the refusal comes from the session check
                // alone.
                var answer = Call(op, new { ServiceID = id, ServiceName = "x", ServiceNameGuj = "y", Editor.Value.LoginId, SessionId = "forged" });
                Assert.Equal("SessionId Is Invalid.", answer.First("StatusMsg"));
            }
            // The forged DeleteService left the row in place.
            Assert.Contains(Call("GetAllService", "{}").Data(), r => r.GetProperty("ServiceId").ToString() == id);
        }

        [Fact]
        public void GetAllServiceicon_refuses_an_invalid_session()
        {
            var answer = Call("GetAllServiceicon", new { LoginId = 1, SessionId = "not-a-session" });
            Assert.Equal("SessionId Is Invalid.", answer.First("StatusMsg"));
        }

        [Fact]
        public void Service1_answers_over_soap()
        {
            // Service1 is reached with a SOAP envelope at /Service1.svc, not through the
            // requestData wrapper.
            Assert.Contains("<GetDataResult>You entered: 42</GetDataResult>", Soap("GetData", "<value>42</value>"));
            string composite = Soap("GetDataUsingDataContract",
                "<composite xmlns:a=\"http://schemas.datacontract.org/2004/07/wcfhumanity\"><a:BoolValue>true</a:BoolValue><a:StringValue>Hi </a:StringValue></composite>");
            // StringValue comes back with "Suffix" appended, given BoolValue true.
            Assert.Contains("Hi Suffix</", composite);
        }
    }
}
