CREATE TABLE IF NOT EXISTS plugin_eset_ra_threat (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  threat_id INT NOT NULL DEFAULT 0,
  era_id INT NOT NULL,
  client_name VARCHAR(255) NOT NULL DEFAULT '',
  mac_address VARCHAR(50) NOT NULL DEFAULT '',
  level VARCHAR(50) NOT NULL DEFAULT '',
  threat VARCHAR(255) NOT NULL DEFAULT '',
  object VARCHAR(255) NOT NULL DEFAULT '',
  action VARCHAR(255) NOT NULL DEFAULT '',
  scanner VARCHAR(255) NOT NULL DEFAULT '',
  primary_server VARCHAR(255) NOT NULL DEFAULT '',
  archive INT NULL DEFAULT 0,
  date_occurred DATETIME NOT NULL,
  date_received DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (era_id, client_name),
  KEY (mac_address),
  KEY (date_occurred)
)
