CREATE OR REPLACE PROCEDURE sp_Plugin_eset_endpoint(IN p_id VARCHAR(64), IN p_era_id INT, IN p_client_name VARCHAR(255),
  IN p_computer_name VARCHAR(255), IN p_mac_address VARCHAR(50), IN p_product_name VARCHAR(255), IN p_product_version VARCHAR(100),
  IN p_virus_signature_db VARCHAR(255), IN p_last_connected VARCHAR(32), IN p_last_scan_date VARCHAR(32),
  IN p_protection_status_text TEXT, IN p_actual_policy_name VARCHAR(255))
BEGIN
  INSERT INTO plugin_eset_ra_endpoint (id, era_id, client_name, computer_name, mac_address, alive, product_name, product_version,
    virus_signature_db, last_connected, last_scan_date, protection_status_text, actual_policy_name)
  VALUES (p_id, p_era_id, p_client_name, p_computer_name, p_mac_address, 1, p_product_name, p_product_version,
    p_virus_signature_db, p_last_connected, p_last_scan_date, p_protection_status_text, p_actual_policy_name)
  ON DUPLICATE KEY UPDATE client_name = p_client_name, computer_name = p_computer_name, mac_address = p_mac_address, alive = 1,
    product_name = p_product_name, product_version = p_product_version, virus_signature_db = p_virus_signature_db,
    last_connected = p_last_connected, last_scan_date = p_last_scan_date, protection_status_text = p_protection_status_text,
    actual_policy_name = p_actual_policy_name;
  UPDATE plugin_eset_ra_endpoint e
    INNER JOIN (SELECT GROUP_CONCAT(DISTINCT era_id ORDER BY era_id) AS eras FROM plugin_eset_ra_endpoint
      WHERE mac_address = p_mac_address AND alive = 1) m
  SET e.multiple_era_check = m.eras WHERE e.mac_address = p_mac_address;
  INSERT IGNORE INTO plugin_eset_ra_endpoint_weight (client_name, era_id, ComputerID, weight)
    SELECT p_client_name, p_era_id, ComputerID, 1 FROM computers WHERE MAC = p_mac_address;
END
