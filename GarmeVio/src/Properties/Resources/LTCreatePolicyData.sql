BEGIN NOT ATOMIC
  CREATE TABLE IF NOT EXISTS plugin_eset_ra_template_config (
    template_id INT NOT NULL,
    product_id INT NOT NULL,
    policy LONGBLOB NULL,
    updated DATETIME NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
    PRIMARY KEY (template_id, product_id)
  );
  CREATE TABLE IF NOT EXISTS plugin_eset_ra_template_config_meld (
    serial_id VARCHAR(255) NOT NULL,
    product_id INT NOT NULL,
    policy LONGBLOB NULL,
    updated DATETIME NULL,
    PRIMARY KEY (serial_id, product_id)
  );
END
