/*
 * Keeps the LabTech role definitions for SOLVEREN endpoints, servers and the V6 agent in the
 * roledefinitions table. CheckRoleDefinitions runs FixOldDefinitions, which reads the existing
 * rows in one query. It moves computers from four older definitions onto their current
 * counterparts and deletes the old rows, then calls CreateRoleDefinition for each role it did not
 * find. CreateRoleDefinition looks the guid up again before inserting, so repeated runs add no
 * duplicates. The static Endpoints, Servers and V6Agent objects supply the names, detection
 * strings, match patterns and guids that are written.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace GarmeVio
    {
    /// <summary>
    /// Every role object below is a static field, built when the class is first used and shared by
    /// all callers.
    /// </summary>
    public static class Roles
        {
        //The roles that are auto generated are missing parent guids and other critical DB entries, so we are going to erase them and recreate them using our v2 interface

        //Runs during ISync initialization
        public static void CheckRoleDefinitions()
            {
            //Add each new SOLVEREN role if it doesn't already exist, done manually because plugin was v1 and customers won't uninstall role definitions
            FixOldDefinitions();
            }

        /// <summary>
        /// Reads the table once and works from that in-memory snapshot. The updates and deletes
        /// made inside the loop change the database but not the rows being iterated, so every
        /// old-definition lookup sees the table as it was before the loop.
        /// </summary>
        private static void FixOldDefinitions()
            {
            // Nine guids are requested: five current definitions that set flags below and four
            // older ones that are merged into a current one. The Linux server and V6 agent guids
            // are not in this list, so their flags stay 0 and CreateRoleDefinition's own lookup
            // decides whether they are inserted.
            DataTable roles = DB.Query("SELECT * FROM roledefinitions WHERE RoleDetectionGuid IN ('0485f556-22cc-7dd1-3dc4-d1c9c42fca35','8e30e993-3f60-269b-a2a9-874766bc5e6d','2e80ce22-3e95-fba1-8ae1-1f5b16691525','b221ddde-fcad-0250-9e87-338909261183','1c7b2926-c033-6a9c-5b47-02b3fcd64574','8463c425-d3a8-5f3b-f81a-98524db0e2f6','20c3439e-7d73-9d13-4e02-9b7695b99807','ac7a25b0-7664-5a80-f6b9-fdb2df116e71','de73624c-b5f2-4cac-902e-c726b53dbbae')");
            // These ints act as booleans. 0 means no row was found and the definition is created
            // after the loop; 1 means it already exists.
            int en5guid = 0;
            int en4guid = 0;
            int en6guid = 0;
            int se5guid = 0;
            int se6guid = 0;
            int se6Lguid = 0;
            int v6Agent = 0;

            // Each row either marks a current definition as present or, for an old guid, moves its
            // computers to the matching current definition. The pairs are 1c7b… to 0485…, 8463… to
            // 8e30…, 20c3… to 2e80… and ac7a… to b221….
            foreach (DataRow row in roles.Rows)
                {
                DataRow otherRow = null;
                // RoleDetectionGuid is compared as text, so only the exact lowercase hyphenated
                // form in each case label matches.
                switch (row["RoleDetectionGuid"].ToString())
                    {
                    case "de73624c-b5f2-4cac-902e-c726b53dbbae":
                        en4guid = 1;
                        break;
                    case "0485f556-22cc-7dd1-3dc4-d1c9c42fca35":
                        en5guid = 1;
                        break;
                    case "8e30e993-3f60-269b-a2a9-874766bc5e6d":
                        en6guid = 1;
                        break;
                    case "2e80ce22-3e95-fba1-8ae1-1f5b16691525":
                        se5guid = 1;
                        break;
                    case "b221ddde-fcad-0250-9e87-338909261183":
                        se6guid = 1;
                        break;
                    case "275ad6cd-04fe-4f81-997f-743506b07c75":
                        se6Lguid = 1;
                        break;
                    //Delete old bad role definitions: Links existing computers that had these old role definition ids attached to them to the proper SOLVEREN defition. Then deletes the old compromised role definitions
                    case "1c7b2926-c033-6a9c-5b47-02b3fcd64574": //SOLVEREN Endpoint Security 5.x Agent Passive Scan
                        // SingleOrDefault returns null when the current definition is absent and
                        // throws InvalidOperationException if two rows share that guid, which
                        // stops the whole method.
                        otherRow = roles.AsEnumerable().SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == "0485f556-22cc-7dd1-3dc4-d1c9c42fca35");
                        if (otherRow != null)
                            {
                            // Computers are moved before the old definition is deleted so no
                            // computerroledefinitions row is left pointing at a removed id. For
                            // example, with old id 12 and current id 7, every row holding 12
                            // becomes 7, and then definition 12 is deleted.
                            DB.Query("UPDATE computerroledefinitions SET RoleDefinitionId = {0} WHERE RoleDefinitionId = {1}", otherRow["RoleDefinitionId"].ToString(), row["RoleDefinitionId"].ToString());
                            // Without a current definition the old one stays until a later run finds
                            // the one created below the loop.
                            DB.Query("DELETE FROM roledefinitions WHERE RoleDefinitionId = {0}",row["RoleDefinitionId"].ToString());
                            }
                        break;
                    case "8463c425-d3a8-5f3b-f81a-98524db0e2f6":
                        // V6 endpoint pair: same move-then-delete sequence as above.
                        otherRow = roles.AsEnumerable().SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == "8e30e993-3f60-269b-a2a9-874766bc5e6d");
                        if (otherRow != null)
                            {
                            DB.Query("UPDATE computerroledefinitions SET RoleDefinitionId = {0} WHERE RoleDefinitionId = {1}", otherRow["RoleDefinitionId"].ToString(), row["RoleDefinitionId"].ToString());
                            DB.Query("DELETE FROM roledefinitions WHERE RoleDefinitionId = {0}", row["RoleDefinitionId"].ToString());
                            }
                        break;
                    case "20c3439e-7d73-9d13-4e02-9b7695b99807":
                        // V5 server pair: besides the move and delete, the current definition's
                        // DetectionString is rewritten to the Wow6432Node registry path.
                        otherRow = roles.AsEnumerable().SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == "2e80ce22-3e95-fba1-8ae1-1f5b16691525");
                        if (otherRow != null)
                            {
                            DB.Query("UPDATE computerroledefinitions SET RoleDefinitionId = {0} WHERE RoleDefinitionId = {1}", otherRow["RoleDefinitionId"].ToString(), row["RoleDefinitionId"].ToString());
                            // The new detection string is placed inside a quoted literal and
                            // applies to the current definition, not to the old one being removed.
                            DB.Query("UPDATE roledefinitions SET DetectionString = '{0}' WHERE RoleDefinitionId = {1}", "{%-HKLM\\SOFTWARE\\Wow6432Node\\SOLVEREN\\SOLVEREN Remote Administrator\\Server\\CurrentVersion\\Info:ProductVersion-%}", otherRow["RoleDefinitionId"].ToString());
                            // The old row is deleted last, after both updates have used its id.
                            DB.Query("DELETE FROM roledefinitions WHERE RoleDefinitionId = {0}", row["RoleDefinitionId"].ToString());
                            }
                        break;
                    case "ac7a25b0-7664-5a80-f6b9-fdb2df116e71":
                        // V6 server pair: the same move-then-delete sequence.
                        otherRow = roles.AsEnumerable().SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == "b221ddde-fcad-0250-9e87-338909261183");
                        if (otherRow != null)
                            {
                            DB.Query("UPDATE computerroledefinitions SET RoleDefinitionId = {0} WHERE RoleDefinitionId = {1}", otherRow["RoleDefinitionId"].ToString(), row["RoleDefinitionId"].ToString());
                            DB.Query("DELETE FROM roledefinitions WHERE RoleDefinitionId = {0}", row["RoleDefinitionId"].ToString());
                            }
                        break; 
                    }
                }

            // Each missing definition is created from the X32 member of its version object, since
            // those hold the detection string and result pattern.
            if (en4guid == 0)
                {
                CreateRoleDefinition(Endpoints.V4.X32);
                }
            if (en5guid == 0)
                {
                CreateRoleDefinition(Endpoints.V5.X32);
                }
            if (en6guid == 0)
                {
                CreateRoleDefinition(Endpoints.V6.X32);
                }
            if (se5guid == 0)
                {
                CreateRoleDefinition(Servers.V5.X32);
                }
            if (se6guid == 0)
                {
                CreateRoleDefinition(Servers.V6.X32);
                }
            if (se6Lguid == 0)
                {
                // Always reached, because this guid is never read from the query above;
                // CreateRoleDefinition skips the insert when the row already exists.
                CreateRoleDefinition(Servers.V6_Linux.X32);
                }
            if (v6Agent == 0)
                {
                // Always reached for the same reason; the V6 agent role is a plain SOLVERENRole
                // with no X32 member.
                CreateRoleDefinition(V6Agent);
                }
            }

        //Adds role definition if it doesn't already exist
        public static void CreateRoleDefinition(SOLVERENRole role, string parent_guid = "")
             {
             // The column order here must match the twelve VALUES placeholders in the insert
             // below, one for one.
             string InsertColumns = " `RoleName`, `RoleType`, `RoleSubType`, `DetectionString`, `ComparisonOperator`, `ComparisonResult`, `SerialKeyString`, `ProductKeyString`, `RoleDetectionGuid`, `IsRemote`, `ParentRoleDefinitionGuid`, `OsType` ";

             //Ensures we are not trying to add a guid that already exists
             var exists = DB.Query("SELECT RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = '{0}'",role.role_guid);

             // A definition is inserted only when no row carries its guid. Existing rows are left
             // as they are, so later edits to the static objects do not update them.
             if (exists.Rows.Count < 1)
                {
                ELog.Send("Creating Role Definition {0}...", role.role_name);
                // Placeholders 10 and 12 (is_remote and osType) are written unquoted as numbers;
                // all the other values are single-quoted. With the default parent_guid,
                // ParentRoleDefinitionGuid is stored as an empty string. Detection strings carry
                // doubled backslashes in their C# values, which a quoted MySQL literal reduces to
                // single ones under default escaping. For the Linux server, comparison "ct",
                // result "0" and osType 3 fill their slots as written.
                string roleInsert =
                        string.Format("INSERT INTO roledefinitions ({0}) " +
                                      "VALUES('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',{10},'{11}',{12}) "
                                      ,
                            InsertColumns, role.role_name, role.type, role.sub_type, role.detection_string, role.comparison,
                            role.result, role.serial_key, role.product_key, role.role_guid, role.is_remote, parent_guid, role.osType);

                // The insert's result is not checked; a failure in DB.Query propagates to the
                // caller.
                DB.Query(roleInsert);
                ELog.Send("Creating Role Definition {0}...Done", role.role_name);
                }
             }

        //Create guid from true/false statement 
        public static string RoleGUID(string value)
            {
            //Create a hash prepped to accept an md5 key
            var md5Hasher = MD5.Create();
            //Encode the supplied domain string as md5
            var hashed = md5Hasher.ComputeHash(Encoding.Default.GetBytes(value));
            //convert md5 encoded domain to GUID
            return new Guid(hashed).ToString("D").ToLower();
            }

        //**************************************************************************************
        // Client Role Definitions
        //**************************************************************************************
        // Guids taken from RoleDefinitions table, must be static as labtech requires them for their algorithms
    
        //All user selectable endpoints derive from this type. This enforces a type and subtype with every role we create
        public static Endpoint Endpoints = new Endpoint
            {

            //Superklass information
            role_name = "SOLVEREN Endpoint",
            sub_type = "Agent",
            sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35','8e30e993-3f60-269b-a2a9-874766bc5e6d','de73624c-b5f2-4cac-902e-c726b53dbbae'",

            V4 = new Endpoint_V4
                {
                role_name = "SOLVEREN V4 Endpoint",
                sub_type = "Agent",
                sql = "''",
                role_guid = "de73624c-b5f2-4cac-902e-c726b53dbbae",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Endpoint V4",
                    sub_type = "Agent",
                    detection_string = "{%-HKLM\\\\SOFTWARE\\\\SOLVEREN\\\\SOLVEREN Security\\\\CurrentVersion\\\\Info:ProductVersion-%}",
                    result = "^4.0|^4.2",
                    role_guid = "de73624c-b5f2-4cac-902e-c726b53dbbae",
                    sql = "'de73624c-b5f2-4cac-902e-c726b53dbbae'"
                    }
                },

            V5 = new Endpoint_V5
                {
                role_name = "SOLVEREN V5 Endpoint",
                sub_type = "Agent",
                role_guid = "0485f556-22cc-7dd1-3dc4-d1c9c42fca35",
                sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35'",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Endpoint V5",
                    sub_type = "Agent",
                    detection_string = "{%-HKLM\\\\SOFTWARE\\\\SOLVEREN\\\\SOLVEREN Security\\\\CurrentVersion\\\\Info:ProductVersion-%}",
                    result = "^5.|^4.5",
                    role_guid = "0485f556-22cc-7dd1-3dc4-d1c9c42fca35",
                    sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35'"
                    }
                },

            V6 = new Endpoint_V6
                {
                role_name = "SOLVEREN V6 Endpoint",
                sub_type = "Agent",
                sql = "'8e30e993-3f60-269b-a2a9-874766bc5e6d'",
                role_guid = "8e30e993-3f60-269b-a2a9-874766bc5e6d",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Endpoint V6",
                    sub_type = "Agent",
                    detection_string = "{%-HKLM\\\\SOFTWARE\\\\SOLVEREN\\\\SOLVEREN Security\\\\CurrentVersion\\\\Info:ProductVersion-%}",
                    result = "^6.[0-3]",
                    role_guid = "8e30e993-3f60-269b-a2a9-874766bc5e6d",
                    sql = "'8e30e993-3f60-269b-a2a9-874766bc5e6d'"
                    }
                }
            };

        //Specific software type
        public static SOLVERENRole V6Agent = new SOLVERENRole
        {
            role_name = "V6 Agent",
            sub_type = "Agent",
            sql = "'2f6f5216-9091-4439-aa0b-68b63a42726c'",
            role_guid = "2f6f5216-9091-4439-aa0b-68b63a42726c",
            detection_string = "{%-HKLM\\\\SOFTWARE\\\\SOLVEREN\\\\RemoteAdminstrator\\\\Agent\\\\CurrentVersion\\\\Info:ProductVersion-%}",
            result = "^6"
        };

        //**************************************************************************************
        // Server Role Definitions
        //**************************************************************************************
        //Superklass
        public static Server Servers = new Server
            {
            //Superklass information
            role_name = "SOLVEREN Server",
            sub_type = "Server",
            sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525','b221ddde-fcad-0250-9e87-338909261183','275ad6cd-04fe-4f81-997f-743506b07c75'",

            V5 = new Server_V5
                {
                role_name = "SOLVEREN V5 Server",
                sub_type = "Server",
                role_guid = "2e80ce22-3e95-fba1-8ae1-1f5b16691525",
                sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525'",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Server V5",
                    sub_type = "Server",
                    detection_string = "{%-HKLM\\\\SOFTWARE\\\\Wow6432Node\\\\SOLVEREN\\\\SOLVEREN Remote Administrator\\\\Server\\\\CurrentVersion\\\\Info:ProductVersion-%}",
                    result = "^5.[2-9]",
                    role_guid = "2e80ce22-3e95-fba1-8ae1-1f5b16691525",
                    sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525'"
                    }
                },

            V6 = new Server_V6
                {
                role_name = "SOLVEREN V6 Server",
                type = "Server",
                sql = "'b221ddde-fcad-0250-9e87-338909261183'",
                role_guid = "b221ddde-fcad-0250-9e87-338909261183",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Server V6",
                    sub_type = "Server",
                    detection_string = "{%-HKLM\\\\SOFTWARE\\\\SOLVEREN\\\\RemoteAdministrator\\\\Server\\\\CurrentVersion\\\\Info:ProductVersion-%}",
                    result = "^6.",
                    role_guid = "b221ddde-fcad-0250-9e87-338909261183",
                    sql = "'b221ddde-fcad-0250-9e87-338909261183'"
                    }
                },

            V6_Linux = new Server_V6_Linux
            {
                role_name = "SOLVEREN V6 Server (Linux)",
                type = "Server",
                sql = "'275ad6cd-04fe-4f81-997f-743506b07c75'",
                role_guid = "275ad6cd-04fe-4f81-997f-743506b07c75",
                X32 = new SOLVERENRole
                    {
                    role_name = "SOLVEREN Server V6 (Linux)",
                    sub_type = "Server",
                    detection_string = "{%@test -e /var/run/eraserver.pid ; echo $?@%}",
                    comparison = "ct",
                    result = "0",
                    role_guid = "275ad6cd-04fe-4f81-997f-743506b07c75",
                    sql = "'275ad6cd-04fe-4f81-997f-743506b07c75'",
                    osType = 3
                }
                }
            };
        }

    //Class information for specific endpoint types
    public class Server_V6_Linux : SOLVERENRole { public SOLVERENRole X32; }



    }
