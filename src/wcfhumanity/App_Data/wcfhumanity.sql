-- Schema and stored procedures of wcfhumanity on MariaDB (standing in for SQL Server).
-- Loading it again keeps the data: tables are created only when missing, procedures are replaced.

CREATE TABLE IF NOT EXISTS Service (
    ServiceId BIGINT AUTO_INCREMENT PRIMARY KEY,
    ServiceName VARCHAR(200) NOT NULL,
    ServiceNameGuj VARCHAR(200),
    ServiceIcon VARCHAR(200) NOT NULL DEFAULT '',
    BannerDetails TEXT,
    Status BOOLEAN NOT NULL DEFAULT TRUE,
    CreateDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS Registration (
    RegistartionId BIGINT AUTO_INCREMENT PRIMARY KEY,
    OrgName VARCHAR(200), OrgAddress1 VARCHAR(300), OrgAddress2 VARCHAR(300), OrgEstDate VARCHAR(20),
    ContactPersonName VARCHAR(200), Address1 VARCHAR(300), Address2 VARCHAR(300), State VARCHAR(100), City VARCHAR(100),
    Pincode VARCHAR(20), EmailId1 VARCHAR(200), EmailId2 VARCHAR(200), ContactNO1 VARCHAR(20), ContactNO2 VARCHAR(20),
    DateOfBirth VARCHAR(20), Qualification VARCHAR(200), Gender VARCHAR(20), Age VARCHAR(10), ServiceTypeId BIGINT,
    ProfileImage VARCHAR(200) NOT NULL DEFAULT '', OrgImage VARCHAR(200) NOT NULL DEFAULT '', IsProfileUpdated BOOLEAN NOT NULL DEFAULT FALSE,
    ReferenceByName VARCHAR(200), ReferenceByAddress VARCHAR(300), ReferenceByContactNo VARCHAR(20),
    EmergencyContactPerson VARCHAR(200), EmergencyAddress VARCHAR(300), EmergencyContactNo VARCHAR(20), EmergencyRelationship VARCHAR(100),
    CreateDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS Login (
    LoginId BIGINT AUTO_INCREMENT PRIMARY KEY,
    RegistartionId BIGINT NOT NULL,
    MobileNo VARCHAR(20) NOT NULL UNIQUE,
    Password VARCHAR(500) NOT NULL DEFAULT '',
    FirstTimePasswordChanged BOOLEAN NOT NULL DEFAULT FALSE,
    CreateDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS UserService (
    LoginId BIGINT NOT NULL,
    ServiceId BIGINT NOT NULL,
    PRIMARY KEY (LoginId, ServiceId)
);

CREATE TABLE IF NOT EXISTS UserFamilyDetails (
    FamilyDetailsId BIGINT AUTO_INCREMENT PRIMARY KEY,
    LoginId BIGINT NOT NULL,
    FamilyMemName VARCHAR(200),
    Relationship VARCHAR(100)
);

CREATE TABLE IF NOT EXISTS UserPolicy (
    MobileNo VARCHAR(20) PRIMARY KEY,
    ShareMobileNo BOOLEAN NOT NULL DEFAULT FALSE,
    ShareEmailId BOOLEAN NOT NULL DEFAULT FALSE,
    ShareOtherContactDetail BOOLEAN NOT NULL DEFAULT FALSE,
    ShareMobileNoConfirm BOOLEAN NOT NULL DEFAULT FALSE,
    ShareEmailIdConfirm BOOLEAN NOT NULL DEFAULT FALSE,
    ShareOtherContactDetailConfirm BOOLEAN NOT NULL DEFAULT FALSE,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdateDateTime DATETIME NULL
);

CREATE TABLE IF NOT EXISTS EventMaster (
    EventId BIGINT AUTO_INCREMENT PRIMARY KEY,
    LoginId BIGINT NOT NULL,
    EventDate DATETIME NOT NULL,
    EventTitle VARCHAR(300), EventAddress VARCHAR(500), OrgName VARCHAR(200),
    HandlerName VARCHAR(200), HandlerAddress VARCHAR(500), HandlerMobile1 VARCHAR(20), HandlerMobile2 VARCHAR(20),
    HandlerEmail1 VARCHAR(200), HandlerEmail2 VARCHAR(200), EventType VARCHAR(100), NoOfMembers INT,
    EventCelebrateOrgName VARCHAR(200), EventCelebrateOrgAddress VARCHAR(500), EventCelebrateOrgMobile1 VARCHAR(20),
    EventCelebrateOrgMobile2 VARCHAR(20), EventCelebrateOrgEmail1 VARCHAR(200), EventCelebrateOrgEmail2 VARCHAR(200),
    EventDetails TEXT,
    CreateDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS EventService (
    EventId BIGINT NOT NULL,
    ServiceId BIGINT NOT NULL,
    PRIMARY KEY (EventId, ServiceId)
);

CREATE TABLE IF NOT EXISTS EventBeneficial (
    BeneficialId BIGINT AUTO_INCREMENT PRIMARY KEY,
    EventId BIGINT NOT NULL,
    BeneficialName VARCHAR(200),
    Status BOOLEAN NOT NULL DEFAULT TRUE,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS EventImage (
    EventImageId BIGINT AUTO_INCREMENT PRIMARY KEY,
    EventId BIGINT NOT NULL,
    EventImageName VARCHAR(200) NOT NULL,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Banners and videos: no operation writes them.
CREATE TABLE IF NOT EXISTS Banner (
    BannerId BIGINT AUTO_INCREMENT PRIMARY KEY,
    ServiceId BIGINT NULL,
    BannerImage VARCHAR(200) NOT NULL,
    Status BOOLEAN NOT NULL DEFAULT TRUE,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS Video (
    VideoId BIGINT AUTO_INCREMENT PRIMARY KEY,
    ServiceId BIGINT NOT NULL,
    videolink VARCHAR(500) NOT NULL,
    Status BOOLEAN NOT NULL DEFAULT TRUE,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS Donor (
    DonorId BIGINT AUTO_INCREMENT PRIMARY KEY,
    RegistartionId BIGINT NOT NULL,
    ServiceId BIGINT NOT NULL,
    Weight DECIMAL(6,2),
    BloodGroup VARCHAR(10),
    Status BOOLEAN NOT NULL DEFAULT TRUE,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS BloodRequest (
    BloodRequestId BIGINT AUTO_INCREMENT PRIMARY KEY,
    RegistartionId BIGINT NOT NULL,
    ServiceId BIGINT NOT NULL,
    Remarks TEXT,
    CreatedDateTime DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS VolunteerCoordinator (
    LoginId BIGINT NOT NULL,
    ServiceId BIGINT NOT NULL,
    IsVolunteer BOOLEAN NOT NULL DEFAULT FALSE,
    IsCoordinator BOOLEAN NOT NULL DEFAULT FALSE,
    PRIMARY KEY (LoginId, ServiceId)
);

DELIMITER //

CREATE OR REPLACE PROCEDURE Get_All_Service()
BEGIN
    SELECT ServiceId, ServiceName, ServiceNameGuj, ServiceIcon, Status, CreateDateTime FROM Service ORDER BY ServiceId;
END //

-- ServiceId 0: every service.
CREATE OR REPLACE PROCEDURE Service_Get(IN ServiceId BIGINT)
BEGIN
    SELECT s.ServiceId AS ServiceID, s.ServiceName, s.ServiceNameGuj, s.ServiceIcon, s.BannerDetails, s.Status, s.CreateDateTime
    FROM Service s WHERE ServiceId = 0 OR s.ServiceId = ServiceId ORDER BY s.ServiceId;
END //

-- ServiceId 0 adds, another updates.
CREATE OR REPLACE PROCEDURE Service_Save(IN ServiceId BIGINT, IN ServiceName VARCHAR(200), IN ServiceNameGuj VARCHAR(200))
BEGIN
    IF ServiceId = 0 THEN
        INSERT INTO Service (ServiceName, ServiceNameGuj) VALUES (ServiceName, ServiceNameGuj);
    ELSE
        UPDATE Service s SET s.ServiceName = ServiceName, s.ServiceNameGuj = ServiceNameGuj WHERE s.ServiceId = ServiceId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE Service_Delete(IN ServiceId BIGINT)
BEGIN
    DELETE s FROM Service s WHERE s.ServiceId = ServiceId;
END //

-- Accounts: registration, login, password.

-- RegistartionId 0 adds, another updates; answers the registration's id.
CREATE OR REPLACE PROCEDURE Registration_Individual_Save(IN RegistartionId BIGINT, IN ContactPersonName VARCHAR(200), IN Address1 VARCHAR(300),
    IN Address2 VARCHAR(300), IN State VARCHAR(100), IN City VARCHAR(100), IN Pincode VARCHAR(20), IN EmailId1 VARCHAR(200), IN EmailId2 VARCHAR(200),
    IN ContactNO1 VARCHAR(20), IN ContactNO2 VARCHAR(20), IN DateOfBirth VARCHAR(20), IN Qualification VARCHAR(200), IN Gender VARCHAR(20),
    IN Age VARCHAR(10), IN ServiceTypeId BIGINT)
BEGIN
    CALL Registration_organization_Save(RegistartionId, NULL, NULL, NULL, NULL, ContactPersonName, Address1, Address2, State, City, Pincode,
        EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId);
END //

CREATE OR REPLACE PROCEDURE Registration_organization_Save(IN RegistartionId BIGINT, IN OrgName VARCHAR(200), IN OrgAddress1 VARCHAR(300),
    IN OrgAddress2 VARCHAR(300), IN OrgEstDate VARCHAR(20), IN ContactPersonName VARCHAR(200), IN Address1 VARCHAR(300),
    IN Address2 VARCHAR(300), IN State VARCHAR(100), IN City VARCHAR(100), IN Pincode VARCHAR(20), IN EmailId1 VARCHAR(200), IN EmailId2 VARCHAR(200),
    IN ContactNO1 VARCHAR(20), IN ContactNO2 VARCHAR(20), IN DateOfBirth VARCHAR(20), IN Qualification VARCHAR(200), IN Gender VARCHAR(20),
    IN Age VARCHAR(10), IN ServiceTypeId BIGINT)
BEGIN
    IF RegistartionId = 0 THEN
        INSERT INTO Registration (OrgName, OrgAddress1, OrgAddress2, OrgEstDate, ContactPersonName, Address1, Address2, State, City, Pincode,
            EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId)
        VALUES (OrgName, OrgAddress1, OrgAddress2, OrgEstDate, ContactPersonName, Address1, Address2, State, City, Pincode,
            EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId);
        SELECT LAST_INSERT_ID();
    ELSE
        UPDATE Registration r SET r.OrgName = OrgName, r.OrgAddress1 = OrgAddress1, r.OrgAddress2 = OrgAddress2, r.OrgEstDate = OrgEstDate,
            r.ContactPersonName = ContactPersonName, r.Address1 = Address1, r.Address2 = Address2, r.State = State, r.City = City,
            r.Pincode = Pincode, r.EmailId1 = EmailId1, r.EmailId2 = EmailId2, r.ContactNO1 = ContactNO1, r.ContactNO2 = ContactNO2,
            r.DateOfBirth = DateOfBirth, r.Qualification = Qualification, r.Gender = Gender, r.Age = Age, r.ServiceTypeId = ServiceTypeId
        WHERE r.RegistartionId = RegistartionId;
        SELECT RegistartionId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE SP_check_mobileno_Duplicate(IN ContactNO1 VARCHAR(20))
BEGIN
    SELECT COUNT(*) FROM Login l WHERE l.MobileNo = ContactNO1;
END //

-- LoginID 0 adds, another updates; answers the login's id.
CREATE OR REPLACE PROCEDURE Login_Save(IN LoginID BIGINT, IN RegistartionID BIGINT, IN MobileNo VARCHAR(20), IN Password VARCHAR(500),
    IN FirstTimePasswordChanged BOOLEAN)
BEGIN
    IF LoginID = 0 THEN
        INSERT INTO Login (RegistartionId, MobileNo, Password, FirstTimePasswordChanged)
        VALUES (RegistartionID, MobileNo, Password, FirstTimePasswordChanged);
        SELECT LAST_INSERT_ID();
    ELSE
        UPDATE Login l SET l.RegistartionId = RegistartionID, l.MobileNo = MobileNo, l.Password = Password,
            l.FirstTimePasswordChanged = FirstTimePasswordChanged WHERE l.LoginId = LoginID;
        SELECT LoginID;
    END IF;
END //

CREATE OR REPLACE PROCEDURE SP_valid_user_check(IN ContactNO1 VARCHAR(20))
BEGIN
    SELECT l.LoginId, l.FirstTimePasswordChanged FROM Login l WHERE l.MobileNo = ContactNO1;
END //

CREATE OR REPLACE PROCEDURE SP_ChangePassword_By_user(IN ContactNO1 VARCHAR(20), IN Password VARCHAR(500), IN FirstTimePasswordChanged BOOLEAN)
BEGIN
    UPDATE Login l SET l.Password = Password, l.FirstTimePasswordChanged = FirstTimePasswordChanged WHERE l.MobileNo = ContactNO1;
END //

CREATE OR REPLACE PROCEDURE Login_user(IN MobileNo VARCHAR(20))
BEGIN
    SELECT l.LoginId, l.Password FROM Login l WHERE l.MobileNo = MobileNo;
END //

-- Profiles: LoginId first, RegistartionId second.
CREATE OR REPLACE PROCEDURE SP_Get_LoginInfo_By_MobileNo(IN MobileNo VARCHAR(20))
BEGIN
    SELECT l.LoginId, l.RegistartionId FROM Login l WHERE l.MobileNo = MobileNo;
END //

CREATE OR REPLACE PROCEDURE SP_Get_LoginId_By_MobileNo(IN MobileNo VARCHAR(20))
BEGIN
    SELECT l.LoginId FROM Login l WHERE l.MobileNo = MobileNo;
END //

CREATE OR REPLACE PROCEDURE SP_Get_LoginId_By_RegistartionId(IN RegistartionId BIGINT)
BEGIN
    SELECT l.LoginId FROM Login l WHERE l.RegistartionId = RegistartionId;
END //

CREATE OR REPLACE PROCEDURE Get_User_Info_By_registrationId(IN RegistartionId BIGINT)
BEGIN
    SELECT r.RegistartionId, r.OrgName, r.OrgAddress1, r.OrgAddress2, r.OrgEstDate, r.ContactPersonName, r.Address1, r.Address2, r.State,
        r.City, r.Pincode, r.EmailId1, r.EmailId2, r.ContactNO1, r.ContactNO2, r.DateOfBirth, r.Qualification, r.Gender, r.Age,
        r.ServiceTypeId, r.ProfileImage
    FROM Registration r WHERE r.RegistartionId = RegistartionId;
END //

CREATE OR REPLACE PROCEDURE SP_Get_Service_By_LoginId(IN LoginId BIGINT)
BEGIN
    SELECT s.ServiceId AS ServiceID, s.ServiceName, s.ServiceNameGuj, s.Status
    FROM UserService us JOIN Service s ON s.ServiceId = us.ServiceId WHERE us.LoginId = LoginId ORDER BY s.ServiceId;
END //

CREATE OR REPLACE PROCEDURE SP_User_ReferenceDetails_Get(IN LoginId BIGINT)
BEGIN
    SELECT r.ReferenceByName, r.ReferenceByAddress, r.ReferenceByContactNo, r.EmergencyContactPerson AS EmergencyConatactPerson,
        r.EmergencyContactNo, r.EmergencyAddress, r.EmergencyRelationship
    FROM Login l JOIN Registration r ON r.RegistartionId = l.RegistartionId WHERE l.LoginId = LoginId;
END //

CREATE OR REPLACE PROCEDURE SP_User_FamilyDetails_Get(IN LoginId BIGINT)
BEGIN
    SELECT f.FamilyMemName, f.Relationship FROM UserFamilyDetails f WHERE f.LoginId = LoginId ORDER BY f.FamilyDetailsId;
END //

-- An empty ProfileImage keeps the image the profile has.
CREATE OR REPLACE PROCEDURE SP_Update_Profile(IN RegistartionId BIGINT, IN OrgName VARCHAR(200), IN OrgAddress1 VARCHAR(300),
    IN OrgAddress2 VARCHAR(300), IN OrgEstDate VARCHAR(20), IN ContactPersonName VARCHAR(200), IN Address1 VARCHAR(300),
    IN Address2 VARCHAR(300), IN State VARCHAR(100), IN City VARCHAR(100), IN Pincode VARCHAR(20), IN EmailId1 VARCHAR(200), IN EmailId2 VARCHAR(200),
    IN ContactNO1 VARCHAR(20), IN ContactNO2 VARCHAR(20), IN DateOfBirth VARCHAR(20), IN Qualification VARCHAR(200), IN Gender VARCHAR(20),
    IN Age VARCHAR(10), IN ServiceTypeId BIGINT, IN ProfileImage VARCHAR(200), IN OrgImage VARCHAR(200), IN IsProfileUpdated BOOLEAN)
BEGIN
    CALL Registration_organization_Save(RegistartionId, OrgName, OrgAddress1, OrgAddress2, OrgEstDate, ContactPersonName, Address1, Address2,
        State, City, Pincode, EmailId1, EmailId2, ContactNO1, ContactNO2, DateOfBirth, Qualification, Gender, Age, ServiceTypeId);
    UPDATE Registration r SET r.ProfileImage = IF(ProfileImage = '', r.ProfileImage, ProfileImage),
        r.OrgImage = IF(OrgImage = '', r.OrgImage, OrgImage), r.IsProfileUpdated = IsProfileUpdated
    WHERE r.RegistartionId = RegistartionId;
END //

CREATE OR REPLACE PROCEDURE SP_Update_Profile_2(IN RegistartionId BIGINT, IN ReferenceName VARCHAR(200), IN ReferenceAddress VARCHAR(300),
    IN ReferenceContactNo VARCHAR(20), IN EmergencyPersonName VARCHAR(200), IN EmergencyPersonAddress VARCHAR(300),
    IN EmergencyContactNo VARCHAR(20), IN EmergencyPersonRelationship VARCHAR(100))
BEGIN
    UPDATE Registration r SET r.ReferenceByName = ReferenceName, r.ReferenceByAddress = ReferenceAddress, r.ReferenceByContactNo = ReferenceContactNo,
        r.EmergencyContactPerson = EmergencyPersonName, r.EmergencyAddress = EmergencyPersonAddress, r.EmergencyContactNo = EmergencyContactNo,
        r.EmergencyRelationship = EmergencyPersonRelationship
    WHERE r.RegistartionId = RegistartionId;
END //

-- Services a user offers.
CREATE OR REPLACE PROCEDURE User_Service_Save(IN LoginId BIGINT, IN ServiceId BIGINT)
BEGIN
    INSERT IGNORE INTO UserService (LoginId, ServiceId) VALUES (LoginId, ServiceId);
END //

CREATE OR REPLACE PROCEDURE SP_delete_Service_By_LoginId(IN LoginId BIGINT)
BEGIN
    DELETE us FROM UserService us WHERE us.LoginId = LoginId;
END //

-- The other users offering a service, with their profile and sharing policy.
CREATE OR REPLACE PROCEDURE SP_Get_AllUser_By_ServiceId(IN LoginId BIGINT, IN ServiceId BIGINT)
BEGIN
    SELECT r.RegistartionId, r.OrgName, r.OrgAddress1, r.OrgAddress2, r.OrgEstDate, r.ContactPersonName, r.Address1, r.Address2, r.State,
        r.City, r.Pincode, r.EmailId1, r.EmailId2, r.ContactNO1, r.ContactNO2, r.DateOfBirth, r.Qualification, r.Gender, r.Age,
        r.ServiceTypeId, r.ReferenceByName, r.ReferenceByAddress, r.ReferenceByContactNo, r.EmergencyContactPerson, r.EmergencyContactNo,
        r.EmergencyRelationship, s.ServiceName, s.ServiceNameGuj, s.ServiceId, p.ShareMobileNo, p.ShareEmailId, p.ShareOtherContactDetail,
        p.ShareMobileNoConfirm, p.ShareOtherContactDetailConfirm, l.LoginId, l.MobileNo
    FROM UserService us
        JOIN Login l ON l.LoginId = us.LoginId
        JOIN Registration r ON r.RegistartionId = l.RegistartionId
        JOIN Service s ON s.ServiceId = us.ServiceId
        LEFT JOIN UserPolicy p ON p.MobileNo = l.MobileNo
    WHERE us.ServiceId = ServiceId AND us.LoginId <> LoginId ORDER BY l.LoginId;
END //

-- Family members.
CREATE OR REPLACE PROCEDURE SP_User_FamilyDetails_delete_By_Login(IN LoginId BIGINT)
BEGIN
    DELETE f FROM UserFamilyDetails f WHERE f.LoginId = LoginId;
END //

CREATE OR REPLACE PROCEDURE SP_User_FamilyDetails_Save(IN LoginId BIGINT, IN FamilyMemName VARCHAR(200), IN Relationship VARCHAR(100))
BEGIN
    INSERT INTO UserFamilyDetails (LoginId, FamilyMemName, Relationship) VALUES (LoginId, FamilyMemName, Relationship);
END //

-- Sharing policy: a new one shares nothing.
CREATE OR REPLACE PROCEDURE SP_Add_User_Policy(IN MobileNo VARCHAR(20))
BEGIN
    INSERT IGNORE INTO UserPolicy (MobileNo) VALUES (MobileNo);
END //

CREATE OR REPLACE PROCEDURE SP_User_Policy_Get(IN MobileNo VARCHAR(20))
BEGIN
    SELECT p.MobileNo, p.ShareMobileNo, p.ShareEmailId, p.ShareOtherContactDetail, p.ShareMobileNoConfirm, p.ShareEmailIdConfirm,
        p.ShareOtherContactDetailConfirm, p.CreatedDateTime, p.UpdateDateTime
    FROM UserPolicy p WHERE p.MobileNo = MobileNo;
END //

CREATE OR REPLACE PROCEDURE SP_User_Policy_Edit(IN MobileNo VARCHAR(20), IN ShareMobileNo BOOLEAN, IN ShareEmailId BOOLEAN,
    IN ShareOtherContactDetail BOOLEAN, IN ShareMobileNoConfirm BOOLEAN, IN ShareEmailIdConfirm BOOLEAN,
    IN ShareOtherContactDetailConfirm BOOLEAN, IN UpdateDateTime DATETIME)
BEGIN
    UPDATE UserPolicy p SET p.ShareMobileNo = ShareMobileNo, p.ShareEmailId = ShareEmailId, p.ShareOtherContactDetail = ShareOtherContactDetail,
        p.ShareMobileNoConfirm = ShareMobileNoConfirm, p.ShareEmailIdConfirm = ShareEmailIdConfirm,
        p.ShareOtherContactDetailConfirm = ShareOtherContactDetailConfirm, p.UpdateDateTime = UpdateDateTime
    WHERE p.MobileNo = MobileNo;
END //

-- Events: EventId 0 adds, another updates the login's own event; answers the event's id (none when the login doesn't own it).
CREATE OR REPLACE PROCEDURE EventMaster_Save(IN EventId BIGINT, IN LoginId BIGINT, IN EventDate DATETIME, IN EventTitle VARCHAR(300),
    IN EventAddress VARCHAR(500), IN OrgName VARCHAR(200), IN HandlerName VARCHAR(200), IN HandlerAddress VARCHAR(500),
    IN HandlerMobile1 VARCHAR(20), IN HandlerMobile2 VARCHAR(20), IN HandlerEmail1 VARCHAR(200), IN HandlerEmail2 VARCHAR(200),
    IN EventType VARCHAR(100), IN NoOfMembers INT, IN EventCelebrateOrgName VARCHAR(200), IN EventCelebrateOrgAddress VARCHAR(500),
    IN EventCelebrateOrgMobile1 VARCHAR(20), IN EventCelebrateOrgMobile2 VARCHAR(20), IN EventCelebrateOrgEmail1 VARCHAR(200),
    IN EventCelebrateOrgEmail2 VARCHAR(200), IN EventDetails TEXT)
BEGIN
    IF EventId = 0 THEN
        INSERT INTO EventMaster (LoginId, EventDate, EventTitle, EventAddress, OrgName, HandlerName, HandlerAddress, HandlerMobile1,
            HandlerMobile2, HandlerEmail1, HandlerEmail2, EventType, NoOfMembers, EventCelebrateOrgName, EventCelebrateOrgAddress,
            EventCelebrateOrgMobile1, EventCelebrateOrgMobile2, EventCelebrateOrgEmail1, EventCelebrateOrgEmail2, EventDetails)
        VALUES (LoginId, EventDate, EventTitle, EventAddress, OrgName, HandlerName, HandlerAddress, HandlerMobile1,
            HandlerMobile2, HandlerEmail1, HandlerEmail2, EventType, NoOfMembers, EventCelebrateOrgName, EventCelebrateOrgAddress,
            EventCelebrateOrgMobile1, EventCelebrateOrgMobile2, EventCelebrateOrgEmail1, EventCelebrateOrgEmail2, EventDetails);
        SELECT LAST_INSERT_ID();
    ELSE
        UPDATE EventMaster e SET e.LoginId = LoginId, e.EventDate = EventDate, e.EventTitle = EventTitle, e.EventAddress = EventAddress,
            e.OrgName = OrgName, e.HandlerName = HandlerName, e.HandlerAddress = HandlerAddress, e.HandlerMobile1 = HandlerMobile1,
            e.HandlerMobile2 = HandlerMobile2, e.HandlerEmail1 = HandlerEmail1, e.HandlerEmail2 = HandlerEmail2, e.EventType = EventType,
            e.NoOfMembers = NoOfMembers, e.EventCelebrateOrgName = EventCelebrateOrgName, e.EventCelebrateOrgAddress = EventCelebrateOrgAddress,
            e.EventCelebrateOrgMobile1 = EventCelebrateOrgMobile1, e.EventCelebrateOrgMobile2 = EventCelebrateOrgMobile2,
            e.EventCelebrateOrgEmail1 = EventCelebrateOrgEmail1, e.EventCelebrateOrgEmail2 = EventCelebrateOrgEmail2, e.EventDetails = EventDetails
        WHERE e.EventId = EventId AND e.LoginId = LoginId;
        SELECT e.EventId FROM EventMaster e WHERE e.EventId = EventId AND e.LoginId = LoginId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE SP_Eventwise_Service_Save(IN EventId BIGINT, IN ServiceId BIGINT)
BEGIN
    INSERT IGNORE INTO EventService (EventId, ServiceId) VALUES (EventId, ServiceId);
END //

CREATE OR REPLACE PROCEDURE SP_Delete_Service_By_EventId(IN EventId BIGINT)
BEGIN
    DELETE es FROM EventService es WHERE es.EventId = EventId;
END //

CREATE OR REPLACE PROCEDURE Event_Beneficial_Save(IN EventId BIGINT, IN BeneficialName VARCHAR(200))
BEGIN
    INSERT INTO EventBeneficial (EventId, BeneficialName) VALUES (EventId, BeneficialName);
END //

CREATE OR REPLACE PROCEDURE SP_Delete_Beneficial_By_EventId(IN EventId BIGINT)
BEGIN
    DELETE b FROM EventBeneficial b WHERE b.EventId = EventId;
END //

-- The event itself goes last: its affected rows tell whether the login's event was there.
CREATE OR REPLACE PROCEDURE SP_Delete_Event_By_EventID(IN EventId BIGINT, IN LoginId BIGINT)
BEGIN
    DELETE es FROM EventService es JOIN EventMaster e ON e.EventId = es.EventId WHERE es.EventId = EventId AND e.LoginId = LoginId;
    DELETE b FROM EventBeneficial b JOIN EventMaster e ON e.EventId = b.EventId WHERE b.EventId = EventId AND e.LoginId = LoginId;
    DELETE i FROM EventImage i JOIN EventMaster e ON e.EventId = i.EventId WHERE i.EventId = EventId AND e.LoginId = LoginId;
    DELETE e FROM EventMaster e WHERE e.EventId = EventId AND e.LoginId = LoginId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_View_By_LoginID(IN LoginId BIGINT)
BEGIN
    SELECT e.* FROM EventMaster e WHERE e.LoginId = LoginId ORDER BY e.EventDate, e.EventId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_View_By_EventID(IN EventId BIGINT)
BEGIN
    SELECT e.* FROM EventMaster e WHERE e.EventId = EventId;
END //

CREATE OR REPLACE PROCEDURE SP_All_Event_view()
BEGIN
    SELECT e.* FROM EventMaster e ORDER BY e.EventDate, e.EventId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_PastEvent()
BEGIN
    SELECT e.* FROM EventMaster e WHERE e.EventDate < CURDATE() ORDER BY e.EventDate DESC, e.EventId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_UpCommingEvent()
BEGIN
    SELECT e.* FROM EventMaster e WHERE e.EventDate >= CURDATE() ORDER BY e.EventDate, e.EventId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_View_By_ServiceId(IN ServiceId BIGINT)
BEGIN
    SELECT e.* FROM EventMaster e JOIN EventService es ON es.EventId = e.EventId WHERE es.ServiceId = ServiceId ORDER BY e.EventDate, e.EventId;
END //

CREATE OR REPLACE PROCEDURE Service_Wise_PastEvent(IN ServiceId BIGINT)
BEGIN
    SELECT e.* FROM EventMaster e JOIN EventService es ON es.EventId = e.EventId
    WHERE es.ServiceId = ServiceId AND e.EventDate < CURDATE() ORDER BY e.EventDate DESC, e.EventId;
END //

CREATE OR REPLACE PROCEDURE Service_Wise_UpCommingEvent(IN ServiceId BIGINT)
BEGIN
    SELECT e.* FROM EventMaster e JOIN EventService es ON es.EventId = e.EventId
    WHERE es.ServiceId = ServiceId AND e.EventDate >= CURDATE() ORDER BY e.EventDate, e.EventId;
END //

CREATE OR REPLACE PROCEDURE SP_Get_Service_By_EventId(IN EventId BIGINT)
BEGIN
    SELECT s.ServiceId AS ServiceID, s.ServiceName, s.ServiceNameGuj, s.Status
    FROM EventService es JOIN Service s ON s.ServiceId = es.ServiceId WHERE es.EventId = EventId ORDER BY s.ServiceId;
END //

CREATE OR REPLACE PROCEDURE Get_Benefical_By_EventId(IN EventId BIGINT)
BEGIN
    SELECT b.BeneficialId, b.BeneficialName, b.EventId, b.Status, b.CreatedDateTime FROM EventBeneficial b WHERE b.EventId = EventId ORDER BY b.BeneficialId;
END //

CREATE OR REPLACE PROCEDURE Get_Benefical_All()
BEGIN
    SELECT b.BeneficialId, b.BeneficialName, b.EventId, b.Status, b.CreatedDateTime FROM EventBeneficial b ORDER BY b.BeneficialId;
END //

-- The event with the sharing policy of the user with that mobile number.
CREATE OR REPLACE PROCEDURE SP_Share_EventDetails(IN EventId BIGINT, IN MobileNo VARCHAR(20))
BEGIN
    SELECT e.*, p.ShareMobileNo, p.ShareEmailId, p.ShareOtherContactDetail
    FROM EventMaster e LEFT JOIN UserPolicy p ON p.MobileNo = MobileNo WHERE e.EventId = EventId;
END //

-- Event images.
CREATE OR REPLACE PROCEDURE SP_Event_Image_Upload(IN EventId BIGINT, IN EventImageName VARCHAR(200))
BEGIN
    INSERT INTO EventImage (EventId, EventImageName) VALUES (EventId, EventImageName);
END //

CREATE OR REPLACE PROCEDURE SP_Event_Image_Get(IN EventId BIGINT)
BEGIN
    SELECT i.EventImageId, i.EventId, i.EventImageName FROM EventImage i WHERE i.EventId = EventId ORDER BY i.EventImageId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_Image_All_Get()
BEGIN
    SELECT i.EventImageId, i.EventId, i.EventImageName FROM EventImage i ORDER BY i.EventImageId;
END //

CREATE OR REPLACE PROCEDURE SP_Event_Image_Delete(IN EventImageId BIGINT)
BEGIN
    DELETE i FROM EventImage i WHERE i.EventImageId = EventImageId;
END //

-- Banners and videos.
CREATE OR REPLACE PROCEDURE SP_Banner_Get()
BEGIN
    SELECT b.BannerId, b.BannerImage, b.Status, b.CreatedDateTime FROM Banner b ORDER BY b.BannerId;
END //

CREATE OR REPLACE PROCEDURE SP_Banner_Get_By_ServiceId(IN ServiceId BIGINT)
BEGIN
    SELECT b.BannerId, b.BannerImage AS BannerImageName, b.Status, b.CreatedDateTime FROM Banner b WHERE b.ServiceId = ServiceId ORDER BY b.BannerId;
END //

CREATE OR REPLACE PROCEDURE SP_Video_Get_By_ServiceId(IN ServiceId BIGINT)
BEGIN
    SELECT v.VideoId, v.videolink, v.Status, v.CreatedDateTime FROM Video v WHERE v.ServiceId = ServiceId ORDER BY v.VideoId;
END //

-- Donors, with the registration's fields.
CREATE OR REPLACE PROCEDURE SP_check_Donor_Service_Duplicate(IN RegistartionId BIGINT, IN ServiceId BIGINT)
BEGIN
    SELECT COUNT(*) FROM Donor d WHERE d.RegistartionId = RegistartionId AND d.ServiceId = ServiceId;
END //

CREATE OR REPLACE PROCEDURE Donor_Save(IN RegistartionId BIGINT, IN ServiceId BIGINT, IN Weight DECIMAL(6,2), IN BloodGroup VARCHAR(10))
BEGIN
    INSERT INTO Donor (RegistartionId, ServiceId, Weight, BloodGroup) VALUES (RegistartionId, ServiceId, Weight, BloodGroup);
    SELECT LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE SP_Get_TotalDonor_By_ServiceId(IN ServiceId BIGINT)
BEGIN
    SELECT d.RegistartionId, r.ContactPersonName, r.ContactNO1, r.DateOfBirth, r.State, r.City, d.ServiceId, d.Weight, r.Gender, d.BloodGroup, d.Status
    FROM Donor d JOIN Registration r ON r.RegistartionId = d.RegistartionId WHERE d.ServiceId = ServiceId ORDER BY d.DonorId;
END //

CREATE OR REPLACE PROCEDURE SP_Get_Donor_Details(IN RegistartionId BIGINT, IN ServiceId BIGINT)
BEGIN
    SELECT d.RegistartionId, r.ContactPersonName, r.ContactNO1, r.DateOfBirth, r.State, r.City, d.ServiceId, d.Weight, r.Gender, d.BloodGroup, d.Status
    FROM Donor d JOIN Registration r ON r.RegistartionId = d.RegistartionId WHERE d.RegistartionId = RegistartionId AND d.ServiceId = ServiceId;
END //

-- Blood requests: BloodRequestId 0 adds, another updates; answers the request's id.
CREATE OR REPLACE PROCEDURE Blood_Request_Save(IN BloodRequestId BIGINT, IN RegistrationId BIGINT, IN ServiceId BIGINT, IN Remarks TEXT)
BEGIN
    IF BloodRequestId = 0 THEN
        INSERT INTO BloodRequest (RegistartionId, ServiceId, Remarks) VALUES (RegistrationId, ServiceId, Remarks);
        SELECT LAST_INSERT_ID();
    ELSE
        UPDATE BloodRequest b SET b.RegistartionId = RegistrationId, b.ServiceId = ServiceId, b.Remarks = Remarks WHERE b.BloodRequestId = BloodRequestId;
        SELECT BloodRequestId;
    END IF;
END //

CREATE OR REPLACE PROCEDURE SP_Get_TotalBloodRequest_By_ServiceId(IN ServiceId BIGINT)
BEGIN
    SELECT b.BloodRequestId, b.RegistartionId, b.ServiceId, r.ContactPersonName, r.ContactNO1, b.Remarks, b.CreatedDateTime
    FROM BloodRequest b JOIN Registration r ON r.RegistartionId = b.RegistartionId WHERE b.ServiceId = ServiceId ORDER BY b.BloodRequestId;
END //

CREATE OR REPLACE PROCEDURE Blood_Request_Delete_By_BloodRequestId(IN BloodRequestId BIGINT, IN RegistrationId BIGINT)
BEGIN
    DELETE b FROM BloodRequest b WHERE b.BloodRequestId = BloodRequestId AND b.RegistartionId = RegistrationId;
END //

-- Volunteers and coordinators: one row for a LoginId and ServiceId.
CREATE OR REPLACE PROCEDURE volunteer_coordinator_Save(IN LoginId BIGINT, IN ServiceId BIGINT, IN IsVolunteer BOOLEAN, IN IsCoordinator BOOLEAN)
BEGIN
    INSERT INTO VolunteerCoordinator (LoginId, ServiceId, IsVolunteer, IsCoordinator) VALUES (LoginId, ServiceId, IsVolunteer, IsCoordinator)
    ON DUPLICATE KEY UPDATE IsVolunteer = VALUES(IsVolunteer), IsCoordinator = VALUES(IsCoordinator);
END //

CREATE OR REPLACE PROCEDURE SP_Get_Volunteer_Coordinator_Details_Get(IN LoginId BIGINT, IN ServiceId BIGINT)
BEGIN
    SELECT v.LoginId, v.ServiceId, v.IsVolunteer, v.IsCoordinator FROM VolunteerCoordinator v WHERE v.LoginId = LoginId AND v.ServiceId = ServiceId;
END //

DELIMITER ;
