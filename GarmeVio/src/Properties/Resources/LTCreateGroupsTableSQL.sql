CREATE TABLE IF NOT EXISTS plugin_eset_ra_group (
  group_id INT NOT NULL,
  template_id INT NOT NULL,
  priority INT NOT NULL DEFAULT 0,
  sub_priority INT NOT NULL DEFAULT 0,
  PRIMARY KEY (group_id, template_id),
  KEY (template_id)
)
