CREATE TABLE IF NOT EXISTS plugin_eset_ra_deployment_details (
  deployment_id INT NOT NULL,
  computer_id INT NOT NULL,
  details TEXT NULL,
  state INT NOT NULL DEFAULT 0,
  state_date DATETIME NULL,
  PRIMARY KEY (deployment_id, computer_id)
)
