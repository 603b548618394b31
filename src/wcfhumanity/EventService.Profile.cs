/*
 * Takes a JSON request string, turns it into a DataSet with convertJsonStringToDataSet, checks
 * that the first table has the required columns, and reads only its first row. Most operations
 * then compare the request's SessionId with the string returned by
 * Helper.Generate_N_Validate_Session for the LoginId. Work continues only on a match: stored
 * procedures run through SqlHelper using connString, and result rows become dictionaries limited
 * to fixed column names. The output is serialized with JavaScriptSerializer as a JSON array. Every
 * failure inside each try block is thrown as an Exception and caught, and its message is returned
 * as an array holding one object with Status "error" and StatusMsg.
 */
using gift2humanity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Web;
using System.Web.Script.Serialization;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        /// <summary>
        /// Returns the past events for one service as a JSON array holding one object. That object
        /// has "responseData", a list of events with EventId, EventTitle, EventDate and OrgName,
        /// and "Status" set to "success". Errors come back as an array with a Status "error"
        /// object. An empty result is reported as the error "No Records Found." rather than as an
        /// empty list.
        /// </summary>
        public string GetPastEventByServiceId(string requestData)
        {
            string sResponse = "";
            // Holds one dictionary per event row on success. The catch block appends the error
            // object to this same list, so rows already built before a failure stay in the array
            // ahead of the error object.
            List<Dictionary<string, object>> rowsRespoce = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesrows;

            // Wraps the single Status dictionary so that the success output is a JSON array with
            // exactly one element.
            List<Dictionary<string, object>> response = new List<Dictionary<string, object>>();
            Dictionary<string, object> Status;
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {
                // The request's fields arrive as columns of the first table. Only Rows[0] is read
                // below; any further rows are ignored.
                DataSet ds = convertJsonStringToDataSet(requestData);

                // This method has no row-count check. If the first table is empty, Rows[0] throws
                // IndexOutOfRangeException and the catch returns that exception's message.
                DataTable dt = ds.Tables[0];

                // The checks run in order, so when several columns are missing, the first absent
                // one decides the StatusMsg.
                if (!dt.Columns.Contains("LoginId"))
                    throw new Exception("LoginId Is Missing");

                if (!dt.Columns.Contains("SessionId"))
                    throw new Exception("SessionId Missing");

                

                if (!dt.Columns.Contains("ServiceId"))
                    throw new Exception("ServiceId Missing");

                // Convert.ToString turns a DBNull value into an empty string. For ServiceId, the
                // later Convert.ToInt64 then throws FormatException, which ends up in StatusMsg.
                string ServiceId = Convert.ToString(dt.Rows[0]["ServiceId"]);
                // LoginId is used only to get the expected session string. The request's SessionId
                // must equal it exactly (ordinal, case-sensitive ==), otherwise the method throws
                // "SessionId Is Invalid." and runs no query.
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                //Active SessionId Validation.
                if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // The service id is passed as the only positional argument to
                    // Service_Wise_PastEvent. Only the first table of the result set is used.
                    DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "Service_Wise_PastEvent", Convert.ToInt64(ServiceId));
                    DataTable table = dsEvent.Tables[0];
                    // Zero rows are treated as a failure and reach the client as "No Records
                    // Found." with Status "error".
                    if (table.Rows.Count > 0)
                    {
                        // The column checks run only when rows exist. They stop the loop below
                        // from silently producing dictionaries without these keys.
                        if (!table.Columns.Contains("EventId"))
                            throw new Exception("EventId Missing");

                        if (!table.Columns.Contains("EventTitle"))
                            throw new Exception("EventTitle Missing");

                        if (!table.Columns.Contains("EventDate"))
                            throw new Exception("EventDate Missing");

                        if (!table.Columns.Contains("OrgName"))
                            throw new Exception("Oraganization Name Missing");

                        // Each result row becomes one dictionary. The inner loop walks the same
                        // table's columns and copies only the four named ones, so any extra
                        // columns from the procedure are dropped. Key order follows the column
                        // order of the result set.
                        foreach (DataRow row in table.Rows)
                        {
                            colValuesrows = new Dictionary<string, object>();
                            foreach (DataColumn col in dsEvent.Tables[0].Columns)
                            {
                                if (Convert.ToString(col.ColumnName) == "EventId")
                                {
                                    colValuesrows.Add(col.ColumnName, row[col]);
                                }
                                else if (Convert.ToString(col.ColumnName) == "EventTitle")
                                {
                                    // HtmlDecode turns stored entities back into characters. For
                                    // example, "Food &amp; Water" becomes "Food & Water", which
                                    // the serializer then escapes and the Replace below restores.
                                    colValuesrows.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(row[col])));
                                }
                                else if (Convert.ToString(col.ColumnName) == "EventDate")
                                {
                                    // The date is rendered day first. A value on the 5th day of
                                    // the 3rd month becomes "05/03/" followed by the four-digit
                                    // year. In a .NET custom format, '/' is the current culture's
                                    // date separator. A DBNull date makes Convert.ToDateTime throw
                                    // InvalidCastException, which is caught.
                                    colValuesrows.Add(col.ColumnName, Convert.ToString(Convert.ToDateTime(row[col]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                }
                                else if (Convert.ToString(col.ColumnName) == "OrgName")
                                {
                                    colValuesrows.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(row[col])));
                                }
                            }
                            rowsRespoce.Add(colValuesrows);

                        }
                        // Success shape: [{"responseData":[...],"Status":"success"}]. Clients read
                        // the list under responseData.
                        Status = new Dictionary<string, object>();
                        Status.Add("responseData", rowsRespoce);
                        Status.Add("Status", "success");
                        response.Add(Status);
                        sResponse = serializer.Serialize(response);
                        sResponse = sResponse.Replace("\\u0026", "&");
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
            catch (Exception ex)
            {
                // Error shape: an object with Status "error" and StatusMsg taken from the
                // exception, added to rowsRespoce and serialized without the success wrapper.
                colValuesrows = new Dictionary<string, object>();
                colValuesrows.Add("Status", "error");
                colValuesrows.Add("StatusMsg", ex.Message.ToString());
                rowsRespoce.Add(colValuesrows);
                sResponse = serializer.Serialize(rowsRespoce);
            }
            // This replacement is applied to whatever string was produced, on both the success and
            // the error path.
            return sResponse.Replace("u0026", "&");
        }

        /// <summary>
        /// Same flow and output shape as GetPastEventByServiceId, except that the events come from
        /// Service_Wise_UpCommingEvent. The same required columns, the same date format and the
        /// same error handling apply.
        /// </summary>
        public string GetUpCommingEventByServiceId(string requestData)
        {
            string sResponse = "";
            List<Dictionary<string, object>> rowsRespoce = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesrows;

            List<Dictionary<string, object>> response = new List<Dictionary<string, object>>();
            Dictionary<string, object> Status;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // Only the first row of the first table is read. Because there is no row-count
                // check, an empty table makes Rows[0] throw and its message is returned.
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];

                if (!dt.Columns.Contains("LoginId"))
                    throw new Exception("LoginId Is Missing");

                if (!dt.Columns.Contains("SessionId"))
                    throw new Exception("SessionId Missing");



                if (!dt.Columns.Contains("ServiceId"))
                    throw new Exception("ServiceId Missing");

                // A missing or empty ServiceId value becomes "", and Convert.ToInt64 then throws
                // FormatException, which is caught.
                string ServiceId = Convert.ToString(dt.Rows[0]["ServiceId"]);
                // LoginId only selects the expected session string. The SessionId in the request
                // must match it exactly, or "SessionId Is Invalid." is returned.
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                //Active SessionId Validation.
                if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // This procedure name is the only difference from the past-events query. The
                    // service id is passed positionally as an Int64.
                    DataSet dsEvent = SqlHelper.ExecuteDataset(connString, "Service_Wise_UpCommingEvent", Convert.ToInt64(ServiceId));
                    DataTable table = dsEvent.Tables[0];
                    // An empty result is turned into the "No Records Found." error rather than an
                    // empty responseData list.
                    if (table.Rows.Count > 0)
                    {
                        if (!table.Columns.Contains("EventId"))
                            throw new Exception("EventId Missing");

                        if (!table.Columns.Contains("EventTitle"))
                            throw new Exception("EventTitle Missing");

                        if (!table.Columns.Contains("EventDate"))
                            throw new Exception("EventDate Missing");

                        if (!table.Columns.Contains("OrgName"))
                            throw new Exception("Oraganization Name Missing");

                        // Only EventId, EventTitle, EventDate and OrgName are copied into each
                        // row's dictionary. Other columns are skipped.
                        foreach (DataRow row in table.Rows)
                        {
                            colValuesrows = new Dictionary<string, object>();
                            foreach (DataColumn col in dsEvent.Tables[0].Columns)
                            {
                                if (Convert.ToString(col.ColumnName) == "EventId")
                                {
                                    colValuesrows.Add(col.ColumnName, row[col]);
                                }
                                else if (Convert.ToString(col.ColumnName) == "EventTitle")
                                {
                                    colValuesrows.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(row[col])));
                                }
                                else if (Convert.ToString(col.ColumnName) == "EventDate")
                                {
                                    // EventDate is formatted as dd/MM/yyyy using the culture's
                                    // date separator. A DBNull value throws InvalidCastException
                                    // and the whole call returns an error.
                                    colValuesrows.Add(col.ColumnName, Convert.ToString(Convert.ToDateTime(row[col]).ToString("dd/MM/yyyy")).Replace(" 12:00:00 AM", ""));
                                }
                                else if (Convert.ToString(col.ColumnName) == "OrgName")
                                {
                                    colValuesrows.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(row[col])));
                                }
                            }
                            rowsRespoce.Add(colValuesrows);

                        }
                        Status = new Dictionary<string, object>();
                        Status.Add("responseData", rowsRespoce);
                        Status.Add("Status", "success");
                        response.Add(Status);
                        sResponse = serializer.Serialize(response);
                        sResponse = sResponse.Replace("\\u0026", "&");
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
            catch (Exception ex)
            {
                // Any event dictionaries built before the failure stay in rowsRespoce in front of
                // this error object.
                colValuesrows = new Dictionary<string, object>();
                colValuesrows.Add("Status", "error");
                colValuesrows.Add("StatusMsg", ex.Message.ToString());
                rowsRespoce.Add(colValuesrows);
                sResponse = serializer.Serialize(rowsRespoce);
            }
            return sResponse.Replace("u0026", "&");
        }

        /// <summary>
        /// Looks up a user by mobile number and returns one JSON object. It carries the profile
        /// rows under "responseData", services under "ServiceDetails", references under
        /// "ReferenceDetails", family members under "FamilyDetails", and "Status" set to "success".
        /// The caller's LoginId must both hold a matching session and be the LoginId stored for
        /// that mobile number.
        /// </summary>
        public string GetProfileInfo(string requestData)
        {
            string sResponse = "";
            // Collects the profile rows. It is also reused in the catch block, which clears it and
            // puts the error object in it.
            List<Dictionary<string, object>> rowsprofile = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesrows;

            List<Dictionary<string, object>> response = new List<Dictionary<string, object>>();
            // The services, references and family lists are filled independently and are added to
            // the success object only.
            List<Dictionary<string, object>> rowsService = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesService;

            List<Dictionary<string, object>> rowsReference = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesReference;

            List<Dictionary<string, object>> rowsFamily = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesFamily;

            Dictionary<string, object> Status;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // Unlike the event methods, an empty first table is checked here and reported as
                // "No Records Found." before Rows[0] is touched.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    
                    if (!dt.Columns.Contains("LoginId"))
                        throw new Exception("LoginId Is Missing");

                    if (!dt.Columns.Contains("SessionId"))
                        throw new Exception("SessionId Missing");

                    // MobileNo is the key that every later lookup depends on, so it is required
                    // along with the session fields.
                    if (!dt.Columns.Contains("MobileNo"))
                        throw new Exception("MobileNo Missing");
                                        
                    string sUserId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    string sSessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                    // Two conditions must both hold. The session must match, and
                    // SP_Get_LoginId_By_MobileNo must return the same LoginId as the request, so a
                    // session for one login cannot read the profile behind a different mobile
                    // number. Because && short-circuits, the scalar query runs only after the
                    // session check passes.
                    string sMobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);

                    //Active SessionId Validation.
                    if (sSessionId.ToString() == Helper.Generate_N_Validate_Session(sUserId) && sUserId == Convert.ToString(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_MobileNo", sMobileNo)))
                    {
                        // The login-info row is read by column position below rather than by name,
                        // so the order of the procedure's columns matters. Only its first row is
                        // used.
                        DataTable LoginIdTable = SqlHelper.ExecuteDataset(connString, "SP_Get_LoginInfo_By_MobileNo",sMobileNo).Tables[0];
                        if (LoginIdTable.Rows.Count > 0)
                        {
                            // The same LoginId-column test guards each of the four sections. If
                            // the column is absent, all four lists stay empty and the call still
                            // returns Status "success".
                            if (LoginIdTable.Columns.Contains("LoginId"))
                            {
                                // The second column (ItemArray[1]) is taken as the registration id
                                // and converted with Convert.ToUInt64. A DBNull or negative value
                                // throws, and the error is returned.
                                DataSet dsProfile = SqlHelper.ExecuteDataset(connString, "Get_User_Info_By_registrationId", Convert.ToUInt64(LoginIdTable.Rows[0].ItemArray[1]));

                                // One dictionary per profile row. The chain below copies 21 named
                                // columns unchanged, with no HTML decoding, and rewrites only
                                // ProfileImage into a URL.
                                foreach (DataRow rowprofile in dsProfile.Tables[0].Rows)
                                {
                                    colValuesrows = new Dictionary<string, object>();
                                    foreach (DataColumn colprofile in dsProfile.Tables[0].Columns)
                                    {
                                        // Column names are compared exactly and case-sensitively.
                                        // "RegistartionId" has to match the procedure's column as
                                        // spelled, and it is the same key UpdateProfileInfo
                                        // expects in its request.
                                        if (Convert.ToString(colprofile.ColumnName) == "RegistartionId")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "OrgName")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "OrgAddress1")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "OrgAddress2")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "OrgEstDate")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "ContactPersonName")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Address1")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Address2")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "State")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "City")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Pincode")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "EmailId1")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "EmailId2")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "ContactNO1")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "ContactNO2")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "DateOfBirth")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Qualification")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Gender")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "Age")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "ServiceTypeId")
                                        {
                                            colValuesrows.Add(colprofile.ColumnName, rowprofile[colprofile]);
                                        }
                                        else if (Convert.ToString(colprofile.ColumnName) == "ProfileImage")
                                        {
                                            // The stored file name is turned into a URL. For
                                            // example, a file named 42_x.jpg becomes
                                            // sApiDomainName + "profile-images/42_x.jpg". An empty
                                            // file name still gives a URL ending in
                                            // "profile-images/". The folder name matches the one
                                            // UpdateProfileInfo writes images into.
                                            colValuesrows.Add(colprofile.ColumnName, sApiDomainName + "profile-images/" + Convert.ToString(rowprofile[colprofile]));
                                        }
                                    }
                                    rowsprofile.Add(colValuesrows);
                                }
                            }

                            if (LoginIdTable.Columns.Contains("LoginId"))
                            {
                               
                                // The first column (ItemArray[0]) of the login-info row is taken
                                // as the login id for the service lookup. The same value feeds the
                                // reference and family queries.
                                DataSet dsService = SqlHelper.ExecuteDataset(connString, "SP_Get_Service_By_LoginId", Convert.ToUInt64(LoginIdTable.Rows[0].ItemArray[0]));
                                foreach (DataRow row2 in dsService.Tables[0].Rows)
                                {
                                    colValuesService = new Dictionary<string, object>();
                                    foreach (DataColumn col2 in dsService.Tables[0].Columns)
                                    {
                                        // Each service keeps ServiceID, ServiceName,
                                        // ServiceNameGuj and Status. This Status belongs to the
                                        // service row and is separate from the top-level "Status"
                                        // key of the response.
                                        if (Convert.ToString(col2.ColumnName) == "ServiceID")
                                        {
                                            colValuesService.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "ServiceName")
                                        {
                                            colValuesService.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "ServiceNameGuj")
                                        {
                                            colValuesService.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "Status")
                                        {
                                            colValuesService.Add(col2.ColumnName, row2[col2]);
                                        }
                                    }
                                    rowsService.Add(colValuesService);
                                }
                            }

                            if (LoginIdTable.Columns.Contains("LoginId"))
                            {
                                // Reference and emergency-contact details are fetched by login id.
                                // Only the seven named columns are copied; a user with no rows
                                // gets an empty ReferenceDetails list.
                                DataSet dsReference = SqlHelper.ExecuteDataset(connString, "SP_User_ReferenceDetails_Get", Convert.ToUInt64(LoginIdTable.Rows[0].ItemArray[0]));

                                foreach (DataRow row2 in dsReference.Tables[0].Rows)
                                {
                                    colValuesReference = new Dictionary<string, object>();
                                    foreach (DataColumn col2 in dsReference.Tables[0].Columns)
                                    {
                                        // The "EmergencyConatactPerson" spelling is compared
                                        // exactly as written, so the procedure's column must carry
                                        // that name for the value to be included.
                                        if (Convert.ToString(col2.ColumnName) == "ReferenceByName")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "ReferenceByAddress")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "ReferenceByContactNo")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "EmergencyConatactPerson")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "EmergencyContactNo")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "EmergencyAddress")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                        else if (Convert.ToString(col2.ColumnName) == "EmergencyRelationship")
                                        {
                                            colValuesReference.Add(col2.ColumnName, row2[col2]);
                                        }
                                    }
                                    rowsReference.Add(colValuesReference);
                                }
                            }
                            if (LoginIdTable.Columns.Contains("LoginId"))
                            {
                                // Family members are fetched by the same login id, and only
                                // FamilyMemName and Relationship are kept for each.
                                DataSet dsFamily = SqlHelper.ExecuteDataset(connString, "SP_User_FamilyDetails_Get", Convert.ToUInt64(LoginIdTable.Rows[0].ItemArray[0]));

                                foreach (DataRow row3 in dsFamily.Tables[0].Rows)
                                {
                                    colValuesFamily = new Dictionary<string, object>();
                                    foreach (DataColumn col3 in dsFamily.Tables[0].Columns)
                                    {
                                        if (Convert.ToString(col3.ColumnName) == "FamilyMemName")
                                        {
                                            colValuesFamily.Add(col3.ColumnName, row3[col3]);
                                        }
                                        else if (Convert.ToString(col3.ColumnName) == "Relationship")
                                        {
                                            colValuesFamily.Add(col3.ColumnName, row3[col3]);
                                        }
                                    }
                                    rowsFamily.Add(colValuesFamily);
                                }
                            }

                            // Every list is added even when empty, so clients can rely on all four
                            // keys being present on success.
                            Status = new Dictionary<string, object>();

                            Status.Add("responseData", rowsprofile);
                            Status.Add("ServiceDetails", rowsService);
                            Status.Add("ReferenceDetails", rowsReference);
                            Status.Add("FamilyDetails", rowsFamily);
                            Status.Add("Status", "success");
                            response.Add(Status);
                            sResponse = serializer.Serialize(response);
                            sResponse = sResponse.Replace("\\u0026", "&");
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
                // Clear removes any profile rows built before the failure, so the error array
                // contains only this object. The service, reference and family lists are not
                // serialized on this path.
                colValuesrows = new Dictionary<string, object>();
                colValuesrows.Add("Status", "error");
                colValuesrows.Add("StatusMsg", ex.Message.ToString());
                rowsprofile.Clear();
                rowsprofile.Add(colValuesrows);
                sResponse = serializer.Serialize(rowsprofile);
            }
            return sResponse.Replace("u0026", "&");
        }

        /// <summary>
        /// Saves a user's profile from the first row of the request. It optionally writes a base64
        /// profile image to disk, runs two update procedures, and replaces the user's service list
        /// when the request carries a second table. The result is an array with one object whose
        /// Status is "Success" or "error" and which carries a StatusMsg.
        /// </summary>
        public string UpdateProfileInfo(string requestData)
        {
            string sResponse = "";
            List<Dictionary<string, object>> response = new List<Dictionary<string, object>>();
            Dictionary<string, object> Status;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // An empty first table is reported as "Profile Not update.", which is the same
                // message path as other errors.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    
                    // All 23 checked columns must be present, even when their values are empty.
                    // The first missing one decides the message.
                    if (!dt.Columns.Contains("RegistartionId"))
                        throw new Exception("RegistartionId ID Missing");

                    if (!dt.Columns.Contains("OrgName"))
                        throw new Exception("Organization Name  Missing");

                    if (!dt.Columns.Contains("OrgAddress1"))
                        throw new Exception("Organization Address1 Missing");

                    if (!dt.Columns.Contains("OrgAddress2"))
                        throw new Exception("Organization Address2 Missing");

                    if (!dt.Columns.Contains("OrgEstDate"))
                        throw new Exception("Organization Establishment Date Missing");

                    if (!dt.Columns.Contains("ContactPersonName"))
                        throw new Exception("ContactPersonName Name Missing");

                    if (!dt.Columns.Contains("Address1"))
                        throw new Exception("Address1 is Missing");

                    if (!dt.Columns.Contains("Address2"))
                        throw new Exception("Address2 is Missing");

                    if (!dt.Columns.Contains("State"))
                        throw new Exception("State is Missing");

                    if (!dt.Columns.Contains("City"))
                        throw new Exception("City is Missing");

                    if (!dt.Columns.Contains("Pincode"))
                        throw new Exception("Pincode is Missing");

                    if (!dt.Columns.Contains("EmailId1"))
                        throw new Exception("EmailId1 is Missing");

                    if (!dt.Columns.Contains("EmailId2"))
                        throw new Exception("EmailId2 is Missing");

                    if (!dt.Columns.Contains("ContactNO1"))
                        throw new Exception("ContactNO1 is Missing");

                    if (!dt.Columns.Contains("ContactNO2"))
                        throw new Exception("ContactNO2 is Missing");

                    if (!dt.Columns.Contains("DateOfBirth"))
                        throw new Exception("DateOfBirth is Missing");

                    if (!dt.Columns.Contains("Qualification"))
                        throw new Exception("Qualification is Missing");

                    if (!dt.Columns.Contains("Gender"))
                        throw new Exception("Gender is Missing");

                    if (!dt.Columns.Contains("Age"))
                        throw new Exception("Age is Missing");

                    if (!dt.Columns.Contains("ServiceTypeId"))
                        throw new Exception("ServiceTypeId is Missing");

                    if (!dt.Columns.Contains("ProfileImage"))
                        throw new Exception("ProfileImage Is Missing");

                    if (!dt.Columns.Contains("LoginId"))
                        throw new Exception("LoginId Is Missing");

                    if (!dt.Columns.Contains("SessionId"))
                        throw new Exception("SessionId Missing");

                    // RegistartionId must parse as Int64. An empty value throws FormatException
                    // before the session check runs.
                    long RegistartionId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    string OrgName = Convert.ToString(dt.Rows[0]["OrgName"]);
                    string OrgAddress1 = Convert.ToString(dt.Rows[0]["OrgAddress1"]);
                    string OrgAddress2 = Convert.ToString(dt.Rows[0]["OrgAddress2"]);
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
                    string DateOfBirth = Convert.ToString(dt.Rows[0]["DateOfBirth"]);
                    string Qualification = Convert.ToString(dt.Rows[0]["Qualification"]);
                    string Gender = Convert.ToString(dt.Rows[0]["Gender"]);
                    string Age = Convert.ToString(dt.Rows[0]["Age"]);
                    // The reference and emergency columns are not among the checked ones. If any
                    // is absent, the DataRow indexer throws ArgumentException and its message is
                    // returned as StatusMsg, before anything is saved.
                    string ReferenceName = Convert.ToString(dt.Rows[0]["ReferenceName"]);
                    string ReferenceAddress = Convert.ToString(dt.Rows[0]["ReferenceAddress"]);
                    string ReferenceContactNo = Convert.ToString(dt.Rows[0]["ReferenceContactNo"]);
                    string EmergencyPersonName = Convert.ToString(dt.Rows[0]["EmergencyPersonName"]);
                    string EmergencyPersonAddress = Convert.ToString(dt.Rows[0]["EmergencyPersonAddress"]);
                    string EmergencyContactNo = Convert.ToString(dt.Rows[0]["EmergencyContactNo"]);
                    string EmergencyPersonRelationship = Convert.ToString(dt.Rows[0]["EmergencyPersonRelationship"]);
                    // Only RegistartionId and ServiceTypeId are converted to numbers here. Dates,
                    // Age and Pincode are passed on as the strings that were sent.
                    long ServiceTypeId = Convert.ToInt64(dt.Rows[0]["ServiceTypeId"]);
                    string ProfileImage = Convert.ToString(dt.Rows[0]["ProfileImage"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    // The session must match the LoginId, and SP_Get_LoginId_By_RegistartionId
                    // must return that same LoginId. Together these tie the registration being
                    // updated to the caller. The scalar query runs only when the session matches.
                    if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId) && LoginId == Convert.ToString(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_RegistartionId", RegistartionId)))
                    {
                        string sFileName = "";
                        byte[] imageBytes = null;
                        // A blank or whitespace-only ProfileImage skips the file write, and
                        // sFileName stays "" for the @ProfileImage parameter.
                        if (ProfileImage.Trim().Length > 0)
                        {
                            // Invalid base64 makes FromBase64String throw FormatException. That
                            // happens before any database call, so nothing is updated in that
                            // case.
                            imageBytes = Convert.FromBase64String(ProfileImage);
                            // "dd/MM/yyyyhh/mm" has its '/' (and any '-') removed, leaving day,
                            // month, four-digit year, 12-hour hour and minute as 12 digits. For
                            // registration 42 the file name becomes 42_ followed by those digits
                            // and .jpg, which resolves to the minute. Because "hh" is a 12-hour
                            // hour, morning and afternoon times with the same clock reading give
                            // the same digits.
                            string nowDate = DateTime.Now.ToString("dd/MM/yyyyhh/mm").Replace("/", "").Replace("-", "");
                            sFileName = RegistartionId.ToString() + "_" + nowDate + ".jpg";
                            // The image is written under the application's physical root in
                            // profile-images. WriteAllBytes replaces any existing file with the
                            // same name, and it throws if the folder does not exist.
                            System.IO.File.WriteAllBytes(HttpRuntime.AppDomainAppPath + "profile-images/" + sFileName, imageBytes);
                        }

                        // Names and values are paired by position: 23 names here and 23 values
                        // below. Adding or moving a parameter means changing both arrays at the
                        // same index.
                        string[] paramName = new string[] { "@RegistartionId", "@OrgName", "@OrgAddress1", "@OrgAddress2", "@OrgEstDate", "@ContactPersonName", "@Address1", "@Address2", "@State", "@City", "@Pincode", "@EmailId1", "@EmailId2", "@ContactNO1",
                                                                "@ContactNO2", "@DateOfBirth", "@Qualification", "@Gender", "@Age", "@ServiceTypeId", "@ProfileImage", "@OrgImage", "@IsProfileUpdated" };

                        // sFileName goes to @ProfileImage, an empty string to @OrgImage, and true
                        // to @IsProfileUpdated.
                        object[] paramValue = new object[] { RegistartionId, OrgName, OrgAddress1, OrgAddress2, OrgEstDate, ContactPersonName, Address1, Address2, State, City, Pincode, EmailId1, EmailId2, ContactNO1,
                                                                ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId, sFileName,"", true };

                        List<SqlParameter> sqlParam = new List<SqlParameter>();
                        // Set_SQL_Parameters receives the two parallel arrays and returns the list
                        // that is passed, as an array, to SP_Update_Profile.
                        sqlParam = SqlHelper.Set_SQL_Parameters(paramName, paramValue);
                        SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "SP_Update_Profile", sqlParam.ToArray());
                        // The reference and emergency fields go to SP_Update_Profile_2 as
                        // positional arguments, in the order listed, after the registration id.
                        SqlHelper.ExecuteNonQuery(connString, "SP_Update_Profile_2", RegistartionId, ReferenceName, ReferenceAddress, ReferenceContactNo, EmergencyPersonName, EmergencyPersonAddress, EmergencyContactNo, EmergencyPersonRelationship);

                        // A second request table means "replace the service list". If that table
                        // is absent, the existing services are left alone.
                        if (ds.Tables.Count > 1 && ds.Tables[1] != null)
                        {
                            // The LoginId is looked up again from the registration id, this time
                            // as Int64, for the delete and insert calls.
                            long uLoginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_RegistartionId", RegistartionId));
                            // All existing services for the login are deleted first. An empty
                            // second table therefore leaves the user with no services.
                            SqlHelper.ExecuteNonQuery(connString, "SP_delete_Service_By_LoginId", uLoginId);
                            if (ds.Tables[1].Rows.Count > 0)
                            {
                                foreach (DataRow row1 in ds.Tables[1].Rows)
                                {
                                    // Each row of the second table must have a ServiceID column
                                    // convertible to Int64, and each row inserts one service. Rows
                                    // are saved as given, including repeats.
                                    SqlHelper.ExecuteNonQuery(connString, "User_Service_Save", uLoginId, Convert.ToInt64(row1["ServiceID"]));
                                }
                            }
                        }
                        // The success Status is "Success" with a capital S, whereas the read
                        // methods in this class use "success".
                        Status = new Dictionary<string, object>();
                        Status.Add("Status", "Success");
                        Status.Add("StatusMsg", "Success");
                        response.Add(Status);

                        sResponse = serializer.Serialize(response);
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                    
                }
                else
                {
                    throw new Exception("Profile Not update.");
                }
            }
            catch (Exception ex)
            {
                // The error object goes into the same response list shape as success: an array
                // with one object.
                Status = new Dictionary<string, object>();
                Status.Add("Status", "error");
                Status.Add("StatusMsg", ex.Message.ToString());
                response.Add(Status);
                sResponse = serializer.Serialize(response);
            }
            return sResponse;
        }

        /// <summary>
        /// Returns every banner as an array holding one object. Its "responseData" lists BannerId,
        /// a full BannerImage URL, CreatedDateTime and Status. It requires a LoginId and a
        /// SessionId that match, but the banner query itself takes no user input.
        /// </summary>
        public string GetAllBanner(string requestData)
        {
            string sResponse = "";
            List<Dictionary<string, object>> rowsRespoce = new List<Dictionary<string, object>>();
            Dictionary<string, object> colValuesrows;

            List<Dictionary<string, object>> response = new List<Dictionary<string, object>>();
            Dictionary<string, object> Status;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // An empty first table gives "No Records Found.", which is the same text used when
                // the banner query returns nothing.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    if (!dt.Columns.Contains("LoginId"))
                        throw new Exception("LoginId Is Missing");                    

                    if (!dt.Columns.Contains("SessionId"))
                        throw new Exception("SessionId Missing");
                    
                    // LoginId serves only to get the expected session string. The request's
                    // SessionId must match it exactly.
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    //Active SessionId Validation.
                    if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {
                        // SP_Banner_Get is run as a stored procedure with no parameters, so every
                        // caller with a valid session gets the same list.
                        DataSet dsBanner = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_Banner_Get");
                        DataTable table = dsBanner.Tables[0];
                        if (table.Rows.Count > 0)
                        {
                            // These checks run only when banners exist. They ensure that each
                            // output dictionary can be built from the expected columns.
                            if (!table.Columns.Contains("BannerId"))
                                throw new Exception("BannerId Missing");
                            if (!table.Columns.Contains("BannerImage"))
                                throw new Exception("BannerImage Missing");
                            if (!table.Columns.Contains("Status"))
                                throw new Exception("Banner Status Missing");
                            if (!table.Columns.Contains("CreatedDateTime"))
                                throw new Exception("Banner CreatedDateTime Missing");
                            
                            foreach (DataRow row in table.Rows)
                            {
                                colValuesrows = new Dictionary<string, object>();
                                foreach (DataColumn col in dsBanner.Tables[0].Columns)
                                {
                                    if (Convert.ToString(col.ColumnName) == "BannerId")
                                    {
                                        colValuesrows.Add(col.ColumnName, row[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "BannerImage")
                                    {
                                        // BannerImage is prefixed with sDomainName and "images/".
                                        // For example, a stored value b1.png becomes sDomainName +
                                        // "images/b1.png".
                                        colValuesrows.Add(col.ColumnName, sDomainName + "images/" + Convert.ToString(row[col]));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "CreatedDateTime")
                                    {
                                        // Convert.ToString formats the value with the current
                                        // culture's default pattern, so the text depends on the
                                        // server culture.
                                        colValuesrows.Add(col.ColumnName, Convert.ToString(row[col]));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Status")
                                    {
                                        // Status is passed through unchanged, with whatever type
                                        // the procedure returns.
                                        colValuesrows.Add(col.ColumnName, row[col]);
                                    }

                                }
                                rowsRespoce.Add(colValuesrows);

                            }
                            Status = new Dictionary<string, object>();
                            Status.Add("responseData", rowsRespoce);
                            Status.Add("Status", "success");
                            response.Add(Status);
                            sResponse = serializer.Serialize(response);
                            sResponse = sResponse.Replace("\\u0026", "&");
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
                // The error object is added to rowsRespoce and serialized without the success
                // wrapper. Banner rows built before the failure stay ahead of it.
                colValuesrows = new Dictionary<string, object>();
                colValuesrows.Add("Status", "error");
                colValuesrows.Add("StatusMsg", ex.Message.ToString());
                rowsRespoce.Add(colValuesrows);
                sResponse = serializer.Serialize(rowsRespoce);
            }
            // The replacement is applied to both the success and the error output.
            return sResponse.Replace("u0026", "&");
        }
    }
}
