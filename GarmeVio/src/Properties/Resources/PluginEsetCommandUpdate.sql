CREATE OR REPLACE TRIGGER PluginEsetCommandUpdate AFTER UPDATE ON commands FOR EACH ROW
UPDATE plugin_eset_ra_deployment_details
SET state = SUBSTRING_INDEX(SUBSTRING_INDEX(NEW.Output, '|', 4), '|', -1),
  details = SUBSTRING(NEW.Output, CHAR_LENGTH(SUBSTRING_INDEX(NEW.Output, '|', 4)) + 2),
  state_date = NOW()
WHERE NEW.Command = 3538 AND NEW.Output REGEXP '^SOLVEREN[|][0-9]+[|][0-9]+[|][0-9]+[|]' AND NOT (NEW.Output <=> OLD.Output)
  AND deployment_id = SUBSTRING_INDEX(SUBSTRING_INDEX(NEW.Output, '|', 2), '|', -1)
  AND computer_id = SUBSTRING_INDEX(SUBSTRING_INDEX(NEW.Output, '|', 3), '|', -1)
