CREATE OR REPLACE TRIGGER PluginEsetCommandDelete AFTER DELETE ON commands FOR EACH ROW
UPDATE plugin_eset_ra_deployment_details
SET state = 4, details = 'Failed: the command was deleted before the agent answered', state_date = NOW()
WHERE OLD.Command = 3538 AND state < 3 AND computer_id = OLD.ComputerID
  AND deployment_id = SUBSTRING_INDEX(SUBSTRING_INDEX(OLD.Parameters, '|', 2), '|', -1)
