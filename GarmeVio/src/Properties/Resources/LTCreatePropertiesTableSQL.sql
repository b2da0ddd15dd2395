CREATE TABLE IF NOT EXISTS plugin_eset_ra_property (
  name VARCHAR(100) NOT NULL PRIMARY KEY,
  value TEXT NULL
)
