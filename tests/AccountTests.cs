/*
 * Exercises the account operations end to end: each test builds anonymous request objects, sends
 * them with Call under an operation name, and checks the answer's Status or StatusMsg text and the
 * records read back through First, Data or an index. Registration, first password and login come
 * first, because later calls must carry the LoginId and SessionId they yield. Tests start from a
 * new mobile number and, where a service matters, a new service id. Several assertions, such as
 * Single and exact counts, hold only when those values are not shared with other records. The
 * refusal tests pin the exact message texts.
 */
using System;
using System.Linq;
using Xunit;
using static wcfhumanity.Tests.Host;

namespace wcfhumanity.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Builds an organization registration with RegistartionId 0 and one offered service; the
        /// mobile number travels in ContactNO1.
        /// </summary>
        static object Organization(string mobileNo, string serviceId) => new
        {
            RegistartionId = 0, OrgName = "Seva Trust", OrgAddress1 = "1 Main Road", OrgAddress2 = "Athwa", OrgEstDate = "15/08/1998",
            ContactPersonName = "Mehul Shah", Address1 = "2 Main Road", Address2 = "Athwa", State = "Gujarat", City = "Surat", Pincode = "395001",
            EmailId1 = "seva@example.in", EmailId2 = "", ContactNO1 = mobileNo, ContactNO2 = "", DateOfBirth = "", Qualification = "", Gender = "", Age = "",
            ServiceDetails = new[] { new { ServiceID = serviceId } }
        };

        /// <summary>
        /// Builds an UpdateProfileInfo request carrying the session of the account being changed, a
        /// base64 profile image, and reference and emergency contacts. Its values,
        /// ContactPersonName for one, differ from what registration stored, so a read-back can tell
        /// whether the update took effect.
        /// </summary>
        static object ProfileUpdate(string registartionId, string mobileNo, string loginId, string sessionId, string serviceId) => new
        {
            RegistartionId = registartionId, OrgName = "", OrgAddress1 = "", OrgAddress2 = "", OrgEstDate = "", ContactPersonName = "Asha Desai",
            Address1 = "5 Lake View", Address2 = "Vesu", State = "Gujarat", City = "Surat", Pincode = "395007", EmailId1 = "asha@example.in",
            EmailId2 = "", ContactNO1 = mobileNo, ContactNO2 = "", DateOfBirth = "01/02/1990", Qualification = "MSc", Gender = "F", Age = "36",
            ServiceTypeId = 1, ProfileImage = Convert.ToBase64String(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }), LoginId = loginId, SessionId = sessionId,
            ReferenceName = "Ravi", ReferenceAddress = "9 Park", ReferenceContactNo = "9000000001", EmergencyPersonName = "Mona",
            EmergencyPersonAddress = "3 Hill", EmergencyContactNo = "9000000002", EmergencyPersonRelationship = "Sister",
            ServiceDetails = new[] { new { ServiceID = serviceId } }
        };

        /// <summary>
        /// A new individual registers without a password: check_valid_user answers Success but
        /// reports FirstTimePasswordChanged as the text False.
        /// </summary>
        [Fact]
        public void Individual_registration_waits_for_its_first_password()
        {
            string mobileNo = NewMobileNo();
            Assert.Equal("Success", Call("Add_Individual_Save", Individual(mobileNo)).First("Status"));
            var check = Call("check_valid_user", new { MobileNo = mobileNo });
            Assert.Equal("Success", check.First("Status"));
            Assert.Equal("False", check.First("FirstTimePasswordChanged"));
        }

        [Fact]
        public void Password_set_is_the_one_login_takes()
        {
            string mobileNo = NewMobileNo();
            Call("Add_Individual_Save", Individual(mobileNo));
            // The first password is set with only the mobile number and no session. It carries a
            // leading and a trailing space, and the login below succeeds without them, so the
            // stored password has them trimmed.
            Assert.Equal("Success", Call("Change_Password", new { MobileNo = mobileNo, Password = " pass 2 ", FirstTimePasswordChanged = 1 }).First("Status"));
            Assert.Equal("True", Call("check_valid_user", new { MobileNo = mobileNo }).First("FirstTimePasswordChanged"));

            var login = Call("User_login", new { MobileNo = mobileNo, Password = "pass 2" });
            Assert.Equal("Success", login.First("Status"));
            string serviceId = NewService();
            // The service created just before must appear in GetAllServiceicon's list, so a fresh
            // login session is accepted there.
            var icons = Call("GetAllServiceicon", new { LoginId = login.First("LoginId"), SessionId = login.First("SessionId") });
            Assert.Contains(icons.Data(), s => s.GetProperty("ServiceID").ToString() == serviceId);

            var wrong = Call("User_login", new { MobileNo = mobileNo, Password = "pass 3" });
            // A wrong password is reported through StatusMsg with this exact text.
            Assert.Equal("Please Check Your Password.", wrong.First("StatusMsg"));

            // Once set, the password changes only in the account's own session.
            Assert.Equal("SessionId Missing", Call("Change_Password", new { MobileNo = mobileNo, Password = "pass 4", FirstTimePasswordChanged = 1 }).First("StatusMsg"));
            // Once the first password is set, a change without a session is refused. The same
            // change with the login's LoginId and SessionId succeeds, and the new password is the
            // one login accepts next.
            Assert.Equal("Success", Call("Change_Password", new { MobileNo = mobileNo, Password = "pass 4", FirstTimePasswordChanged = 1,
                LoginId = login.First("LoginId"), SessionId = login.First("SessionId") }).First("Status"));
            Assert.Equal("Success", Call("User_login", new { MobileNo = mobileNo, Password = "pass 4" }).First("Status"));
        }

        [Fact]
        public void Organization_registration_keeps_the_services_it_offers()
        {
            // The organization offers the fresh service, so a lookup by that service finds exactly
            // this one record.
            string serviceId = NewService(), mobileNo = NewMobileNo();
            Assert.Equal("Success", Call("Add_Organization_Save", Organization(mobileNo, serviceId)).First("Status"));

            var other = SignUp(NewMobileNo());
            // The lookup is made with a second, unrelated account's session, so reading another
            // registrant's service listing needs only a valid session of one's own.
            var answer = Call("GetUserInfo_ServiceWise", new { other.LoginId, other.SessionId, MobileNo = mobileNo, ServiceId = serviceId });
            var org = Assert.Single(answer.Data());
            // The record carries the service twice, as a nested ServiceDetails array and as a flat
            // ServiceId field, and both must match.
            Assert.Equal(serviceId, answer[0].GetProperty("ServiceDetails")[0].GetProperty("ServiceID").ToString());
            Assert.Equal("Seva Trust", org.GetProperty("OrgName").GetString());
            Assert.Equal(mobileNo, org.GetProperty("MobileNo").GetString());
            Assert.Equal(serviceId, org.GetProperty("ServiceId").ToString());
        }

        [Fact]
        public void A_mobile_number_registers_once()
        {
            string mobileNo = NewMobileNo();
            Call("Add_Individual_Save", Individual(mobileNo));
            // A second registration of the same number is refused whether it comes as an
            // individual or, on the next line, as an organization with any service id.
            Assert.Equal("Mobile Number Already Registered.", Call("Add_Individual_Save", Individual(mobileNo)).First("StatusMsg"));
            Assert.Equal("Mobile Number Already Registered.", Call("Add_Organization_Save", Organization(mobileNo, "1")).First("StatusMsg"));
        }

        [Fact]
        public void Profile_update_is_read_back_with_its_image()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService();
            // Member signs up and also yields the registration id that UpdateProfileInfo needs.
            var (loginId, sessionId, registartionId) = Member(mobileNo);
            var session = new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo };

            var update = Call("UpdateProfileInfo", ProfileUpdate(registartionId, mobileNo, loginId, sessionId, serviceId));
            Assert.Equal("Success", update.First("Status"));

            var profile = Call("GetProfileInfo", session);
            var info = profile.Data()[0];
            Assert.Equal("Asha Desai", info.GetProperty("ContactPersonName").GetString());
            Assert.Equal("MSc", info.GetProperty("Qualification").GetString());
            string image = info.GetProperty("ProfileImage").GetString();
            // The image is not returned inline. ProfileImage becomes a site address that begins
            // with the registration id and an underscore, and fetching it through SiteFile must
            // give back the four bytes sent.
            Assert.StartsWith("https://api.donorportal.example/profile-images/" + registartionId + "_", image);
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, SiteFile(image));

            // Services and references come back as nested arrays, and the reference fields are
            // renamed on the way out: ReferenceName is read as ReferenceByName and
            // EmergencyPersonName as EmergencyConatactPerson.
            Assert.Equal(serviceId, profile[0].GetProperty("ServiceDetails")[0].GetProperty("ServiceID").ToString());
            var reference = profile[0].GetProperty("ReferenceDetails")[0];
            Assert.Equal("Ravi", reference.GetProperty("ReferenceByName").GetString());
            Assert.Equal("Mona", reference.GetProperty("EmergencyConatactPerson").GetString());
            Assert.Equal("Sister", reference.GetProperty("EmergencyRelationship").GetString());
        }

        [Fact]
        public void Family_members_replace_the_earlier_ones()
        {
            string mobileNo = NewMobileNo();
            var (loginId, sessionId) = SignUp(mobileNo);
            // The first list holds one member that the second call must remove.
            Call("AddUserFamilyDetails", new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo,
                FamilyDetails = new[] { new { MemName = "Old", MemRelation = "Uncle" } } });
            var answer = Call("AddUserFamilyDetails", new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo,
                FamilyDetails = new[] { new { MemName = "Kiran", MemRelation = "Son" }, new { MemName = "Raj", MemRelation = "Husband" } } });
            Assert.Equal("Success", answer.First("Status"));

            var family = Call("GetProfileInfo", new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo })[0].GetProperty("FamilyDetails");
            // The read-back holds exactly the two members of the second call, in their sent order,
            // with MemName and MemRelation returned as FamilyMemName and Relationship. The earlier
            // Old:Uncle entry is gone.
            Assert.Equal(new[] { "Kiran:Son", "Raj:Husband" },
                family.EnumerateArray().Select(f => f.GetProperty("FamilyMemName").GetString() + ":" + f.GetProperty("Relationship").GetString()));

            // A call with no FamilyDetails at all is an error and, as the next read shows, leaves
            // the two stored members in place rather than clearing them.
            Assert.Equal("error", Call("AddUserFamilyDetails", new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo }).First("Status"));
            family = Call("GetProfileInfo", new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo })[0].GetProperty("FamilyDetails");
            Assert.Equal(2, family.GetArrayLength());
        }

        [Fact]
        public void Sharing_policy_is_added_read_and_edited()
        {
            string mobileNo = NewMobileNo();
            var (loginId, sessionId) = SignUp(mobileNo);
            var session = new { LoginId = loginId, SessionId = sessionId, MobileNo = mobileNo };
            // A new account has no policy row until AddUserPolicy creates one.
            Assert.Equal("No Records Found.", Call("GetUserPolicySetting", session).First("StatusMsg"));

            // AddUserPolicy takes only the mobile number and no session, and its default leaves
            // ShareMobileNo false.
            Assert.Equal("Success", Call("AddUserPolicy", new { MobileNo = mobileNo }).First("Status"));
            var added = Call("GetUserPolicySetting", session).Data()[0];
            Assert.False(added.GetProperty("ShareMobileNo").GetBoolean());

            // All six flags must be sent; three of them are read back below.
            Assert.Equal("Success", Call("EditUserPolicySetting", new { MobileNo = mobileNo, ShareMobileNo = true, ShareEmailId = false,
                ShareOtherContactDetail = true, ShareMobileNoConfirm = true, ShareEmailIdConfirm = false, ShareOtherContactDetailConfirm = true,
                LoginId = loginId, SessionId = sessionId }).First("Status"));
            var edited = Call("GetUserPolicySetting", session).Data()[0];
            Assert.True(edited.GetProperty("ShareMobileNo").GetBoolean());
            Assert.False(edited.GetProperty("ShareEmailId").GetBoolean());
            Assert.True(edited.GetProperty("ShareOtherContactDetailConfirm").GetBoolean());
        }

        [Fact]
        public void Another_members_records_are_refused()
        {
            string mine = NewMobileNo(), theirs = NewMobileNo();
            var (loginId, sessionId) = SignUp(mine);
            var them = Member(theirs);
            // Their policy row is created first, so a refused edit, and not a missing row, is what
            // leaves it unchanged.
            Call("AddUserPolicy", new { MobileNo = theirs });
            string Refusal(string op, object request) => Call(op, request).First("StatusMsg");

            // My valid session paired with their mobile number is refused by each operation below
            // with the same message, so the session is checked against the account named in the
            // request.
            var onTheirs = new { LoginId = loginId, SessionId = sessionId, MobileNo = theirs };
            Assert.Equal("SessionId Is Invalid.", Refusal("GetProfileInfo", onTheirs));
            Assert.Equal("SessionId Is Invalid.", Refusal("GetUserPolicySetting", onTheirs));
            Assert.Equal("SessionId Is Invalid.", Refusal("AddUserFamilyDetails", new { LoginId = loginId, SessionId = sessionId, MobileNo = theirs,
                FamilyDetails = new[] { new { MemName = "Kiran", MemRelation = "Son" } } }));
            Assert.Equal("SessionId Is Invalid.", Refusal("EditUserPolicySetting", new { MobileNo = theirs, ShareMobileNo = true, ShareEmailId = true,
                ShareOtherContactDetail = true, ShareMobileNoConfirm = true, ShareEmailIdConfirm = true, ShareOtherContactDetailConfirm = true, LoginId = loginId, SessionId = sessionId }));
            // My session cannot update their profile even when the request carries their
            // registration id and mobile number.
            Assert.Equal("SessionId Is Invalid.", Refusal("UpdateProfileInfo", ProfileUpdate(them.RegistartionId, theirs, loginId, sessionId, "1")));

            // Read with their own session, their data is intact: the sign-up name rather than the
            // refused update's Asha Desai, no family members and the default policy.
            var own = Call("GetProfileInfo", new { them.LoginId, them.SessionId, MobileNo = theirs });
            Assert.Equal("Asha Patel", own.Data()[0].GetProperty("ContactPersonName").GetString());
            Assert.Equal(0, own[0].GetProperty("FamilyDetails").GetArrayLength());
            Assert.False(Call("GetUserPolicySetting", new { them.LoginId, them.SessionId, MobileNo = theirs }).Data()[0].GetProperty("ShareMobileNo").GetBoolean());
        }

        [Fact]
        public void Session_and_fields_are_checked()
        {
            string mobileNo = NewMobileNo();
            var (loginId, _) = SignUp(mobileNo);
            // A real LoginId with a made-up SessionId gets the Invalid message, while a request
            // with no SessionId at all gets the distinct Missing message.
            var forged = new { LoginId = loginId, SessionId = "forged", MobileNo = mobileNo };
            Assert.Equal("SessionId Is Invalid.", Call("GetProfileInfo", forged).First("StatusMsg"));
            Assert.Equal("SessionId Missing", Call("GetUserPolicySetting", new { LoginId = loginId, MobileNo = mobileNo }).First("StatusMsg"));
            // Change_Password without a Password field is refused with its own message.
            Assert.Equal("Password Missing", Call("Change_Password", new { MobileNo = mobileNo, FirstTimePasswordChanged = 1 }).First("StatusMsg"));
        }
    }
}
