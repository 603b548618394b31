/*
 * Takes JSON requests that describe an outside registration and an optional event, turns each into
 * a DataSet, and writes it to the database through a fixed chain of stored procedure calls. A
 * third method reads every beneficial record back as JSON. The two add methods follow the same
 * sequence: validate and read the first row of table 0, refuse a ContactNO1 that is already
 * registered, save the registration, and create a login from the new registration id. They then
 * save services from table 1 against the login id, save an event from table 2, and save its
 * beneficials from table 3 against the new event id. Each step needs the id returned by the step
 * before it, so the order cannot change. All three methods catch every exception and return a
 * one-element JSON array with Status "error" and the exception message, and no code here undoes an
 * earlier save when a later step fails.
 */
using gift2humanity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        /// <summary>
        /// Registers an organization and its contact person with 2 as the service type, and can
        /// also record one event for it. requestData must decode to a DataSet with the registration
        /// in the first row of table 0, service ids in table 1, the event in table 2 and beneficial
        /// names in table 3. Success is returned as [{"Status":"Success","StatusMsg":"Success"}]
        /// once the registration and login are saved, whether or not an event was sent.
        /// </summary>
        public string addeventorganization_outside(string requestData)
        {
            string responseData = "";
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // The DataSet comes from convertJsonStringToDataSet, and its tables are then
                // reached only by index. The request therefore has to keep the order registration,
                // services, event, beneficials. Asking for an index the DataSet does not have
                // throws IndexOutOfRangeException, which the catch returns as an error message.
                DataSet DS = convertJsonStringToDataSet(requestData);
                // An empty table 0 stops the method before any database call, and the else branch
                // at the end reports it.
                if (DS.Tables[0].Rows.Count > 0)
                {
                    //--save the organization details
                    DataTable dt = DS.Tables[0];
                    //validation
                    if (!dt.Columns.Contains("RegistartionId")) { throw new Exception("RegistartionId ID Missing"); }
                    // These checks, like the RegistartionId check before them, only test that each
                    // column exists, not that it holds a value. The first missing column in this
                    // order is the one reported. An empty or DBNull value passes; Convert.ToString
                    // later turns DBNull into "", while a DBNull RegistartionId makes
                    // Convert.ToInt64 throw InvalidCastException.
                    if (!dt.Columns.Contains("OrgName")) { throw new Exception("Organization Name  Missing"); }
                    if (!dt.Columns.Contains("OrgAddress1")) { throw new Exception("Organization Address1 Missing"); }
                    if (!dt.Columns.Contains("OrgAddress2")) { throw new Exception("Organization Address2 Missing"); }
                    if (!dt.Columns.Contains("OrgEstDate")) { throw new Exception("Organization Establishment Date Missing"); }
                    if (!dt.Columns.Contains("ContactPersonName")) { throw new Exception("ContactPersonName Name Missing"); }
                    if (!dt.Columns.Contains("Address1")) { throw new Exception("Address1 is Missing"); }
                    if (!dt.Columns.Contains("Address2")) { throw new Exception("Address2 is Missing"); }
                    if (!dt.Columns.Contains("State")) { throw new Exception("State is Missing"); }
                    if (!dt.Columns.Contains("City")) { throw new Exception("City is Missing"); }
                    if (!dt.Columns.Contains("Pincode")) { throw new Exception("Pincode is Missing"); }
                    if (!dt.Columns.Contains("EmailId1")) { throw new Exception("EmailId1 is Missing"); }
                    if (!dt.Columns.Contains("EmailId2")) { throw new Exception("EmailId2 is Missing"); }
                    if (!dt.Columns.Contains("ContactNO1")) { throw new Exception("ContactNO1 is Missing"); }
                    if (!dt.Columns.Contains("ContactNO2")) { throw new Exception("ContactNO2 is Missing"); }
                    if (!dt.Columns.Contains("DateOfBirth")) { throw new Exception("DateOfBirth is Missing"); }
                    if (!dt.Columns.Contains("Qualification")) { throw new Exception("Qualification is Missing"); }
                    if (!dt.Columns.Contains("Gender")) { throw new Exception("Gender is Missing"); }
                    if (!dt.Columns.Contains("Age")) { throw new Exception("Age is Missing"); }

                    // Only row 0 of table 0 is read, and any further rows are ignored.
                    // RegistartionId must convert to a 64-bit integer, so text such as "abc"
                    // throws FormatException here, before anything is written.
                    long RegistartionId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    string OrgName = Convert.ToString(dt.Rows[0]["OrgName"]);
                    string OrgAddress1 = Convert.ToString(dt.Rows[0]["OrgAddress1"]);
                    string OrgAddress2 = Convert.ToString(dt.Rows[0]["OrgAddress2"]);
                    // OrgEstDate stays as text and is handed to the procedure unparsed, unlike
                    // EventDate further down, which must match an exact format.
                    string OrgEstDate = Convert.ToString(dt.Rows[0]["OrgEstDate"]);

                    string ContactPersonName = Convert.ToString(dt.Rows[0]["ContactPersonName"]);
                    string Address1 = Convert.ToString(dt.Rows[0]["Address1"]);
                    string Address2 = Convert.ToString(dt.Rows[0]["Address2"]);
                    string State = Convert.ToString(dt.Rows[0]["State"]);
                    string City = Convert.ToString(dt.Rows[0]["City"]);
                    string Pincode = Convert.ToString(dt.Rows[0]["Pincode"]);
                    string EmailId1 = Convert.ToString(dt.Rows[0]["EmailId1"]);
                    string EmailId2 = Convert.ToString(dt.Rows[0]["EmailId2"]);
                    string ContactNO1 = Convert.ToString(dt.Rows[0]["ContactNO1"]);
                    string ContactNO2 = Convert.ToString(dt.Rows[0]["ContactNO2"]);
                    // DateOfBirth and Age also stay strings, and nothing here checks one against
                    // the other.
                    string DateOfBirth = Convert.ToString(dt.Rows[0]["DateOfBirth"]);
                    string Qualification = Convert.ToString(dt.Rows[0]["Qualification"]);
                    string Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                    string Age = Convert.ToString(dt.Rows[0]["Age"]);
                    // This path sends 2 as @ServiceTypeId and addeventind_outside sends 1. Apart
                    // from that, the two registrations differ only in the four Org fields and the
                    // procedure name.
                    long ServiceTypeId = 2;
                    // The duplicate check runs before any save, so a refused number leaves nothing
                    // written. Only ContactNO1 is checked; ContactNO2 is not.
                    string[] chkcontactnoSql_P = { "@ContactNO1" };
                    object[] chkcontactnoSql_V = { ContactNO1 };
                    List<SqlParameter> chkcontactnoSql_PName = new List<SqlParameter>();
                    chkcontactnoSql_PName = SqlHelper.Set_SQL_Parameters(chkcontactnoSql_P, chkcontactnoSql_V);
                    // Any count above zero refuses the request. A null scalar becomes 0 through
                    // Convert.ToInt64(object) and so counts as not registered, whereas a DBNull
                    // result would throw InvalidCastException.
                    if (Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_check_mobileno_Duplicate", chkcontactnoSql_PName.ToArray())) > 0)
                    {
                        throw new Exception("Mobile Number Already Registered.");
                    }
                    
                    // Names and values are two parallel arrays of 20 entries each, and the nth
                    // value goes with the nth name. A new field has to be inserted at the same
                    // position in both arrays; shifting one without the other sends values to the
                    // wrong parameters.
                    string[] p = { "@RegistartionId", "@OrgName", "@OrgAddress1", "@OrgAddress2",  "@OrgEstDate",  "@ContactPersonName", "@Address1", "@Address2", "@State", "@City", "@Pincode", "@EmailId1", "@EmailId2", "@ContactNO1", "@ContactNO2", "@DateOfBirth", "@Qualification", "@Gender", "@Age", "@ServiceTypeId" };
                    object[] v = { RegistartionId, OrgName, OrgAddress1, OrgAddress2, OrgEstDate,  ContactPersonName, Address1, Address2, State, City, Pincode, EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId };
                    List<SqlParameter> prm = new List<SqlParameter>();
                    prm = SqlHelper.Set_SQL_Parameters(p, v);
                    // The scalar result is taken as the new registration id. Zero, a negative
                    // number or a null result (which converts to 0) takes the else branch at the
                    // end and reports "Registartion Not Successfully."
                    long NewRegistrationId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Registration_organization_Save", prm.ToArray()));
                    if (NewRegistrationId > 0)
                    {
                       
                        //create login for the organization user
                        long loginid = 0;
                        // The generated password is passed only to Login_Save and is not placed in
                        // the response.
                        string Password = GetRandomPasswordUsingGUID(6);
                        // This overload receives bare values with no parameter names, so only
                        // their order ties each value to its target: 0 as loginid, the new
                        // registration id, ContactNO1, the password, then 0. The id it returns is
                        // the one that services and the event are saved against.
                        long NewLoginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "Login_Save", loginid, NewRegistrationId, ContactNO1, Password, 0));
                        // A login id of zero or less sends control to the else branch, which
                        // throws, so services and the event are skipped.
                        if (NewLoginId > 0)
                        {
                            //save service offered.
                            if (DS.Tables[1].Rows.Count > 0)
                            {
                                foreach (DataRow r in DS.Tables[1].Rows)
                                {
                                    // Each service row needs a ServiceID column whose value
                                    // converts to a 64-bit integer. A missing column or a
                                    // non-numeric value throws partway through the loop, after the
                                    // registration, the login and any earlier service rows are
                                    // already saved.
                                    SqlHelper.ExecuteNonQuery(connString, "User_Service_Save", NewLoginId, Convert.ToInt64(r["ServiceID"]));
                                }
                            }
                        }
                        else
                        {
                            // Reached when Login_Save returns zero or less; this text is what the
                            // caller sees in StatusMsg.
                            throw new Exception("individual user service not save.");
                        }

                        //save the events details.
                        if (DS.Tables[2].Rows.Count > 0)
                        {
                            // Event data is optional: when table 2 has no rows, this block is
                            // skipped and the method still reports Success. dt can be reused for
                            // table 2 because every registration value has already been copied
                            // into locals.
                            dt = DS.Tables[2];
                            // As with the registration, only the presence of columns is tested.
                            // All twenty columns are required here, including the second Handler
                            // and EventCelebrateOrg mobile and email columns, which
                            // addeventind_outside treats as optional.
                            if (!dt.Columns.Contains("EventId")) { throw new Exception("EventId Missing"); }
                            if (!dt.Columns.Contains("EventDate")) { throw new Exception("EventDate Missing"); }
                            if (!dt.Columns.Contains("EventTitle")) { throw new Exception("Event Title Missing"); }
                            if (!dt.Columns.Contains("EventAddress")) { throw new Exception("Event Address Missing"); }
                            if (!dt.Columns.Contains("OrgName")) { throw new Exception("Organization Name Missing"); }
                            if (!dt.Columns.Contains("HandlerName")) { throw new Exception("Handler Name Missing"); }
                            if (!dt.Columns.Contains("HandlerAddress")) { throw new Exception("Handler Address Missing"); }
                            if (!dt.Columns.Contains("HandlerMobile1")) { throw new Exception("Handler Mobile1 Missing"); }
                            if (!dt.Columns.Contains("HandlerMobile2")) { throw new Exception("Handler Mobile2 Missing"); }
                            if (!dt.Columns.Contains("HandlerEmail1")) { throw new Exception("Handler EmailId1 Missing"); }
                            if (!dt.Columns.Contains("HandlerEmail2")) { throw new Exception("Handler EmailId2 Missing"); }
                            if (!dt.Columns.Contains("EventType")) { throw new Exception("Event Type Missing"); }
                            if (!dt.Columns.Contains("NoOfMembers")) { throw new Exception("NoOfMembers is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgName")) { throw new Exception("Event Celebrate Organization Name is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgAddress")) { throw new Exception("Event Celebrate Organization Address is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgMobile1")) { throw new Exception("Event Celebrate Organization Mobile1 is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgMobile2")) { throw new Exception("Event Celebrate Organization Mobile2 is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgEmail1")) { throw new Exception("Event Celebrate Organization EmailId1 is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgEmail2")) { throw new Exception("Event Celebrate Organization EmailId2 is Missing"); }
                            if (!dt.Columns.Contains("EventDetails")) { throw new Exception("Event Details is Missing"); }

                            // Only the first event row is saved. EventId is taken from the request
                            // and passed as @EventId alongside the new login id.
                            long EventId = Convert.ToInt64(dt.Rows[0]["EventId"]);
                            // EventDate must be a two-digit day, a two-digit month and a
                            // four-digit year separated by slashes, day first, so 05/03 means the
                            // fifth day of the third month. A single-digit day such as 5/03, or
                            // dashes instead of slashes, fails the exact match and throws
                            // FormatException.
                            DateTime EventDate = DateTime.ParseExact(Convert.ToString(dt.Rows[0]["EventDate"]), "dd/MM/yyyy", new CultureInfo("en-GB").DateTimeFormat);
                            string EventTitle = Convert.ToString(dt.Rows[0]["EventTitle"]);
                            string EventAddress = Convert.ToString(dt.Rows[0]["EventAddress"]);
                            // The event's OrgName is stored in EventOrgName because OrgName
                            // already holds the registration's organization name in this method,
                            // and the two values can differ.
                            string EventOrgName = Convert.ToString(dt.Rows[0]["OrgName"]);
                            string HandlerName = Convert.ToString(dt.Rows[0]["HandlerName"]);
                            string HandlerAddress = Convert.ToString(dt.Rows[0]["HandlerAddress"]);
                            string HandlerMobile1 = Convert.ToString(dt.Rows[0]["HandlerMobile1"]);
                            string HandlerMobile2 = Convert.ToString(dt.Rows[0]["HandlerMobile2"]);
                            string HandlerEmail1 = Convert.ToString(dt.Rows[0]["HandlerEmail1"]);
                            string HandlerEmail2 = Convert.ToString(dt.Rows[0]["HandlerEmail2"]);
                            string EventType = Convert.ToString(dt.Rows[0]["EventType"]);
                            // NoOfMembers must convert to a 32-bit integer. Text that is not a
                            // number throws FormatException, and a value above 2147483647 throws
                            // OverflowException.
                            int NoOfMembers = Convert.ToInt32(dt.Rows[0]["NoOfMembers"]);
                            string EventCelebrateOrgName = Convert.ToString(dt.Rows[0]["EventCelebrateOrgName"]);
                            string EventCelebrateOrgAddress = Convert.ToString(dt.Rows[0]["EventCelebrateOrgAddress"]);
                            string EventCelebrateOrgMobile1 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgMobile1"]);
                            string EventCelebrateOrgMobile2 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgMobile2"]);
                            string EventCelebrateOrgEmail1 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgEmail1"]);
                            string EventCelebrateOrgEmail2 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgEmail2"]);
                            string EventDetails = Convert.ToString(dt.Rows[0]["EventDetails"]);

                            // There are 21 names and 21 values, paired by position as in the
                            // registration parameters. @LoginId receives the id from Login_Save,
                            // so the event is linked to the login rather than to the registration
                            // id.
                            string[] p1 = { "@EventId", "@LoginId", "@EventDate", "@EventTitle", "@EventAddress", "@OrgName", "@HandlerName", "@HandlerAddress", "@HandlerMobile1", "@HandlerMobile2", "@HandlerEmail1", "@HandlerEmail2", "@EventType", "@NoOfMembers", "@EventCelebrateOrgName", "@EventCelebrateOrgAddress", "@EventCelebrateOrgMobile1", "@EventCelebrateOrgMobile2", "@EventCelebrateOrgEmail1", "@EventCelebrateOrgEmail2", "@EventDetails" };
                            object[] v1 = { EventId, NewLoginId, EventDate, EventTitle, EventAddress, EventOrgName, HandlerName, HandlerAddress, HandlerMobile1, HandlerMobile2, HandlerEmail1, HandlerEmail2, EventType, NoOfMembers, EventCelebrateOrgName, EventCelebrateOrgAddress, EventCelebrateOrgMobile1, EventCelebrateOrgMobile2, EventCelebrateOrgEmail1, EventCelebrateOrgEmail2, EventDetails };
                            List<SqlParameter> prm1 = new List<SqlParameter>();
                            prm1 = SqlHelper.Set_SQL_Parameters(p1, v1);
                            // A positive result is the new event id, which the beneficial rows
                            // use; any other result ends in "Event Not Created."
                            long NewEventId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "EventMaster_Save", prm1.ToArray()));
                            if (NewEventId > 0)
                            {
                                //save beneficials for the event
                                if (DS.Tables[3].Rows.Count > 0)
                                {
                                    // Table 3 is read only after the event has been saved. Each
                                    // row sends its BeneficialName cell unconverted together with
                                    // the new event id, and a table without a BeneficialName
                                    // column throws here.
                                    foreach (DataRow r in DS.Tables[3].Rows)
                                    {
                                        SqlHelper.ExecuteNonQuery(connString, "Event_Beneficial_Save", NewEventId, r["BeneficialName"]);
                                    }
                                }
                            }
                            else
                            {
                                // Thrown after the registration, login and services are already
                                // saved; the response only reports the message.
                                throw new Exception("Event Not Created.");
                            }
                        }

                        // This success row is built only after every step that ran returned a
                        // positive id. Its Status value is "Success" with a capital S, while
                        // GetAllBeneficial uses lowercase "success".
                        row = new Dictionary<string, object>();
                        row.Add("Status", "Success");
                        row.Add("StatusMsg", "Success");
                        rows.Add(row);
                        responseData = serializer.Serialize(rows);
                    }
                    else
                    {
                        throw new Exception("Registartion Not Successfully.");
                    }
                }
                else
                {
                    // This is the message returned when table 0 has no rows.
                    throw new Exception("organizationEvent_outside Not Created.");
                }
            }
            catch (Exception Ex)
            {
                // Every failure, from a missing column to an exception raised by a database call,
                // is returned as [{"Status":"error","StatusMsg":message}]. The caller therefore
                // gets a JSON string back instead of an exception.
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", Ex.Message.ToString());
                rows.Add(row);
                responseData = serializer.Serialize(rows);
            }
            return responseData;
        }

        public string addeventind_outside(string requestData)
        {
            string responseData = "";
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet DS = convertJsonStringToDataSet(requestData);
                // An empty table 0 stops the method before any database call and is reported as
                // "IndividualEvent_outside Not Created."
                if (DS.Tables[0].Rows.Count > 0)
                {
                    //--save the Individual Details
                    DataTable dt = DS.Tables[0];
                    //validation
                    if (!dt.Columns.Contains("RegistartionId")) { throw new Exception("RegistartionId ID Missing"); }
                    // Fifteen columns are required in total, counting RegistartionId above, and
                    // again only their presence is checked.
                    if (!dt.Columns.Contains("ContactPersonName")) { throw new Exception("ContactPersonName Name Missing"); }
                    if (!dt.Columns.Contains("Address1")) { throw new Exception("Address1 is Missing"); }
                    if (!dt.Columns.Contains("Address2")) { throw new Exception("Address2 is Missing"); }
                    if (!dt.Columns.Contains("State")) { throw new Exception("State is Missing"); }
                    if (!dt.Columns.Contains("City")) { throw new Exception("City is Missing"); }
                    if (!dt.Columns.Contains("Pincode")) { throw new Exception("Pincode is Missing"); }
                    if (!dt.Columns.Contains("EmailId1")) { throw new Exception("EmailId1 is Missing"); }
                    if (!dt.Columns.Contains("EmailId2")) { throw new Exception("EmailId2 is Missing"); }
                    if (!dt.Columns.Contains("ContactNO1")) { throw new Exception("ContactNO1 is Missing"); }
                    if (!dt.Columns.Contains("ContactNO2")) { throw new Exception("ContactNO2 is Missing"); }
                    if (!dt.Columns.Contains("DateOfBirth")) { throw new Exception("DateOfBirth is Missing"); }
                    if (!dt.Columns.Contains("Qualification")) { throw new Exception("Qualification is Missing"); }
                    if (!dt.Columns.Contains("Gender")) { throw new Exception("Gender is Missing"); }
                    if (!dt.Columns.Contains("Age")) { throw new Exception("Age is Missing"); }

                    // Only row 0 is read, and a non-numeric RegistartionId throws FormatException
                    // before anything is written.
                    long RegistartionId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    string ContactPersonName = Convert.ToString(dt.Rows[0]["ContactPersonName"]);
                    string Address1 = Convert.ToString(dt.Rows[0]["Address1"]);
                    string Address2 = Convert.ToString(dt.Rows[0]["Address2"]);
                    string State = Convert.ToString(dt.Rows[0]["State"]);
                    string City = Convert.ToString(dt.Rows[0]["City"]);
                    string Pincode = Convert.ToString(dt.Rows[0]["Pincode"]);
                    string EmailId1 = Convert.ToString(dt.Rows[0]["EmailId1"]);
                    string EmailId2 = Convert.ToString(dt.Rows[0]["EmailId2"]);
                    string ContactNO1 = Convert.ToString(dt.Rows[0]["ContactNO1"]);
                    string ContactNO2 = Convert.ToString(dt.Rows[0]["ContactNO2"]);
                    string DateOfBirth = Convert.ToString(dt.Rows[0]["DateOfBirth"]);
                    string Qualification = Convert.ToString(dt.Rows[0]["Qualification"]);
                    string Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                    string Age = Convert.ToString(dt.Rows[0]["Age"]);
                    // Individuals are saved with 1 as @ServiceTypeId, where the organization path
                    // uses 2.
                    long ServiceTypeId = 1;
                    string[] chkcontactnoSql_P = { "@ContactNO1" };
                    object[] chkcontactnoSql_V = { ContactNO1 };
                    List<SqlParameter> chkcontactnoSql_PName = new List<SqlParameter>();
                    chkcontactnoSql_PName = SqlHelper.Set_SQL_Parameters(chkcontactnoSql_P, chkcontactnoSql_V);
                    // This is the same procedure and ContactNO1 check as the organization path: a
                    // count above zero refuses the request before anything is saved, and a null
                    // scalar counts as 0.
                    if (Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_check_mobileno_Duplicate", chkcontactnoSql_PName.ToArray())) > 0)
                    {
                        throw new Exception("Mobile Number Already Registered.");
                    }
                    
                    // These are two parallel arrays of 16 entries each, matched by position, so
                    // both must change together.
                    string[] p = { "@RegistartionId", "@ContactPersonName", "@Address1", "@Address2", "@State", "@City", "@Pincode", "@EmailId1", "@EmailId2", "@ContactNO1", "@ContactNO2", "@DateOfBirth", "@Qualification", "@Gender", "@Age", "@ServiceTypeId" };
                    object[] v = { RegistartionId,ContactPersonName, Address1, Address2, State, City, Pincode, EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId };
                    List<SqlParameter> prm = new List<SqlParameter>();
                    prm = SqlHelper.Set_SQL_Parameters(p, v);
                    // A result of zero or less, including a null result converted to 0, leads to
                    // "Registartion Not Successfully."
                    long NewRegistrationId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Registration_Individual_Save", prm.ToArray()));
                    if (NewRegistrationId > 0)
                    {
                        //create login for individual user
                        long loginid = 0;
                        string Password = GetRandomPasswordUsingGUID(6);
                        // Values are positional as in the organization path, and the positive id
                        // returned is what services and the event are saved against.
                        long NewLoginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "Login_Save", loginid, NewRegistrationId, ContactNO1, Password, 0));
                        if (NewLoginId > 0)
                        {
                            //save service offered.
                            if (DS.Tables[1].Rows.Count > 0)
                            {
                                foreach (DataRow r in DS.Tables[1].Rows)
                                {

                                    // A missing or non-numeric ServiceID throws partway through,
                                    // after the registration, the login and earlier service rows
                                    // are already saved.
                                    SqlHelper.ExecuteNonQuery(connString, "User_Service_Save", NewLoginId, Convert.ToInt64(r["ServiceID"]));
                                }
                            }
                        }
                        else {
                            // Reached when Login_Save returns zero or less, and it skips both
                            // services and the event.
                            throw new Exception("individual user service not save.");
                        }

                        //save the events details.
                        if (DS.Tables[2].Rows.Count > 0)
                        {
                            // When table 2 is empty, the event block is skipped and Success is
                            // still returned.
                            dt = DS.Tables[2];
                            // Sixteen columns are required here, four fewer than the organization
                            // method, because the second mobile and email columns are read further
                            // down only if present.
                            if (!dt.Columns.Contains("EventId")) { throw new Exception("EventId Missing"); }
                            if (!dt.Columns.Contains("EventDate")) { throw new Exception("EventDate Missing"); }
                            if (!dt.Columns.Contains("EventTitle")) { throw new Exception("Event Title Missing"); }
                            if (!dt.Columns.Contains("EventAddress")) { throw new Exception("Event Address Missing"); }
                            if (!dt.Columns.Contains("OrgName")) { throw new Exception("Organization Name Missing"); }
                            if (!dt.Columns.Contains("HandlerName")) { throw new Exception("Handler Name Missing"); }
                            if (!dt.Columns.Contains("HandlerAddress")) { throw new Exception("Handler Address Missing"); }
                            if (!dt.Columns.Contains("HandlerMobile1")) { throw new Exception("Handler Mobile1 Missing"); }
                            if (!dt.Columns.Contains("HandlerEmail1")) { throw new Exception("Handler EmailId1 Missing"); }
                            if (!dt.Columns.Contains("EventType")) { throw new Exception("Event Type Missing"); }
                            if (!dt.Columns.Contains("NoOfMembers")) { throw new Exception("NoOfMembers is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgName")) { throw new Exception("Event Celebrate Organization Name is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgAddress")) { throw new Exception("Event Celebrate Organization Address is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgMobile1")) { throw new Exception("Event Celebrate Organization Mobile1 is Missing"); }
                            if (!dt.Columns.Contains("EventCelebrateOrgEmail1")) { throw new Exception("Event Celebrate Organization EmailId1 is Missing"); }
                            if (!dt.Columns.Contains("EventDetails")) { throw new Exception("Event Details is Missing"); }

                            long EventId = Convert.ToInt64(dt.Rows[0]["EventId"]);
                            // EventDate follows the same exact day-first dd/MM/yyyy rule as the
                            // organization path, and anything else throws FormatException.
                            DateTime EventDate = DateTime.ParseExact(Convert.ToString(dt.Rows[0]["EventDate"]), "dd/MM/yyyy", new CultureInfo("en-GB").DateTimeFormat);
                            string EventTitle = Convert.ToString(dt.Rows[0]["EventTitle"]);
                            string EventAddress = Convert.ToString(dt.Rows[0]["EventAddress"]);
                            // The plain name OrgName is available here because this method reads
                            // no organization registration fields.
                            string OrgName = Convert.ToString(dt.Rows[0]["OrgName"]);
                            string HandlerName = Convert.ToString(dt.Rows[0]["HandlerName"]);
                            string HandlerAddress = Convert.ToString(dt.Rows[0]["HandlerAddress"]);
                            string HandlerMobile1 = Convert.ToString(dt.Rows[0]["HandlerMobile1"]);
                            // When an optional column is absent, its value becomes "", so
                            // EventMaster_Save still receives all 21 parameters. A column that is
                            // present but holds DBNull also gives "" through Convert.ToString.
                            string HandlerMobile2 = dt.Columns.Contains("HandlerMobile2") ? Convert.ToString(dt.Rows[0]["HandlerMobile2"]) : "";
                            string HandlerEmail1 = Convert.ToString(dt.Rows[0]["HandlerEmail1"]);
                            string HandlerEmail2 = dt.Columns.Contains("HandlerEmail2") ? Convert.ToString(dt.Rows[0]["HandlerEmail2"]) : "";
                            string EventType = Convert.ToString(dt.Rows[0]["EventType"]);
                            // A non-numeric value throws FormatException, and one beyond the
                            // 32-bit range throws OverflowException.
                            int NoOfMembers = Convert.ToInt32(dt.Rows[0]["NoOfMembers"]);
                            string EventCelebrateOrgName = Convert.ToString(dt.Rows[0]["EventCelebrateOrgName"]);
                            string EventCelebrateOrgAddress = Convert.ToString(dt.Rows[0]["EventCelebrateOrgAddress"]);
                            string EventCelebrateOrgMobile1 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgMobile1"]);
                            string EventCelebrateOrgMobile2 = dt.Columns.Contains("EventCelebrateOrgMobile2") ? Convert.ToString(dt.Rows[0]["EventCelebrateOrgMobile2"]) : "";
                            string EventCelebrateOrgEmail1 = Convert.ToString(dt.Rows[0]["EventCelebrateOrgEmail1"]);
                            string EventCelebrateOrgEmail2 = dt.Columns.Contains("EventCelebrateOrgEmail2") ? Convert.ToString(dt.Rows[0]["EventCelebrateOrgEmail2"]) : "";
                            string EventDetails = Convert.ToString(dt.Rows[0]["EventDetails"]);

                            // This is the same 21-entry parameter list as the organization path,
                            // with NewLoginId in the @LoginId position.
                            string[] p1 = { "@EventId", "@LoginId","@EventDate", "@EventTitle", "@EventAddress", "@OrgName", "@HandlerName", "@HandlerAddress", "@HandlerMobile1", "@HandlerMobile2", "@HandlerEmail1", "@HandlerEmail2", "@EventType", "@NoOfMembers", "@EventCelebrateOrgName", "@EventCelebrateOrgAddress", "@EventCelebrateOrgMobile1", "@EventCelebrateOrgMobile2", "@EventCelebrateOrgEmail1", "@EventCelebrateOrgEmail2", "@EventDetails" };
                            object[] v1 = { EventId, NewLoginId, EventDate, EventTitle, EventAddress, OrgName, HandlerName, HandlerAddress, HandlerMobile1, HandlerMobile2, HandlerEmail1, HandlerEmail2, EventType, NoOfMembers, EventCelebrateOrgName, EventCelebrateOrgAddress, EventCelebrateOrgMobile1, EventCelebrateOrgMobile2, EventCelebrateOrgEmail1, EventCelebrateOrgEmail2, EventDetails };
                            List<SqlParameter> prm1 = new List<SqlParameter>();
                            prm1 = SqlHelper.Set_SQL_Parameters(p1, v1);
                            // A positive result is the new event id, and anything else ends in
                            // "Event Not Created."
                            long NewEventId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "EventMaster_Save", prm1.ToArray()));
                            if (NewEventId > 0)
                            {
                                //save if beneficial selected for event
                                if (DS.Tables[3].Rows.Count > 0)
                                {
                                    foreach (DataRow r in DS.Tables[3].Rows)
                                    {
                                        // BeneficialName is passed unconverted with the new event
                                        // id, and a missing BeneficialName column throws here.
                                        SqlHelper.ExecuteNonQuery(connString, "Event_Beneficial_Save", NewEventId, r["BeneficialName"]);
                                    }
                                }
                            }
                            else
                            {
                                // Thrown after the registration, login and services are already
                                // saved.
                                throw new Exception("Event Not Created.");
                            }
                        }

                        // The response shape matches addeventorganization_outside, with Status
                        // "Success".
                        row = new Dictionary<string, object>();
                        row.Add("Status", "Success");
                        row.Add("StatusMsg", "Success");
                        rows.Add(row);
                        responseData = serializer.Serialize(rows);
                    }
                    else
                    {
                        throw new Exception("Registartion Not Successfully.");
                    }
                }
                else {
                    throw new Exception("IndividualEvent_outside Not Created.");
                }
            }
            catch (Exception Ex)
            {
                // Every exception is returned as a one-element array holding Status "error" and
                // the exception message.
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", Ex.Message.ToString());
                rows.Add(row);
                responseData = serializer.Serialize(rows);
            }
            return responseData;
        }

        /// <summary>
        /// Returns every row from Get_Benefical_All as JSON shaped
        /// [{"responseData":[...],"Status":"success"}]. Errors, including an empty result, come
        /// back as [{"Status":"error","StatusMsg":message}].
        /// </summary>
        public string GetAllBeneficial(string requestData)
        {
            string responseData = "";
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            List<Dictionary<string, object>> ResponseList = new List<Dictionary<string, object>>();
            Dictionary<string, object> Response;

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet DS = convertJsonStringToDataSet(requestData);

                // The procedure is called with no parameters, and only table 0 of its result is
                // read.
                DataSet dsBeneficial = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "Get_Benefical_All");
                DataTable dtBeneficial = dsBeneficial.Tables[0];
                // An empty result is reported as the error "No Records Found." rather than as an
                // empty list.
                if (dtBeneficial.Rows.Count > 0)
                {
                    // Columns are checked on the query result, and only when it has rows, so a
                    // result missing any of these five columns fails with that column's message
                    // instead of returning partial data.
                    if (!dtBeneficial.Columns.Contains("BeneficialId")) { throw new Exception("BeneficialId Missing"); }
                    if (!dtBeneficial.Columns.Contains("BeneficialName")) { throw new Exception("Beneficial Name Missing"); }
                    if (!dtBeneficial.Columns.Contains("EventId")) { throw new Exception("EventId is Missing"); }
                    if (!dtBeneficial.Columns.Contains("Status")) { throw new Exception("Beneficial Status Missing"); }
                    if (!dtBeneficial.Columns.Contains("CreatedDateTime")) { throw new Exception("Beneficial CreatedDateTime Missing"); }

                    // Each row becomes a dictionary keyed by column name, and columns other than
                    // the five named below are left out of the output.
                    foreach (DataRow r in dtBeneficial.Rows)
                    {
                        row = new Dictionary<string, object>();
                        foreach (DataColumn col in dsBeneficial.Tables[0].Columns)
                        {
                            // BeneficialId and Status keep the value and type read from the row.
                            // BeneficialName, EventId and CreatedDateTime are converted to strings
                            // and HTML-decoded, so a stored "Food &amp; Water" comes back as "Food
                            // & Water" and EventId arrives as text even when it is numeric.
                            if (Convert.ToString(col.ColumnName) == "BeneficialId")
                            {
                                row.Add(col.ColumnName, r[col]);
                            }
                            else if (Convert.ToString(col.ColumnName) == "BeneficialName")
                            {
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(r[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "EventId")
                            {
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(r[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "CreatedDateTime")
                            {
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(r[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "Status")
                            {
                                row.Add(col.ColumnName, r[col]);
                            }
                        }
                        rows.Add(row);
                    }
                    // The row list is wrapped in a dictionary with the status, and that dictionary
                    // is put in a one-element list so the success response is an array like the
                    // error response.
                    Response = new Dictionary<string, object>();
                    Response.Add("responseData", rows);
                    Response.Add("Status", "success");
                    ResponseList.Add(Response);
                    responseData = serializer.Serialize(ResponseList);
                    responseData = responseData.Replace("\\u0026", "&");
                }
                else
                {
                    // Thrown when Get_Benefical_All returns no rows, so callers see it as an error
                    // response.
                    throw new Exception("No Records Found.");
                }
            }
            catch (Exception Ex)
            {
                // The error response has no responseData key, only Status "error" and StatusMsg,
                // so callers must check Status before reading responseData.
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", Ex.Message.ToString());
                rows.Add(row);
                responseData = serializer.Serialize(rows);

            }
            return responseData;
        }
    }
}
