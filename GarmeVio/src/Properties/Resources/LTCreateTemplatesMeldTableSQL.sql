CREATE TABLE IF NOT EXISTS plugin_eset_ra_template_meld (
  serial_id VARCHAR(255) NOT NULL PRIMARY KEY,
  policy LONGBLOB NULL,
  updated DATETIME NULL
)
