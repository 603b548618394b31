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

DELIMITER ;
