CREATE OR REPLACE VIEW v_eset_av AS
SELECT computers.ComputerID, computers.Name AS computer_name, clients.Name AS client_name, e.era_id, e.product_name, e.product_version,
  e.virus_signature_db, e.last_connected, e.last_scan_date, e.protection_status_text
FROM plugin_eset_ra_endpoint e
  INNER JOIN computers ON computers.MAC = e.mac_address
  INNER JOIN clients ON clients.ClientID = computers.ClientID
WHERE e.alive = 1
