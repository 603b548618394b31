/*
 * Handles account registration, mobile-number checks, password changes and login, each as a method
 * that takes a JSON request string and returns a JSON string. Every method parses the request with
 * convertJsonStringToDataSet, reads the first row of the first table, calls stored procedures
 * through SqlHelper on connString, and serializes a one-element list whose object carries Status
 * and StatusMsg. Any exception, including a missing column or an empty first table, is caught and
 * returned as Status "error" with the exception message. Change_Password requires a SessionId of
 * the kind User_login issues only when the stored flag reads "True". A number whose flag is not
 * yet set can therefore get its first password without logging in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


using System.Net.Http;
using System.Net.Http.Headers;

using System.Web;
using System.Net.Mail;
using System.Net.Mime;

using gift2humanity;

namespace wcfhumanity
{
    public partial class EventService : IEventService
    {
        /// <summary>
        /// Creates an individual registration with service type 1, then a login row keyed by the
        /// primary mobile number. The steps run in order: column checks, duplicate-mobile check,
        /// registration insert, login insert. A failure at any step throws, the later steps do not
        /// run, and the catch returns an error row.
        /// </summary>
        public String Add_Individual_Save(String requestData)
        {
            // Stays empty until a branch serializes a result; both the success path and the catch
            // assign it before the return.
            string retJson = "";
            // The reply is a list holding one dictionary, so the JSON is an array of one object,
            // e.g. [{"Status":"Success","StatusMsg":"Success"}].
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            try
            {
                // Only the first table is used here, and every field is read from its first row;
                // any further rows are ignored.
                DataSet inputDs = convertJsonStringToDataSet(requestData);
                // An empty first table goes to the else branch, which throws so that the catch
                // reports "Registartion Not Successfully."
                if (inputDs.Tables[0].Rows.Count > 0)
                {
                    DataTable dtRequest = inputDs.Tables[0];

                    //Verify

                    if (!dtRequest.Columns.Contains("RegistartionId")) throw new Exception("RegistartionId Missing");
                    // These checks only test that each column exists, so empty or blank values
                    // pass. The first failing check supplies StatusMsg; for example, a request
                    // without Gender returns "Gender is Missing".
                    if (!dtRequest.Columns.Contains("ContactPersonName")) throw new Exception("ContactPersonName Name Missing");
                    if (!dtRequest.Columns.Contains("Address1")) throw new Exception("Address1 is Missing");
                    if (!dtRequest.Columns.Contains("Address2")) throw new Exception("Address2 is Missing");
                    if (!dtRequest.Columns.Contains("State")) throw new Exception("State is Missing");
                    if (!dtRequest.Columns.Contains("City")) throw new Exception("City is Missing");
                    if (!dtRequest.Columns.Contains("Pincode")) throw new Exception("Pincode is Missing");
                    if (!dtRequest.Columns.Contains("EmailId1")) throw new Exception("EmailId1 is Missing");
                    if (!dtRequest.Columns.Contains("EmailId2")) throw new Exception("EmailId2 is Missing");
                    if (!dtRequest.Columns.Contains("ContactNO1")) throw new Exception("ContactNO1 is Missing");
                    if (!dtRequest.Columns.Contains("ContactNO2")) throw new Exception("ContactNO2 is Missing");
                    if (!dtRequest.Columns.Contains("DateOfBirth")) throw new Exception("DateOfBirth is Missing");
                    if (!dtRequest.Columns.Contains("Qualification")) throw new Exception("Qualification is Missing");
                    if (!dtRequest.Columns.Contains("Gender")) throw new Exception("Gender is Missing");
                    if (!dtRequest.Columns.Contains("Age")) throw new Exception("Age is Missing");

                    //Init Variables

                    Int64 RegistartionId = Convert.ToInt64(dtRequest.Rows[0]["RegistartionId"]);
                    // Every field except RegistartionId is kept as text, and Convert.ToString
                    // turns a DBNull cell into an empty string. RegistartionId must convert to a
                    // 64-bit integer, or the conversion throws and the request ends as an error.
                    String ContactPersonName = Convert.ToString(dtRequest.Rows[0]["ContactPersonName"]);
                    String Address1 = Convert.ToString(dtRequest.Rows[0]["Address1"]);
                    String Address2 = Convert.ToString(dtRequest.Rows[0]["Address2"]);
                    String State = Convert.ToString(dtRequest.Rows[0]["State"]);
                    String City = Convert.ToString(dtRequest.Rows[0]["City"]);
                    String Pincode = Convert.ToString(dtRequest.Rows[0]["Pincode"]);
                    String EmailId1 = Convert.ToString(dtRequest.Rows[0]["EmailId1"]);
                    String EmailId2 = Convert.ToString(dtRequest.Rows[0]["EmailId2"]);
                    String ContactNO1 = Convert.ToString(dtRequest.Rows[0]["ContactNO1"]);
                    String ContactNO2 = Convert.ToString(dtRequest.Rows[0]["ContactNO2"]);
                    String DateOfBirth = Convert.ToString(dtRequest.Rows[0]["DateOfBirth"]);
                    String Qualification = Convert.ToString(dtRequest.Rows[0]["Qualification"]);
                    String Gender = Convert.ToString(dtRequest.Rows[0]["Gender"]);
                    String Age = Convert.ToString(dtRequest.Rows[0]["Age"]);
                    // A fixed service type is sent as @ServiceTypeId; the organization path sends
                    // 2 instead.
                    Int64 service_id = 1;
                   

                    
                    //Validate

                   
                   
                    
                    String[] paramNames1 = { "@ContactNO1" };
                    // The duplicate check runs before any insert, so a number already on file
                    // stops the request with no rows written. Any positive count from
                    // SP_check_mobileno_Duplicate counts as taken.
                    object[] paramValues1 = { ContactNO1 };
                    List<SqlParameter> sqlParameters1 = new List<SqlParameter>();
                    sqlParameters1 = SqlHelper.Set_SQL_Parameters(paramNames1, paramValues1);
                    Int64 mobilecount = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_check_mobileno_Duplicate", sqlParameters1.ToArray()));
                    if (mobilecount > 0)
                    {
                        throw new System.Exception("Mobile Number Already Registered.");
                    }
                    


                    // Set_SQL_Parameters receives names and values as two parallel arrays with 16
                    // entries each. A new field must go in at the same index in both arrays, or
                    // names and values drift apart.
                    String[] paramNames = { "@RegistartionId", "@ContactPersonName", "@Address1", "@Address2", "@State", "@City", "@Pincode", "@EmailId1", "@EmailId2",
                    "@ContactNO1", "@ContactNO2","@DateOfBirth","@Qualification","@Gender","@Age","@ServiceTypeId"};
                    object[] paramValues = { RegistartionId, ContactPersonName, Address1, Address2, State, City, Pincode, EmailId1, EmailId2,
                    ContactNO1, ContactNO2,DateOfBirth,Qualification,Gender,Age,service_id  };
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                    sqlParameters = SqlHelper.Set_SQL_Parameters(paramNames, paramValues);
                    // The scalar returned by the procedure is taken as the new registration id.
                    // Only a positive value leads on to creating the login.
                    Int64 NewRegistrationId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Registration_Individual_Save", sqlParameters.ToArray()));
                    if (NewRegistrationId > 0)
                    {
                        Int64 LoginId = 0;
                        String Password = "";
                        // This overload passes values by position rather than by name: login id 0,
                        // the new registration id, the primary mobile number (the value User_login
                        // later looks up), an empty password and 0. Its return value is not read
                        // here, unlike in the organization path.
                        SqlHelper.ExecuteScalar(connString, "Login_Save", new Object[] { LoginId, NewRegistrationId, ContactNO1, Password,0 });

                    }
                    // Reached only when no earlier step threw.
                    row = new Dictionary<string, object>();
                    row.Add("Status", "Success");
                    row.Add("StatusMsg", "Success");
                    Result.Add(row);
                    retJson = serializer.Serialize(Result);
                }
                else
                {
                    throw new System.Exception("Registartion Not Successfully.");
                }
            }
            catch (Exception ex)
            {
                // Any exception above lands here, including conversion and database errors, and
                // its message is sent back unchanged as StatusMsg.
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                Result.Add(row);

                retJson = serializer.Serialize(Result);
            }
            return retJson;
        }


        /// <summary>
        /// Follows the same flow as Add_Individual_Save, with four extra organization columns and
        /// service type 2. It also builds a password with GetRandomPasswordUsingGUID and links
        /// services from a second request table to the new login.
        /// </summary>
        public String Add_Organization_Save(String requestData)
        {
            string retJson = "";
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            try
            {
                DataSet inputDs = convertJsonStringToDataSet(requestData);
                if (inputDs.Tables[0].Rows.Count > 0)
                {

                    DataTable dtRequest = inputDs.Tables[0];

                    //Verify

                    
                    if (!dtRequest.Columns.Contains("RegistartionId")) throw new Exception("RegistartionId ID Missing");
                    // As in the individual path, these checks only test that each column is
                    // present; the four Org columns are the additions.
                    if (!dtRequest.Columns.Contains("OrgName")) throw new Exception("Organization Name  Missing");
                    if (!dtRequest.Columns.Contains("OrgAddress1")) throw new Exception("Organization Address1 Missing");
                    if (!dtRequest.Columns.Contains("OrgAddress2")) throw new Exception("Organization Address2 Missing");
                    if (!dtRequest.Columns.Contains("OrgEstDate")) throw new Exception("Organization Establishment Date Missing");
                    if (!dtRequest.Columns.Contains("ContactPersonName")) throw new Exception("ContactPersonName Name Missing");
                    if (!dtRequest.Columns.Contains("Address1")) throw new Exception("Address1 is Missing");
                    if (!dtRequest.Columns.Contains("Address2")) throw new Exception("Address2 is Missing");
                    if (!dtRequest.Columns.Contains("State")) throw new Exception("State is Missing");
                    if (!dtRequest.Columns.Contains("City")) throw new Exception("City is Missing");
                    if (!dtRequest.Columns.Contains("Pincode")) throw new Exception("Pincode is Missing");
                    if (!dtRequest.Columns.Contains("EmailId1")) throw new Exception("EmailId1 is Missing");
                    if (!dtRequest.Columns.Contains("EmailId2")) throw new Exception("EmailId2 is Missing");
                    if (!dtRequest.Columns.Contains("ContactNO1")) throw new Exception("ContactNO1 is Missing");
                    if (!dtRequest.Columns.Contains("ContactNO2")) throw new Exception("ContactNO2 is Missing");
                    if (!dtRequest.Columns.Contains("DateOfBirth")) throw new Exception("DateOfBirth is Missing");
                    if (!dtRequest.Columns.Contains("Qualification")) throw new Exception("Qualification is Missing");
                    if (!dtRequest.Columns.Contains("Gender")) throw new Exception("Gender is Missing");
                    if (!dtRequest.Columns.Contains("Age")) throw new Exception("Age is Missing");

                    //Init Variables

                    Int64 RegistartionId = Convert.ToInt64(dtRequest.Rows[0]["RegistartionId"]);
                    String OrgName = Convert.ToString(dtRequest.Rows[0]["OrgName"]);
                    String OrgAddress1 = Convert.ToString(dtRequest.Rows[0]["OrgAddress1"]);
                    String OrgAddress2 = Convert.ToString(dtRequest.Rows[0]["OrgAddress2"]);
                    String OrgEstDate = Convert.ToString(dtRequest.Rows[0]["OrgEstDate"]);
                    String ContactPersonName = Convert.ToString(dtRequest.Rows[0]["ContactPersonName"]);
                    String Address1 = Convert.ToString(dtRequest.Rows[0]["Address1"]);
                    String Address2 = Convert.ToString(dtRequest.Rows[0]["Address2"]);
                    String State = Convert.ToString(dtRequest.Rows[0]["State"]);
                    String City = Convert.ToString(dtRequest.Rows[0]["City"]);
                    String Pincode = Convert.ToString(dtRequest.Rows[0]["Pincode"]);
                    String EmailId1 = Convert.ToString(dtRequest.Rows[0]["EmailId1"]);
                    String EmailId2 = Convert.ToString(dtRequest.Rows[0]["EmailId2"]);
                    String ContactNO1 = Convert.ToString(dtRequest.Rows[0]["ContactNO1"]);
                    String ContactNO2 = Convert.ToString(dtRequest.Rows[0]["ContactNO2"]);
                    String DateOfBirth = Convert.ToString(dtRequest.Rows[0]["DateOfBirth"]);
                    String Qualification = Convert.ToString(dtRequest.Rows[0]["Qualification"]);
                    String Gender = Convert.ToString(dtRequest.Rows[0]["Gender"]);
                    String Age = Convert.ToString(dtRequest.Rows[0]["Age"]);
                    // Service type 2 marks an organization registration in the @ServiceTypeId
                    // parameter.
                    Int64 service_id = 2;

                   

                    //Validate

                    
                    
                 
                   
                    String[] paramNames1 = { "@ContactNO1" };
                    // The same duplicate check as the individual path; a taken number throws
                    // before any row is inserted.
                    object[] paramValues1 = {  ContactNO1 };
                    List<SqlParameter> sqlParameters1 = new List<SqlParameter>();
                    sqlParameters1 = SqlHelper.Set_SQL_Parameters(paramNames1, paramValues1);
                    Int64 mobilecount = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "SP_check_mobileno_Duplicate", sqlParameters1.ToArray()));
                    if (mobilecount > 0)
                    {
                        throw new System.Exception("Mobile Number Already Registered.");
                    }


                    // There are 20 names and 20 values, paired by position. The Org fields sit
                    // right after RegistartionId in both arrays.
                    String[] paramNames = { "@RegistartionId", "@OrgName", "@OrgAddress1", "@OrgAddress2", "@OrgEstDate", "@ContactPersonName", "@Address1", "@Address2", "@State", "@City", "@Pincode","@EmailId1", "@EmailId2",
                    "@ContactNO1", "@ContactNO2","@DateOfBirth","@Qualification","@Gender","@Age","@ServiceTypeId"};                                      
                    object[] paramValues = { RegistartionId, OrgName, OrgAddress1, OrgAddress2, OrgEstDate, ContactPersonName, Address1, Address2, State, City, Pincode, EmailId1, EmailId2,
                    ContactNO1, ContactNO2,DateOfBirth,Qualification,Gender,Age,service_id  };
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                    sqlParameters = SqlHelper.Set_SQL_Parameters(paramNames, paramValues);
                    // A positive return is the new registration id; a non-positive one skips the
                    // login and service steps.
                    Int64 NewRegistrationId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, CommandType.StoredProcedure, "Registration_organization_Save", sqlParameters.ToArray()));
                    if (NewRegistrationId > 0)
                    {
                        Int64 LoginId = 0;
                        // Called with a length argument of 6; the result goes straight into
                        // Login_Save as the password.
                        String Password = GetRandomPasswordUsingGUID(6);

                        // The returned login id is kept here because the service links below need
                        // it. A non-positive value skips those links.
                        Int64 NewLoginId = Convert.ToInt64(SqlHelper.ExecuteScalar(connString, "Login_Save", new Object[] { LoginId, NewRegistrationId, ContactNO1, Password, 0 }));
                        if (NewLoginId > 0)
                        {
                            // This step expects the request to carry a second table whose rows
                            // have a ServiceID column. Indexing it when it is absent throws, and
                            // the catch turns that into an error row while the registration and
                            // login saved above remain.
                            if (inputDs.Tables[1].Rows.Count > 0)
                            {
                                foreach (DataRow varRow in inputDs.Tables[1].Rows)
                                {
                                    // Makes one User_Service_Save call per row, pairing the new
                                    // login id with that row's ServiceID; rows with ServiceID 3
                                    // and 5 give two calls. A ServiceID that does not convert to a
                                    // 64-bit integer throws partway, and the links already saved
                                    // stay in place.
                                    SqlHelper.ExecuteNonQuery(connString, "User_Service_Save", new Object[] { NewLoginId, Convert.ToInt64(varRow["ServiceID"]) });

                                }
                            }

                                
                        }
                       
                    }
                    row = new Dictionary<string, object>();
                    row.Add("Status", "Success");
                    row.Add("StatusMsg", "Success");
                    Result.Add(row);
                    retJson = serializer.Serialize(Result);
                }
                else
                {
                    throw new System.Exception("Registartion Not Successfully.");
                }
            }
            catch (Exception ex)
            {
                // Same error shape as the other methods: a single object with Status "error" and
                // the exception message.
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                Result.Add(row);

                retJson = serializer.Serialize(Result);
            }
            return retJson;
        }





        /// <summary>
        /// Looks up a mobile number with SP_valid_user_check and reports whether it is on file. On
        /// success it returns the procedure's second column as FirstTimePasswordChanged.
        /// </summary>
        public String check_valid_user(String requestData)
        {
            string retJson = "";
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            try
            {

                DataSet inputDs = convertJsonStringToDataSet(requestData);
                if (inputDs.Tables[0].Rows.Count > 0)
                {
                    DataTable dtusedetail = inputDs.Tables[0];
                    // Only MobileNo is needed. It is sent as @ContactNO1, the same parameter name
                    // the duplicate check uses.
                    if (!dtusedetail.Columns.Contains("MobileNo")) throw new Exception("MobileNo Missing");

                    String MobileNo = Convert.ToString(dtusedetail.Rows[0]["MobileNo"]);
                   
                    String[] paramNames = { "@ContactNO1" };
                    object[] paramValues = { MobileNo };
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                    sqlParameters = SqlHelper.Set_SQL_Parameters(paramNames, paramValues);

                    DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_valid_user_check", sqlParameters.ToArray());

                    // No row means the number is not on file. That case is reported as an error
                    // directly, without throwing.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                       if(ds.Tables[0].Rows[0].ItemArray[0] != null)
                        {

                            row = new Dictionary<string, object>();
                            row.Add("Status", "Success");
                            row.Add("StatusMsg", "Success");
                            // Column 1 is sent as text. Change_Password reads the same column from
                            // the same procedure and compares it with the text "True".
                            row.Add("FirstTimePasswordChanged", Convert.ToString(ds.Tables[0].Rows[0].ItemArray[1]));
                            Result.Add(row);

                            retJson = serializer.Serialize(Result);
                        }
                       

                    }
                    else
                    {
                        row = new Dictionary<string, object>();
                        row.Add("Status", "error");
                        row.Add("StatusMsg", "Invalid Mobile No.");
                        Result.Add(row);

                        retJson = serializer.Serialize(Result);
                    }
                }
                else
                {
                    // An empty request table gets the same message as an unknown number, so a
                    // client cannot tell the two apart.
                    throw new System.Exception("Invalid Mobile No.");
                }
            }
            catch (Exception ex)
            {
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                Result.Add(row);

                retJson = serializer.Serialize(Result);
            }
            return retJson;
        }


        /// <summary>
        /// Stores a new password for a mobile number. It reads MobileNo, Password and
        /// FirstTimePasswordChanged and checks the session when the account already has a password
        /// set. It then passes the password through Helper.protectString and writes it with
        /// SP_ChangePassword_By_user.
        /// </summary>
        public String Change_Password(String requestData)
        {
            string retJson = "";
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            try
            {
                DataSet inputDs = convertJsonStringToDataSet(requestData);

                if (inputDs.Tables[0].Rows.Count > 0)
                {

                    DataTable dtusedetail = inputDs.Tables[0];
                    if (!dtusedetail.Columns.Contains("MobileNo")) throw new Exception("MobileNo Missing");
                    if (!dtusedetail.Columns.Contains("Password")) throw new Exception("Password Missing");
                    // All three columns must be present before anything is read.
                    if (!dtusedetail.Columns.Contains("FirstTimePasswordChanged")) throw new Exception("FirstTimePasswordChanged Missing");

                    String MobileNo = Convert.ToString(dtusedetail.Rows[0]["MobileNo"]);
                    // Trimmed, so leading or trailing spaces never become part of the stored
                    // password. User_login trims the typed password the same way before comparing.
                    String Password = Convert.ToString(dtusedetail.Rows[0]["Password"]).Trim();
                    // The value must convert to a byte. 0 or 1 work; a number above 255 throws
                    // OverflowException and non-numeric text throws FormatException, and both come
                    // back as error rows.
                    Byte FirstTimePasswordChanged = Convert.ToByte(dtusedetail.Rows[0]["FirstTimePasswordChanged"]);

                    //A password already set is changed only in that account's own session.
                    DataSet dsUser = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "SP_valid_user_check", SqlHelper.Set_SQL_Parameters(new String[] { "@ContactNO1" }, new object[] { MobileNo }).ToArray());
                    // The session check applies only when a row exists and its second column reads
                    // "True". A number with no row, or with any other flag value, skips it and
                    // needs no SessionId. The expected value is recomputed from the first column
                    // with Helper.Generate_N_Validate_Session, the helper User_login uses to issue
                    // SessionId, and the caller's value must match it exactly.
                    if (dsUser.Tables[0].Rows.Count > 0 && Convert.ToString(dsUser.Tables[0].Rows[0].ItemArray[1]) == "True")
                    {
                        if (!dtusedetail.Columns.Contains("SessionId")) throw new Exception("SessionId Missing");
                        if (Convert.ToString(dtusedetail.Rows[0]["SessionId"]) != Helper.Generate_N_Validate_Session(Convert.ToString(dsUser.Tables[0].Rows[0].ItemArray[0]))) throw new Exception("SessionId Is Invalid.");
                    }

                    // The stored form must be one that Helper.unProtectString turns back into the
                    // typed text, because User_login compares the input against the unprotected
                    // value.
                    Password = Helper.protectString(Password);


                    String[] paramNames = { "@ContactNO1", "@Password", "@FirstTimePasswordChanged" };
                    object[] paramValues = { MobileNo, Password, FirstTimePasswordChanged };
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                    sqlParameters = SqlHelper.Set_SQL_Parameters(paramNames, paramValues);

                   // The returned row count decides the reply. More than zero gives Success;
                   // anything else gives a generic error row with StatusMsg "error".
                   int result = SqlHelper.ExecuteNonQuery(connString, CommandType.StoredProcedure, "SP_ChangePassword_By_user", sqlParameters.ToArray());

                    if (result > 0)
                    {
                        row = new Dictionary<string, object>();
                        row.Add("Status", "Success");
                        row.Add("StatusMsg", "Success");
                        Result.Add(row);

                        retJson = serializer.Serialize(Result);
                    }
                    else
                    {
                        row = new Dictionary<string, object>();
                        row.Add("Status", "error");
                        row.Add("StatusMsg", "error");
                        Result.Add(row);

                        retJson = serializer.Serialize(Result);
                    }

                }
                else
                {
                    // An empty request table is turned into an exception so that the shared catch
                    // builds the error reply.
                    throw new System.Exception("ChangePassword Not Changed.");
                }
            }
            catch (Exception ex)
            {
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                Result.Add(row);

                retJson = serializer.Serialize(Result);
            }
            return retJson;
        }


        /// <summary>
        /// Checks a mobile number and password against the row returned by Login_user and, on a
        /// match, issues a session id. The stored password is unprotected with
        /// Helper.unProtectString, trimmed, and compared with the trimmed input using ordinal,
        /// case-sensitive string equality.
        /// </summary>
        public String User_login(String requestData)
        {
            string retJson = "";
            List<Dictionary<string, object>> Result = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            try
            {

                DataSet inputDs = convertJsonStringToDataSet(requestData);
                if (inputDs.Tables[0].Rows.Count > 0)
                {
                    DataTable dtusedetail = inputDs.Tables[0];
                    if (!dtusedetail.Columns.Contains("MobileNo")) throw new Exception("MobileNo Missing");
                    if (!dtusedetail.Columns.Contains("Password")) throw new Exception("Password Missing");

                    String MobileNo = Convert.ToString(dtusedetail.Rows[0]["MobileNo"]);
                    String Password = Convert.ToString(dtusedetail.Rows[0]["Password"]).Trim();

                    String[] paramNames = { "@MobileNo" };
                    object[] paramValues = { MobileNo };
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();
                    sqlParameters = SqlHelper.Set_SQL_Parameters(paramNames, paramValues);

                    // Only the mobile number goes to the database; the password comparison happens
                    // in this method.
                    DataSet ds = SqlHelper.ExecuteDataset(connString, CommandType.StoredProcedure, "Login_user", sqlParameters.ToArray());

                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // LoginId is read through its string form into a 32-bit integer. A value
                        // above Int32.MaxValue throws and is returned as an error row.
                        Int32 LoginId = Convert.ToInt32(ds.Tables[0].Rows[0]["LoginId"].ToString());
                        String Dbpwd = ds.Tables[0].Rows[0]["Password"].ToString().Trim();
                        Dbpwd = Helper.unProtectString(Dbpwd);
                        if (Password == Dbpwd)
                        {
                            // The session id is derived from the LoginId. Change_Password compares
                            // a caller's SessionId with this helper's output, so the client must
                            // keep the value returned here.
                            string strSessionId = Helper.Generate_N_Validate_Session(Convert.ToString(LoginId));
                            row = new Dictionary<string, object>();
                            row.Add("Status", "Success");
                            row.Add("StatusMsg", "Success");
                            // LoginId and SessionId are returned as strings next to Status and
                            // StatusMsg.
                            row.Add("LoginId", Convert.ToString(LoginId));
                            row.Add("SessionId", strSessionId);
                            Result.Add(row);
                            retJson = serializer.Serialize(Result);
                        }
                        else
                        {
                            row = new Dictionary<string, object>();
                            row.Add("Status", "error");
                            // A wrong password and an unknown number give different messages: this
                            // one versus "User Login Not valid."
                            row.Add("StatusMsg", "Please Check Your Password.");
                            Result.Add(row);

                            retJson = serializer.Serialize(Result);
                        }


                    }
                    else
                    {
                        row = new Dictionary<string, object>();
                        row.Add("Status", "error");
                        row.Add("StatusMsg", "User Login Not valid.");
                        Result.Add(row);

                        retJson = serializer.Serialize(Result);
                    }
                }
                else
                {
                    // An empty request table reuses the unknown-user message through the shared
                    // catch.
                    throw new System.Exception("User Login Not valid.");
                }
            }
            catch (Exception ex)
            {
                row = new Dictionary<string, object>();
                row.Add("Status", "error");
                row.Add("StatusMsg", ex.Message.ToString());
                Result.Add(row);

                retJson = serializer.Serialize(Result);
            }
            return retJson;
        }








    }
}
