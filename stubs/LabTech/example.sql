-- Example data for the sync runs (README "Sync runs"): host rows and plug-in rows. Load it after a first
-- `sync` has set up the plug-in's tables and role definitions; the ERA stand-in data is stubs/EraApiWrapper/example.json.
USE labtech;
INSERT INTO clients (ClientID, Name) VALUES (1, 'Example Ltd');
-- admin in the host's admin class 1 (host.sql: the Edit right); tech (LT_USER=2) in class 2 without it, who may
-- change the group Workstations (users.Secondary) and not Servers
INSERT INTO users (UserID, Name, ClientID, Secondary) VALUES (1, 'admin', '1', '1'), (2, 'tech', '2', '1');
INSERT INTO userclasses (ClassID, Permissions) VALUES (2, 0);
INSERT INTO usersec (UserID, ClientID, ComputerID) VALUES (1, 1, 0), (2, 1, 0);
INSERT INTO config (LTShare, LocalLTShare) SELECT '/var/tmp/LTShare', '/var/tmp/LTShare' FROM DUAL WHERE NOT EXISTS (SELECT * FROM config);
INSERT INTO controlcenterconfig (Title) VALUES ('Example');
INSERT INTO plugins (Name, Enable, RemoteAgent) VALUES ('SOLVEREN Remote Administrator V2 - Deployment', 1, 1);
INSERT INTO virusscanners (VScanID, Name) VALUES (1, 'SOLVEREN Endpoint Security V5'), (2, 'SOLVEREN Endpoint Security V6');
INSERT INTO computers (ComputerID, ClientID, Name, MAC, OS, VirusScanner, LocalAddress, Domain) VALUES
  (1, 1, 'ERA-V5', '00-15-5D-00-00-01', 'Microsoft Windows Server 2012 R2 Standard', 0, 'era5.example', 'DC:example'),
  (2, 1, 'ERA-V6', '00-15-5D-00-00-02', 'Microsoft Windows Server 2016 Standard', 0, 'era6.example', 'DC:example'),
  (3, 1, 'WS-01', '00-15-5D-00-00-11', 'Microsoft Windows 10 Pro', 1, '', 'DC:example'),
  (4, 1, 'WS-02', '00-15-5D-00-00-12', 'Microsoft Windows 10 Pro', 2, '', 'DC:example'),
  (5, 1, 'WS-03', '00-15-5D-00-00-13', 'Microsoft Windows 10 Pro', 0, '', 'DC:example');
-- The two servers' roles (V5, V6), as the host's role detection records them
INSERT INTO computerroledefinitions (ComputerId, RoleDefinitionId)
  SELECT 1, RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = '2e80ce22-3e95-fba1-8ae1-1f5b16691525'
  UNION SELECT 2, RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = 'b221ddde-fcad-0250-9e87-338909261183';
INSERT INTO mastergroups (GroupID, ParentID, Name, Children, Parents) VALUES (1, 0, 'Workstations', '', ''), (2, 0, 'Servers', '', '');
INSERT INTO subgroupwchildren (GroupID, ComputerID) VALUES (1, 3), (1, 4), (1, 5), (2, 1), (2, 2);

-- Server logins as the server dialog stores them: password = ESETCrypto.encryptString("secret", era_id)
INSERT INTO plugin_eset_ra_era (era_id, address, port, era_user, password) VALUES
  (1, 'era5.example', 2222, 'Administrator', '3c6uXJrccnHhp2GNmLejSA=='),
  (2, 'era6.example', 2223, 'Administrator', 'dym5cISsnOqgGBx+zz93gA==')
  ON DUPLICATE KEY UPDATE port = VALUES(port), era_user = VALUES(era_user), password = VALUES(password);
-- A policy template (V5 XML and V6 product 1 settings) assigned to the group
INSERT INTO plugin_eset_ra_template (template_id, template_name, policy) VALUES (1, 'Workstations',
  '<ESET><SECTION ID="1000103"><SETTINGS><PLUGINS><PLUGIN ID="1000200"><PROFILES><NODE NAME="@My profile" TYPE="SUBNODE"><NODE NAME="Level" TYPE="DWORD" VALUE="2"/></NODE></PROFILES></PLUGIN></PLUGINS></SETTINGS></SECTION></ESET>');
INSERT INTO plugin_eset_ra_template_config (template_id, product_id, policy) VALUES (1, 1, 'eyJzY2FuIjp7ImxldmVsIjoiaGlnaCIsImNsb3VkIjp0cnVlfX0=');
INSERT INTO plugin_eset_ra_group (group_id, template_id, priority) VALUES (1, 1, 1);
-- A deployment task: install the V6 product (4) from the V6 server on the group's Windows 10 computers
INSERT INTO plugin_eset_ra_deployment (id, name, era_id, product_id, group_id, os, install, status) VALUES (1, 'Workstations V6', 2, 4, 1, 'Windows 10', 0, 0);
-- A task queued for the V6 server (sent by the next sync)
INSERT INTO plugin_eset_ra_task (comment, state, task_id, creation_date, queue_clients, queue_opts, era_id, type, description)
  VALUES ('example', 'Pending Sync', 0, UTC_TIMESTAMP(), '201', '', 2, 'OnDemandScan', 'Scan WS-02');
