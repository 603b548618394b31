using gift2humanity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Script.Serialization;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        /// <summary>
        /// Returns the banners for one service as JSON after validating the caller's session. The
        /// first row of the request's first table must hold LoginId, SessionId and ServiceId, and
        /// every outcome, success or error, is returned as text rather than thrown.
        /// </summary>
        public string GetBannerServiceWise(string requestData)
        {
            string strResult = "";
            // resultparent collects one dictionary per banner on success, or the single error
            // dictionary in the catch block. responseList wraps the success payload in a
            // one-element array.
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            List<Dictionary<string, object>> responseList = new List<Dictionary<string, object>>();
            Dictionary<string, object> response;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // Only the first table and its first row are read. An empty table makes dt.Rows[0]
                // throw, which lands in the catch block and comes back as that exception's
                // message.
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                // Column checks run before any value is read, so a missing field produces a named
                // message instead of an ArgumentException from the row indexer.
                if (dt.Columns.Contains("LoginId") == false)
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (dt.Columns.Contains("SessionId") == false)
                {
                    throw new Exception("SessionId Missing");
                }
                if (dt.Columns.Contains("ServiceId") == false)
                {
                    throw new Exception("ServiceId Missing");
                }
                string serviceId = Convert.ToString(dt.Rows[0]["ServiceId"]);
                string loginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                // The session is valid only when the supplied SessionId equals the string
                // Helper.Generate_N_Validate_Session returns for this LoginId. Any mismatch falls
                // through to the else branch and its "SessionId Is Invalid." message.
                if (sessionId.ToString() == Helper.Generate_N_Validate_Session(loginId))
                {
                    // ServiceId is converted to Int64 here, so a non-numeric value such as "abc"
                    // throws a FormatException whose message is returned as StatusMsg.
                    DataSet dsBanner = SqlHelper.ExecuteDataset(connString, "SP_Banner_Get_By_ServiceId", Convert.ToInt64(serviceId));
                    DataTable dtBanner = dsBanner.Tables[0];
                    // An empty result is reported as the error "No Records Found." rather than as
                    // an empty responseData array.
                    if (dtBanner.Rows.Count > 0)
                    {
                        // These result columns are checked only when rows exist. Without the
                        // checks, the copy loop below would simply leave out a missing field.
                        if (dtBanner.Columns.Contains("BannerId") == false)
                        {
                            throw new Exception("BannerId Missing");
                        }
                        if (dtBanner.Columns.Contains("BannerImageName") == false)
                        {
                            throw new Exception("BannerImage Missing");
                        }
                        if (dtBanner.Columns.Contains("Status") == false)
                        {
                            throw new Exception("Banner Status Missing");
                        }
                        if (dtBanner.Columns.Contains("CreatedDateTime") == false)
                        {
                            throw new Exception("Banner CreatedDateTime Missing");
                        }

                        foreach (DataRow dr in dtBanner.Rows)
                        {
                            result = new Dictionary<string, object>();
                            // Columns are walked in the result set's own order and only the four
                            // named ones are copied, so any extra column returned by the procedure
                            // does not appear in the JSON.
                            foreach (DataColumn dc in dsBanner.Tables[0].Columns)
                            {
                                if (Convert.ToString(dc.ColumnName) == "BannerId")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "BannerImageName")
                                {
                                    // The stored file name is turned into a URL. For example, a
                                    // value of b1.jpg becomes sDomainName followed by
                                    // Service_Banner/b1.jpg.
                                    result.Add(dc.ColumnName, sDomainName + "Service_Banner/" + Convert.ToString(dr[dc]));
                                }
                                else if (Convert.ToString(dc.ColumnName) == "CreatedDateTime")
                                {
                                    // The date is sent as its Convert.ToString text, formatted by
                                    // the server's culture, instead of JavaScriptSerializer's own
                                    // Date(...) form.
                                    result.Add(dc.ColumnName, Convert.ToString(dr[dc]));
                                }
                                else if (Convert.ToString(dc.ColumnName) == "Status")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                            }

                            resultparent.Add(result);
                        }
                        // The success shape is an array holding one object with responseData and a
                        // lower-case Status "success". The error shape from the catch block has no
                        // responseData.
                        response = new Dictionary<string, object>();
                        response.Add("responseData", resultparent);
                        response.Add("Status", "success");
                        responseList.Add(response);
                        strResult = serializer.Serialize(responseList);
                        strResult = strResult.Replace("\\u0026", "&");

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
            catch (Exception e)
            {
                // Every exception from parsing, validation, conversion or the database ends here,
                // and only its Message text reaches the caller.
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            // Replaces any u0026 text still present in the returned string, which applies to the
            // error path as well as the success path.
            return (strResult.Replace("u0026", "&"));
        }

        /// <summary>
        /// Replaces a user's family member list. After the session and mobile-number checks, it
        /// deletes all stored members for the user and saves each row of the request's second
        /// table.
        /// </summary>
        public string AddUserFamilyDetails(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (dt.Columns.Contains("LoginId") == false)
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (dt.Columns.Contains("SessionId") == false)
                {
                    throw new Exception("SessionId Missing");
                }
                if (dt.Columns.Contains("MobileNo") == false)
                {
                    throw new Exception("MobileNo Missing");
                }
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                string MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                if (sessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // The mobile number must belong to the same login. The id from
                    // SP_Get_LoginId_By_MobileNo is compared as a string with LoginId, so a
                    // request with LoginId 42 and a number registered to login 17 fails with the
                    // same message as a bad session.
                    Int64 Id = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_MobileNo", MobileNo));
                    if (Convert.ToString(Id) != LoginId)
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                    // Family members come from the request's second table. A request with only one
                    // table makes Tables[1] throw, and an empty second table ends with "Record Not
                    // Add." before anything is deleted.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        DataTable dtInsert = ds.Tables[1];

                        // Both member columns are checked before the delete, so a malformed member
                        // table leaves the stored list unchanged.
                        if (dtInsert.Columns.Contains("MemName") == false)
                        {
                            throw new Exception("Family Member Name is Missing");
                        }
                        if (dtInsert.Columns.Contains("MemRelation") == false)
                        {
                            throw new Exception("Family Member Relationship is Missing");
                        }
                        // The delete runs before the inserts so that the saved list replaces the
                        // old one instead of adding to it.
                        SqlHelper.ExecuteNonQuery(connString, "SP_User_FamilyDetails_delete_By_Login", Id);
                        foreach (DataRow dr in dtInsert.Rows)
                        {
                            // ToString on a DBNull cell gives an empty string, so a member with a
                            // null name or relation is still passed to SP_User_FamilyDetails_Save.
                            SqlHelper.ExecuteNonQuery(connString, "SP_User_FamilyDetails_Save", Id, dr["MemName"].ToString(), dr["MemRelation"].ToString());
                        }

                        result = new Dictionary<string, object>();
                        // Write operations answer with a capitalised "Success" and no
                        // responseData, unlike the read methods, which use a lower-case "success".
                        result.Add("Status", "Success");
                        resultparent.Add(result);
                        strResult = serializer.Serialize(resultparent);
                    }
                    else
                    {
                        throw new Exception("Record Not Add.");
                    }
                }
                else
                {
                    throw new Exception("SessionId Is Invalid.");
                }
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return strResult;
        }

        /// <summary>
        /// Decodes a Base64 image from the request, stores it as a file in the application's
        /// event-images folder, and records the generated file name against EventId.
        /// </summary>
        public string EventImageUpload(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // Unlike GetBannerServiceWise, this method checks for an empty first table up
                // front and reports it as "Event Image Not Uploaded.".
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt.Columns.Contains("EventId") == false)
                    {
                        throw new Exception("EventId Missing");
                    }
                    if (dt.Columns.Contains("EventImage") == false)
                    {
                        throw new Exception("EventImage Is Missing");
                    }
                    if (dt.Columns.Contains("LoginId") == false)
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (dt.Columns.Contains("SessionId") == false)
                    {
                        throw new Exception("SessionId Missing");
                    }
                    // EventId is converted before the session is checked, so a non-numeric id
                    // fails with a conversion message even when the session is valid.
                    long EventId = Convert.ToInt64(dt.Rows[0]["EventId"]);
                    string EventImage = Convert.ToString(dt.Rows[0]["EventImage"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                    if (sessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {
                        string imgname = "";
                        byte[] imageBytes = null;
                        // Blank or whitespace-only image text is rejected. Other text that is not
                        // valid Base64 makes Convert.FromBase64String throw a FormatException,
                        // which is returned as StatusMsg.
                        if (EventImage.Trim().Length > 0)
                        {
                            imageBytes = Convert.FromBase64String(EventImage);
                            // GUID format "N" yields 32 hexadecimal digits without hyphens, so
                            // EventId 15 gives 15_ followed by those digits and .jpg. The GUID
                            // keeps names distinct across uploads for the same event, and .jpg is
                            // used whatever the decoded bytes contain.
                            string unique_id = System.Guid.NewGuid().ToString("N");
                            imgname = EventId.ToString() + "_" + unique_id + ".jpg";
                            // The file is written before SP_Event_Image_Upload stores its name, so
                            // this method records a name only after its write succeeded.
                            // EventImageGet later builds URLs for this same event-images path
                            // under sApiDomainName.
                            File.WriteAllBytes(HttpRuntime.AppDomainAppPath + "event-images/" + imgname, imageBytes);
                            SqlHelper.ExecuteNonQuery(connString, "SP_Event_Image_Upload", EventId, imgname);

                            result = new Dictionary<string, object>();
                            result.Add("Status", "Success");
                            resultparent.Add(result);
                            strResult = serializer.Serialize(resultparent);
                        }
                        else
                        {
                            throw new Exception("Event Image Not Uploaded.");
                        }
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("Event Image Not Uploaded.");
                }
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return strResult;
        }

        /// <summary>
        /// Deletes one event image record by EventImageId after validating the session. Only
        /// SP_Event_Image_Delete is called; this method performs no file operation.
        /// </summary>
        public string EventImageDelete(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt.Columns.Contains("EventImageId") == false)
                    {
                        throw new Exception("EventId Missing");
                    }
                    if (dt.Columns.Contains("LoginId") == false)
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (dt.Columns.Contains("SessionId") == false)
                    {
                        throw new Exception("SessionId Missing");
                    }
                    // EventImageId must convert to Int64. A DBNull value or text such as "x"
                    // throws, and the exception is returned through the catch block.
                    long EventImageId = Convert.ToInt64(dt.Rows[0]["EventImageId"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                    if (sessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {
                        // Success is reported whenever the procedure runs without an exception,
                        // including when no row matched the id, because no affected-row count is
                        // read.
                        SqlHelper.ExecuteNonQuery(connString, "SP_Event_Image_Delete", EventImageId);

                        result = new Dictionary<string, object>();
                        result.Add("Status", "Success");
                        resultparent.Add(result);
                        strResult = serializer.Serialize(resultparent);
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("Event Image Not Delete.");
                }
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return strResult;
        }

        /// <summary>
        /// Lists the images stored for one event, returning each as EventImageId, EventId and a
        /// full URL, behind the same LoginId/SessionId check as the other reads.
        /// </summary>
        public string EventImageGet(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            List<Dictionary<string, object>> responseList = new List<Dictionary<string, object>>();
            Dictionary<string, object> response;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (dt.Columns.Contains("LoginId") == false)
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (dt.Columns.Contains("SessionId") == false)
                {
                    throw new Exception("SessionId Missing");
                }
                if (dt.Columns.Contains("EventId") == false)
                {
                    throw new Exception("EventId Missing");
                }
                // EventId is parsed before the session is checked, so a malformed id reports a
                // conversion error rather than an invalid session.
                long EventId = Convert.ToInt64(dt.Rows[0]["EventId"]);
                string loginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                if (sessionId.ToString() == Helper.Generate_N_Validate_Session(loginId))
                {
                    DataSet dsImage = SqlHelper.ExecuteDataset(connString, "SP_Event_Image_Get", EventId);
                    DataTable dtImage = dsImage.Tables[0];
                    // An event with no stored images returns the error "No Records Found." instead
                    // of an empty list.
                    if (dtImage.Rows.Count > 0)
                    {
                        if (dtImage.Columns.Contains("EventImageId") == false)
                        {
                            throw new Exception("EventImageId Missing");
                        }
                        if (dtImage.Columns.Contains("EventId") == false)
                        {
                            throw new Exception("EventId Missing");
                        }
                        if (dtImage.Columns.Contains("EventImageName") == false)
                        {
                            throw new Exception("EventImageName Missing");
                        }
                        foreach (DataRow dr in dtImage.Rows)
                        {
                            result = new Dictionary<string, object>();
                            // Only the three named columns are copied, in the result set's column
                            // order; any other column from SP_Event_Image_Get is skipped.
                            foreach (DataColumn dc in dsImage.Tables[0].Columns)
                            {
                                if (Convert.ToString(dc.ColumnName) == "EventImageId")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "EventId")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "EventImageName")
                                {
                                    // The URL is sApiDomainName plus event-images/ plus the stored
                                    // name, matching the folder EventImageUpload writes to. A
                                    // stored name 15_ab.jpg becomes sApiDomainName followed by
                                    // event-images/15_ab.jpg.
                                    result.Add(dc.ColumnName, sApiDomainName + "event-images/" + Convert.ToString(dr[dc]));
                                }

                            }
                            resultparent.Add(result);
                        }
                        response = new Dictionary<string, object>();
                        response.Add("responseData", resultparent);
                        response.Add("Status", "success");
                        responseList.Add(response);
                        strResult = serializer.Serialize(responseList);
                        // Every backslash character is stripped from the serialized JSON, which
                        // also removes the backslash of any escape sequence the serializer wrote.
                        strResult = strResult.Replace("\\", "");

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
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return (strResult);
        }

        /// <summary>
        /// Returns every row of SP_Event_Image_All_Get across all events, in the same per-image
        /// shape and URL form as EventImageGet.
        /// </summary>
        public string EventImageAllGet(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            List<Dictionary<string, object>> responseList = new List<Dictionary<string, object>>();
            Dictionary<string, object> response;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet dsImage = SqlHelper.ExecuteDataset(connString, "SP_Event_Image_All_Get");
                DataTable dtImage = dsImage.Tables[0];
                // An empty table is reported as the error "No Records Found." rather than an empty
                // responseData.
                if (dtImage.Rows.Count > 0)
                {
                    if (dtImage.Columns.Contains("EventImageId") == false)
                    {
                        throw new Exception("EventImageId Missing");
                    }
                    if (dtImage.Columns.Contains("EventId") == false)
                    {
                        throw new Exception("EventId Missing");
                    }
                    if (dtImage.Columns.Contains("EventImageName") == false)
                    {
                        throw new Exception("EventImageName Missing");
                    }
                    foreach (DataRow dr in dtImage.Rows)
                    {
                        result = new Dictionary<string, object>();
                        foreach (DataColumn dc in dsImage.Tables[0].Columns)
                        {
                            if (Convert.ToString(dc.ColumnName) == "EventImageId")
                            {
                                result.Add(dc.ColumnName, dr[dc]);
                            }
                            else if (Convert.ToString(dc.ColumnName) == "EventId")
                            {
                                result.Add(dc.ColumnName, dr[dc]);
                            }
                            else if (Convert.ToString(dc.ColumnName) == "EventImageName")
                            {
                                result.Add(dc.ColumnName, sApiDomainName + "event-images/" + Convert.ToString(dr[dc]));
                            }

                        }
                        resultparent.Add(result);
                    }
                    response = new Dictionary<string, object>();
                    response.Add("responseData", resultparent);
                    response.Add("Status", "success");
                    // Unlike EventImageGet, the success object here also carries StatusMsg
                    // "success".
                    response.Add("StatusMsg", "success");
                    responseList.Add(response);
                    strResult = serializer.Serialize(responseList);
                    // As in EventImageGet, all backslashes are stripped from the serialized text.
                    strResult = strResult.Replace("\\", "");

                }
                else
                {
                    throw new Exception("No Records Found.");
                }

            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return (strResult);
        }

        /// <summary>
        /// Creates a policy record for a mobile number by passing one value from the request to
        /// SP_Add_User_Policy.
        /// </summary>
        public string AddUserPolicy(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                // The value is taken by position, ItemArray[0], not by column name, so whatever
                // column comes first in the converted table is used as the mobile number. An empty
                // table throws at Rows[0] and is returned as an error.
                string MobileNo = dt.Rows[0].ItemArray[0].ToString();
                SqlHelper.ExecuteNonQuery(connString, "SP_Add_User_Policy", MobileNo);

                result = new Dictionary<string, object>();
                result.Add("Status", "Success");
                result.Add("StatusMsg", "Success");
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return (strResult.Replace("u0026", "&"));
        }

        /// <summary>
        /// Returns the contact-sharing settings stored for a mobile number, but only when the
        /// session is valid and that number belongs to the requesting LoginId.
        /// </summary>
        public string GetUserPolicySetting(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            List<Dictionary<string, object>> responseList = new List<Dictionary<string, object>>();
            Dictionary<string, object> response;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (dt.Columns.Contains("LoginId") == false)
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (dt.Columns.Contains("SessionId") == false)
                {
                    throw new Exception("SessionId Missing");
                }
                if (dt.Columns.Contains("MobileNo") == false)
                {
                    throw new Exception("MobileNo Missing");
                }
                string MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                string loginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                // Both conditions share one error message. Because of &&,
                // SP_Get_LoginId_By_MobileNo runs only after the session matches. Its result is
                // compared as a string, so LoginId 42 against a number owned by login 17 fails.
                if (sessionId.ToString() == Helper.Generate_N_Validate_Session(loginId) && loginId == Convert.ToString(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_MobileNo", MobileNo)))
                {
                    DataSet dsPolicy = SqlHelper.ExecuteDataset(connString, "SP_User_Policy_Get", MobileNo);
                    DataTable dtPolicy = dsPolicy.Tables[0];
                    if (dtPolicy.Rows.Count > 0)
                    {
                        // All nine columns must be present in the result, including
                        // CreatedDateTime and UpdateDateTime, although the loop below copies only
                        // MobileNo and the six Share fields.
                        if (dtPolicy.Columns.Contains("MobileNo") == false)
                        {
                            throw new Exception("MobileNo Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareMobileNo") == false)
                        {
                            throw new Exception("ShareMobileNo Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareEmailId") == false)
                        {
                            throw new Exception("ShareEmailId Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareOtherContactDetail") == false)
                        {
                            throw new Exception("ShareOtherContactDetail Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareMobileNoConfirm") == false)
                        {
                            throw new Exception("ShareMobileNoConfirm Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareEmailIdConfirm") == false)
                        {
                            throw new Exception("ShareEmailIdConfirm Missing");
                        }
                        if (dtPolicy.Columns.Contains("ShareOtherContactDetailConfirm") == false)
                        {
                            throw new Exception("ShareOtherContactDetailConfirm Missing");
                        }
                        if (dtPolicy.Columns.Contains("CreatedDateTime") == false)
                        {
                            throw new Exception("CreatedDateTime Missing");
                        }
                        if (dtPolicy.Columns.Contains("UpdateDateTime") == false)
                        {
                            throw new Exception("UpdateDateTime Missing");
                        }
                        foreach (DataRow dr in dtPolicy.Rows)
                        {
                            result = new Dictionary<string, object>();
                            // The seven copied columns keep their raw values, so the share flags
                            // go out in whatever type the procedure returns.
                            foreach (DataColumn dc in dsPolicy.Tables[0].Columns)
                            {
                                if (Convert.ToString(dc.ColumnName) == "MobileNo")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareMobileNo")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareEmailId")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareOtherContactDetail")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareMobileNoConfirm")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareEmailIdConfirm")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                else if (Convert.ToString(dc.ColumnName) == "ShareOtherContactDetailConfirm")
                                {
                                    result.Add(dc.ColumnName, dr[dc]);
                                }
                                
                            }
                            resultparent.Add(result);
                        }
                        response = new Dictionary<string, object>();
                        response.Add("responseData", resultparent);
                        response.Add("Status", "success");
                        responseList.Add(response);
                        strResult = serializer.Serialize(responseList);
                        // The escaped ampersand is restored as in GetBannerServiceWise.
                        strResult = strResult.Replace("\\u0026", "&");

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
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return (strResult.Replace("u0026", "&"));
        }

        /// <summary>
        /// Updates the six share flags for a mobile number and stamps the change with the server's
        /// local time. It first checks the session and that the number belongs to LoginId.
        /// </summary>
        public string EditUserPolicySetting(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // An empty first table is reported as "User Policy Not Updated." before any field
                // is read.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    // All nine fields are required before any is converted, so a request missing
                    // any one gets that field's message and makes no database call.
                    if (dt.Columns.Contains("MobileNo") == false)
                    {
                        throw new Exception("MobileNo ID Missing");
                    }
                    if (dt.Columns.Contains("ShareMobileNo") == false)
                    {
                        throw new Exception("ShareMobileNo Missing");
                    }
                    if (dt.Columns.Contains("ShareEmailId") == false)
                    {
                        throw new Exception("ShareEmailId is Missing");
                    }
                    if (dt.Columns.Contains("ShareOtherContactDetail") == false)
                    {
                        throw new Exception("ShareOtherContactDetail is Missing");
                    }
                    if (dt.Columns.Contains("ShareMobileNoConfirm") == false)
                    {
                        throw new Exception("ShareMobileNoConfirm is Missing");
                    }
                    if (dt.Columns.Contains("ShareEmailIdConfirm") == false)
                    {
                        throw new Exception("ShareEmailIdConfirm is Missing");
                    }
                    if (dt.Columns.Contains("ShareOtherContactDetailConfirm") == false)
                    {
                        throw new Exception("ShareOtherContactDetailConfirm is Missing");
                    }
                    if (dt.Columns.Contains("LoginId") == false)
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (dt.Columns.Contains("SessionId") == false)
                    {
                        throw new Exception("SessionId Missing");
                    }
                    string MobileNo = Convert.ToString(dt.Rows[0]["MobileNo"]);
                    // Convert.ToBoolean accepts a real bool, a number (0 is false, anything else
                    // true) or the text true/false in any letter case. A string such as "1" or
                    // "yes" throws a FormatException, which becomes the error message.
                    bool ShareMobileNo = Convert.ToBoolean(dt.Rows[0]["ShareMobileNo"]);
                    bool ShareEmailId = Convert.ToBoolean(dt.Rows[0]["ShareEmailId"]);
                    bool ShareOtherContactDetail = Convert.ToBoolean(dt.Rows[0]["ShareOtherContactDetail"]);

                    bool ShareMobileNoConfirm = Convert.ToBoolean(dt.Rows[0]["ShareMobileNoConfirm"]);
                    bool ShareEmailIdConfirm = Convert.ToBoolean(dt.Rows[0]["ShareEmailIdConfirm"]);
                    bool ShareOtherContactDetailConfirm = Convert.ToBoolean(dt.Rows[0]["ShareOtherContactDetailConfirm"]);

                    // DateTime.Now reads the server's local clock, so UpdateDateTime is in the
                    // server's time zone rather than UTC or the caller's.
                    DateTime UpdateDateTime = System.DateTime.Now;
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                    // This uses the same combined session and mobile-owner check as
                    // GetUserPolicySetting, with the owner lookup run only when the session
                    // matches.
                    if (sessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId) && LoginId == Convert.ToString(SqlHelper.ExecuteScalar(connString, "SP_Get_LoginId_By_MobileNo", MobileNo)))
                    {
                        // Values are passed by position with no names attached, so their order
                        // must stay MobileNo, the three share flags, the three confirm flags, then
                        // UpdateDateTime to line up with the procedure.
                        SqlHelper.ExecuteNonQuery(connString, "SP_User_Policy_Edit", MobileNo, ShareMobileNo, ShareEmailId, ShareOtherContactDetail,
                           ShareMobileNoConfirm, ShareEmailIdConfirm, ShareOtherContactDetailConfirm, UpdateDateTime);

                        result = new Dictionary<string, object>();
                        result.Add("Status", "Success");
                        result.Add("StatusMsg", "Success");
                        resultparent.Add(result);
                        strResult = serializer.Serialize(resultparent);
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("User Policy Not Updated.");
                }
            }
            catch (Exception e)
            {
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return strResult;
        }

        /// <summary>
        /// Registers a donor for a service after validating the session, and refuses a second
        /// registration for the same RegistartionId and ServiceId pair.
        /// </summary>
        public string Add_Donor_Save(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> resultparent = new List<Dictionary<string, object>>();
            Dictionary<string, object> result;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // An empty first table gives "Donor Not Successfully." before any field is
                // checked.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (dt.Columns.Contains("RegistartionId") == false)
                    {
                        throw new Exception("RegistartionId ID Missing");
                    }
                    if (dt.Columns.Contains("ServiceId") == false)
                    {
                        throw new Exception("ServiceId ID Missing");
                    }
                    if (dt.Columns.Contains("Weight") == false)
                    {
                        throw new Exception("Weight Missing");
                    }
                    if (dt.Columns.Contains("BloodGroup") == false)
                    {
                        throw new Exception("BloodGroup Missing");
                    }
                    if (dt.Columns.Contains("LoginId") == false)
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (dt.Columns.Contains("SessionId") == false)
                    {
                        throw new Exception("SessionId Missing");
                    }
                    long RegistartionId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    long ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);
                    // A numeric Weight such as 62.5 is converted to decimal. A string is parsed
                    // under the server's current culture and throws if it is not a number there.
                    Decimal Weight = Convert.ToDecimal(dt.Rows[0]["Weight"]);
                    string BloodGroup = Convert.ToString(dt.Rows[0]["BloodGroup"]);

                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                    string sessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                    if (sessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {
                        string[] paramName;
                        object[] paramValue;
                        // The names and values arrays are built in matching order, so
                        // @RegistartionId goes with RegistartionId and @ServiceId with ServiceId.
                        // Adding a parameter means extending both arrays at the same position.
                        paramName = new[] { "@RegistartionId", "@ServiceId" };
                        paramValue = new object[] { RegistartionId, ServiceId };

                        List<SqlParameter> listparam = new List<SqlParameter>();
                        listparam = SqlHelper.Set_SQL_Parameters(paramName, paramValue);

                        // The duplicate check runs before Donor_Save. Any count above zero, for
                        // example 1 for an existing registration, stops with "Donor Already
                        // Registered." and nothing is saved.
                        long donorCount = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_check_Donor_Service_Duplicate", listparam.ToArray()));
                        if (donorCount > 0)
                        {
                            throw new Exception("Donor Already Registered.");
                        }

                        string[] paramName1;
                        object[] paramValue1;
                        // The save uses the same two keys plus Weight and BloodGroup. Because
                        // these parameters are named, their order here only has to match the
                        // values array.
                        paramName1 = new[] { "@RegistartionId", "@ServiceId", "@Weight", "@BloodGroup" };
                        paramValue1 = new object[] { RegistartionId, ServiceId, Weight, BloodGroup };

                        List<SqlParameter> listparam1 = new List<SqlParameter>();
                        listparam1 = SqlHelper.Set_SQL_Parameters(paramName1, paramValue1);
                        // Donor_Save is run through ExecuteScalar, but its returned value is not
                        // read; success is reported whenever no exception is raised.
                        SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Donor_Save", listparam1.ToArray());

                        result = new Dictionary<string, object>();
                        result.Add("Status", "Success");
                        result.Add("StatusMsg", "Success");
                        resultparent.Add(result);
                        strResult = serializer.Serialize(resultparent);
                    }
                    else
                    {
                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("Donor Not Successfully.");
                }
            }
            catch (Exception e)
            {
                // Errors from the duplicate check, the save, or any field conversion all reach the
                // caller only as this StatusMsg text.
                result = new Dictionary<string, object>();
                result.Add("Status", "error");
                result.Add("StatusMsg", e.Message.ToString());
                resultparent.Add(result);
                strResult = serializer.Serialize(resultparent);
            }
            return strResult;
        }
    }

}
