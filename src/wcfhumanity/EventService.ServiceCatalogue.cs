/*
 * Exposes a service catalogue over string-in, string-out operations that return JSON text: listing
 * services, adding, updating and deleting a service, and gathering a user's profile together with
 * their services, references and family members. Each method parses the request with
 * convertJsonStringToDataSet and reads fields from the first row of its first table. Each runs
 * stored procedures through SqlHelper against this.connString and copies only known column names
 * into dictionaries for JavaScriptSerializer. Every method except GetAllService compares the
 * request's SessionId with Helper.Generate_N_Validate_Session for its LoginId before touching the
 * database. Every exception is caught inside the method and returned as a JSON array holding one
 * object with Status "error" and the exception message in StatusMsg, so callers must read the
 * Status field rather than expect a fault.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Data;
using System.Data.Common;
using gift2humanity;
using System.Net;
using System.Net.Sockets;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        /// <summary>
        /// Lists every service from Get_All_Service without any request fields or session check;
        /// requestData is not read. On success it returns a one-element array whose object holds
        /// responseData, the list of rows, and Status "success". An empty result set is reported as
        /// an error, not as an empty list.
        /// </summary>
        public string GetAllService(string requestData)
        {
            string s = "";
            // Info holds one dictionary per result row on success; the catch block reuses the same
            // list for the error entry.
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;            
            // MainRows wraps the single envelope object, so a successful response is a JSON array
            // of length one, matching the array shape of the error response.
            List<Dictionary<String, Object>> MainRows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> MainRow;
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {
             
                // Called with CommandType.StoredProcedure and no parameters; only the first table
                // of the returned DataSet is read.
                DataSet dsService = SqlHelper.ExecuteDataset(this.connString, CommandType.StoredProcedure, "Get_All_Service");

                DataTable dt = dsService.Tables[0];

                // The column checks below run only when rows exist. A result with zero rows goes
                // straight to the "No Records Found." error, whatever its columns.
                if (dt.Rows.Count > 0)
                {
                    // DataColumnCollection.Contains ignores case, but the copy loop below matches
                    // names with ==, which is case-sensitive. A column must be spelled exactly as
                    // compared there, or it passes this check and is still left out of the output.
                    if (!dt.Columns.Contains("ServiceId"))
                    {
                        throw new Exception("Service ID Missing");
                    }

                    if (!dt.Columns.Contains("ServiceName"))
                    {
                        throw new Exception("Service Name Missing");
                    }

                    if (!dt.Columns.Contains("ServiceNameGuj"))
                    {
                        throw new Exception("Service Name Gujarati Missing");
                    }

                    if (!dt.Columns.Contains("ServiceIcon"))
                    {
                        throw new Exception("ServiceIcon Missing");
                    }

                    if (!dt.Columns.Contains("Status"))
                    {
                        throw new Exception("Service Status Missing");
                    }

                    if (!dt.Columns.Contains("CreateDateTime"))
                    {
                        throw new Exception("Service CreateDateTime Missing");
                    }

                    // Builds one dictionary per row. Columns not named in the chain below are
                    // skipped, so extra columns the procedure returns never reach the client.
                    foreach (DataRow dr in dt.Rows)
                    {
                        row = new Dictionary<String, Object>();
                        // Iterates the same table as dt, so the column order of the result decides
                        // the key order in each serialized row.
                        foreach (DataColumn col in dsService.Tables[0].Columns)
                        {
                            if (Convert.ToString(col.ColumnName) == "ServiceId")
                            {
                                row.Add(col.ColumnName, dr[col]);
                            }                            
                            else if (Convert.ToString(col.ColumnName) == "ServiceName")
                            {
                                // HtmlDecode turns stored entities back into characters, for
                                // example "Food &amp; Water" becomes "Food & Water" before
                                // serialization.
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(dr[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "ServiceIcon")
                            {                             
                                // Builds the icon address by plain string concatenation with no
                                // separator added after sDomainName. With sDomainName "D/" and a
                                // stored value "x.png" the result is "D/Service_Icon/x.png". An
                                // empty or null icon still yields the folder path.
                                row.Add(col.ColumnName, (this.sDomainName + "Service_Icon/" + Convert.ToString(dr[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "ServiceNameGuj")
                            {                               
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(dr[col])));
                            }  
                            else if (Convert.ToString(col.ColumnName) == "CreateDateTime")
                            {
                                // Convert.ToString on a DateTime value formats it with the
                                // server's current culture, so the text format depends on the host
                                // settings. The decode then acts on that formatted string.
                                row.Add(col.ColumnName, WebUtility.HtmlDecode(Convert.ToString(dr[col])));
                            }
                            else if (Convert.ToString(col.ColumnName) == "Status")
                            {
                                // Status is passed through as its raw database value, so its JSON
                                // type follows the column's type.
                                row.Add(col.ColumnName, dr[col]);
                            }
                        }
                        Info.Add(row);
                    }
                    // Key order in the envelope is responseData first, then Status.
                    MainRow = new Dictionary<String, Object>();
                    MainRow.Add("responseData", Info);
                    MainRow.Add("Status", "success");
                    MainRows.Add(MainRow);
                    s = serializer.Serialize(MainRows);
                    s = s.Replace("\\u0026", "&");
                }
                else
                {
                    // Caught below and returned as the error envelope with StatusMsg "No Records
                    // Found.".
                    throw new Exception("No Records Found.");
                }
                
            }
            catch (Exception ex)
            {
                // The error shape is a single object with Status "error" and StatusMsg. It has no
                // responseData key.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                
                Info.Add(row);               
                // Info is not cleared here, so any rows already added before the failure are
                // serialized ahead of the error object.
                s = serializer.Serialize(Info);
            }

            // Applied to both paths. On the success path the escapes were already replaced, so
            // this only changes text still holding the letters u0026, such as output from the
            // error path.
            return s.Replace(@"u0026", "&");
        }

        /// <summary>
        /// Lists services from Service_Get for a logged-in caller. The request must carry LoginId
        /// and SessionId in its first row, and the session must match before the query runs. The
        /// output adds BannerDetails to each row and leaves names undecoded.
        /// </summary>
        public string GetAllServiceicon(string requestData)
        {
            string s = "";
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;
            List<Dictionary<String, Object>> MainRows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> MainRow;
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {
                // The request's first table must have at least one row. Only row 0 is read, so any
                // further rows are ignored.
                DataSet dsMain = convertJsonStringToDataSet(requestData);
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];


                    // Both LoginId and SessionId columns are required before the session
                    // comparison. A missing column fails with its own message.
                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }

                    string sLoginId = Convert.ToString(dtMain.Rows[0]["LoginId"]);

                    // String equality is exact and ordinal. The SessionId must equal, character
                    // for character, the value Helper.Generate_N_Validate_Session returns for this
                    // LoginId, or the request fails with "SessionId Is Invalid.".
                    if (Convert.ToString(dtMain.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(sLoginId))
                    {
                        // Uses SqlHelper's overload that takes a procedure name and an array of
                        // parameter values, passing the single value 0. No CommandType argument is
                        // given here.
                        DataSet dsService = SqlHelper.ExecuteDataset(this.connString, "Service_Get", new Object[] { 0});

                        DataTable dt = dsService.Tables[0];

                        // As in GetAllService, an empty result becomes the "No Records Found."
                        // error and the column checks apply only when rows exist.
                        if (dt.Rows.Count > 0)
                        {
                            // Checks use "ServiceID", which Contains matches regardless of case.
                            // The copy loop below matches the exact spelling "ServiceID", so a
                            // column spelled "ServiceId" passes this check but is not copied.
                            if (!dt.Columns.Contains("ServiceID"))
                            {
                                throw new Exception("Service ID Missing");
                            }

                            if (!dt.Columns.Contains("ServiceName"))
                            {
                                throw new Exception("Service Name Missing");
                            }

                            if (!dt.Columns.Contains("ServiceNameGuj"))
                            {
                                throw new Exception("Service Name Gujarati Missing");
                            }

                            if (!dt.Columns.Contains("ServiceIcon"))
                            {
                                throw new Exception("Service Icon Missing");
                            }
                            // BannerDetails is required here, unlike in GetAllService, so a
                            // procedure result without it fails the whole call.
                            if (!dt.Columns.Contains("BannerDetails"))
                            {
                                throw new Exception("BannerDetails is Missing");
                            }
                            if (!dt.Columns.Contains("Status"))
                            {
                                throw new Exception("Service Status Missing");
                            }

                            if (!dt.Columns.Contains("CreateDateTime"))
                            {
                                throw new Exception("Service CreateDateTime Missing");
                            }

                            foreach (DataRow dr in dt.Rows)
                            {
                                row = new Dictionary<String, Object>();
                                // Only the seven listed column names are copied into each row
                                // dictionary.
                                foreach (DataColumn col in dsService.Tables[0].Columns)
                                {
                                    if (Convert.ToString(col.ColumnName) == "ServiceID")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceName")
                                    {
                                        // Names are copied as stored, with no HtmlDecode, so
                                        // encoded entities reach the client unchanged in this
                                        // method.
                                        row.Add(col.ColumnName, Convert.ToString(dr[col]));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceNameGuj")
                                    {
                                        row.Add(col.ColumnName, Convert.ToString(dr[col]));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "BannerDetails")
                                    {
                                        // Rewrites banner text for the client: double quotes
                                        // become single quotes, line feeds become "#" and carriage
                                        // returns are dropped. For example, "Hi\r\nSay \"yes\""
                                        // becomes "Hi#Say 'yes'". Replacing \n before removing \r
                                        // turns a CRLF pair into a single "#".
                                        row.Add(col.ColumnName, Convert.ToString(dr[col]).Replace("\"", "'")
                                            .Replace("\n", "#").Replace("\r", ""));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceIcon")
                                    {
                                        // Same icon address rule as GetAllService: sDomainName,
                                        // then "Service_Icon/", then the stored file name.
                                        row.Add(col.ColumnName, (this.sDomainName + "Service_Icon/" + Convert.ToString(dr[col])));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "CreateDateTime")
                                    {
                                        // Converted with the current culture and not decoded.
                                        row.Add(col.ColumnName, Convert.ToString(dr[col]));
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Status")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                }
                                Info.Add(row);
                            }
                            // Same success envelope and single-element array as GetAllService.
                            MainRow = new Dictionary<String, Object>();
                            MainRow.Add("responseData", Info);
                            MainRow.Add("Status", "success");
                            MainRows.Add(MainRow);
                            s = serializer.Serialize(MainRows);
                            s = s.Replace("\\u0026", "&");
                        }
                        else
                        {
                            // Reached when the session is valid but Service_Get returns no rows.
                            throw new Exception("No Records Found.");
                        }
                    }
                    else
                    {
                        // The session check failed, so no database query was made.
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    // The request parsed to a first table with no rows.
                    throw new Exception("No Records Found.");
                }
            }
            catch (Exception ex)
            {
                // Same error shape as the other methods. Info is not cleared first.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());

                Info.Add(row);
                s = serializer.Serialize(Info);
            }

            // Same final substitution as GetAllService, applied to both success and error output.
            return s.Replace(@"u0026", "&");
        }

        /// <summary>
        /// Saves one service from the first request row through the Service_Save procedure. It
        /// reports success whenever no exception is raised. The procedure's return value and row
        /// count are not read.
        /// </summary>
        public string AddService(string requestData)
        {
            string s = "";
           
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {

                // Only row 0 of the first parsed table is used.
                DataSet dsMain = convertJsonStringToDataSet(requestData);
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];


                    // All five columns (ServiceID, ServiceName, ServiceNameGuj, LoginId,
                    // SessionId) are checked for presence before the session is validated, so a
                    // malformed request fails before any session lookup.
                    if (!dtMain.Columns.Contains("ServiceID"))
                    {
                        throw new Exception("Service ID Missing");
                    }

                    if (!dtMain.Columns.Contains("ServiceName"))
                    {
                        throw new Exception("Service Name Missing");
                    }
                    if (!dtMain.Columns.Contains("ServiceNameGuj"))
                    {
                        throw new Exception("Service Name Gujarati Missing");
                    }

                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }
                    // A session mismatch stops the call before any value is converted or any
                    // procedure runs.
                    if (Convert.ToString(dtMain.Rows[0]["SessionId"]) != Helper.Generate_N_Validate_Session(Convert.ToString(dtMain.Rows[0]["LoginId"])))
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }


                    string mServiceName = Convert.ToString(dtMain.Rows[0]["ServiceName"]);
                    string mServiceNameGuj = Convert.ToString(dtMain.Rows[0]["ServiceNameGuj"]);
                    // Convert.ToInt64 throws FormatException for non-numeric text and
                    // OverflowException beyond the Int64 range. Either one ends in the error
                    // envelope with that exception's message.
                    Int64 mServiceId = Convert.ToInt64(dtMain.Rows[0]["ServiceID"]);
                    
                   

                    // Names and values are handed to Set_SQL_Parameters as parallel arrays, so
                    // their positions must line up: index 0 is @ServiceId, 1 @ServiceName, 2
                    // @ServiceNameGuj.
                    string[] fld = new string[] { "@ServiceId", "@ServiceName", "@ServiceNameGuj"};
                    Object[] val = new Object[] { mServiceId, mServiceName, mServiceNameGuj};
                    List<SqlParameter> param = new List<SqlParameter>();
                    param = SqlHelper.Set_SQL_Parameters(fld, val);

                    // Runs with CommandType.StoredProcedure. The returned affected-row count is
                    // discarded.
                    SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "Service_Save", param.ToArray()); 
                    // The success object uses "Success" with a capital S in both Status and
                    // StatusMsg, while the list methods use lowercase "success". Clients comparing
                    // Status must allow for both.
                    row = new Dictionary<String, Object>();
                    row.Add("Status", "Success");
                    row.Add("StatusMsg", "Success");
                    Info.Add(row);
                    s = serializer.Serialize(Info);
                }
                else
                {
                    // Returned when the request's first table has no rows.
                    throw new Exception("Record Not Add.");
                }
            }
            catch (Exception ex)
            {
                // Error shape matches the other methods.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());

                Info.Add(row);
                s = serializer.Serialize(Info);
            }

            // Returned without any u0026 substitution, unlike the list methods.
            return s;
        }

        public string UpdateService(string requestData)
        {
            string s = "";
           
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {

                // Only row 0 of the first parsed table is used.
                DataSet dsMain = convertJsonStringToDataSet(requestData);
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];


                    // All five columns are checked before the session is validated.
                    if (!dtMain.Columns.Contains("ServiceID"))
                    {
                        throw new Exception("Service ID Missing");
                    }

                    if (!dtMain.Columns.Contains("ServiceName"))
                    {
                        throw new Exception("Service Name Missing");
                    }
                    if (!dtMain.Columns.Contains("ServiceNameGuj"))
                    {
                        throw new Exception("Service Name Gujarati Missing");
                    }

                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }
                    // Same exact string comparison against Helper.Generate_N_Validate_Session as
                    // AddService.
                    if (Convert.ToString(dtMain.Rows[0]["SessionId"]) != Helper.Generate_N_Validate_Session(Convert.ToString(dtMain.Rows[0]["LoginId"])))
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }


                    string mServiceName = Convert.ToString(dtMain.Rows[0]["ServiceName"]);
                    string mServiceNameGuj = Convert.ToString(dtMain.Rows[0]["ServiceNameGuj"]);
                    // A non-numeric or out-of-range ServiceID throws here and is returned as the
                    // error message.
                    Int64 mServiceId = Convert.ToInt64(dtMain.Rows[0]["ServiceID"]);
                    
                                                            
                    // Parallel arrays passed to Set_SQL_Parameters; positions must stay matched.
                    string[] fld = new string[] { "@ServiceId", "@ServiceName", "@ServiceNameGuj"};
                    Object[] val = new Object[] { mServiceId, mServiceName, mServiceNameGuj};
                    List<SqlParameter> param = new List<SqlParameter>();
                    param = SqlHelper.Set_SQL_Parameters(fld, val);

                    // The affected-row count is ignored, so success is reported even if the
                    // procedure changes nothing.
                    SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "Service_Save", param.ToArray());
                    row = new Dictionary<String, Object>();
                    // Capitalised "Success", as in AddService.
                    row.Add("Status", "Success");
                    row.Add("StatusMsg", "Success");
                    Info.Add(row);
                    s = serializer.Serialize(Info);
                }
                else
                {
                    // Returned when the request's first table has no rows.
                    throw new Exception("Record Not Updated.");
                }
            }
            catch (Exception ex)
            {
                // Error shape matches the other methods.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());

                Info.Add(row);
                s = serializer.Serialize(Info);
            }

            // Returned without u0026 substitution.
            return s;
        }
        /// <summary>
        /// Removes one service by id through Service_Delete after the session check. Only
        /// ServiceID, LoginId and SessionId are required; any other request columns are ignored.
        /// </summary>
        public string DeleteService(string requestData)
        {
            string s = "";
           
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {
                DataSet dsMain = convertJsonStringToDataSet(requestData);
                if (dsMain.Tables[0].Rows.Count > 0)
                {
                    DataTable dtMain = dsMain.Tables[0];

                    // Presence checks run before the session comparison, as in AddService.
                    if (!dtMain.Columns.Contains("ServiceID"))
                    {
                        throw new Exception("Service ID Missing");
                    }

                    if (!dtMain.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dtMain.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }
                    // Exact string comparison of the request SessionId with the value for its
                    // LoginId.
                    if (Convert.ToString(dtMain.Rows[0]["SessionId"]) != Helper.Generate_N_Validate_Session(Convert.ToString(dtMain.Rows[0]["LoginId"])))
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }

                    // Convert.ToInt64 throws on non-numeric or out-of-range text, ending in the
                    // error envelope.
                    Int64 mServiceId = Convert.ToInt64(dtMain.Rows[0]["ServiceID"]);
                    
                    // A single named parameter, so the arrays have one element each.
                    string[] fld = new string[] { "@ServiceId" };
                    Object[] val = new Object[] { mServiceId};
                    List<SqlParameter> param = new List<SqlParameter>();
                    param = SqlHelper.Set_SQL_Parameters(fld, val);

                    // The affected-row count is discarded, so deleting an id that matches nothing
                    // is still reported as "Success".
                    SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "Service_Delete", param.ToArray());
                    row = new Dictionary<String, Object>();
                    row.Add("Status", "Success");
                    row.Add("StatusMsg", "Success");
                    Info.Add(row);
                    s = serializer.Serialize(Info);
                }
                else
                {
                    // Returned when the request's first table has no rows.
                    throw new Exception("Record Not Delete.");
                }
            }
            catch (Exception ex)
            {
                // Error shape matches the other methods.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());

                Info.Add(row);
                s = serializer.Serialize(Info);
            }

            return s;
        }

        /// <summary>
        /// Builds a combined profile response. It first finds the login record for the request's
        /// MobileNo. It then lists users for the request's LoginId and ServiceId, and loads
        /// services, reference details and family details for the id in the first column of the
        /// mobile lookup. The four lists go out under responseData, ServiceDetails,
        /// ReferenceDetails and FamilyDetails in one success envelope.
        /// </summary>
        public string GetUserInfo_ServiceWise(string requestData)
        {
            string s = "";
            List<Dictionary<String, Object>> Info = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> row;
            List<Dictionary<String, Object>> MainRows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> MainRow;
            // ServiceRows, UserRefRows and FamilyDetailsRows each hold one dictionary per result
            // row and stay empty if their query returns nothing.
            List<Dictionary<String, Object>> ServiceRows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> ServiceRow;

            List<Dictionary<String, Object>> UserRefRows = new List<Dictionary<String, Object>>();
            Dictionary<String, Object> UserRefRow;
            Dictionary<String, Object> FamilyDetailsRow;

            List<Dictionary<String, Object>> FamilyDetailsRows = new List<Dictionary<String, Object>>();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
               
                    // There is no row-count check here. If the first table is empty, Rows[0] below
                    // throws IndexOutOfRangeException, which is caught and returned as the error
                    // message.
                    DataSet dsMain = convertJsonStringToDataSet(requestData);
                    DataTable dtreq = dsMain.Tables[0];

                    // All four columns (LoginId, SessionId, MobileNo, ServiceId) must be present
                    // before any value is read.
                    if (!dtreq.Columns.Contains("LoginId"))
                        {
                            throw new Exception("LoginId Is Missing");
                        }

                    if (!dtreq.Columns.Contains("SessionId"))
                        {
                            throw new Exception("SessionId Missing");
                        }

                    if (!dtreq.Columns.Contains("MobileNo"))
                        {
                            throw new Exception("MobileNo Missing");
                        }

                    if (!dtreq.Columns.Contains("ServiceId"))
                        {
                            throw new Exception("ServiceId Missing");
                        }

                    string mMobNo = Convert.ToString(dtreq.Rows[0]["MobileNo"]);
                    string mLoginId = Convert.ToString(dtreq.Rows[0]["LoginId"]);
                    // Kept as text here. It is converted to UInt64 only when the user query runs.
                    string mServiceId = Convert.ToString(dtreq.Rows[0]["ServiceId"]);


                // Exact string comparison with the value Helper.Generate_N_Validate_Session
                // returns for mLoginId. Nothing is queried unless it matches.
                if (Convert.ToString(dtreq.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(mLoginId))
                {
                    // Passes the mobile number as the only parameter value. Only the first table
                    // is used, and only its first row feeds the later queries.
                    DataSet dsUserInfo = SqlHelper.ExecuteDataset(this.connString, "SP_Get_LoginInfo_By_MobileNo", mMobNo);
                   
                    DataTable dt = dsUserInfo.Tables[0];
                    // If no login matches the mobile number, the call fails with "No Records
                    // Found." even though the session was valid.
                    if (dt.Rows.Count > 0)
                    {
                        // When the lookup has no LoginId column, this block and the one at the
                        // next LoginId check are both skipped, and the response is still "success"
                        // with four empty lists.
                        if (dt.Columns.Contains("LoginId"))
                        {
                            // Uses the LoginId and ServiceId from the request, not from the mobile
                            // lookup. Convert.ToUInt64 throws FormatException on non-numeric text
                            // and OverflowException on negative values such as "-1".
                            DataSet dsUser = SqlHelper.ExecuteDataset(this.connString, "SP_Get_AllUser_By_ServiceId", Convert.ToUInt64(mLoginId), Convert.ToUInt64(mServiceId));
                                                      
                            // An empty user result leaves responseData as an empty list rather
                            // than raising an error.
                            foreach (DataRow dr in dsUser.Tables[0].Rows)
                            {
                                row = new Dictionary<String, Object>();
                                foreach (DataColumn col in dsUser.Tables[0].Columns)
                                {
                                    // Column names are matched exactly as written, including the
                                    // spelling "RegistartionId", so the procedure's columns must
                                    // use the same spellings to appear in the output.
                                    if (Convert.ToString(col.ColumnName) == "RegistartionId")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "OrgName")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "OrgAddress1")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "OrgAddress2")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "OrgEstDate")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ContactPersonName")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Address1")
                                     {
                                         row.Add(col.ColumnName, dr[col]);
                                     }
                                    else if (Convert.ToString(col.ColumnName) == "Address2")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "State")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "City")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Pincode")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }

                                    else if (Convert.ToString(col.ColumnName) == "EmailId1")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmailId2")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ContactNO1")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ContactNO2")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "DateOfBirth")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Qualification")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Gender")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Age")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }

                                    else if (Convert.ToString(col.ColumnName) == "ServiceTypeId")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ReferenceByName")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ReferenceByAddress")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ReferenceByContactNo")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyContactPerson")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyContactNo")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyRelationship")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceName")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceNameGuj")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceId")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ShareMobileNo")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ShareEmailId")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ShareOtherContactDetail")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ShareMobileNoConfirm")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ShareOtherContactDetailConfirm")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "LoginId")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }                                  
                                    else if (Convert.ToString(col.ColumnName) == "MobileNo")
                                    {
                                        row.Add(col.ColumnName, dr[col]);
                                    }
                                }
                                // Each user row is added as soon as it is built, which is why the
                                // catch block clears Info.
                                Info.Add(row);
                            }

                        }                       

                        // Same condition as the user block above. The three detail queries below
                        // run only when the lookup returned a LoginId column.
                        if (dt.Columns.Contains("LoginId"))
                        {
                            // ItemArray[0] takes the first column of the first lookup row
                            // regardless of its name, so the lookup procedure's column order
                            // matters. That value must convert to UInt64, or the call fails with
                            // FormatException or OverflowException.
                            DataSet dsService = SqlHelper.ExecuteDataset(this.connString, "SP_Get_Service_By_LoginId", Convert.ToUInt64(dt.Rows[0].ItemArray[0]));  

                            // Copies only ServiceID, ServiceName, ServiceNameGuj and Status. Names
                            // are not HTML-decoded here.
                            foreach (DataRow dr in dsService.Tables[0].Rows)
                            {
                                ServiceRow = new Dictionary<String, Object>();
                                foreach (DataColumn col in dsService.Tables[0].Columns)
                                {
                                    if (Convert.ToString(col.ColumnName) == "ServiceID")
                                    {
                                        ServiceRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceName")
                                    {
                                        ServiceRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ServiceNameGuj")
                                    {
                                        ServiceRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Status")
                                    {
                                        ServiceRow.Add(col.ColumnName, dr[col]);
                                    }
                                }
                                ServiceRows.Add(ServiceRow);
                            }

                            // Uses the same first-column value as the service query.
                            DataSet dsUserRef = SqlHelper.ExecuteDataset(this.connString, "SP_User_ReferenceDetails_Get", Convert.ToUInt64(dt.Rows[0].ItemArray[0]));

                            foreach (DataRow dr in dsUserRef.Tables[0].Rows)
                            {
                                UserRefRow = new Dictionary<String, Object>();
                                foreach (DataColumn col in dsUserRef.Tables[0].Columns)
                                {
                                                                        
                                    // Seven reference columns are copied when present. Others are
                                    // dropped.
                                    if (Convert.ToString(col.ColumnName) == "ReferenceByName")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ReferenceByAddress")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "ReferenceByContactNo")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyConatactPerson")
                                    {
                                        // Matched exactly with the spelling
                                        // "EmergencyConatactPerson", which differs from the
                                        // "EmergencyContactPerson" key used in the user rows
                                        // above. The reference procedure's column must carry this
                                        // exact spelling to be included.
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyContactNo")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyAddress")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "EmergencyRelationship")
                                    {
                                        UserRefRow.Add(col.ColumnName, dr[col]);
                                    }
                                }
                                UserRefRows.Add(UserRefRow);
                            }

                            // Uses the same first-column value again. Each family row keeps only
                            // FamilyMemName and Relationship.
                            DataSet dsFamilyDetails = SqlHelper.ExecuteDataset(this.connString, "SP_User_FamilyDetails_Get", Convert.ToUInt64(dt.Rows[0].ItemArray[0]));

                            foreach (DataRow dr in dsFamilyDetails.Tables[0].Rows)
                            {
                                FamilyDetailsRow = new Dictionary<String, Object>();
                                foreach (DataColumn col in dsFamilyDetails.Tables[0].Columns)
                                {

                                    if (Convert.ToString(col.ColumnName) == "FamilyMemName")
                                    {
                                        FamilyDetailsRow.Add(col.ColumnName, dr[col]);
                                    }
                                    else if (Convert.ToString(col.ColumnName) == "Relationship")
                                    {
                                        FamilyDetailsRow.Add(col.ColumnName, dr[col]);
                                    }
                                }
                                FamilyDetailsRows.Add(FamilyDetailsRow);
                            }
                        }

                        // Key order in the envelope is responseData, ServiceDetails,
                        // ReferenceDetails, FamilyDetails, then Status "success".
                        MainRow = new Dictionary<String, Object>();
                        MainRow.Add("responseData", Info);
                        MainRow.Add("ServiceDetails", ServiceRows);
                        MainRow.Add("ReferenceDetails", UserRefRows);
                        MainRow.Add("FamilyDetails", FamilyDetailsRows);
                        MainRow.Add("Status", "success");
                        MainRows.Add(MainRow);
                        s = serializer.Serialize(MainRows);
                        s = s.Replace("\\u0026", "&");
                        
                                                                       
                    }
                    else
                    {
                        // The mobile lookup returned no rows.
                        throw new Exception("No Records Found.");
                    }
                }
                else
                {
                    // The session comparison failed before any database call.
                    throw new Exception("SessionId Is Invalid.");
                }
            }
            catch (Exception ex)
            {
                // Error object with Status "error" and the exception message.
                row = new Dictionary<String, Object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());

                // Clearing Info drops any user rows already collected, so the error response holds
                // only the error object.
                Info.Clear();
                Info.Add(row);
                s = serializer.Serialize(Info);
            }

            // Final substitution applied to both success and error output, as in the other list
            // methods.
            return s.Replace(@"u0026", "&");
        }
    }
}
