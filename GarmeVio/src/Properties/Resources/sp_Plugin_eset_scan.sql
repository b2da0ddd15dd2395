CREATE OR REPLACE PROCEDURE sp_Plugin_eset_scan(IN p_scan_id INT, IN p_era_id INT, IN p_client_name VARCHAR(255),
  IN p_primary_server VARCHAR(255), IN p_status VARCHAR(255), IN p_targets TEXT, IN p_scanned INT, IN p_infected INT, IN p_cleaned INT,
  IN p_user VARCHAR(255), IN p_scanner VARCHAR(255), IN p_details TEXT, IN p_date_occurred DATETIME)
INSERT INTO plugin_eset_ra_scan (scan_id, era_id, client_name, primary_server, status, targets, scanned, infected, cleaned, user, scanner,
  details, date_occurred, date_received)
SELECT p_scan_id, p_era_id, p_client_name, p_primary_server, p_status, p_targets, p_scanned, p_infected, p_cleaned, p_user, p_scanner,
  p_details, p_date_occurred, UTC_TIMESTAMP()
FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM plugin_eset_ra_scan WHERE era_id = p_era_id AND scan_id = p_scan_id)
