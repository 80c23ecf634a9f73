-- Mandate registration database: clients, their bank accounts, mandates and message texts
CREATE TABLE tblClient (sClientId varchar(20), sGroupId varchar(20), sClientName varchar(100), sBSEUCC varchar(20),
    sMobileNo bytea, sEmail bytea, PRIMARY KEY (sClientId, sGroupId));
CREATE TABLE tblClientBank (sClientId varchar(20), sGroupId varchar(20), sBankId varchar(10), sBankName varchar(100), sBankCode varchar(10),
    sAccountNo varchar(20), sIFSC varchar(11), sAccountTypeDesc varchar(20), PRIMARY KEY (sClientId, sGroupId, sAccountNo));
CREATE TABLE tblMandate (nMandateSeqNo serial PRIMARY KEY, nExchangeCode int, sMandateMode varchar(2), sUserId varchar(20), sGroupId varchar(20),
    cMandateType char(1), sBankId varchar(10), sBankAccountNo varchar(20), nAmount numeric(14, 2), dtStartDate date, dtEndDate date,
    sIFSCCode varchar(11), sMICRCode varchar(9), sBankAccountType varchar(20), sClientIPAddress varchar(45), sServerIPAddress varchar(45),
    sMandateId varchar(20), sUMRN varchar(20), sRemarks varchar(200), dtCreated timestamp DEFAULT now());
CREATE TABLE tblMessage (sMsgCode varchar(10) PRIMARY KEY, sMsgValue varchar(500));

-- sMobileNo and sEmail are gzip-compressed text
INSERT INTO tblClient VALUES
('C1001', 'G01', 'Ramesh Kumar', 'RK1001', '\x1f8b0800000000000203b3b430373335313632340000b5b0dd830a000000', '\x1f8b08000000000002032b4acc4d2dced0cb2ecd4d2c7248ad48cc2dc849d54bcecf05005ac3ffa218000000'),
('C1002', 'G01', 'Sunita Sharma', 'SS1002', '\x1f8b0800000000000203b334343236313533b7300000a8544d230a000000', '\x1f8b08000000000002032b2ecdcb2c49d42bce482cca4d7448ad48cc2dc849d54bcecf0500175a888e19000000'),
('C2001', 'G02', 'Anil Mehta', 'AM2001', '\x1f8b0800000000000203b3b4b4b03037373333350500b97f00330a000000', '\x1f8b08000000000002034bcccbccd1cb4dcd28497448ad48cc2dc849d54bcecf05007f67ec3716000000');
INSERT INTO tblClientBank VALUES
('C1001', 'G01', '1', 'HDFC Bank', 'HDFC', '50100012345678', 'HDFC0001234', 'Savings'),
('C1001', 'G01', '1', 'HDFC Bank', 'HDFC', '50200087654321', 'HDFC0001234', 'Current'),
('C1001', 'G01', '2', 'State Bank of India', 'SBIN', '30012345678', 'SBIN0000456', 'Savings'),
('C1002', 'G01', '3', 'ICICI Bank', 'ICIC', '001201234567', 'ICIC0000012', 'Savings'),
('C2001', 'G02', '4', 'Axis Bank', 'UTIB', '917010012345678', 'UTIB0000789', 'Savings');
INSERT INTO tblMessage VALUES
('MF266', 'ISIP mandate: approve it in the net banking of your bank with the mandate id before the first SIP instalment.'),
('MF267', 'XSIP mandate: print the mandate form, sign it and send it to us; your bank registers it in about three weeks.'),
('MF268', 'E-SIP mandate: your bank registers it electronically; no form needs to be sent.'),
('WA287', 'Client Id is not valid for the selected Group Id');
