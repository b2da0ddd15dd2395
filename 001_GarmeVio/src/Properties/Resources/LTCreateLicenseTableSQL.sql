CREATE TABLE IF NOT EXISTS plugin_eset_ra_license (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  era_id INT NOT NULL DEFAULT 0,
  licensed_to VARCHAR(255) NOT NULL DEFAULT '',
  partner_id VARCHAR(255) NOT NULL DEFAULT '',
  license_product VARCHAR(255) NOT NULL DEFAULT '',
  license_expires VARCHAR(32) NOT NULL DEFAULT '',
  license_clients INT NOT NULL DEFAULT 0
)
