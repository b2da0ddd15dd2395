-- Stand-in for the LabTech host's own tables: the columns that the plug-ins' SQL reads and writes.
CREATE DATABASE IF NOT EXISTS labtech;
USE labtech;

-- ---------------- host (LabTech) stand-ins ----------------
CREATE TABLE IF NOT EXISTS computers (
  ComputerID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ClientID INT NOT NULL DEFAULT 0,
  Name VARCHAR(255) NOT NULL DEFAULT '',
  MAC VARCHAR(50) NOT NULL DEFAULT '',
  OS VARCHAR(255) NOT NULL DEFAULT '',
  VirusScanner INT NOT NULL DEFAULT 0,
  LocalAddress VARCHAR(255) NOT NULL DEFAULT '',
  Domain VARCHAR(255) NOT NULL DEFAULT '',
  KEY (MAC), KEY (ClientID)
);
CREATE TABLE IF NOT EXISTS clients (ClientID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '');
CREATE TABLE IF NOT EXISTS users (UserID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '',
  ClientID VARCHAR(255) NOT NULL DEFAULT '1', -- used as FIND_IN_SET list of userclasses.ClassID (unless given: 1)
  Secondary TEXT);                              -- comma list of mastergroups.GroupID
CREATE TABLE IF NOT EXISTS usersec (UserID INT NOT NULL, ClientID INT NOT NULL, ComputerID INT NOT NULL DEFAULT 0, KEY(UserID), KEY(ClientID));
CREATE TABLE IF NOT EXISTS userclasses (ClassID INT NOT NULL PRIMARY KEY, Permissions BIGINT NOT NULL DEFAULT 0);
-- the host's admin class: the Edit right (bit 1 of Permissions)
INSERT IGNORE INTO userclasses (ClassID, Permissions) VALUES (1, 1);
-- Children, Parents: comma lists of GroupID, empty for none
CREATE TABLE IF NOT EXISTS mastergroups (GroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, ParentID INT NOT NULL DEFAULT 0,
  Name VARCHAR(255) NOT NULL DEFAULT '', Children TEXT NOT NULL DEFAULT '', Parents TEXT NOT NULL DEFAULT '', GroupType INT NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS subgroupwchildren (GroupID INT NOT NULL, ComputerID INT NOT NULL, PRIMARY KEY (GroupID, ComputerID));
CREATE TABLE IF NOT EXISTS roledefinitions (
  RoleDefinitionId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  RoleName VARCHAR(255) NOT NULL DEFAULT '', RoleType VARCHAR(50) NOT NULL DEFAULT '', RoleSubType VARCHAR(50) NOT NULL DEFAULT '',
  DetectionString TEXT, ComparisonOperator VARCHAR(10) NOT NULL DEFAULT '', ComparisonResult VARCHAR(255) NOT NULL DEFAULT '',
  SerialKeyString VARCHAR(255) NOT NULL DEFAULT '', ProductKeyString VARCHAR(255) NOT NULL DEFAULT '',
  RoleDetectionGuid VARCHAR(36) NOT NULL DEFAULT '', IsRemote INT NOT NULL DEFAULT 0,
  ParentRoleDefinitionGuid VARCHAR(36) NOT NULL DEFAULT '', OsType INT NOT NULL DEFAULT 0,
  KEY (RoleDetectionGuid));
CREATE TABLE IF NOT EXISTS computerroledefinitions (ComputerId INT NOT NULL, RoleDefinitionId INT NOT NULL, PRIMARY KEY (ComputerId, RoleDefinitionId));
CREATE TABLE IF NOT EXISTS plugins (Name VARCHAR(255) NOT NULL PRIMARY KEY, Enable INT NOT NULL DEFAULT 0, RemoteAgent INT NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS config (LTShare VARCHAR(255) NOT NULL DEFAULT '', LocalLTShare VARCHAR(255) NOT NULL DEFAULT '');
-- the host's share: a LabTech server always has this row
INSERT INTO config (LTShare, LocalLTShare) SELECT '/var/tmp/LTShare', '/var/tmp/LTShare' FROM DUAL WHERE NOT EXISTS (SELECT * FROM config);
CREATE TABLE IF NOT EXISTS controlcenterconfig (Title VARCHAR(255) NOT NULL DEFAULT '');
CREATE TABLE IF NOT EXISTS virusscanners (VScanID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '', DefLocation VARCHAR(255) NOT NULL DEFAULT '');
CREATE TABLE IF NOT EXISTS remotecommands (ID INT NOT NULL PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '', Description VARCHAR(255) NOT NULL DEFAULT '', Level INT NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS reports (ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(255) NOT NULL DEFAULT '', FolderID INT NOT NULL DEFAULT 0, SearchID INT NOT NULL DEFAULT 0, GUID VARCHAR(36) NOT NULL DEFAULT '');
-- GUESS (no column is named in code): target of the PluginEsetCommandUpdate/Delete triggers.
CREATE TABLE IF NOT EXISTS commands (CmdID INT NOT NULL AUTO_INCREMENT PRIMARY KEY, ComputerID INT NOT NULL DEFAULT 0, Command INT NOT NULL DEFAULT 0,
  Parameters TEXT, Status INT NOT NULL DEFAULT 0, Output TEXT, DateUpdated DATETIME NULL);

