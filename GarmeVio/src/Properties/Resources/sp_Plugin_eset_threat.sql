CREATE OR REPLACE PROCEDURE sp_Plugin_eset_threat(IN p_era_id INT, IN p_client_name VARCHAR(255), IN p_mac_address VARCHAR(50),
  IN p_level VARCHAR(50), IN p_threat VARCHAR(255), IN p_action VARCHAR(255), IN p_primary_server VARCHAR(255), IN p_date_occurred DATETIME)
INSERT INTO plugin_eset_ra_threat (era_id, client_name, mac_address, level, threat, action, primary_server, date_occurred, date_received)
SELECT p_era_id, p_client_name, p_mac_address, p_level, p_threat, p_action, p_primary_server, p_date_occurred, UTC_TIMESTAMP()
FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM plugin_eset_ra_threat WHERE era_id = p_era_id AND client_name = p_client_name
  AND threat = p_threat AND date_occurred = p_date_occurred)
