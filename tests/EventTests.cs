/*
 * Tests event operations: creating events inside a session or together with a registration,
 * listing them by account, date and service, editing, deleting, sharing their text under the
 * sharing policy, and uploading their images. Event builds the EventData body and Inside wraps it
 * with the session, one service and any beneficiaries. UserEvents and EventIdOf then recover an
 * event's id from its title, which most tests make unique by including a fresh mobile number. Ids
 * are compared as text through ToString. Banner and video rows are seeded with SQL and read back
 * through the service.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using MySqlConnector;
using Xunit;
using static wcfhumanity.Tests.Host;

namespace wcfhumanity.Tests
{
    public class EventTests
    {
        /// <summary>
        /// EventDate is sent as day/month/year text taken from date, and dateText replaces it to
        /// send a differently formatted date. eventId 0 marks a new event, while a real id names
        /// one to edit.
        /// </summary>
        static object Event(string title, DateTime date, long eventId = 0, string dateText = null) => new
        {
            EventId = eventId, EventDate = dateText ?? date.ToString("dd/MM/yyyy"), EventTitle = title, EventAddress = "Town Hall, Surat", OrgName = "Seva Trust",
            HandlerName = "Nilesh", HandlerAddress = "4 Station Road", HandlerMobile1 = "9800000001", HandlerMobile2 = "", HandlerEmail1 = "nilesh@example.in",
            HandlerEmail2 = "", EventType = "Camp", NoOfMembers = 20, EventCelebrateOrgName = "Rotary", EventCelebrateOrgAddress = "8 Club Road",
            EventCelebrateOrgMobile1 = "9800000002", EventCelebrateOrgMobile2 = "", EventCelebrateOrgEmail1 = "rotary@example.in", EventCelebrateOrgEmail2 = "",
            EventDetails = "Blood donation camp"
        };

        // addevent_inside / EditUserEvent request: the event, its services and its beneficiaries.
        static object Inside(string mobileNo, (string LoginId, string SessionId) s, object ev, string serviceId, params string[] beneficials) => new
        {
            MobileNo = mobileNo, s.LoginId, s.SessionId, EventData = ev,
            ServiceDetails = new[] { new { ServiceId = serviceId } }, BeneficialDetails = beneficials.Select(b => new { BeneficialName = b }).ToArray()
        };

        /// <summary>
        /// Lists the account's own events; the session must belong to mobileNo.
        /// </summary>
        static JsonElement[] UserEvents(string mobileNo, (string LoginId, string SessionId) s) =>
            Call("GetUserEvent", new { s.LoginId, s.SessionId, MobileNo = mobileNo }).Data();

        /// <summary>
        /// Single throws unless exactly one event has the title, so it also checks that the title
        /// was stored once.
        /// </summary>
        static string EventIdOf(JsonElement[] events, string title) =>
            events.Single(e => e.GetProperty("EventTitle").GetString() == title).GetProperty("EventId").ToString();

        [Fact]
        public void Own_event_is_added_listed_edited_and_deleted()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService(), otherService = NewService();
            var s = SignUp(mobileNo);
            // The title mixes double quotes and an apostrophe, and includes the mobile number to
            // stay unique.
            string title = "Camp \"" + mobileNo + "\" at St. Mary's";
            Assert.Equal("Success", Call("addevent_inside", Inside(mobileNo, s, Event(title, DateTime.Today.AddDays(10)), serviceId, "Hospital")).First("Status"));
            var listed = UserEvents(mobileNo, s);
            string eventId = EventIdOf(listed, title);
            // listed[0] is this event because the account owns only one, and its date comes back
            // in the same day/month/year form it was sent.
            Assert.Equal(DateTime.Today.AddDays(10).ToString("dd/MM/yyyy"), listed[0].GetProperty("EventDate").GetString());

            // The edit sends the id as a number, with a new title, date and service and two
            // beneficiaries.
            var edited = Call("EditUserEvent", Inside(mobileNo, s, Event(title + " moved", DateTime.Today.AddDays(12), long.Parse(eventId)), otherService, "School", "Orphanage"));
            Assert.Equal("Success", edited.First("Status"));
            var byId = Call("GetEventById", new { s.LoginId, s.SessionId, EventId = eventId });
            Assert.Equal(title + " moved", byId.Data()[0].GetProperty("EventTitle").GetString());
            // Single on ServiceDetails and the exact beneficiary list show that an edit replaces
            // the earlier service and the Hospital beneficiary instead of adding to them.
            Assert.Equal(otherService, byId[0].GetProperty("ServiceDetails").EnumerateArray().Single().GetProperty("ServiceID").ToString());
            Assert.Equal(new[] { "School", "Orphanage" }, byId[0].GetProperty("BeneficialDetails").EnumerateArray().Select(b => b.GetProperty("BeneficialName").GetString()));

            // A successful delete answers with a lowercase success; repeating it finds nothing to
            // delete.
            Assert.Equal("success", Call("DeleteUserEvent", new { s.LoginId, s.SessionId, EventId = eventId }).First("Status"));
            Assert.Equal("No Records Found.", Call("GetEventById", new { s.LoginId, s.SessionId, EventId = eventId }).First("StatusMsg"));
            Assert.Equal("No Records Found.", Call("DeleteUserEvent", new { s.LoginId, s.SessionId, EventId = eventId }).First("StatusMsg"));
        }

        [Fact]
        public void Events_land_in_past_or_upcoming_and_by_service()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService();
            var s = SignUp(mobileNo);
            // One event three days back and one three days ahead, both under the same fresh
            // service.
            Call("addevent_inside", Inside(mobileNo, s, Event("Past \"" + mobileNo + "\"", DateTime.Today.AddDays(-3)), serviceId));
            Call("addevent_inside", Inside(mobileNo, s, Event("Next \"" + mobileNo + "\"", DateTime.Today.AddDays(3)), serviceId));
            var mine = UserEvents(mobileNo, s);
            string past = EventIdOf(mine, "Past \"" + mobileNo + "\""), next = EventIdOf(mine, "Next \"" + mobileNo + "\"");

            // Collects the EventId of each returned event as text.
            string[] Ids(string op, object request) => Call(op, request).Data().Select(e => e.GetProperty("EventId").ToString()).ToArray();
            var session = new { s.LoginId, s.SessionId, ServiceId = serviceId };
            // The all-service lists may hold other events, so they are checked with Contains; the
            // by-service lists, on the fresh service, must hold exactly one.
            Assert.Contains(past, Ids("GetPastEvent", session));
            Assert.DoesNotContain(next, Ids("GetPastEvent", session));
            Assert.Contains(next, Ids("GetUpCommingEvent", session));
            Assert.DoesNotContain(past, Ids("GetUpCommingEvent", session));
            Assert.Equal(new[] { past }, Ids("GetPastEventByServiceId", session));
            Assert.Equal(new[] { next }, Ids("GetUpCommingEventByServiceId", session));
            // GetEventByServiceId takes no session and returns both events, the past one first.
            Assert.Equal(new[] { past, next }, Ids("GetEventByServiceId", new { ServiceId = serviceId }));
            // The literal empty JSON object serves as the request for operations that take no
            // fields.
            Assert.Contains(next, Ids("GetAllEvent", "{}"));
        }

        [Fact]
        public void Shared_text_follows_the_sharing_policy()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService();
            var s = SignUp(mobileNo);
            Call("addevent_inside", Inside(mobileNo, s, Event("Share " + mobileNo, DateTime.Today.AddDays(5)), serviceId));
            string eventId = EventIdOf(UserEvents(mobileNo, s), "Share " + mobileNo);
            // Returns the responseData text that ShareEventInfo builds for the event.
            string Text() => Call("ShareEventInfo", new { s.LoginId, s.SessionId, MobileNo = mobileNo, EventId = eventId }).First("responseData");

            // With the default policy the text holds only the event's public fields, each as
            // Name:value followed by a comma, in the order title, address, organization, date and
            // celebrating organization name.
            Call("AddUserPolicy", new { MobileNo = mobileNo });
            string hidden = Text();
            Assert.StartsWith("EventTitle:Share " + mobileNo + ",EventAddress:Town Hall, Surat,OrgName:Seva Trust,EventDate:"
                + DateTime.Today.AddDays(5).ToString("dd/MM/yyyy") + ",EventCelebrateOrgName:Rotary,", hidden);
            Assert.DoesNotContain("9800000001", hidden);
            Assert.DoesNotContain("nilesh@example.in", hidden);
            Assert.DoesNotContain("HandlerName", hidden);

            // Mobile numbers and other contact details are shared; email is not.
            Call("EditUserPolicySetting", new { MobileNo = mobileNo, ShareMobileNo = true, ShareEmailId = false, ShareOtherContactDetail = true,
                ShareMobileNoConfirm = true, ShareEmailIdConfirm = false, ShareOtherContactDetailConfirm = true, s.LoginId, s.SessionId });
            string shown = Text();
            // The handler's name, mobile and address now appear, as does the celebrating
            // organization's mobile, while the handler's email is still left out.
            Assert.Contains("HandlerName:Nilesh,", shown);
            Assert.Contains("HandlerMobile1:9800000001,", shown);
            Assert.Contains("HandlerAddress:4 Station Road,", shown);
            Assert.Contains("EventCelebrateOrgMobile1:9800000002,", shown);
            Assert.DoesNotContain("nilesh@example.in", shown);
        }

        [Fact]
        public void Event_image_is_uploaded_listed_and_deleted()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService();
            var s = SignUp(mobileNo);
            Call("addevent_inside", Inside(mobileNo, s, Event("Photo " + mobileNo, DateTime.Today), serviceId));
            string eventId = EventIdOf(UserEvents(mobileNo, s), "Photo " + mobileNo);
            // Two distinct byte arrays, so the read-back can tell the images apart and show their
            // order.
            byte[] jpeg = { 0xFF, 0xD8, 0x01, 0xFF, 0xD9 }, second = { 0xFF, 0xD8, 0x02, 0xFF, 0xD9 };
            Assert.Equal("Success", Call("EventImageUpload", new { EventId = eventId, EventImage = Convert.ToBase64String(jpeg), s.LoginId, s.SessionId }).First("Status"));
            Assert.Equal("Success", Call("EventImageUpload", new { EventId = eventId, EventImage = Convert.ToBase64String(second), s.LoginId, s.SessionId }).First("Status"));

            var images = Call("EventImageGet", new { s.LoginId, s.SessionId, EventId = eventId }).Data();
            string[] urls = images.Select(i => i.GetProperty("EventImageName").GetString()).ToArray();
            // Each image is stored as a site address starting with the event id and an underscore.
            // Fetching the addresses through SiteFile gives back the uploaded bytes in upload
            // order.
            Assert.All(urls, url => Assert.StartsWith("https://api.donorportal.example/event-images/" + eventId + "_", url));
            Assert.Equal(new[] { jpeg, second }, urls.Select(SiteFile));
            string imageId = images[0].GetProperty("EventImageId").ToString();
            // EventImageAllGet takes no session and includes this event's image.
            Assert.Contains(Call("EventImageAllGet", "{}").Data(), i => i.GetProperty("EventImageId").ToString() == imageId);

            // Every image is deleted by its own EventImageId, after which the event has none.
            foreach (var image in images)
                Assert.Equal("Success", Call("EventImageDelete", new { EventImageId = image.GetProperty("EventImageId").ToString(), s.LoginId, s.SessionId }).First("Status"));
            Assert.Equal("No Records Found.", Call("EventImageGet", new { s.LoginId, s.SessionId, EventId = eventId }).First("StatusMsg"));
        }

        [Fact]
        public void Registration_with_a_first_event_saves_both()
        {
            string serviceId = NewService(), person = NewMobileNo(), org = NewMobileNo();
            // Builds an individual registration that also carries a first event and one
            // beneficiary.
            object Person(string mobileNo, object ev, string beneficial) => new
            {
                RegistartionId = 0, ContactPersonName = "Asha Patel", Address1 = "12 Ring Road", Address2 = "Adajan", State = "Gujarat", City = "Surat",
                Pincode = "395009", EmailId1 = "asha@example.in", EmailId2 = "", ContactNO1 = mobileNo, ContactNO2 = "", DateOfBirth = "01/02/1990",
                Qualification = "BSc", Gender = "F", Age = "35",
                ServiceDetails = new[] { new { ServiceID = serviceId } }, EventData = ev, BeneficialDetails = new[] { new { BeneficialName = beneficial } }
            };
            // The beneficiary name carries an apostrophe and double quotes and is matched exactly
            // below.
            var ind = Call("addeventind_outside", Person(person, Event("First " + person, DateTime.Today.AddDays(7)), "Children's \"Clinic\" " + person));
            Assert.Equal("Success", ind.First("Status"));

            // An individual's event may leave out the second handler and celebrating organization contacts.
            string bare = NewMobileNo();
            // The event is turned into a JsonObject so that four properties can be removed
            // outright rather than sent empty.
            var bareEvent = JsonSerializer.SerializeToNode(Event("Bare " + bare, DateTime.Today.AddDays(7))).AsObject();
            foreach (string optional in new[] { "HandlerMobile2", "HandlerEmail2", "EventCelebrateOrgMobile2", "EventCelebrateOrgEmail2" })
                bareEvent.Remove(optional);
            Assert.Equal("Success", Call("addeventind_outside", Person(bare, bareEvent, "Ward " + bare)).First("Status"));
            var orgAnswer = Call("addeventorganization_outside", new
            {
                RegistartionId = 0, OrgName = "Seva Trust", OrgAddress1 = "1 Main Road", OrgAddress2 = "Athwa", OrgEstDate = "15/08/1998",
                ContactPersonName = "Mehul Shah", Address1 = "2 Main Road", Address2 = "Athwa", State = "Gujarat", City = "Surat", Pincode = "395001",
                EmailId1 = "seva@example.in", EmailId2 = "", ContactNO1 = org, ContactNO2 = "", DateOfBirth = "", Qualification = "", Gender = "", Age = "",
                ServiceDetails = new[] { new { ServiceID = serviceId } }, EventData = Event("First " + org, DateTime.Today.AddDays(8)),
                BeneficialDetails = new[] { new { BeneficialName = "Shelter " + org } }
            });
            Assert.Equal("Success", orgAnswer.First("Status"));

            var events = Call("GetAllEvent", "{}").Data();
            string personEvent = EventIdOf(events, "First " + person), orgEvent = EventIdOf(events, "First " + org);
            // Called only for its Single check that the bare event was stored once.
            EventIdOf(events, "Bare " + bare);
            var beneficials = Call("GetAllBeneficial", "{}").Data();
            // Each beneficiary is stored against the event created in the same request, so its
            // EventId matches that event.
            Assert.Contains(beneficials, b => b.GetProperty("BeneficialName").GetString() == "Children's \"Clinic\" " + person && b.GetProperty("EventId").ToString() == personEvent);
            Assert.Contains(beneficials, b => b.GetProperty("BeneficialName").GetString() == "Shelter " + org && b.GetProperty("EventId").ToString() == orgEvent);

            var other = SignUp(NewMobileNo());
            var offering = Call("GetUserInfo_ServiceWise", new { other.LoginId, other.SessionId, MobileNo = org, ServiceId = serviceId }).Data();
            // All three registrants offering the fresh service are returned, not only the MobileNo
            // asked about. OrderBy on m == org sorts false before true, so the organization moves
            // last and the stable sort keeps the other two in returned order: person, bare, org.
            Assert.Equal(new[] { person, bare, org }, offering.Select(u => u.GetProperty("MobileNo").GetString()).OrderBy(m => m == org));
        }

        [Fact]
        public void Another_members_event_is_left_alone()
        {
            string mine = NewMobileNo(), theirs = NewMobileNo(), serviceId = NewService();
            var me = SignUp(mine);
            var them = SignUp(theirs);
            Call("addevent_inside", Inside(theirs, them, Event("Theirs " + theirs, DateTime.Today.AddDays(4)), serviceId));
            long eventId = long.Parse(EventIdOf(UserEvents(theirs, them), "Theirs " + theirs));
            string Refusal(string op, object request) => Call(op, request).First("StatusMsg");

            // A request with no LoginId gets its own message.
            Assert.Equal("LoginId Is Missing", Refusal("addevent_inside", new { MobileNo = theirs, EventData = Event("Unsigned", DateTime.Today) }));
            // My session with their mobile number is refused for creating, listing and editing.
            Assert.Equal("SessionId Is Invalid.", Refusal("addevent_inside", Inside(theirs, me, Event("Forged", DateTime.Today), serviceId)));
            Assert.Equal("SessionId Is Invalid.", Refusal("GetUserEvent", new { me.LoginId, me.SessionId, MobileNo = theirs }));
            Assert.Equal("SessionId Is Invalid.", Refusal("EditUserEvent", Inside(theirs, me, Event("Taken", DateTime.Today, eventId), serviceId)));
            // Reusing their event id under my own account is refused as a create and as an update,
            // and my delete finds nothing to remove.
            Assert.Equal("Event Not Created.", Refusal("addevent_inside", Inside(mine, me, Event("Taken", DateTime.Today, eventId), serviceId)));
            Assert.Equal("Event Not Updated.", Refusal("EditUserEvent", Inside(mine, me, Event("Taken", DateTime.Today, eventId), serviceId)));
            Assert.Equal("No Records Found.", Refusal("DeleteUserEvent", new { me.LoginId, me.SessionId, EventId = eventId }));

            // Their event survives with its title, and my account still has no events.
            Assert.Equal("Theirs " + theirs, UserEvents(theirs, them).Single().GetProperty("EventTitle").GetString());
            Assert.Equal("No Records Found.", Refusal("GetUserEvent", new { me.LoginId, me.SessionId, MobileNo = mine }));
        }

        [Fact]
        public void Banners_and_videos_are_read_by_service()
        {
            string serviceId = NewService();
            var s = SignUp(NewMobileNo());
            // Uses the WCFHUMANITY_DB environment variable as the connection string when it is
            // set, else a local default.
            using (var db = new MySqlConnection(Environment.GetEnvironmentVariable("WCFHUMANITY_DB") ?? "Server=localhost;Database=wcfhumanity;User ID=wcfhumanity;Password=wcfhumanity"))
            {
                db.Open();
                // Seeds one Banner row and one Video row for the fresh service in a single command
                // text, with the service id inlined.
                new MySqlCommand("INSERT INTO Banner (ServiceId, BannerImage) VALUES (" + serviceId + ", 'b" + serviceId + ".jpg');" +
                    "INSERT INTO Video (ServiceId, videolink) VALUES (" + serviceId + ", 'https://video.example/v" + serviceId + "')", db).ExecuteNonQuery();
            }

            var banner = Call("GetBannerServiceWise", new { s.LoginId, s.SessionId, ServiceId = serviceId }).Data().Single();
            // GetBannerServiceWise returns the stored file name under BannerImageName with a
            // Service_Banner folder prefix, while GetAllBanner returns it under BannerImage with
            // an images folder prefix.
            Assert.Equal("https://donorportal.example/Service_Banner/b" + serviceId + ".jpg", banner.GetProperty("BannerImageName").GetString());
            Assert.Contains(Call("GetAllBanner", new { s.LoginId, s.SessionId }).Data(),
                b => b.GetProperty("BannerImage").GetString() == "https://donorportal.example/images/b" + serviceId + ".jpg");
            var video = Call("GetVideoServiceWise", new { s.LoginId, s.SessionId, ServiceId = serviceId }).Data().Single();
            // The video link is returned exactly as stored.
            Assert.Equal("https://video.example/v" + serviceId, video.GetProperty("videolink").GetString());
        }

        [Fact]
        public void Event_requests_are_checked()
        {
            string mobileNo = NewMobileNo(), serviceId = NewService();
            var s = SignUp(mobileNo);
            // A year-first date text is refused: Status is error, the message names DateTime, and
            // no event is stored.
            var badDate = Call("addevent_inside", Inside(mobileNo, s, Event("Bad date", DateTime.Today, dateText: "2026-12-31"), serviceId));
            Assert.Equal("error", badDate.First("Status"));
            Assert.Contains("DateTime", badDate.First("StatusMsg"));
            Assert.Equal("No Records Found.", Call("GetUserEvent", new { s.LoginId, s.SessionId, MobileNo = mobileNo }).First("StatusMsg"));
            // A forged session is refused on the upcoming list as well, and a fresh service has no
            // videos.
            Assert.Equal("SessionId Is Invalid.", Call("GetUpCommingEvent", new { s.LoginId, SessionId = "forged" }).First("StatusMsg"));
            Assert.Equal("No Records Found.", Call("GetVideoServiceWise", new { s.LoginId, s.SessionId, ServiceId = serviceId }).First("StatusMsg"));
        }
    }
}
