SELECT era_id,
  CAST(GROUP_CONCAT(CONCAT(meld_key, '/', templates, '/', group_ids, '/',
    EXISTS (SELECT 1 FROM plugin_eset_ra_template_meld WHERE serial_id = meld_key)) SEPARATOR ';') AS CHAR) AS data
FROM (
  SELECT era_id, meld_key, templates, GROUP_CONCAT(group_id ORDER BY group_id) AS group_ids
  FROM (
    SELECT ge.era_id, ge.group_id,
      GROUP_CONCAT(g.template_id ORDER BY g.priority, g.sub_priority, g.template_id) AS templates,
      MD5(GROUP_CONCAT(g.template_id, ':', IFNULL(t.updated, ''), ':',
        IFNULL((SELECT MAX(c.updated) FROM plugin_eset_ra_template_config c WHERE c.template_id = g.template_id), '')
        ORDER BY g.priority, g.sub_priority, g.template_id)) AS meld_key
    FROM (
      SELECT DISTINCT w.era_id, s.GroupID AS group_id
      FROM subgroupwchildren s
        INNER JOIN plugin_eset_ra_endpoint_weight w ON w.ComputerID = s.ComputerID
        INNER JOIN plugin_eset_ra_endpoint e ON e.era_id = w.era_id AND e.client_name = w.client_name AND e.alive = 1
    ) ge
      INNER JOIN plugin_eset_ra_group g ON g.group_id = ge.group_id
      INNER JOIN plugin_eset_ra_template t ON t.template_id = g.template_id
    GROUP BY ge.era_id, ge.group_id
  ) group_melds
  GROUP BY era_id, meld_key, templates
) era_melds
GROUP BY era_id
