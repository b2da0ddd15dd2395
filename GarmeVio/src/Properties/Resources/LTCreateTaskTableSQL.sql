CREATE TABLE IF NOT EXISTS plugin_eset_ra_task (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  task_id VARCHAR(64) NOT NULL DEFAULT '0',
  era_id INT NOT NULL,
  name VARCHAR(255) NOT NULL DEFAULT '',
  comment VARCHAR(255) NOT NULL DEFAULT '',
  state VARCHAR(100) NOT NULL DEFAULT '',
  type VARCHAR(100) NOT NULL DEFAULT '',
  description TEXT NULL,
  queue_clients TEXT NULL,
  queue_opts TEXT NULL,
  primary_server VARCHAR(255) NOT NULL DEFAULT '',
  archive INT NULL DEFAULT 0,
  creation_date DATETIME NOT NULL,
  date_received DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (task_id),
  KEY (era_id)
)
