/*
 * Serves event data to callers as JSON text, with every public method taking a JSON request string
 * and returning a serialized list. Each method follows the same path: parse the request into a
 * DataSet, check required keys, match the SessionId against
 * Helper.Generate_N_Validate_Session(LoginId) where a session is needed, run a stored procedure
 * through SqlHelper.ExecuteDataset with connString, check the result columns and copy chosen
 * columns into dictionaries. Any exception thrown along the way, including the validation
 * messages, is caught and returned as [{"Status":"error","StatusMsg":message}] rather than thrown
 * to the caller. Successful lists, except the share text, are wrapped as
 * [{"responseData":[...],"Status":"success"}]. Every result gets its escaped ampersands turned
 * back into a literal & before it is returned.
 */
namespace wcfhumanity
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Security.Cryptography;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using gift2humanity;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Web.Script.Serialization;
    using System.Data;

    public partial class EventService : IEventService
    {
        /// <summary>
        /// Builds one flat "Key:Value," text describing an event for sharing with a given mobile
        /// number, and only includes handler and celebrating-organisation contact fields whose
        /// Share flag in the result row is "True".
        /// </summary>
        public string ShareEventInfo(string requestData)
        {
            // Stays empty until either the success branch or the catch block assigns it, so every
            // path returns a serialized JSON string.
            string rs = "";
            // Holds only the error dictionary built in the catch block. The success output goes
            // through lstrowEvent instead.
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;
            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respShareEvent;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {               
                // Only the first table of the parsed request is used, and only its first row is
                // read below. If that table has no rows, Rows[0] throws IndexOutOfRangeException,
                // which the catch turns into an error response.
                DataSet dsRequest = convertJsonStringToDataSet(requestData);
                DataTable dtRequest = dsRequest.Tables[0];

                // The checks run in this order, so when several keys are absent the message names
                // the first one missing, for example "LoginId Is Missing" before "SessionId
                // Missing".
                if (!dtRequest.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dtRequest.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dtRequest.Columns.Contains("MobileNo"))
                {
                    throw new Exception("MobileNo Missing");
                }
                if (!dtRequest.Columns.Contains("EventId"))
                {
                    throw new Exception("EventId Missing");
                }

                // Convert.ToInt64 throws FormatException for a non-numeric EventId such as "abc",
                // and that exception's message becomes the StatusMsg. A null or DBNull EventId
                // converts to 0.
                String mobileNo = Convert.ToString(dtRequest.Rows[0]["MobileNo"]);
                Int64 EventId = Convert.ToInt64(dtRequest.Rows[0]["EventId"]);
                String LoginId = Convert.ToString(dtRequest.Rows[0]["LoginId"]);

                // The session is accepted only when the sent SessionId string equals exactly what
                // Helper.Generate_N_Validate_Session returns for this LoginId. Any difference,
                // including case, leads to "SessionId Is Invalid.".
                if (Convert.ToString(dtRequest.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // Runs SP_Share_EventDetails with EventId and mobileNo as its parameter
                    // values, in that order. The share flags read further down come from the same
                    // result row.
                    DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "SP_Share_EventDetails", EventId, mobileNo);
                    DataTable dtEvent = dsEvent.Tables[0];

                    // An empty result skips the column checks and falls to "No Records Found.".
                    if (dtEvent.Rows.Count > 0)
                    {
                        // These checks cover only some columns that are read below. Reading an
                        // absent column such as ShareMobileNo or HandlerEmail1 throws
                        // ArgumentException, which also ends in the error response.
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
                        

                        // Created once, before the loop, and filled with the single key
                        // "responseData".
                        respShareEvent = new Dictionary<string, object>();

                        foreach (DataRow dr in dtEvent.Rows)
                        {
                            // Rebuilt from empty for each row. Each field is appended as
                            // Name:Value followed by a comma, except the last field, the
                            // celebrating organisation's email.
                            string respData = "";                          

                                // The five fixed fields always come first, in this order. For
                                // example, a title of Camp and an organisation of Trust give
                                // "EventTitle:Camp,EventAddress:...,OrgName:Trust,EventDate:...,EventCelebrateOrgName:...,".
                                respData = respData + "EventTitle:" + dr["EventTitle"].ToString() + ",";
                                respData = respData + "EventAddress:" + dr["EventAddress"].ToString() + ",";
                                respData = respData + "OrgName:" + dr["OrgName"].ToString() + ",";
                                // The EventDate text has a midnight or noon time suffix removed,
                                // is parsed back with Convert.ToDateTime under the current
                                // culture, and is then written as day/month/four-digit year. In
                                // the custom format, '/' is the culture's date separator.
                                respData = respData + "EventDate:" + Convert.ToDateTime(dr["EventDate"].ToString().Replace("12:00:00 AM", "").Replace("12:00:00 PM", "")).ToString("dd/MM/yyyy") + ",";
                                respData = respData + "EventCelebrateOrgName:" + dr["EventCelebrateOrgName"].ToString() + ",";

                                // A bit column's ToString() gives "True" or "False", and DBNull
                                // gives an empty string. So only a stored true shares the field,
                                // and null counts as not shared.
                                if (dr["ShareOtherContactDetail"].ToString() == "True")
                                {
                                    respData = respData + "HandlerName:" + dr["HandlerName"].ToString() + ",";
                                    
                                }
                                // The same ShareMobileNo flag also controls the organisation
                                // mobile appended further down.
                                if (dr["ShareMobileNo"].ToString() == "True")
                                {
                                    respData = respData + "HandlerMobile1:" + dr["HandlerMobile1"].ToString() + ",";
                                }
                                // The HandlerEmail1 column is not among the checked columns, so it
                                // must exist whenever this flag is "True".
                                if (dr["ShareEmailId"].ToString() == "True")
                                {
                                    respData = respData + "HandlerEmail1:" + dr["HandlerEmail1"].ToString() + ",";
                                }


                                // A second check on ShareOtherContactDetail puts both addresses
                                // after the handler's email. With all three flags true, the tail
                                // reads HandlerName, HandlerMobile1, HandlerEmail1,
                                // HandlerAddress, EventCelebrateOrgAddress,
                                // EventCelebrateOrgMobile1, EventCelebrateOrgEmail.
                                if (dr["ShareOtherContactDetail"].ToString()  == "True")
                                {
                                    respData = respData + "HandlerAddress:" + dr["HandlerAddress"].ToString() + ",";
                                    respData = respData + "EventCelebrateOrgAddress:" + dr["EventCelebrateOrgAddress"].ToString() + ",";
                                }
                                // Appends the celebrating organisation's first mobile only. A
                                // second mobile column is never read here.
                                if (dr["ShareMobileNo"].ToString() == "True")
                                {
                                    respData = respData + "EventCelebrateOrgMobile1:" + dr["EventCelebrateOrgMobile1"].ToString() + ",";
                                }
                                // The output label is EventCelebrateOrgEmail, but the value comes
                                // from the EventCelebrateOrgEmail1 column. No trailing comma
                                // follows it, so the text ends with a comma whenever this flag is
                                // not "True".
                                if (dr["ShareEmailId"].ToString() == "True")
                                {
                                    respData = respData + "EventCelebrateOrgEmail:" + dr["EventCelebrateOrgEmail1"].ToString();
                                }
                            

                            // Dictionary.Add throws ArgumentException if "responseData" is already
                            // present in respShareEvent.
                            respShareEvent.Add("responseData", respData);
                        }

                        // The result is a one-element list holding {"responseData":"..."}, with no
                        // Status key on this success path.
                        lstrowEvent.Add(respShareEvent);

                        // The response text is a JSON string value, so quotes inside respData are
                        // escaped by the serializer.
                        rs = serializer.Serialize(lstrowEvent);
                    }
                    else
                    {
                        // Reached when the procedure returns no row for this EventId and mobile
                        // number pair.
                        throw new Exception("No Records Found.");
                    }
                }
                else
                {
                    // Thrown only after the required keys were found, so this message means the
                    // keys were present but the session values did not match.
                    throw new Exception("SessionId Is Invalid.");
                }

            }
            catch (Exception ex)
            {
                // The error shape is a list with one object holding Status "error" and StatusMsg
                // set to the exception message, whether the message came from a validation throw
                // or from a runtime failure.
                respStatus = new Dictionary<string, object>();
                respStatus.Add("Status", "error");
                respStatus.Add("StatusMsg", ex.Message.ToString());
                lstrow.Add(respStatus);
                rs = serializer.Serialize(lstrow);
            }

            return rs.Replace("\\u0026", "&");
        }
        

        /// <summary>
        /// Lists events with just their id, title, date and organisation name, using
        /// SP_All_Event_view with no parameters. requestData is not read here.
        /// </summary>
        public string GetAllEvent(string requestData)
        {
            String rs = "";
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respAllEvent;

            try
            {

                // This overload states CommandType.StoredProcedure and passes no parameter values.
                DataSet dsEvent = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_All_Event_view");

                DataTable dt = dsEvent.Tables[0];


                // Column checks run only when rows exist. An empty result becomes "No Records
                // Found." instead of an empty success list.
                if (dt.Rows.Count > 0)
                {
                    // The checks stop at the first missing column in this order, and the message
                    // names that column.
                    if (!dt.Columns.Contains("EventId"))
                    {
                        throw new Exception("EventId Missing");
                    }
                    if (!dt.Columns.Contains("EventTitle"))
                    {
                        throw new Exception("EventTitle Missing");
                    }
                    if (!dt.Columns.Contains("EventDate"))
                    {
                        throw new Exception("EventDate Missing");
                    }
                    if (!dt.Columns.Contains("OrgName"))
                    {
                        throw new Exception("Oraganization Name Missing");
                    }



                    // Each row becomes one dictionary, and its keys appear in the order of the
                    // result set's columns.
                    foreach (DataRow dr in dt.Rows)
                    {
                        respAllEvent = new Dictionary<string, object>();

                        // Only the four named columns are copied, and any other column returned by
                        // the procedure is left out of the response.
                        foreach (DataColumn dc in dsEvent.Tables[0].Columns)
                        {

                            if (Convert.ToString(dc.ColumnName) == "EventId")
                            {
                                // EventId is passed through with its database type, so it
                                // serializes as a JSON number when the column is numeric.
                                respAllEvent.Add(dc.ColumnName, dr[dc]);
                            }
                            else if (Convert.ToString(dc.ColumnName) == "EventTitle")
                            {
                                // HtmlDecode turns stored entities back into characters, so "Food
                                // &amp; Water" is sent as "Food & Water", and the final Replace
                                // keeps that '&' literal.
                                respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                            }
                            else if (Convert.ToString(dc.ColumnName) == "EventDate")
                            {
                                // The date is formatted with the "dd/MM/yyyy" pattern, which has
                                // no time part. A DBNull value makes Convert.ToDateTime throw, and
                                // that turns the whole response into an error.
                                respAllEvent.Add(dc.ColumnName, Convert.ToString(Convert.ToDateTime(dr[dc]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                            }
                            else if (Convert.ToString(dc.ColumnName) == "OrgName")
                            {
                                respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                            }
                        }

                        // lstrow collects the event rows here. The catch block adds its error
                        // object to this same list.
                        lstrow.Add(respAllEvent);
                    }

                    // Wraps all rows in one object under "responseData", and the serializer emits
                    // it as a one-element list.
                    respStatus = new Dictionary<string, object>();
                    respStatus.Add("responseData", lstrow);
                    respStatus.Add("Status", "success");
                    lstrowEvent.Add(respStatus);
                    rs = serializer.Serialize(lstrowEvent);
                }
                else
                {
                    // Raised only when the view procedure returns zero rows.
                    throw new Exception("No Records Found.");
                }

            }
            catch (Exception ex)
            {
                // Same error shape as the other methods: a list with one Status/StatusMsg object.
                respStatus = new Dictionary<string, object>();
                respStatus.Add("Status", "error");
                respStatus.Add("StatusMsg", ex.Message.ToString());
                lstrow.Add(respStatus);
                rs = serializer.Serialize(lstrow);
            }

            // Restores literal '&' characters, including the ones produced by HtmlDecode above.
            return rs.Replace("\\u0026", "&");
        }

        /// <summary>
        /// Returns one event's details together with its services and beneficials, after a session
        /// check, by querying three stored procedures with the same EventId.
        /// </summary>
        public string GetEventById(string requestData)
        {
            string rs = "";
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;
            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respHashTableEvent;

            List<Dictionary<string, object>> lstService = new List<Dictionary<string, object>>();
            Dictionary<string, object> ServiceSet;

            List<Dictionary<string, object>> lstBeneficial = new List<Dictionary<string, object>>(); 
            Dictionary<string, object> BeneficialSet;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {

                // The request must carry LoginId, SessionId and EventId in the first row of the
                // first table.
                DataSet dsMain = convertJsonStringToDataSet(requestData);

                // A request that parses to an empty first table gets "No Records Found." rather
                // than a missing-key message.
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];

                    // The key checks come after the row count check, so an empty request never
                    // reaches them.
                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }

                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    if (!dtMain.Columns.Contains("EventId"))
                    {
                        throw new Exception("EventId Missing");
                    }

                    // The three request values are read as strings. EventId is converted to Int64
                    // separately at each of the three procedure calls.
                    String LoginId = Convert.ToString(dtMain.Rows[0]["LoginId"]);

                    String SessionId = Convert.ToString(dtMain.Rows[0]["SessionId"]);

                    String EventId = Convert.ToString(dtMain.Rows[0]["EventId"]);

                    // Only a matching session allows any of the three queries to run.
                    if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        // A non-numeric EventId throws FormatException here, before any result has
                        // been collected.
                        DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "SP_Event_View_By_EventID", Convert.ToInt64(EventId));

                        DataTable dt = dsEvent.Tables[0];


                        // Zero rows for the event stop the method before services and beneficials
                        // are fetched.
                        if (dt.Rows.Count > 0)
                        {
                            // Presence checks for the columns this method depends on. Columns not
                            // listed here, such as HandlerEmail2, are copied only if the procedure
                            // happens to return them.
                            if (!dt.Columns.Contains("EventId"))
                            {
                                throw new Exception("EventId Missing");
                            }
                            if (!dt.Columns.Contains("EventTitle"))
                            {
                                throw new Exception("EventTitle Missing");
                            }
                            if (!dt.Columns.Contains("EventAddress"))
                            {
                                throw new Exception("EventAddress Missing");
                            }
                            if (!dt.Columns.Contains("OrgName"))
                            {
                                throw new Exception("OrgName Missing");
                            }
                            if (!dt.Columns.Contains("HandlerName"))
                            {
                                throw new Exception("HandlerName Missing");
                            }
                            if (!dt.Columns.Contains("HandlerAddress"))
                            {
                                throw new Exception("HandlerAddress Missing");
                            }
                            if (!dt.Columns.Contains("HandlerMobile1"))
                            {
                                throw new Exception("HandlerMobile1 Missing");
                            }
                            if (!dt.Columns.Contains("EventDate"))
                            {
                                throw new Exception("EventDate Missing");
                            }
                            if (!dt.Columns.Contains("OrgName"))
                            {
                                throw new Exception("Oraganization Name Missing");
                            }
                            

                            // Normally one row per EventId, but every returned row is added to
                            // lstrow as its own object.
                            foreach (DataRow dr in dt.Rows)
                            {
                                respHashTableEvent = new Dictionary<string, object>();

                                // This chain copies the listed columns as raw values. Only
                                // EventDate is reformatted, and none of the text is HTML-decoded,
                                // unlike the list methods.
                                foreach (DataColumn dc in dsEvent.Tables[0].Columns)
                                {

                                    if (Convert.ToString(dc.ColumnName) == "EventId")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventTitle")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventAddress")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventDate")
                                    {
                                        // EventDate becomes dd/MM/yyyy text, unlike CreateDateTime
                                        // below, which keeps its DateTime type.
                                        respHashTableEvent.Add(dc.ColumnName, Convert.ToString(Convert.ToDateTime(dr[dc]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "OrgName")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }

                                    else if (Convert.ToString(dc.ColumnName) == "HandlerName")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "HandlerAddress")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "HandlerMobile1")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "HandlerMobile2")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "HandlerEmail1")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "HandlerEmail2")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventType")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "NoOfMembers")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgName")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgAddress")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgMobile1")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgMobile2")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgEmail1")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventCelebrateOrgEmail2")
                                    {
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }                                    
                                    else if (Convert.ToString(dc.ColumnName) == "EventDetails")
                                    {
                                        // EventDetails is copied as stored, with no decoding of
                                        // HTML entities.
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "CreateDateTime")
                                    {
                                        // JavaScriptSerializer writes a DateTime as
                                        // "\/Date(milliseconds)\/", so CreateDateTime reaches the
                                        // client in that form, not as dd/MM/yyyy.
                                        respHashTableEvent.Add(dc.ColumnName, dr[dc]);
                                    }

                                }

                                // lstrow now holds event data. The catch clears it, so a failure
                                // in the later queries does not send partial event data.
                                lstrow.Add(respHashTableEvent);
                            }

                            // Services are fetched per event. Zero rows are allowed here and
                            // produce an empty ServiceDetails list.
                            DataSet dsService = SqlHelper.ExecuteDataset(connString, "SP_Get_Service_By_EventId", Convert.ToInt64(EventId));
                            DataTable dtSer = dsService.Tables[0];
                            // These column checks run even when no service rows come back, because
                            // they depend only on the result schema.
                            if (!dtSer.Columns.Contains("ServiceID"))
                            {
                                throw new Exception("ServiceID Missing");
                            }
                            if (!dtSer.Columns.Contains("ServiceName"))
                            {
                                throw new Exception("ServiceName Missing");
                            }
                            if (!dtSer.Columns.Contains("ServiceNameGuj"))
                            {
                                throw new Exception("ServiceNameGuj Missing");
                            }
                            if (!dtSer.Columns.Contains("Status"))
                            {
                                throw new Exception("Status Missing");
                            }

                            // Each service row becomes a dictionary with only ServiceID,
                            // ServiceName, ServiceNameGuj and Status.
                            foreach (DataRow dr in dtSer.Rows)
                            {
                               ServiceSet = new Dictionary<string, object>();

                                foreach (DataColumn dc in dsService.Tables[0].Columns)
                                {

                                    if (Convert.ToString(dc.ColumnName) == "ServiceID")
                                    {
                                        ServiceSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "ServiceName")
                                    {
                                        ServiceSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "ServiceNameGuj")
                                    {
                                        ServiceSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "Status")
                                    {
                                        ServiceSet.Add(dc.ColumnName, dr[dc]);
                                    }

                                }

                                lstService.Add(ServiceSet);

                            }

                            // Beneficials for the same EventId. As with services, an empty result
                            // gives an empty BeneficialDetails list, not an error.
                            DataSet dsBen = SqlHelper.ExecuteDataset(connString, "Get_Benefical_By_EventId", Convert.ToInt64(EventId));
                            DataTable dtBen = dsBen.Tables[0];
                            // Checked the same way as services: a missing column aborts the whole
                            // response with its message.
                            if (!dtBen.Columns.Contains("BeneficialId"))
                            {
                                throw new Exception("BeneficialId Missing");
                            }
                            if (!dtBen.Columns.Contains("BeneficialName"))
                            {
                                throw new Exception("BeneficialName Missing");
                            }
                            if (!dtBen.Columns.Contains("EventId"))
                            {
                                throw new Exception("Event Id Missing");
                            }
                            if (!dtBen.Columns.Contains("Status"))
                            {
                                throw new Exception("Status Missing");
                            }

                            // Only BeneficialId, BeneficialName, EventId and Status are copied, in
                            // column order.
                            foreach (DataRow dr in dtBen.Rows)
                            {
                                BeneficialSet = new Dictionary<string, object>();

                                foreach (DataColumn dc in dsBen.Tables[0].Columns)
                                {

                                    if (Convert.ToString(dc.ColumnName) == "BeneficialId")
                                    {
                                        BeneficialSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "BeneficialName")
                                    {
                                        BeneficialSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventId")
                                    {
                                        BeneficialSet.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "Status")
                                    {
                                        BeneficialSet.Add(dc.ColumnName, dr[dc]);
                                    }

                                }

                                lstBeneficial.Add(BeneficialSet);

                            }

                            // The success object combines the three lists under responseData,
                            // ServiceDetails and BeneficialDetails, along with Status "success".
                            respStatus = new Dictionary<string, object>();
                            respStatus.Add("responseData", lstrow);
                            respStatus.Add("ServiceDetails", lstService);
                            respStatus.Add("BeneficialDetails", lstBeneficial);
                            respStatus.Add("Status", "success");
                            lstrowEvent.Add(respStatus);
                            rs = serializer.Serialize(lstrowEvent);

                        }
                        else
                        {
                            // No event row for the given EventId.
                            throw new Exception("No Records Found.");
                        }
                    }

                    else
                    {
                        // The session value did not match the one returned for LoginId.
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    // The request parsed to a table with no rows.
                    throw new Exception("No Records Found.");
                }

            }
            catch (Exception ex)
            {
                // Reuses the event dictionary variable to build the error object. Clearing lstrow
                // first makes the error list hold only this object.
                respHashTableEvent = new Dictionary<string, object>();
                respHashTableEvent.Add("Status", "error");
                respHashTableEvent.Add("StatusMsg", ex.Message.ToString());
                lstrow.Clear();
                lstrow.Add(respHashTableEvent);
                rs = serializer.Serialize(lstrow);
            }

            return rs.Replace("\\u0026", "&"); 
        }


        /// <summary>
        /// Same flow as the all-events list, but behind a session check, with rows from
        /// SP_Event_PastEvent. That procedure decides which events count as past.
        /// </summary>
        public string GetPastEvent(string requestData)
        {

            String rs = "";
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respAllEvent;
            try
            {
                // Only LoginId and SessionId are required here, and no EventId is read.
                DataSet dsMain = convertJsonStringToDataSet(requestData);

                // An empty request table goes straight to "No Records Found.".
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];

                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }

                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    // Both values go through Convert.ToString, so a null value in the JSON becomes
                    // an empty string and is then compared as such.
                    String LoginId = Convert.ToString(dtMain.Rows[0]["LoginId"]);

                    String SessionId = Convert.ToString(dtMain.Rows[0]["SessionId"]);

                    // A mismatch skips the query entirely and returns "SessionId Is Invalid.".
                    if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        // Uses the CommandType overload with no parameters, so the result does not
                        // depend on the caller's LoginId.
                        DataSet dsEvent = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_Event_PastEvent");

                        DataTable dt = dsEvent.Tables[0];


                        // No past events leads to "No Records Found." in the error shape, not to
                        // an empty success list.
                        if (dt.Rows.Count > 0)
                        {
                            if (!dt.Columns.Contains("EventId"))
                            {
                                throw new Exception("EventId Missing");
                            }
                            if (!dt.Columns.Contains("EventTitle"))
                            {
                                throw new Exception("EventTitle Missing");
                            }
                            if (!dt.Columns.Contains("EventDate"))
                            {
                                throw new Exception("EventDate Missing");
                            }
                            if (!dt.Columns.Contains("OrgName"))
                            {
                                throw new Exception("Oraganization Name Missing");
                            }



                            // Each row becomes a four-key object: EventId, EventTitle, EventDate
                            // and OrgName.
                            foreach (DataRow dr in dt.Rows)
                            {
                                respAllEvent = new Dictionary<string, object>();

                                foreach (DataColumn dc in dsEvent.Tables[0].Columns)
                                {

                                    if (Convert.ToString(dc.ColumnName) == "EventId")
                                    {
                                        respAllEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventTitle")
                                    {
                                        // Title and organisation name are HTML-decoded, as in
                                        // GetAllEvent.
                                        respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventDate")
                                    {
                                        // Formatted as day/month/year with no time part. A null
                                        // date fails the whole call.
                                        respAllEvent.Add(dc.ColumnName, Convert.ToString(Convert.ToDateTime(dr[dc]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "OrgName")
                                    {
                                        respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                                    }
                                }

                                lstrow.Add(respAllEvent);
                            }

                            // Same success envelope as GetAllEvent.
                            respStatus = new Dictionary<string, object>();
                            respStatus.Add("responseData", lstrow);
                            respStatus.Add("Status", "success");
                            lstrowEvent.Add(respStatus);
                            rs = serializer.Serialize(lstrowEvent);
                        }
                        else
                        {
                            // Reached when the procedure returns an empty table.
                            throw new Exception("No Records Found.");
                        }
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("No Records Found.");
                }
            }
            catch (Exception ex)
            {
                // On error, the list holds only the Status/StatusMsg object, because no rows were
                // added before the failing step.
                respStatus = new Dictionary<string, object>();
                respStatus.Add("Status", "error");
                respStatus.Add("StatusMsg", ex.Message.ToString());
                lstrow.Add(respStatus);
                rs = serializer.Serialize(lstrow);
            }

            return rs.Replace("\\u0026", "&");
        }

        /// <summary>
        /// Mirrors GetPastEvent step for step. It differs only in calling SP_Event_UpCommingEvent,
        /// which decides what counts as upcoming.
        /// </summary>
        public string GetUpCommingEvent(string requestData)
        {
            String rs = "";
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respAllEvent;
            try
            {
                // Same request rules: a non-empty first table with LoginId and SessionId.
                DataSet dsMain = convertJsonStringToDataSet(requestData);

                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];

                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }

                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    String LoginId = Convert.ToString(dtMain.Rows[0]["LoginId"]);

                    String SessionId = Convert.ToString(dtMain.Rows[0]["SessionId"]);

                    // Compared as exact strings against
                    // Helper.Generate_N_Validate_Session(LoginId).
                    if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        // Takes no parameters, so every valid session receives the same upcoming
                        // list.
                        DataSet dsEvent = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_Event_UpCommingEvent");

                        DataTable dt = dsEvent.Tables[0];


                        // An empty result becomes "No Records Found.".
                        if (dt.Rows.Count > 0)
                        {
                            if (!dt.Columns.Contains("EventId"))
                            {
                                throw new Exception("EventId Missing");
                            }
                            if (!dt.Columns.Contains("EventTitle"))
                            {
                                throw new Exception("EventTitle Missing");
                            }
                            if (!dt.Columns.Contains("EventDate"))
                            {
                                throw new Exception("EventDate Missing");
                            }
                            if (!dt.Columns.Contains("OrgName"))
                            {
                                throw new Exception("Oraganization Name Missing");
                            }



                            foreach (DataRow dr in dt.Rows)
                            {
                                respAllEvent = new Dictionary<string, object>();

                                // Only the four event columns are copied. Title and organisation
                                // name are HTML-decoded and the date is reformatted.
                                foreach (DataColumn dc in dsEvent.Tables[0].Columns)
                                {

                                    if (Convert.ToString(dc.ColumnName) == "EventId")
                                    {
                                        respAllEvent.Add(dc.ColumnName, dr[dc]);
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventTitle")
                                    {
                                        respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "EventDate")
                                    {
                                        // Produces text such as "05/11/2023" under a culture whose
                                        // date separator is '/'.
                                        respAllEvent.Add(dc.ColumnName, Convert.ToString(Convert.ToDateTime(dr[dc]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                    }
                                    else if (Convert.ToString(dc.ColumnName) == "OrgName")
                                    {
                                        respAllEvent.Add(dc.ColumnName, System.Net.WebUtility.HtmlDecode(Convert.ToString(dr[dc])));
                                    }
                                }

                                lstrow.Add(respAllEvent);
                            }

                            // Wrapped as [{"responseData":[...],"Status":"success"}].
                            respStatus = new Dictionary<string, object>();
                            respStatus.Add("responseData", lstrow);
                            respStatus.Add("Status", "success");
                            lstrowEvent.Add(respStatus);
                            rs = serializer.Serialize(lstrowEvent);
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
                else
                {
                    throw new Exception("No Records Found.");
                }
            }
            catch (Exception ex)
            {
                // Error objects share the same shape across all methods.
                respStatus = new Dictionary<string, object>();
                respStatus.Add("Status", "error");
                respStatus.Add("StatusMsg", ex.Message.ToString());
                lstrow.Add(respStatus);
                rs = serializer.Serialize(lstrow);
            }

            return rs.Replace("\\u0026", "&");
        }

        /// <summary>
        /// Lists events linked to one service id, returning id, title, address, date and
        /// organisation name for each.
        /// </summary>
        public string GetEventByServiceId(string requestData)
        {
            String rs = "";
            List<Dictionary<string, object>> lstrow = new List<Dictionary<string, object>>();
            Dictionary<string, object> respStatus;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            List<Dictionary<string, object>> lstrowEvent = new List<Dictionary<string, object>>();
            Dictionary<string, object> respAllEvent;

            try
            {
                DataSet dsMain = convertJsonStringToDataSet(requestData);
                // Takes the first value of the first row, whatever its key is named, so a request
                // like {"ServiceId":"7"} works only while that key is the first field. An empty
                // table makes Rows[0] throw, and that ends in an error response.
                String ServiceId = dsMain.Tables[0].Rows[0].ItemArray[0].ToString();
               
                    // Convert.ToInt64("7") gives 7. Non-numeric text throws FormatException, which
                    // the catch returns as StatusMsg.
                    DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "SP_Event_View_By_ServiceId", Convert.ToInt64(ServiceId));

                    DataTable dt = dsEvent.Tables[0];


                    // Zero matching events gives "No Records Found.".
                    if (dt.Rows.Count > 0)
                    {
                        // Only these four columns are required. EventAddress is copied only when
                        // the procedure returns it.
                        if (!dt.Columns.Contains("EventId"))
                        {
                            throw new Exception("EventId Missing");
                        }
                        if (!dt.Columns.Contains("EventTitle"))
                        {
                            throw new Exception("EventTitle Missing");
                        }
                        if (!dt.Columns.Contains("EventDate"))
                        {
                            throw new Exception("EventDate Missing");
                        }
                        if (!dt.Columns.Contains("OrgName"))
                        {
                            throw new Exception("Oraganization Name Missing");
                        }

                        foreach (DataRow dr in dt.Rows)
                        {
                            respAllEvent = new Dictionary<string, object>();

                            // Besides the four required columns, EventAddress is included when
                            // present.
                            foreach (DataColumn dc in dsEvent.Tables[0].Columns)
                            {

                                if (Convert.ToString(dc.ColumnName) == "EventId")
                                {
                                    respAllEvent.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "EventTitle")
                                {
                                    // Unlike GetAllEvent, title and organisation name are passed
                                    // raw, so HTML entities stored in them reach the client
                                    // unchanged.
                                    respAllEvent.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "EventAddress")
                                {
                                    respAllEvent.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "EventDate")
                                {
                                    // The same dd/MM/yyyy conversion as the other lists. A null
                                    // date fails the whole call.
                                    respAllEvent.Add(dc.ColumnName, Convert.ToString(Convert.ToDateTime(dr[dc]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                }
                                else if (Convert.ToString(dc.ColumnName) == "OrgName")
                                {
                                    respAllEvent.Add(dc.ColumnName, dr[dc]);
                                }
                            }

                            lstrow.Add(respAllEvent);
                        }

                        // Standard success envelope with a single responseData list.
                        respStatus = new Dictionary<string, object>();
                        respStatus.Add("responseData", lstrow);
                        respStatus.Add("Status", "success");
                        lstrowEvent.Add(respStatus);
                        rs = serializer.Serialize(lstrowEvent);
                    }
                    else
                    {
                        throw new Exception("No Records Found.");
                    }
                
            }
            catch (Exception ex)
            {
                // Returns [{"Status":"error","StatusMsg":...}] for parse, conversion, query or
                // validation failures alike.
                respStatus = new Dictionary<string, object>();
                respStatus.Add("Status", "error");
                respStatus.Add("StatusMsg", ex.Message.ToString());
                lstrow.Add(respStatus);
                rs = serializer.Serialize(lstrow);
            }

            return rs.Replace("\\u0026", "&");

        }
    }
}
