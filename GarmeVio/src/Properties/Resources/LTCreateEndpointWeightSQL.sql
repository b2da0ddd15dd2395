BEGIN NOT ATOMIC
  CREATE TABLE IF NOT EXISTS plugin_eset_ra_endpoint_weight (
    client_name VARCHAR(255) NOT NULL,
    era_id INT NOT NULL,
    ComputerID INT NOT NULL,
    weight INT NOT NULL DEFAULT 0,
    PRIMARY KEY (era_id, client_name, ComputerID),
    KEY (ComputerID)
  );
  CREATE TABLE IF NOT EXISTS plugin_eset_ra_network_adapter (
    era_id INT NOT NULL,
    client_name VARCHAR(255) NOT NULL,
    mac_address VARCHAR(50) NOT NULL DEFAULT '',
    ip_address VARCHAR(64) NOT NULL DEFAULT '',
    KEY (era_id, client_name)
  );
END
