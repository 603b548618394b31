/*
 * Tests the donor, blood request and volunteer operations, each built on an account from Member
 * whose LoginId, SessionId and RegistartionId are copied into the requests. A new service id per
 * test keeps the by-service lists down to the records the test itself adds, which is what lets
 * Single and the No Records Found answers hold.
 */
using System.Linq;
using Xunit;
using static wcfhumanity.Tests.Host;

namespace wcfhumanity.Tests
{
    public class DonorTests
    {
        [Fact]
        public void Donor_is_found_by_service_and_in_details()
        {
            string serviceId = NewService(), mobileNo = NewMobileNo();
            var m = Member(mobileNo);
            // The donor record links the registration to one service; name, mobile, city and
            // gender are not sent here but are read back from the registration.
            var donor = new { m.RegistartionId, ServiceId = serviceId, Weight = "62.5", BloodGroup = "B+", m.LoginId, m.SessionId };
            Assert.Equal("Success", Call("Add_Donor_Save", donor).First("Status"));

            var listed = Call("Total_Donor_By_ServiceId", new { m.LoginId, m.SessionId, ServiceId = serviceId }).Data().Single();
            Assert.Equal(m.RegistartionId, listed.GetProperty("RegistartionId").GetString());
            Assert.Equal("Asha Patel", listed.GetProperty("ContactPersonName").GetString());
            Assert.Equal(mobileNo, listed.GetProperty("ContactNO1").GetString());
            Assert.Equal("B+", listed.GetProperty("BloodGroup").GetString());
            // Weight is sent as the text 62.5 and listed as 62.50, with two decimal places.
            Assert.Equal("62.50", listed.GetProperty("Weight").GetString());

            // Get_Donor_Details needs both the service and the registration id.
            var details = Call("Get_Donor_Details", new { m.LoginId, m.SessionId, ServiceId = serviceId, m.RegistartionId }).Data().Single();
            Assert.Equal("Surat", details.GetProperty("City").GetString());
            Assert.Equal("F", details.GetProperty("Gender").GetString());

            // The same donor request saved a second time is refused.
            Assert.Equal("Donor Already Registered.", Call("Add_Donor_Save", donor).First("StatusMsg"));
        }

        [Fact]
        public void Blood_request_is_added_listed_and_deleted()
        {
            string serviceId = NewService(), mobileNo = NewMobileNo();
            var m = Member(mobileNo);
            // BloodRequestId 0 asks for a new request; the remarks hold double quotes, and the
            // listing below must return them unchanged.
            var request = new { BloodRequestId = 0, m.RegistartionId, ServiceId = serviceId, Remarks = "O- needed \"urgently\" at Civil Hospital", m.LoginId, m.SessionId };
            Assert.Equal("Success", Call("Add_Blood_Request_Save", request).First("Status"));

            var listed = Call("Total_Blood_Request_ServiceId", new { m.LoginId, m.SessionId, ServiceId = serviceId }).Data().Single();
            // The listing spells this field RegistrationId, unlike the RegistartionId of the
            // request.
            Assert.Equal(m.RegistartionId, listed.GetProperty("RegistrationId").GetString());
            Assert.Equal("O- needed \"urgently\" at Civil Hospital", listed.GetProperty("Remarks").GetString());
            Assert.Equal(mobileNo, listed.GetProperty("ContactNO1").GetString());
            string id = listed.GetProperty("BloodRequestId").GetString();

            // Deletion uses the id read back from the listing, and because the service is fresh
            // its list is then empty.
            Assert.Equal("Success", Call("Delete_Blood_Request", new { BloodRequestId = id, m.RegistartionId, m.LoginId, m.SessionId }).First("Status"));
            Assert.Equal("No Records Found.", Call("Total_Blood_Request_ServiceId", new { m.LoginId, m.SessionId, ServiceId = serviceId }).First("StatusMsg"));
        }

        [Fact]
        public void Volunteer_choice_is_kept_once_per_service()
        {
            string serviceId = NewService();
            var m = Member(NewMobileNo());
            var session = new { m.LoginId, m.SessionId, ServiceId = serviceId };
            Assert.Equal("No Records Found.", Call("Get_Volunteer_Coordinator", session).First("StatusMsg"));

            // The first save marks a volunteer and the second, for the same service, a
            // coordinator. The read below must find one row holding the second choice, so a save
            // replaces rather than adds.
            Call("Add_Volunteer_Coordinator_Save", new { m.LoginId, m.SessionId, ServiceId = serviceId, IsVolunteer = 1, IsCoordinator = 0 });
            Assert.Equal("Success", Call("Add_Volunteer_Coordinator_Save", new { m.LoginId, m.SessionId, ServiceId = serviceId, IsVolunteer = 0, IsCoordinator = 1 }).First("Status"));
            var choice = Call("Get_Volunteer_Coordinator", session).Data().Single();
            Assert.False(choice.GetProperty("IsVolunteer").GetBoolean());
            Assert.True(choice.GetProperty("IsCoordinator").GetBoolean());
        }

        [Fact]
        public void Donor_requests_check_the_session()
        {
            var m = Member(NewMobileNo());
            // A forged SessionId is refused on both a read and a save.
            Assert.Equal("SessionId Is Invalid.", Call("Total_Donor_By_ServiceId", new { m.LoginId, SessionId = "forged", ServiceId = 1 }).First("StatusMsg"));
            Assert.Equal("SessionId Is Invalid.", Call("Add_Blood_Request_Save", new { BloodRequestId = 0, m.RegistartionId, ServiceId = 1, Remarks = "", m.LoginId, SessionId = "forged" }).First("StatusMsg"));
            Assert.Equal("No Records Found.", Call("Total_Donor_By_ServiceId", new { m.LoginId, m.SessionId, ServiceId = NewService() }).First("StatusMsg"));
        }
    }
}
