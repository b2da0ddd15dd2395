CREATE TABLE IF NOT EXISTS plugin_eset_ra_task_detail (
  task_id VARCHAR(64) NOT NULL,
  era_id INT NOT NULL DEFAULT 0,
  client_id VARCHAR(64) NOT NULL DEFAULT '',
  client_state_text VARCHAR(100) NOT NULL DEFAULT '',
  PRIMARY KEY (era_id, task_id, client_id),
  KEY (task_id)
)
