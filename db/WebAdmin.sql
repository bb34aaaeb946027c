-- WebAdmin database of the Forgot Password page, on MariaDB (stand-in for the broker's SQL Server WebAdmin database).
-- Tables, stored procedures and settings rows; the client rows are entered by the broker (see README).

CREATE TABLE IF NOT EXISTS tblForgotPwdParams (
    nOrder INT PRIMARY KEY,
    nParameterId INT NULL,
    sDisplayName VARCHAR(50) NOT NULL,
    sValidationType VARCHAR(10) NOT NULL,
    sParamValue VARCHAR(200) NULL
);

CREATE TABLE IF NOT EXISTS tblSecretQuestions (
    nSecretQuestCode INT PRIMARY KEY,
    sSecretQuestion VARCHAR(200) NOT NULL
);

CREATE TABLE IF NOT EXISTS tblPTNType (nPTNTypeId INT NOT NULL);

CREATE TABLE IF NOT EXISTS tblECipher (sCipherConfig TEXT NOT NULL);

CREATE TABLE IF NOT EXISTS tblUsers (
    sClientId VARCHAR(20) PRIMARY KEY,
    sGroupId VARCHAR(20) NOT NULL,
    sEmail VARCHAR(100) NOT NULL DEFAULT '',
    sMobile VARCHAR(10) NOT NULL DEFAULT '',
    sPAN VARCHAR(10) NOT NULL DEFAULT '',
    nSecretQuestCode INT NULL,
    sSecretAnswer VARCHAR(100) NOT NULL DEFAULT '',
    bLoginThroughOdin TINYINT NOT NULL DEFAULT 0,
    nStatus INT NOT NULL DEFAULT 1,          -- 1 activated, 2 broker closed, others not active
    bLocked TINYINT NOT NULL DEFAULT 0,
    nVendorId INT NOT NULL DEFAULT 0,        -- 3 ECipher PTN, 4 ECipher numeric grid, 9 other token
    nAuthStatus INT NOT NULL DEFAULT 0,
    sTokenId VARCHAR(50) NOT NULL DEFAULT '',
    nTokenState INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS tblForgotPwdRequests (
    nRequestId INT AUTO_INCREMENT PRIMARY KEY,
    sClientId VARCHAR(20) NOT NULL,
    sGroupId VARCHAR(20) NOT NULL,
    nOption INT NOT NULL,                    -- 0 password, 1 PTN, 2 both
    sIP VARCHAR(50) NOT NULL,
    sMAC VARCHAR(50) NOT NULL,
    dtRequest DATETIME NOT NULL
);

-- settings: three parameters (E email, M mobile, P PAN, or a pair such as E,M), the secret question, the captcha and its characters
INSERT IGNORE INTO tblForgotPwdParams VALUES
    (1, 1, 'Email ID', 'E', NULL),
    (2, 2, 'Mobile No', 'M', NULL),
    (3, 3, 'PAN', 'P', NULL),
    (4, 4, 'Secret Question', 'Q', 'ON'),
    (5, 5, 'Captcha', 'C', 'ON'),
    (6, 6, 'Captcha Characters', 'A', 'A,B,C,D,E,F,G,H,J,K,L,M,N,P,Q,R,S,T,U,V,W,X,Y,Z,2,3,4,5,6,7,8,9');

INSERT IGNORE INTO tblSecretQuestions VALUES
    (1, 'What is your mother''s maiden name?'),
    (2, 'What was the name of your first school?'),
    (3, 'In which city were you born?');

INSERT INTO tblPTNType SELECT 1 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM tblPTNType);
INSERT INTO tblECipher SELECT '<ECIPHER><CTYPE>3</CTYPE></ECIPHER>' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM tblECipher);

DELIMITER //

CREATE OR REPLACE PROCEDURE stp_GetGroupId(IN p_ClientId VARCHAR(20))
BEGIN
    SELECT sGroupId FROM tblUsers WHERE sClientId = p_ClientId;
END //

CREATE OR REPLACE PROCEDURE stp_WAGetECipher()
BEGIN
    SELECT sCipherConfig FROM tblECipher LIMIT 1;
END //

CREATE OR REPLACE PROCEDURE stp_GetForgotPwdParams()
BEGIN
    SELECT nParameterId, sDisplayName, sValidationType, sParamValue FROM tblForgotPwdParams ORDER BY nOrder;
END //

CREATE OR REPLACE PROCEDURE stp_GetSecretQuestions()
BEGIN
    SELECT nSecretQuestCode, sSecretQuestion FROM tblSecretQuestions ORDER BY nSecretQuestCode;
END //

CREATE OR REPLACE PROCEDURE stp_GetPTNType()
BEGIN
    SELECT nPTNTypeId FROM tblPTNType;
END //

-- p_Flag is the caller's detail flag; every column is returned whatever it is
CREATE OR REPLACE PROCEDURE stp_GetUserDetails(IN p_ClientId VARCHAR(20), IN p_GroupId VARCHAR(20), IN p_Flag VARCHAR(1))
BEGIN
    SELECT * FROM tblUsers WHERE sClientId = p_ClientId AND (p_GroupId = '' OR sGroupId = p_GroupId);
END //

CREATE OR REPLACE PROCEDURE stp_UpdateUserTokenDetails(IN p_ClientId VARCHAR(20), IN p_GroupId VARCHAR(20), IN p_TokenId VARCHAR(50),
    IN p_VendorId INT, IN p_AuthStatus INT, IN p_State INT)
BEGIN
    UPDATE tblUsers SET nVendorId = p_VendorId, nAuthStatus = p_AuthStatus, nTokenState = p_State
    WHERE sClientId = p_ClientId AND sGroupId = p_GroupId AND sTokenId = p_TokenId;
    SELECT ROW_COUNT();
END //

CREATE OR REPLACE PROCEDURE stp_UpdateTokenState(IN p_TokenId VARCHAR(50), IN p_State INT)
BEGIN
    UPDATE tblUsers SET nTokenState = p_State WHERE sTokenId = p_TokenId AND p_TokenId <> '';
    SELECT ROW_COUNT();
END //

-- answers the message code: 11006 when a detail given ('' = not asked) or the secret answer doesn't match,
-- else option 0, 1, 2 records the request (11007), 9 unlocks the account (11008), 99 answers ''
CREATE OR REPLACE PROCEDURE stp_SendForgotPwdRequest(IN p_ClientId VARCHAR(20), IN p_GroupId VARCHAR(20), IN p_Email VARCHAR(100),
    IN p_Mobile VARCHAR(10), IN p_PAN VARCHAR(10), IN p_SecretQA INT, IN p_QuestionCode VARCHAR(10), IN p_Answer VARCHAR(100),
    IN p_Option INT, IN p_IP VARCHAR(50), IN p_MAC VARCHAR(50))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM tblUsers WHERE sClientId = p_ClientId AND (p_GroupId = '' OR sGroupId = p_GroupId)
        AND (p_Email = '' OR sEmail = p_Email) AND (p_Mobile = '' OR sMobile = p_Mobile) AND (p_PAN = '' OR sPAN = p_PAN)
        AND (p_SecretQA <> 1 OR (nSecretQuestCode = p_QuestionCode AND sSecretAnswer = p_Answer))) THEN
        SELECT '11006';
    ELSEIF p_Option = 9 THEN
        UPDATE tblUsers SET bLocked = 0 WHERE sClientId = p_ClientId;
        SELECT '11008';
    ELSEIF p_Option = 99 THEN
        SELECT '';
    ELSE
        INSERT INTO tblForgotPwdRequests (sClientId, sGroupId, nOption, sIP, sMAC, dtRequest)
        SELECT sClientId, sGroupId, p_Option, p_IP, p_MAC, NOW() FROM tblUsers WHERE sClientId = p_ClientId;
        SELECT '11007';
    END IF;
END //

DELIMITER ;
