/*
 * Answers JSON requests about donors, blood requests, volunteer or coordinator roles and service
 * videos, and every method returns a JSON string instead of throwing. Each method follows the same
 * path. convertJsonStringToDataSet turns the request body into a one-row table, and the required
 * columns are checked. The SessionId is then compared with
 * Helper.Generate_N_Validate_Session(LoginId), and only after that does a stored procedure run
 * through SqlHelper with connString. Query methods wrap their rows as [{responseData: [...],
 * Status: "success"}]. Every exception, including the deliberate ones for missing fields, bad
 * sessions or empty results, becomes [{Status: "error", StatusMsg: message}].
 */
using gift2humanity;

using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;
using System.Xml;
using System.Runtime.Serialization.Json;
using System.Configuration;
using Newtonsoft.Json;
using System.Web.Script.Serialization;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        #region Public Interface


        #region Donor

        /// <summary>
        /// Lists the donors of one service. The request needs LoginId, SessionId and ServiceId, and
        /// ServiceId must convert to Int64, otherwise the conversion's exception message comes back
        /// as StatusMsg. An empty result is reported as the error "No Records Found." rather than
        /// as an empty responseData list.
        /// </summary>
        public string Total_Donor_By_ServiceId(string requestData)
        {
            string strResult = "";
            // Holds one dictionary per donor row; the catch block reuses this same list to carry
            // its single error entry.
            List<Dictionary<string, object>> lstDonorList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictDonorList = new Dictionary<string, object>();
            List<Dictionary<string, object>> lstResponse = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictResponse = new Dictionary<string, object>();
            // JavaScriptSerializer has a default maximum output length, so an oversized result
            // makes Serialize throw, and that lands in the catch block like any other failure.
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // An empty request object leaves no table, so Tables[0] fails here. A table
                // without rows passes the column checks, but then Rows[0] throws. Both index
                // errors are returned through the catch block.
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dt.Columns.Contains("ServiceId"))
                {
                    throw new Exception("ServiceId Missing");
                }
                // Every value is read from the first row only; a flat request object produces
                // exactly one row.
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string SessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                Int64 ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);

                // A session is valid only when the client sends exactly the lowercase SHA-512 hex
                // token derived from its LoginId. The string comparison is case-sensitive, so the
                // same token in uppercase fails.
                if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // ServiceId is the only value handed to the procedure call, and only the first
                    // table of the returned DataSet is read.
                    DataTable dtResult = SqlHelper.ExecuteDataset(connString, "SP_Get_TotalDonor_By_ServiceId", new object[] { ServiceId }).Tables[0];

                    if (dtResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            dictDonorList = new Dictionary<string, object>();
                            // Every field is stored through ToString, so a DBNull becomes an empty
                            // string and a date becomes its server-culture text. A column missing
                            // from the procedure result throws, which turns the whole reply into
                            // an error.
                            dictDonorList.Add("RegistartionId", dr["RegistartionId"].ToString());
                            dictDonorList.Add("ContactPersonName", dr["ContactPersonName"].ToString());
                            dictDonorList.Add("ContactNO1", dr["ContactNO1"].ToString());
                            dictDonorList.Add("DateOfBirth", dr["DateOfBirth"].ToString());
                            dictDonorList.Add("State", dr["State"].ToString());
                            dictDonorList.Add("City", dr["City"].ToString());
                            dictDonorList.Add("ServiceId", dr["ServiceId"].ToString());
                            dictDonorList.Add("Weight", dr["Weight"].ToString());
                            dictDonorList.Add("Gender", dr["Gender"].ToString());
                            dictDonorList.Add("BloodGroup", dr["BloodGroup"].ToString());
                            // This row-level Status comes from the database and is separate from
                            // the reply-level "success" or "error" Status added around the list.
                            dictDonorList.Add("Status", dr["Status"].ToString());

                            lstDonorList.Add(dictDonorList);

                        }
                        // The success reply wraps the rows once more: a one-element array whose
                        // object holds responseData and Status.
                        dictResponse = new Dictionary<string, object>();
                        dictResponse.Add("responseData", lstDonorList);
                        dictResponse.Add("Status", "success");
                        lstResponse.Add(dictResponse);
                        strResult = serializer.Serialize(lstResponse);
                        strResult = strResult.Replace("\\u0026", "&");
                    }

                    else
                    {
                        // Thrown on purpose so that an empty result travels the same error path as
                        // a failure.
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
                // Error replies are a flat array holding one Status/StatusMsg object, unlike the
                // nested success shape, so clients must read Status before looking for
                // responseData.
                dictDonorList = new Dictionary<string, object>();
                dictDonorList.Add("Status", "error");
                dictDonorList.Add("StatusMsg", ex.Message.ToString());
                lstDonorList.Add(dictDonorList);
                strResult = serializer.Serialize(lstDonorList);

            }

            // This replacement runs on both the success and the error path and turns every
            // remaining "u0026" text in the output into &.
            return strResult.Replace("u0026", "&");
        }

        /// <summary>
        /// Returns the rows for one registration within a service, with the same fields and reply
        /// shapes as Total_Donor_By_ServiceId. It also needs RegistartionId, spelled that way in
        /// both the request and the result columns.
        /// </summary>
        public string Get_Donor_Details(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstDonorList = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictDonorList = new Dictionary<string, object>();
            List<Dictionary<string, object>> lstResponse = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictResponse = new Dictionary<string, object>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();

            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dt.Columns.Contains("ServiceId"))
                {
                    throw new Exception("ServiceId Missing");
                }

                // The checks run in order, so a request missing several fields reports only the
                // first one absent.
                if (!dt.Columns.Contains("RegistartionId"))
                {
                    throw new Exception("RegistartionId Missing");
                }

                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string SessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                Int64 ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);
                Int64 RegistartionId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);

                if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // RegistartionId comes before ServiceId in the value array, and this array
                    // order is the order in which SqlHelper receives the values.
                    DataTable dtResult = SqlHelper.ExecuteDataset(connString, "SP_Get_Donor_Details", new object[] { RegistartionId, ServiceId }).Tables[0];

                    if (dtResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            dictDonorList = new Dictionary<string, object>();
                            dictDonorList.Add("RegistartionId", dr["RegistartionId"].ToString());
                            dictDonorList.Add("ContactPersonName", dr["ContactPersonName"].ToString());
                            dictDonorList.Add("ContactNO1", dr["ContactNO1"].ToString());
                            dictDonorList.Add("DateOfBirth", dr["DateOfBirth"].ToString());
                            dictDonorList.Add("State", dr["State"].ToString());
                            dictDonorList.Add("City", dr["City"].ToString());
                            dictDonorList.Add("ServiceId", dr["ServiceId"].ToString());
                            dictDonorList.Add("Weight", dr["Weight"].ToString());
                            dictDonorList.Add("Gender", dr["Gender"].ToString());
                            dictDonorList.Add("BloodGroup", dr["BloodGroup"].ToString());
                            dictDonorList.Add("Status", dr["Status"].ToString());


                            lstDonorList.Add(dictDonorList);

                        }
                        dictResponse = new Dictionary<string, object>();
                        dictResponse.Add("responseData", lstDonorList);
                        dictResponse.Add("Status", "success");
                        lstResponse.Add(dictResponse);
                        strResult = serializer.Serialize(lstResponse);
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



            catch (Exception ex)
            {
                dictDonorList = new Dictionary<string, object>();
                dictDonorList.Add("Status", "error");
                dictDonorList.Add("StatusMsg", ex.Message.ToString());
                lstDonorList.Add(dictDonorList);
                strResult = serializer.Serialize(lstDonorList);

            }

            return strResult.Replace("u0026", "&");
        }

        #endregion
        #region Blood Requst
        /// <summary>
        /// Saves a blood request through Blood_Request_Save after the session check and answers
        /// with Status and StatusMsg of "Success", capitalised unlike the query methods. It
        /// requires BloodRequestId, RegistartionId, ServiceId, Remarks, LoginId and SessionId.
        /// </summary>
        public string Add_Blood_Request_Save(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstBloodRequest = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictBloodRequest = new Dictionary<string, object>();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                // Row presence is tested before any column is read, so a table without rows gets
                // the message at the end of this method instead of an index error.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    if (!dt.Columns.Contains("BloodRequestId"))
                    {
                        throw new Exception("BloodRequestId ID Missing");
                    }
                    if (!dt.Columns.Contains("RegistartionId"))
                    {
                        throw new Exception("RegistartionId ID Missing");
                    }
                    if (!dt.Columns.Contains("ServiceId"))
                    {
                        throw new Exception("ServiceId ID Missing");
                    }
                    if (!dt.Columns.Contains("Remarks"))
                    {
                        throw new Exception("Remarks Missing");
                    }
                    if (!dt.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dt.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }



                    // Convert.ToInt64 parses the request text, for example "42" becomes 42.
                    // Non-numeric or empty text throws FormatException, a value beyond Int64 range
                    // throws OverflowException, and either message is returned as StatusMsg.
                    Int64 BloodRequestId = Convert.ToInt64(dt.Rows[0]["BloodRequestId"]);
                    Int64 RegistrationId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    Int64 ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);
                    // Remarks is accepted as any text, including an empty one, without further
                    // validation.
                    string Remarks = Convert.ToString(dt.Rows[0]["Remarks"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);



                    if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        // Names and values are built index for index, so a new parameter must go
                        // at the same position in both arrays.
                        string[] paramname = { "@BloodRequestId","@RegistrationId", "@ServiceId", "@Remarks" };
                        object[] paramvalue = { BloodRequestId, RegistrationId, ServiceId, Remarks };
                        List<SqlParameter> Prmtr = new List<SqlParameter>();
                        Prmtr = SqlHelper.Set_SQL_Parameters(paramname, paramvalue);
                        // The scalar result is discarded, so success means only that the call
                        // returned without an exception.
                        SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Blood_Request_Save", Prmtr.ToArray());



                        dictBloodRequest = new Dictionary<string, object>();
                        dictBloodRequest.Add("Status", "Success");
                        dictBloodRequest.Add("StatusMsg", "Success");
                        lstBloodRequest.Add(dictBloodRequest);
                        strResult = serializer.Serialize(lstBloodRequest);
                    }

                    else
                    {

                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    // Reached when the request table has no row.
                    throw new Exception("Blood Request Not Successfully.");
                }
            }
            catch (Exception ex)
            {
                dictBloodRequest = new Dictionary<string, object>();
                dictBloodRequest.Add("Status", "error");
                dictBloodRequest.Add("StatusMsg", ex.Message.ToString());
                lstBloodRequest.Add(dictBloodRequest);
                strResult = serializer.Serialize(lstBloodRequest);
            }

            return strResult;
        }

        /// <summary>
        /// Lists the blood requests of one service together with the requester's name and contact
        /// number, using the same validation, session check and reply shapes as the donor list.
        /// </summary>
        public string Total_Blood_Request_ServiceId(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstBloodRequest = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictBloodRequest = new Dictionary<string, object>();
            List<Dictionary<string, object>> lstResponse = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictResponse = new Dictionary<string, object>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dt.Columns.Contains("ServiceId"))
                {
                    throw new Exception("ServiceId Missing");
                }
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string SessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                Int64 ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);

                if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    DataTable dtResult = SqlHelper.ExecuteDataset(connString, "SP_Get_TotalBloodRequest_By_ServiceId", new object[] { ServiceId }).Tables[0];

                    if (dtResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            dictBloodRequest = new Dictionary<string, object>();
                            dictBloodRequest.Add("BloodRequestId", dr["BloodRequestId"].ToString());
                            // The JSON key is RegistrationId while the column read is
                            // RegistartionId, so the spelling changes between the database and the
                            // reply.
                            dictBloodRequest.Add("RegistrationId", dr["RegistartionId"].ToString());
                            dictBloodRequest.Add("ServiceId", dr["ServiceId"].ToString());
                            dictBloodRequest.Add("ContactPersonName", dr["ContactPersonName"].ToString());
                            dictBloodRequest.Add("ContactNO1", dr["ContactNO1"].ToString());
                            dictBloodRequest.Add("Remarks", dr["Remarks"].ToString());
                            // CreatedDateTime goes out as its ToString text, so its format follows
                            // the server's culture.
                            dictBloodRequest.Add("CreatedDateTime", dr["CreatedDateTime"].ToString());
                            lstBloodRequest.Add(dictBloodRequest);

                        }
                        dictResponse = new Dictionary<string, object>();
                        dictResponse.Add("responseData", lstBloodRequest);
                        dictResponse.Add("Status", "success");
                        lstResponse.Add(dictResponse);
                        strResult = serializer.Serialize(lstResponse);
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



            catch (Exception ex)
            {
                dictBloodRequest = new Dictionary<string, object>();
                dictBloodRequest.Add("Status", "error");
                dictBloodRequest.Add("StatusMsg", ex.Message.ToString());
                lstBloodRequest.Add(dictBloodRequest);
                strResult = serializer.Serialize(lstBloodRequest);

            }

            return strResult.Replace("u0026", "&");
        }
        /// <summary>
        /// Deletes one blood request, identified by BloodRequestId and RegistartionId, after the
        /// session check; ServiceId is not required. It gives the same "Success" reply as the save
        /// method, or a Status "error" reply.
        /// </summary>
        public string Delete_Blood_Request(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstBloodRequest = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictBloodRequest = new Dictionary<string, object>();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];

                    if (!dt.Columns.Contains("BloodRequestId"))
                    {
                        throw new Exception("BloodRequestId ID Missing");
                    }
                    if (!dt.Columns.Contains("RegistartionId"))
                    {
                        throw new Exception("RegistartionId ID Missing");
                    }
                    if (!dt.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dt.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }
                    Int64 BloodRequestId = Convert.ToInt64(dt.Rows[0]["BloodRequestId"]);
                    Int64 RegistrationId = Convert.ToInt64(dt.Rows[0]["RegistartionId"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);


                    if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        string[] paramname = { "@BloodRequestId", "@RegistrationId" };
                        object[] paramvalue = { BloodRequestId, RegistrationId };
                        List<SqlParameter> Prmtr = new List<SqlParameter>();
                        Prmtr = SqlHelper.Set_SQL_Parameters(paramname, paramvalue);
                        // Success here means only that the call returned without an exception; the
                        // procedure's result value is not read.
                        SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Blood_Request_Delete_By_BloodRequestId", Prmtr.ToArray());



                        dictBloodRequest = new Dictionary<string, object>();
                        dictBloodRequest.Add("Status", "Success");
                        dictBloodRequest.Add("StatusMsg", "Success");
                        lstBloodRequest.Add(dictBloodRequest);
                        strResult = serializer.Serialize(lstBloodRequest);
                    }

                    else
                    {

                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    // Reached when the request table has no row.
                    throw new Exception("Blood Request Not Deleted.");
                }
            }



            catch (Exception ex)
            {
                dictBloodRequest = new Dictionary<string, object>();
                dictBloodRequest.Add("Status", "error");
                dictBloodRequest.Add("StatusMsg", ex.Message.ToString());
                lstBloodRequest.Add(dictBloodRequest);
                strResult = serializer.Serialize(lstBloodRequest);

            }

            return strResult;
        }
        #endregion


        #region Volunteer & Coordinator
        public string Add_Volunteer_Coordinator_Save(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstVolunteer = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictVolunteer = new Dictionary<string, object>();

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dt = ds.Tables[0];
                    if (!dt.Columns.Contains("LoginId"))
                    {
                        throw new Exception("LoginId Is Missing");
                    }
                    if (!dt.Columns.Contains("SessionId"))
                    {
                        throw new Exception("SessionId Missing");
                    }
                    if (!dt.Columns.Contains("ServiceId"))
                    {
                        throw new Exception("ServiceId  Missing");
                    }
                    if (!dt.Columns.Contains("IsVolunteer"))
                    {
                        throw new Exception("IsVolunteer Missing");
                    }
                    if (!dt.Columns.Contains("IsCoordinator"))
                    {
                        throw new Exception("IsCoordinator ID Missing");
                    }

                    // Only the exact text "1" counts as true: "1" gives true, while "0", "true" or
                    // "yes" give false.
                    Boolean IsVolunteer = Convert.ToString(dt.Rows[0]["IsVolunteer"]) == "1" ? true : false;
                    Boolean IsCoordinator = Convert.ToString(dt.Rows[0]["IsCoordinator"]) == "1" ? true : false;
                    Int64 ServiceId = Convert.ToInt64(dt.Rows[0]["ServiceId"]);
                    string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);



                    if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                    {

                        string[] paramname = { "@LoginId", "@ServiceId", "@IsVolunteer", "@IsCoordinator" };
                        // Convert.ToInt64(LoginId) runs after the session check. A non-numeric
                        // LoginId with a matching token therefore fails here and returns the
                        // FormatException message.
                        object[] paramvalue = { Convert.ToInt64(LoginId), ServiceId, IsVolunteer, IsCoordinator };
                        List<SqlParameter> Prmtr = new List<SqlParameter>();
                        Prmtr = SqlHelper.Set_SQL_Parameters(paramname, paramvalue);
                        SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "volunteer_coordinator_Save", Prmtr.ToArray());



                        dictVolunteer = new Dictionary<string, object>();
                        dictVolunteer.Add("Status", "Success");
                        dictVolunteer.Add("StatusMsg", "Success");
                        lstVolunteer.Add(dictVolunteer);
                        strResult = serializer.Serialize(lstVolunteer);
                    }

                    else
                    {

                        throw new Exception("SessionId Is Invalid.");
                    }
                }
                else
                {
                    throw new Exception("volunteer or coordinator Not Successfully.");
                }
            }
            catch (Exception ex)
            {
                dictVolunteer = new Dictionary<string, object>();
                dictVolunteer.Add("Status", "error");
                dictVolunteer.Add("StatusMsg", ex.Message.ToString());
                lstVolunteer.Add(dictVolunteer);
                strResult = serializer.Serialize(lstVolunteer);
            }

            return strResult;
        }

        /// <summary>
        /// Reads the volunteer and coordinator flags of the calling LoginId for one service. Both
        /// ids must convert to Int64 inside the procedure call, otherwise the conversion error
        /// becomes the reply.
        /// </summary>
        public string Get_Volunteer_Coordinator(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstVolunteer = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictVolunteer = new Dictionary<string, object>();
            List<Dictionary<string, object>> lstResponse = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictResponse = new Dictionary<string, object>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dt.Columns.Contains("ServiceId"))
                {
                    throw new Exception("ServiceId Missing");
                }
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);
                string SessionId = Convert.ToString(dt.Rows[0]["SessionId"]);
                // ServiceId stays a string here and is converted only when it is passed to the
                // procedure.
                string ServiceId = Convert.ToString(dt.Rows[0]["ServiceId"]);

                if (SessionId.ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    // LoginId is placed before ServiceId in the value array.
                    DataTable dtResult = SqlHelper.ExecuteDataset(connString, "SP_Get_Volunteer_Coordinator_Details_Get", new object[] { Convert.ToInt64(LoginId), Convert.ToInt64(ServiceId) }).Tables[0];

                    if (dtResult.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            dictVolunteer = new Dictionary<string, object>();
                            // Only four named columns are copied, and their values keep their
                            // database types instead of being turned into strings. A column absent
                            // from the result is simply left out of each row's object.
                            foreach (DataColumn dc in dtResult.Columns)
                            {
                                // DataTable column names are unique, so each key is added at most
                                // once per row and Add cannot hit a duplicate.
                                if (Convert.ToString(dc.ColumnName) == "LoginId")
                                {
                                    dictVolunteer.Add(dc.ColumnName, dr[dc]);
                                }
                                if (Convert.ToString(dc.ColumnName) == "ServiceId")
                                {
                                    dictVolunteer.Add(dc.ColumnName, dr[dc]);
                                }
                                if (Convert.ToString(dc.ColumnName) == "IsVolunteer")
                                {
                                    dictVolunteer.Add(dc.ColumnName, dr[dc]);
                                }
                                if (Convert.ToString(dc.ColumnName) == "IsCoordinator")
                                {
                                    dictVolunteer.Add(dc.ColumnName, dr[dc]);
                                }
                            }

        lstVolunteer.Add(dictVolunteer);

                        }
                        dictResponse = new Dictionary<string, object>();
                        dictResponse.Add("responseData", lstVolunteer);
                        dictResponse.Add("Status", "success");
                        lstResponse.Add(dictResponse);
                        strResult = serializer.Serialize(lstResponse);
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



            catch (Exception ex)
            {
                dictVolunteer = new Dictionary<string, object>();
                dictVolunteer.Add("Status", "error");
                dictVolunteer.Add("StatusMsg", ex.Message.ToString());
                lstVolunteer.Add(dictVolunteer);
                strResult = serializer.Serialize(lstVolunteer);

            }

            return strResult.Replace("u0026", "&");
        }
        #endregion

        #region Videos(User Side)
       
        /// <summary>
        /// Lists the videos of one service. Unlike the other query methods, it checks that the
        /// result has VideoId, videolink, Status and CreatedDateTime columns, and it does so only
        /// after at least one row came back.
        /// </summary>
        public string GetVideoServiceWise(string requestData)
        {
            string strResult = "";
            List<Dictionary<string, object>> lstVideo = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictVideo = new Dictionary<string, object>();
            List<Dictionary<string, object>> lstResponse = new List<Dictionary<string, object>>();
            Dictionary<string, object> dictResponse = new Dictionary<string, object>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                DataSet ds = convertJsonStringToDataSet(requestData);
                DataTable dt = ds.Tables[0];
                if (!dt.Columns.Contains("LoginId"))
                {
                    throw new Exception("LoginId Is Missing");
                }
                if (!dt.Columns.Contains("SessionId"))
                {
                    throw new Exception("SessionId Missing");
                }
                if (!dt.Columns.Contains("ServiceId"))
                {
                    throw new Exception("ServiceId Missing");
                }
                string ServiceId = Convert.ToString(dt.Rows[0]["ServiceId"]);
                string LoginId = Convert.ToString(dt.Rows[0]["LoginId"]);

                if (Convert.ToString(dt.Rows[0]["SessionId"]).ToString() == Helper.Generate_N_Validate_Session(LoginId))
                {
                    DataSet dsResult = SqlHelper.ExecuteDataset(connString, "SP_Video_Get_By_ServiceId", new object[] { Convert.ToInt64(ServiceId) });
                    DataTable dtResult = dsResult.Tables[0];
                    if (dtResult.Rows.Count > 0)
                    {
                        // Because these checks follow the row count test, an empty result reports
                        // "No Records Found." whatever its columns are.
                        if (!dtResult.Columns.Contains("VideoId"))
                        {
                            throw new Exception("VideoId Missing");
                        }
                        if (!dtResult.Columns.Contains("videolink"))
                        {
                            throw new Exception("videolink Missing");
                        }
                        if (!dtResult.Columns.Contains("Status"))
                        {
                            throw new Exception("Video Status Missing");
                        }
                        if (!dtResult.Columns.Contains("CreatedDateTime"))
                        {
                            throw new Exception("Video CreatedDateTime Missing");
                        }
                       
                        foreach (DataRow dr in dtResult.Rows)
                        {
                            dictVideo = new Dictionary<string, object>();

                            // dsResult.Tables[0] is the same table as dtResult. Columns are picked
                            // by exact, case-sensitive name, so "VideoLink" would not match
                            // "videolink".
                            foreach (DataColumn dc in dsResult.Tables[0].Columns)
                            {
                                if (Convert.ToString(dc.ColumnName) == "VideoId")
                                {
                                    dictVideo.Add(dc.ColumnName, dr[dc]);
                                }
                               


                                if (Convert.ToString(dc.ColumnName) == "videolink")
                                {
                                    // videolink and CreatedDateTime are sent as strings, while
                                    // VideoId and Status keep their database types.
                                    dictVideo.Add(dc.ColumnName, Convert.ToString(dr[dc]));
                                }

                                if (Convert.ToString(dc.ColumnName) == "CreatedDateTime")
                                {
                                    dictVideo.Add(dc.ColumnName, Convert.ToString(dr[dc]));
                                }

                                if (Convert.ToString(dc.ColumnName) == "Status")
                                {
                                    dictVideo.Add(dc.ColumnName, dr[dc]);
                                }
                            }

                            lstVideo.Add(dictVideo);

                        }
                        dictResponse = new Dictionary<string, object>();
                        dictResponse.Add("responseData", lstVideo);
                        dictResponse.Add("Status", "success");
                        lstResponse.Add(dictResponse);
                        strResult = serializer.Serialize(lstResponse);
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

            catch (Exception ex)
            {
                dictVideo = new Dictionary<string, object>();
                dictVideo.Add("Status", "error");
                dictVideo.Add("StatusMsg", ex.Message.ToString());
                lstVideo.Add(dictVideo);
                strResult = serializer.Serialize(lstVideo);

            }

            return strResult.Replace("u0026", "&");
        }
        #endregion
        #endregion

        #region Protected Mmbers
        /// <summary>
        /// Read once per service instance from the "connString" entry of the web configuration. A
        /// missing entry makes ConnectionStrings return null, and construction then fails with a
        /// NullReferenceException.
        /// </summary>
        private string connString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["connString"].ConnectionString;
        private string sDomainName = "https://donorportal.example/";
        private string sApiDomainName = "https://api.donorportal.example/";

        /// <summary>
        /// Rewraps the request under one root so Json.NET can build XML, then lets DataSet infer
        /// tables from that XML. For example, {"LoginId":"7","ServiceId":"2"} becomes
        /// &lt;rootNode&gt;&lt;LoginId&gt;7&lt;/LoginId&gt;&lt;ServiceId&gt;2&lt;/ServiceId&gt;&lt;/rootNode&gt;,
        /// which gives a rootNode table with those two columns and one row, read as
        /// Tables[0].Rows[0]. Inferred columns hold strings, which is why the callers convert each
        /// value.
        /// </summary>
        protected static DataSet convertJsonStringToDataSet(string jsonString)
        {
            // Trim removes surrounding whitespace. TrimStart and TrimEnd then strip every leading
            // '{' and trailing '}', not just one. A null request throws at this point, inside the
            // callers' try blocks.
            jsonString = "{ \"rootNode\": {" + jsonString.Trim().TrimStart('{').TrimEnd('}') + "} }";
            XmlDocument xd = JsonConvert.DeserializeXmlNode(jsonString);
            DataSet ds = new DataSet();
            // The reader is disposed once ReadXml has copied the nodes into the DataSet.
            using (XmlNodeReader xnr = new XmlNodeReader(xd))
            {
                ds.ReadXml(xnr);
            }
            return ds;
        }

        /// <summary>
        /// Takes the first length hex digits of a new GUID. The default GUID text has 36 characters
        /// including four hyphens, so 32 remain after removing them: length 8 returns 8 lowercase
        /// hex digits, while 0 or 33 throws ArgumentException.
        /// </summary>
        public static string GetRandomPasswordUsingGUID(int length)
        {
            string guidResult = System.Guid.NewGuid().ToString();
            guidResult = guidResult.Replace("-", string.Empty);
            if (length <= 0 || length > guidResult.Length)
            {
                throw new System.ArgumentException("Length must be between 1 and " + guidResult.Length);
            }

            // The prefix always starts at index 0, so a shorter length gives the leading part of
            // the same digits.
            return guidResult.Substring(0, length);
        }
        #endregion
    }
}
