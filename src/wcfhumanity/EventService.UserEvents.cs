/*
 * Takes a JSON request string, turns it into a DataSet with convertJsonStringToDataSet, and checks
 * the SessionId against what Helper.Generate_N_Validate_Session returns for the supplied LoginId
 * before it creates, lists, updates or deletes event records through stored procedures called by
 * SqlHelper. Add, list and edit also look up a login id from the MobileNo and require it to equal
 * the supplied LoginId as text. Delete makes no such lookup. Add and edit read a fixed table
 * layout: table 0 holds the credentials, table 1 the event row, table 2 the service ids and table
 * 3 the beneficiary names. Every problem, whether a missing column, a bad session, a format error
 * or a database error, is thrown as an Exception and turned by the method's own catch block into a
 * JSON array of one object with Status "error" and the exception text as StatusMsg, so the callers
 * always get a string back and never an exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.Runtime.Serialization;
using gift2humanity;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Globalization;

namespace wcfhumanity
{
    public partial class EventService : wcfhumanity.IEventService
    {
        /// <summary>
        /// Creates an event. It validates the caller from table 0, saves the event row from table 1
        /// through EventMaster_Save, and then links each service id from table 2 and each
        /// beneficiary name from table 3 to the event id that the save returns. The text of each
        /// thrown message goes back to the client as StatusMsg.
        /// </summary>
        public string addevent_inside(string requestData)
        {
            string response = "";
            // details receives one dictionary on the success path and one on the error path, so
            // the response is a one-element JSON array in every case the shown code produces.
            List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
            Dictionary<string, object> detail;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // If the request produces no tables, the Tables[0] index below throws, and the
                // catch reports the framework's own message instead of one of the messages written
                // here.
                DataSet reqData = convertJsonStringToDataSet(requestData);

                // A credentials table with no rows skips all validation and reports
                // "AddEvent_Inside Not Created." with Status "error".
                if (reqData.Tables[0].Rows.Count > 0)
                {
                    DataTable dtAddEvent_Inside = reqData.Tables[0];

                    // Column checks run before any Rows[0] read, so a missing field gets a
                    // specific message rather than the generic column-not-found text from DataRow.
                    if (!dtAddEvent_Inside.Columns.Contains("MobileNo"))
                    {
                        throw new Exception("MobileNo is Missing");
                    }

                    if (!dtAddEvent_Inside.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }

                    if (!dtAddEvent_Inside.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    // Only the first row of the credentials table is read. Any further rows are
                    // ignored.
                    string MobileNo = Convert.ToString(dtAddEvent_Inside.Rows[0]["MobileNo"]);

                    string[] paramName1;
                    object[] paramValue1;
                    List<SqlParameter> sqlParameters1 = new List<SqlParameter>();

                    // Set_SQL_Parameters pairs names and values by position, so both arrays must
                    // keep the same order and length.
                    paramName1 = new string[] { "@MobileNo" };
                    paramValue1 = new object[] { MobileNo };

                    sqlParameters1 = SqlHelper.Set_SQL_Parameters(paramName1, paramValue1);

                    // Resolves the login from the mobile number. If the scalar comes back null,
                    // Convert.ToInt64 gives 0, and that 0 then fails the comparison below unless
                    // the caller also sent "0".
                    long LoginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_Get_LoginId_By_MobileNo", sqlParameters1.ToArray()));
                    // Both tests must pass. The SessionId must equal the helper's value for the
                    // caller's LoginId string, and the id found from MobileNo must equal that same
                    // string. The comparison is textual: an id of 15 matches "15" but not "015".
                    // Either mismatch gives the same "SessionId Is Invalid." message.
                    if (Convert.ToString(dtAddEvent_Inside.Rows[0]["SessionId"]) != Helper.Generate_N_Validate_Session(Convert.ToString(dtAddEvent_Inside.Rows[0]["LoginId"])) || Convert.ToString(LoginId) != Convert.ToString(dtAddEvent_Inside.Rows[0]["LoginId"]))
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                    // Because of the check above, this branch is reached with an id of 0 or less
                    // only when the caller's LoginId is that same number. It then answers "User Id
                    // Not Found.." with Status "Success".
                    if (LoginId > 0)
                    {
                        // Tables[1] must exist or the index throws into the catch. An event table
                        // with no rows gives "Event Not Created.".
                        if (reqData.Tables[1].Rows.Count > 0)
                        {
                            DataTable dtEventData = reqData.Tables[1];

                            // This list of required columns mirrors the fields read below. Adding
                            // a field to the save means adding both a check here and a name/value
                            // pair in the parameter arrays.
                            if (!dtEventData.Columns.Contains("EventId"))
                            {
                                throw new Exception("EventId Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventDate"))
                            {
                                throw new Exception("EventDate Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventTitle"))
                            {
                                throw new Exception("Event Title Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventAddress"))
                            {
                                throw new Exception("Event Address Missing");
                            }

                            if (!dtEventData.Columns.Contains("OrgName"))
                            {
                                throw new Exception("Organization Name Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerName"))
                            {
                                throw new Exception("Handler Name Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerAddress"))
                            {
                                throw new Exception("Handler Address Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerMobile1"))
                            {
                                throw new Exception("Handler Mobile1 Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerMobile2"))
                            {
                                throw new Exception("Handler Mobile2 Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerEmail1"))
                            {
                                throw new Exception("Handler EmailId1 Missing");
                            }

                            if (!dtEventData.Columns.Contains("HandlerEmail2"))
                            {
                                throw new Exception("Handler EmailId2 Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventType"))
                            {
                                throw new Exception("Event Type Missing");
                            }

                            if (!dtEventData.Columns.Contains("NoOfMembers"))
                            {
                                throw new Exception("NoOfMembers is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgName"))
                            {
                                throw new Exception("Event Celebrate Organization Name is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgAddress"))
                            {
                                throw new Exception("Event Celebrate Organization Address is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgMobile1"))
                            {
                                throw new Exception("Event Celebrate Organization Mobile1 is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgMobile2"))
                            {
                                throw new Exception("Event Celebrate Organization Mobile2 is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgEmail1"))
                            {
                                throw new Exception("Event Celebrate Organization EmailId1 is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventCelebrateOrgEmail2"))
                            {
                                throw new Exception("Event Celebrate Organization EmailId2 is Missing");
                            }

                            if (!dtEventData.Columns.Contains("EventDetails"))
                            {
                                throw new Exception("Event Details is Missing");
                            }


                            // Conversion failures here, such as a non-numeric EventId, throw
                            // FormatException or InvalidCastException, and that text becomes
                            // StatusMsg.
                            long EventId = Convert.ToInt64(dtEventData.Rows[0]["EventId"]);
                            // EventDate must match dd/MM/yyyy exactly: a two-digit day, a
                            // two-digit month and a four-digit year. A single-digit day or a dash
                            // separator throws FormatException. Fixing the en-GB format info makes
                            // the parse independent of the server's culture.
                            DateTime EventDate = DateTime.ParseExact(Convert.ToString(dtEventData.Rows[0]["EventDate"]), "dd/MM/yyyy", new CultureInfo("en-GB").DateTimeFormat);
                            string EventTitle = Convert.ToString(dtEventData.Rows[0]["EventTitle"]);
                            string EventAddress = Convert.ToString(dtEventData.Rows[0]["EventAddress"]);
                            string OrgName = Convert.ToString(dtEventData.Rows[0]["OrgName"]);
                            string HandlerName = Convert.ToString(dtEventData.Rows[0]["HandlerName"]);
                            string HandlerAddress = Convert.ToString(dtEventData.Rows[0]["HandlerAddress"]);
                            // Convert.ToString turns a JSON null (DBNull in the table) into an
                            // empty string, so the text fields reach the procedure as "" rather
                            // than SQL NULL.
                            string HandlerMobile1 = Convert.ToString(dtEventData.Rows[0]["HandlerMobile1"]);
                            string HandlerMobile2 = Convert.ToString(dtEventData.Rows[0]["HandlerMobile2"]);
                            string HandlerEmail1 = Convert.ToString(dtEventData.Rows[0]["HandlerEmail1"]);
                            string HandlerEmail2 = Convert.ToString(dtEventData.Rows[0]["HandlerEmail2"]);
                            string EventType = Convert.ToString(dtEventData.Rows[0]["EventType"]);
                            // NoOfMembers must be an integer within Int32 range. An empty string
                            // throws FormatException, a value above 2147483647 throws
                            // OverflowException, and DBNull throws InvalidCastException.
                            int NoOfMembers = Convert.ToInt32(dtEventData.Rows[0]["NoOfMembers"]);
                            string EventCelebrateOrgName = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgName"]);
                            string EventCelebrateOrgAddress = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgAddress"]);
                            string EventCelebrateOrgMobile1 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgMobile1"]);
                            string EventCelebrateOrgMobile2 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgMobile2"]);
                            string EventCelebrateOrgEmail1 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgEmail1"]);
                            string EventCelebrateOrgEmail2 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgEmail2"]);
                            string EventDetails = Convert.ToString(dtEventData.Rows[0]["EventDetails"]);


                            string[] paramName;
                            object[] paramValue;
                            List<SqlParameter> sqlParameters = new List<SqlParameter>();

                            // There are 21 names, and they match the 21 values below position for
                            // position. The same list is used by EditUserEvent.
                            paramName = new string[] { "@EventId", "@LoginId", "@EventDate", "@EventTitle", "@EventAddress", "@OrgName",
                            "@HandlerName", "@HandlerAddress", "@HandlerMobile1", "@HandlerMobile2","@HandlerEmail1","@HandlerEmail2",
                            "@EventType", "@NoOfMembers", "@EventCelebrateOrgName","@EventCelebrateOrgAddress","@EventCelebrateOrgMobile1",
                        "@EventCelebrateOrgMobile2","@EventCelebrateOrgEmail1","@EventCelebrateOrgEmail2","@EventDetails" };


                            // The login value sent is the id resolved from MobileNo, not the
                            // caller's LoginId string.
                            paramValue = new object[] { EventId, LoginId, EventDate, EventTitle, EventAddress, OrgName, HandlerName, HandlerAddress,
                            HandlerMobile1,HandlerMobile2,HandlerEmail1,HandlerEmail2,EventType,NoOfMembers,EventCelebrateOrgName,EventCelebrateOrgAddress
                            ,EventCelebrateOrgMobile1,EventCelebrateOrgMobile2,EventCelebrateOrgEmail1,EventCelebrateOrgEmail2,EventDetails};

                            sqlParameters = SqlHelper.Set_SQL_Parameters(paramName, paramValue);

                            // The scalar result is taken as the saved event's id and becomes the
                            // key for every child row written next.
                            long SavedEventId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "EventMaster_Save", sqlParameters.ToArray()));

                            // A result of 0 or less reports "Event Not Created." and writes no
                            // service or beneficiary rows.
                            if (SavedEventId > 0)
                            {

                                // Tables 2 and 3 must be present even when empty, because indexing
                                // a missing table throws. Each SqlHelper call here receives its
                                // own connString, and nothing in this method groups the calls
                                // together, so an exception at this point returns "error" while
                                // the event row saved above remains.
                                if (reqData.Tables[2].Rows.Count > 0)
                                {
                                    // Each service row adds one link. The same ServiceId sent
                                    // twice is sent to the procedure twice.
                                    foreach (DataRow row in reqData.Tables[2].Rows)
                                    {
                                        long ServiceId = Convert.ToInt64(row["ServiceId"]);
                                        // This overload takes values by position: the event id
                                        // first, then the service id.
                                        SqlHelper.ExecuteNonQuery(connString, "SP_Eventwise_Service_Save", SavedEventId, ServiceId);
                                    }
                                }
                                if (reqData.Tables[3].Rows.Count > 0)
                                {
                                    foreach (DataRow row in reqData.Tables[3].Rows)
                                    {
                                        // The beneficiary name is passed as the raw cell object,
                                        // so a JSON null stays DBNull here. The event fields
                                        // above, by contrast, were converted to strings.
                                        object BeneficialName = row["BeneficialName"];
                                        SqlHelper.ExecuteNonQuery(connString, "Event_Beneficial_Save", SavedEventId, BeneficialName);
                                    }
                                }
                            }
                            else
                            {
                                // Both failure branches use the same message, so the caller cannot
                                // tell an empty event table from a save that returned no id.
                                throw new Exception("Event Not Created.");
                            }

                        }
                        else
                        {
                            throw new Exception("Event Not Created.");
                        }

                        // The success entry is built only after the event and all child rows have
                        // been written without an exception.
                        detail = new Dictionary<string, object>();
                        detail.Add("Status", "Success");
                        detail.Add("StatusMsg", "Success");
                        details.Add(detail);
                        response = serializer.Serialize(details);
                    }
                    else
                    {
                        // This path pairs Status "Success" with a not-found message, so callers
                        // must read StatusMsg to tell it from a real success.
                        detail = new Dictionary<string, object>();
                        detail.Add("Status", "Success");
                        detail.Add("StatusMsg", "User Id Not Found..");
                        details.Add(detail);
                        response = serializer.Serialize(details);
                    }
                }
                else
                {
                    throw new Exception("AddEvent_Inside Not Created.");
                }
            }
            catch (Exception exception)
            {
                // Catches every exception, including SQL errors, and returns its Message verbatim
                // as StatusMsg.
                detail = new Dictionary<string, object>();
                detail.Add("Status", "error");
                detail.Add("StatusMsg", exception.Message.ToString());
                details.Add(detail);
                response = serializer.Serialize(details);
            }
            return response;
        }

        /// <summary>
        /// Lists the caller's events. It checks the session token first, then requires MobileNo to
        /// resolve to the same login, runs SP_Event_View_By_LoginID for that id, and copies a fixed
        /// set of named columns from each result row into a dictionary. The rows are returned under
        /// responseData.
        /// </summary>
        public string GetUserEvent(string requestData)
        {
            string response = "";
            List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
            Dictionary<string, object> detail;
            // responseDetails wraps the success payload. details is reused both for the event rows
            // and for the error entry.
            List<Dictionary<string, object>> responseDetails = new List<Dictionary<string, object>>();
            Dictionary<string, object> responseDetail;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // Only the first table of the request is used. A request that produces no tables
                // throws here and is reported through the catch.
                DataTable dt = convertJsonStringToDataSet(requestData).Tables[0];


                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }

                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }

                if (!dt.Columns.Contains("MobileNo"))
                {
                    throw new Exception("MobileNo Missing");
                }
                // A credentials table with no rows makes Rows[0] throw IndexOutOfRangeException,
                // which is reported with the framework's message.
                string MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                // Unlike addevent_inside, the session comparison happens before any database call,
                // so a wrong token never reaches the lookup.
                if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // The positional overload passes MobileNo straight to the procedure without
                    // building a named parameter list.
                    long loginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_MobileNo", MobileNo));
                    // This is a text comparison of the resolved id with the supplied LoginId, and
                    // it uses the same message as a bad token.
                    if (Convert.ToString(loginId) != LoginId)
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }

                    // Events are fetched for the resolved id. That id has already been shown equal
                    // to the caller's LoginId.
                    DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "SP_Event_View_By_LoginID", loginId);
                    DataTable dtEvent = dsEvent.Tables[0];

                    // An empty result comes back as Status "error" with "No Records Found.", not
                    // as an empty list.
                    if (dtEvent.Rows.Count > 0)
                    {
                        // Only these nine columns are required. The other names in the copy loop
                        // below are included only when the result set has them.
                        if (!dtEvent.Columns.Contains("EventId"))
                        {
                            throw new Exception("EventId Missing");
                        }

                        if (!dtEvent.Columns.Contains("EventTitle"))
                        {
                            throw new Exception("EventTitle Missing");
                        }

                        if (!dtEvent.Columns.Contains("EventAddress"))
                        {
                            throw new Exception("EventAddress Missing");
                        }

                        if (!dtEvent.Columns.Contains("OrgName"))
                        {
                            throw new Exception("OrgName Missing");
                        }

                        if (!dtEvent.Columns.Contains("HandlerName"))
                        {
                            throw new Exception("HandlerName Missing");
                        }

                        if (!dtEvent.Columns.Contains("HandlerAddress"))
                        {
                            throw new Exception("HandlerAddress Missing");
                        }

                        if (!dtEvent.Columns.Contains("HandlerMobile1"))
                        {
                            throw new Exception("HandlerMobile1 Missing");
                        }

                        if (!dtEvent.Columns.Contains("EventDate"))
                        {
                            throw new Exception("EventDate Missing");
                        }

                        if (!dtEvent.Columns.Contains("EventCelebrateOrgName"))
                        {
                            throw new Exception("Event Celebrate Oraganization Name Missing");
                        }



                        // Each result row becomes one dictionary, and its keys follow the column
                        // order of the result set.
                        foreach (DataRow row in dtEvent.Rows)
                        {
                            detail = new Dictionary<string, object>();

                            // Any column whose name is not listed below is skipped, so a new
                            // column from the procedure does not appear in the response until a
                            // branch is added for it.
                            foreach (DataColumn column in dsEvent.Tables[0].Columns)
                            {
                                if (Convert.ToString(column.ColumnName) == "EventId")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventTitle")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventDate")
                                {
                                    // The date goes out as day/month/year text with no time part.
                                    // A DBNull value makes Convert.ToDateTime throw, and that
                                    // aborts the whole listing.
                                    detail.Add(column.ColumnName, Convert.ToString(Convert.ToDateTime(row[column]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                }
                                else if (Convert.ToString(column.ColumnName) == "OrgName")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerName")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerAddress")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerMobile1")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerMobile2")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerEmail1")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "HandlerEmail2")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventType")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "NoOfMembers")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgName")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgAddress")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgMobile1")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgMobile2")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgEmail1")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventCelebrateOrgEmail2")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "EventDetails")
                                {
                                    detail.Add(column.ColumnName, row[column]);
                                }
                                else if (Convert.ToString(column.ColumnName) == "CreateDateTime")
                                {
                                    // CreateDateTime is copied as a raw DateTime, so
                                    // JavaScriptSerializer writes it in its \/Date(milliseconds)\/
                                    // form rather than the dd/MM/yyyy text used for EventDate.
                                    detail.Add(column.ColumnName, row[column]);
                                }

                            }
                            // If a later row fails to convert, the rows already added stay in
                            // details, and the catch appends its error entry after them.
                            details.Add(detail);
                        }

                        // Success is a one-element array whose object holds the rows under
                        // responseData. Its status is lowercase "success", unlike the "Success"
                        // used by the add and edit methods.
                        responseDetail = new Dictionary<string, object>();
                        responseDetail.Add("responseData", details);
                        responseDetail.Add("Status", "success");
                        responseDetails.Add(responseDetail);
                        response = serializer.Serialize(responseDetails);
                        response = response.Replace("\\u0026", "&");
                    }
                    else
                    {
                        throw new Exception("No Records Found.");
                    }
                }
                else
                {
                    // A token mismatch is reported before any database work is done.
                    throw new Exception("SessionId Is Invalid.");
                }

            }
            catch (Exception exception)
            {
                // Same error shape as the other methods: a Status "error" entry whose StatusMsg
                // carries the exception text.
                detail = new Dictionary<string, object>();
                detail.Add("Status", "error");
                detail.Add("StatusMsg", exception.Message.ToString());
                details.Add(detail);
                response = serializer.Serialize(details);
            }
            // The replacement runs on whatever response was built, whether success or error.
            return response.Replace("u0026", "&");
        }

        /// <summary>
        /// Updates an event. It uses the same four-table payload and the same EventMaster_Save call
        /// as addevent_inside, but checks the session token before the mobile lookup. When table 2
        /// or table 3 has rows, it deletes that event's existing service or beneficiary links and
        /// then inserts the new ones. An empty table leaves the current links as they are.
        /// </summary>
        public string EditUserEvent(string requestData)
        {
            string response = "";
            List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
            Dictionary<string, object> detail;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet reqData = convertJsonStringToDataSet(requestData);

                // A credentials table with no rows reports "Event Not Updated." without checking
                // the session.
                if (reqData.Tables[0].Rows.Count > 0)
                {
                    DataTable dtEditEvent_Inside = reqData.Tables[0];

                    if (!dtEditEvent_Inside.Columns.Contains("MobileNo"))
                    {
                        throw new Exception("MobileNo is Missing");
                    }

                    if (!dtEditEvent_Inside.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }

                    if (!dtEditEvent_Inside.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    string MobileNo = Convert.ToString(dtEditEvent_Inside.Rows[0]["MobileNo"]);
                    // The caller's LoginId is kept as a string so it can be compared both with the
                    // session helper's input and with the resolved id in text form.
                    string LoginId = Convert.ToString(dtEditEvent_Inside.Rows[0]["LoginId"]);

                    // The token is checked first. A mismatch goes to the "SessionId Is Invalid."
                    // throw at the end of this block, and no database call is made.
                    if (Convert.ToString(dtEditEvent_Inside.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {
                        string[] paramName1;
                        object[] paramValue1;
                        List<SqlParameter> sqlParameters1 = new List<SqlParameter>();

                        paramName1 = new string[] { "@MobileNo" };
                        paramValue1 = new object[] { MobileNo };

                        sqlParameters1 = SqlHelper.Set_SQL_Parameters(paramName1, paramValue1);

                        // The login is resolved from MobileNo through a named @MobileNo parameter,
                        // as in addevent_inside.
                        long loginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_Get_LoginId_By_MobileNo", sqlParameters1.ToArray()));
                        // The resolved id must equal the supplied LoginId as text. A null scalar
                        // becomes 0 and fails unless the caller sent "0".
                        if (Convert.ToString(loginId) != LoginId)
                        {
                            throw new Exception("SessionId Is Invalid.");
                        }

                        // An id of 0 or less reaches the "User Id Not Found.." branch, with Status
                        // "Success", only if the caller sent that same id.
                        if (loginId > 0)
                        {

                            // Tables[1] must exist. With no rows the method reports "Event Not
                            // Updated.".
                            if (reqData.Tables[1].Rows.Count > 0)
                            {
                                DataTable dtEventData = reqData.Tables[1];

                                // These checks match the fields read below one for one, as in
                                // addevent_inside.
                                if (!dtEventData.Columns.Contains("EventId"))
                                {
                                    throw new Exception("EventId Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventDate"))
                                {
                                    throw new Exception("EventDate Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventTitle"))
                                {
                                    throw new Exception("Event Title Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventAddress"))
                                {
                                    throw new Exception("Event Address Missing");
                                }

                                if (!dtEventData.Columns.Contains("OrgName"))
                                {
                                    throw new Exception("Organization Name Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerName"))
                                {
                                    throw new Exception("Handler Name Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerAddress"))
                                {
                                    throw new Exception("Handler Address Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerMobile1"))
                                {
                                    throw new Exception("Handler Mobile1 Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerMobile2"))
                                {
                                    throw new Exception("Handler Mobile2 Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerEmail1"))
                                {
                                    throw new Exception("Handler EmailId1 Missing");
                                }

                                if (!dtEventData.Columns.Contains("HandlerEmail2"))
                                {
                                    throw new Exception("Handler EmailId2 Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventType"))
                                {
                                    throw new Exception("Event Type Missing");
                                }

                                if (!dtEventData.Columns.Contains("NoOfMembers"))
                                {
                                    throw new Exception("NoOfMembers is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgName"))
                                {
                                    throw new Exception("Event Celebrate Organization Name is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgAddress"))
                                {
                                    throw new Exception("Event Celebrate Organization Address is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgMobile1"))
                                {
                                    throw new Exception("Event Celebrate Organization Mobile1 is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgMobile2"))
                                {
                                    throw new Exception("Event Celebrate Organization Mobile2 is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgEmail1"))
                                {
                                    throw new Exception("Event Celebrate Organization EmailId1 is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventCelebrateOrgEmail2"))
                                {
                                    throw new Exception("Event Celebrate Organization EmailId2 is Missing");
                                }

                                if (!dtEventData.Columns.Contains("EventDetails"))
                                {
                                    throw new Exception("Event Details is Missing");
                                }


                                long EventId = Convert.ToInt64(dtEventData.Rows[0]["EventId"]);
                                // Same strict dd/MM/yyyy parse under en-GB as in addevent_inside.
                                // Any other shape throws FormatException.
                                DateTime EventDate = DateTime.ParseExact(Convert.ToString(dtEventData.Rows[0]["EventDate"]), "dd/MM/yyyy", new CultureInfo("en-GB").DateTimeFormat);
                                string EventTitle = Convert.ToString(dtEventData.Rows[0]["EventTitle"]);
                                string EventAddress = Convert.ToString(dtEventData.Rows[0]["EventAddress"]);
                                string OrgName = Convert.ToString(dtEventData.Rows[0]["OrgName"]);
                                string HandlerName = Convert.ToString(dtEventData.Rows[0]["HandlerName"]);
                                string HandlerAddress = Convert.ToString(dtEventData.Rows[0]["HandlerAddress"]);
                                string HandlerMobile1 = Convert.ToString(dtEventData.Rows[0]["HandlerMobile1"]);
                                string HandlerMobile2 = Convert.ToString(dtEventData.Rows[0]["HandlerMobile2"]);
                                string HandlerEmail1 = Convert.ToString(dtEventData.Rows[0]["HandlerEmail1"]);
                                string HandlerEmail2 = Convert.ToString(dtEventData.Rows[0]["HandlerEmail2"]);
                                string EventType = Convert.ToString(dtEventData.Rows[0]["EventType"]);
                                // NoOfMembers must convert to Int32, or the update stops before
                                // any database write.
                                int NoOfMembers = Convert.ToInt32(dtEventData.Rows[0]["NoOfMembers"]);
                                string EventCelebrateOrgName = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgName"]);
                                string EventCelebrateOrgAddress = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgAddress"]);
                                string EventCelebrateOrgMobile1 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgMobile1"]);
                                string EventCelebrateOrgMobile2 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgMobile2"]);
                                string EventCelebrateOrgEmail1 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgEmail1"]);
                                string EventCelebrateOrgEmail2 = Convert.ToString(dtEventData.Rows[0]["EventCelebrateOrgEmail2"]);
                                string EventDetails = Convert.ToString(dtEventData.Rows[0]["EventDetails"]);


                                string[] paramName;
                                object[] paramValue;
                                List<SqlParameter> sqlParameters = new List<SqlParameter>();

                                paramName = new string[] { "@EventId", "@LoginId", "@EventDate", "@EventTitle", "@EventAddress", "@OrgName",
                            "@HandlerName", "@HandlerAddress", "@HandlerMobile1", "@HandlerMobile2","@HandlerEmail1","@HandlerEmail2",
                            "@EventType", "@NoOfMembers", "@EventCelebrateOrgName","@EventCelebrateOrgAddress","@EventCelebrateOrgMobile1",
                        "@EventCelebrateOrgMobile2","@EventCelebrateOrgEmail1","@EventCelebrateOrgEmail2","@EventDetails" };


                                // The login value sent is the resolved id, in the same 21-slot
                                // order as the names above.
                                paramValue = new object[] { EventId, loginId, EventDate, EventTitle, EventAddress, OrgName, HandlerName, HandlerAddress,
                            HandlerMobile1,HandlerMobile2,HandlerEmail1,HandlerEmail2,EventType,NoOfMembers,EventCelebrateOrgName,EventCelebrateOrgAddress
                            ,EventCelebrateOrgMobile1,EventCelebrateOrgMobile2,EventCelebrateOrgEmail1,EventCelebrateOrgEmail2,EventDetails};

                                sqlParameters = SqlHelper.Set_SQL_Parameters(paramName, paramValue);

                                // Child rows below are keyed by the id this call returns, not by
                                // the EventId read from the request.
                                long SavedEventId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "EventMaster_Save", sqlParameters.ToArray()));

                                // A returned id of 0 or less stops here with "Event Not Updated."
                                // and leaves the child links untouched.
                                if (SavedEventId > 0)
                                {

                                    if (reqData.Tables[2].Rows.Count > 0)
                                    {
                                        // The old service links are deleted only when replacements
                                        // were sent, and this happens right before the inserts. If
                                        // an insert fails partway, the links deleted here are not
                                        // restored by this method.
                                        SqlHelper.ExecuteNonQuery(connString, "SP_Delete_Service_By_EventId", SavedEventId);
                                        foreach (DataRow row in reqData.Tables[2].Rows)
                                        {
                                            long ServiceId = Convert.ToInt64(row["ServiceId"]);
                                            SqlHelper.ExecuteNonQuery(connString, "SP_Eventwise_Service_Save", SavedEventId, ServiceId);
                                        }
                                    }
                                    if (reqData.Tables[3].Rows.Count > 0)
                                    {
                                        // Beneficiaries are replaced the same way: delete all for
                                        // the event, then insert each row from table 3.
                                        SqlHelper.ExecuteNonQuery(connString, "SP_Delete_Beneficial_By_EventId", SavedEventId);
                                        foreach (DataRow row in reqData.Tables[3].Rows)
                                        {
                                            object BeneficialName = row["BeneficialName"];
                                            // The name is passed as the raw cell object, so a JSON
                                            // null reaches the procedure as DBNull.
                                            SqlHelper.ExecuteNonQuery(connString, "Event_Beneficial_Save", SavedEventId, BeneficialName);
                                        }
                                    }
                                }
                                else
                                {
                                    throw new Exception("Event Not Updated.");
                                }

                            }
                            else
                            {
                                throw new Exception("Event Not Updated.");
                            }

                            // Success is reported only after the save and every delete and insert
                            // have run without an exception.
                            detail = new Dictionary<string, object>();
                            detail.Add("Status", "Success");
                            detail.Add("StatusMsg", "Success");
                            details.Add(detail);
                            response = serializer.Serialize(details);
                        }
                        else
                        {
                            // This path pairs Status "Success" with a not-found message, so
                            // callers must check StatusMsg.
                            detail = new Dictionary<string, object>();
                            detail.Add("Status", "Success");
                            detail.Add("StatusMsg", "User Id Not Found..");
                            details.Add(detail);
                            response = serializer.Serialize(details);
                        }
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("Event Not Updated.");
                }

            }
            catch (Exception exception)
            {
                // Every failure, including the index errors from missing tables 2 or 3, is
                // returned here as Status "error".
                detail = new Dictionary<string, object>();
                detail.Add("Status", "error");
                detail.Add("StatusMsg", exception.Message.ToString());
                details.Add(detail);
                response = serializer.Serialize(details);
            }
            return response;
        }

        /// <summary>
        /// Deletes one event. It checks the session token against the supplied LoginId and then
        /// calls SP_Delete_Event_By_EventID with the event id and that LoginId. No mobile-number
        /// lookup takes place here, so the LoginId from the request goes to the procedure as sent.
        /// </summary>
        public string DeleteUserEvent(string requestData)
        {
            string response = "";
            List<Dictionary<string, object>> details = new List<Dictionary<string, object>>();
            Dictionary<string, object> detail;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // Only the first table is read. An empty table makes Rows[0] throw, and this is
                // reported through the catch.
                DataTable dt = convertJsonStringToDataSet(requestData).Tables[0];


                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }

                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }

                // Only these three columns are required. MobileNo is not read by this method.
                if (!dt.Columns.Contains("EventId"))
                {
                    throw new Exception("EventId Missing");
                }
                string EventId = Convert.ToString(dt.Rows[0]["EventId"]);
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                // A token mismatch is reported before any database work is done.
                if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // Both ids are converted to Int64 at the call. Non-numeric text throws
                    // FormatException, and that text is returned as the error message.
                    long result = SqlHelper.ExecuteNonQuery(connString, "SP_Delete_Event_By_EventID", Convert.ToInt64(EventId), Convert.ToInt64(LoginId));

                    // The return value is treated as an affected-row count. Zero or less reports
                    // "No Records Found." with Status "error".
                    if (result > 0)
                    {

                        detail = new Dictionary<string, object>();
                        // The success object carries only Status, with no StatusMsg, unlike the
                        // add and edit responses.
                        detail.Add("Status", "success");
                        details.Add(detail);
                        response = serializer.Serialize(details);
                        // Strips every backslash from the serialized success text.
                        response = response.Replace("\\", "");
                    }
                    else
                    {
                        throw new Exception("No Records Found.");
                    }
                }
                else
                {
                    throw new Exception("SessionId Is Invalid.");
                }

            }
            catch (Exception exception)
            {
                // Same error shape as the other methods: Status "error" with the exception text as
                // StatusMsg.
                detail = new Dictionary<string, object>();
                detail.Add("Status", "error");
                detail.Add("StatusMsg", exception.Message.ToString());
                details.Add(detail);
                response = serializer.Serialize(details);
            }
            // The replacement runs on both success and error output.
            return response.Replace("u0026", "&");
        }
    }


}
