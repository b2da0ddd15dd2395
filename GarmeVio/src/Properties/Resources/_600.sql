ALTER TABLE plugin_eset_ra_template ADD COLUMN IF NOT EXISTS LTEDIT_policy LONGBLOB NULL AFTER xml_policy
