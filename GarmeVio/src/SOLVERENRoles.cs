/*
 * Keeps the database's role definitions for SOLVEREN endpoint and server products in step with a
 * fixed set of detection rules. Two static trees, Endpoints and Servers, hold one leaf per product
 * version, each with a registry detection string, a version pattern and a role GUID.
 * CheckRoleDefinitions runs a single pass over the database. That pass moves computer-to-role
 * links from replaced GUIDs onto their current successors and deletes the replaced definitions. It
 * then inserts each current definition the table lacks through CreateRoleDefinition, which skips
 * any GUID already present. RoleGUID turns a string into a repeatable GUID built from its MD5
 * hash.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;

using System.Security;
using System.Security.Cryptography;

using System.IO;

using System.Data;
using System.Data.SqlClient;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using LabTech;
using LabTech.Interfaces;


namespace GarmeVio
{
    /// <summary>
    /// All members are static, so every caller shares the same two definition trees and nothing has
    /// to be constructed first.
    /// </summary>
    public static class SOLVERENRoles
    {
        /// <summary>
        /// The top-level sql lists the quoted V5, V6 and V4 leaf GUIDs, comma separated, in a form
        /// that fits inside a SQL IN list; each version node and its X32 leaf carry a single GUID.
        /// The three leaves read the same ProductVersion registry value and differ only in the
        /// pattern stored as ComparisonResult, so a version starting 4.5 falls under the V5 pattern
        /// rather than V4.
        /// </summary>
        public static Endpoint Endpoints = new Endpoint()
        {
            role_name = "SOLVEREN Endpoint",
            sub_type = "Agent",
            sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35','8e30e993-3f60-269b-a2a9-874766bc5e6d','de73624c-b5f2-4cac-902e-c726b53dbbae'",
            V4 = new Endpoint_V4()
            {
                role_name = "SOLVEREN V4 Endpoint",
                sub_type = "Agent",
                sql = "''",
                role_guid = "de73624c-b5f2-4cac-902e-c726b53dbbae",
                X32 = new SOLVERENRole()
                {
                    role_name = "SOLVEREN Endpoint V4",
                    sub_type = "Agent",
                    detection_string = @"{%-HKLM\\SOFTWARE\\SOLVEREN\\SOLVEREN Security\\CurrentVersion\\Info:ProductVersion-%}",
                    result = "^4.0|^4.2",
                    role_guid = "de73624c-b5f2-4cac-902e-c726b53dbbae",
                    sql = "'de73624c-b5f2-4cac-902e-c726b53dbbae'"
                }
            },
            V5 = new Endpoint_V5()
            {
                role_name = "SOLVEREN V5 Endpoint",
                sub_type = "Agent",
                role_guid = "0485f556-22cc-7dd1-3dc4-d1c9c42fca35",
                sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35'",
                X32 = new SOLVERENRole()
                {
                    role_name = "SOLVEREN Endpoint V5",
                    sub_type = "Agent",
                    detection_string = @"{%-HKLM\\SOFTWARE\\SOLVEREN\\SOLVEREN Security\\CurrentVersion\\Info:ProductVersion-%}",
                    result = "^5.|^4.5",
                    role_guid = "0485f556-22cc-7dd1-3dc4-d1c9c42fca35",
                    sql = "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35'"
                }
            },
            V6 = new Endpoint_V6()
            {
                role_name = "SOLVEREN V6 Endpoint",
                sub_type = "Agent",
                sql = "'8e30e993-3f60-269b-a2a9-874766bc5e6d'",
                role_guid = "8e30e993-3f60-269b-a2a9-874766bc5e6d",
                X32 = new SOLVERENRole()
                {
                    role_name = "SOLVEREN Endpoint V6",
                    sub_type = "Agent",
                    detection_string = @"{%-HKLM\\SOFTWARE\\SOLVEREN\\SOLVEREN Security\\CurrentVersion\\Info:ProductVersion-%}",
                    result = "^6.[0-3]",
                    role_guid = "8e30e993-3f60-269b-a2a9-874766bc5e6d",
                    sql = "'8e30e993-3f60-269b-a2a9-874766bc5e6d'"
                }
            }
        };
        /// <summary>
        /// Built like the endpoint tree. The V5 leaf reads under Wow6432Node and the V6 leaf reads
        /// a separate RemoteAdministrator key. FixOldDefinitions takes the V6 server GUID from
        /// Servers.V6.X32, while its other lookups use the version node's role_guid.
        /// </summary>
        public static Server Servers = new Server()
        {
            role_name = "SOLVEREN Server",
            sub_type = "Server",
            sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525','b221ddde-fcad-0250-9e87-338909261183'",
            V5 = new Server_V5()
            {
                role_name = "SOLVEREN V5 Server",
                sub_type = "Server",
                role_guid = "2e80ce22-3e95-fba1-8ae1-1f5b16691525",
                sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525'",
                X32 = new SOLVERENRole()
                {
                    role_name = "SOLVEREN Server V5",
                    sub_type = "Server",
                    detection_string = @"{%-HKLM\\SOFTWARE\\Wow6432Node\\SOLVEREN\\SOLVEREN Remote Administrator\\Server\\CurrentVersion\\Info:ProductVersion-%}",
                    result = "^5.[2-9]",
                    role_guid = "2e80ce22-3e95-fba1-8ae1-1f5b16691525",
                    sql = "'2e80ce22-3e95-fba1-8ae1-1f5b16691525'"
                }
            },
            V6 = new Server_V6()
            {
                role_name = "SOLVEREN V6 Server",
                type = "Server",
                sql = "'b221ddde-fcad-0250-9e87-338909261183'",
                X32 = new SOLVERENRole()
                {
                    role_name = "SOLVEREN Server V6",
                    sub_type = "Server",
                    detection_string = @"{%-HKLM\\SOFTWARE\\SOLVEREN\\RemoteAdministrator\\Server\\CurrentVersion\\Info:ProductVersion-%}",
                    result = "^6.",
                    role_guid = "b221ddde-fcad-0250-9e87-338909261183",
                    sql = "'b221ddde-fcad-0250-9e87-338909261183'"
                }
            }
        };

        /// <summary>
        /// Public entry that runs the whole check; nothing else needs calling before or after it.
        /// </summary>
        public static void CheckRoleDefinitions()
        {
            FixOldDefinitions();
        }

        /// <summary>
        /// One read of roledefinitions returns rows for both the five current GUIDs and four
        /// replaced ones. Every lookup below works on this snapshot, so rows changed or inserted
        /// during the pass are not seen again.
        /// </summary>
        private static void FixOldDefinitions()
        {
            //Query Role definitions
            DataTable rdm_dt = ESETLTDB.LtQuery("SELECT * FROM roledefinitions " +
                "WHERE RoleDetectionGuid IN (" +
                "'0485f556-22cc-7dd1-3dc4-d1c9c42fca35'," +
                "'8e30e993-3f60-269b-a2a9-874766bc5e6d'," +
                "'2e80ce22-3e95-fba1-8ae1-1f5b16691525'," +
                "'b221ddde-fcad-0250-9e87-338909261183'," +
                "'1c7b2926-c033-6a9c-5b47-02b3fcd64574'," +
                "'8463c425-d3a8-5f3b-f81a-98524db0e2f6'," +
                "'20c3439e-7d73-9d13-4e02-9b7695b99807'," +
                "'ac7a25b0-7664-5a80-f6b9-fdb2df116e71'," +
                "'de73624c-b5f2-4cac-902e-c726b53dbbae'" +
                ")").Tables[0];

            // Each flag is set when its current GUID is present in the snapshot; any flag still
            // false after the loop leads to that definition being created.
            Boolean V4_roledefinition = false;
            Boolean V5_roledefinition = false;
            Boolean V6_roledefinition = false;
            Boolean V5s_roledefinition = false;
            Boolean V6s_roledefinition = false;

            foreach (DataRow row in rdm_dt.Rows)
            {
                // Reset for every row, so a mapping that finds no successor leaves it null and the
                // shared update block below is skipped.
                DataRow new_computer_role = null;

                string rolecheck_guid = row["RoleDetectionGuid"].ToString();

                // Current GUIDs only set their flag and move on. Each replaced GUID is mapped to
                // its successor; for example, a row with 1c7b2926-… is matched against
                // Endpoints.V5.role_guid, 0485f556-….
                switch (rolecheck_guid)
                {
                    case "de73624c-b5f2-4cac-902e-c726b53dbbae":
                        V4_roledefinition = true;
                        continue;
                    case "0485f556-22cc-7dd1-3dc4-d1c9c42fca35":
                        V5_roledefinition = true;
                        continue;
                    case "8e30e993-3f60-269b-a2a9-874766bc5e6d":
                        V6_roledefinition = true;
                        continue;
                    case "2e80ce22-3e95-fba1-8ae1-1f5b16691525":
                        V5s_roledefinition = true;
                        continue;
                    case "b221ddde-fcad-0250-9e87-338909261183":
                        V6s_roledefinition = true;
                        continue;
                    // SingleOrDefault returns null when the successor is not in the snapshot and
                    // throws if the snapshot holds two rows with that GUID.
                    case "1c7b2926-c033-6a9c-5b47-02b3fcd64574":
                        new_computer_role = rdm_dt.AsEnumerable()
                        .SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == Endpoints.V5.role_guid);
                        break;
                    case "8463c425-d3a8-5f3b-f81a-98524db0e2f6":
                        new_computer_role = rdm_dt.AsEnumerable()
                        .SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == Endpoints.V6.role_guid);
                        break;
                    case "20c3439e-7d73-9d13-4e02-9b7695b99807":
                        new_computer_role = rdm_dt.AsEnumerable()
                        .SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == Servers.V5.role_guid);
                        // This case does its own relink and delete so that it can also rewrite the
                        // successor's detection string; it then continues past the shared block
                        // below.
                        if (new_computer_role != null)
                        {
                            ESETLTDB.LtQuery(@"UPDATE computerroledefinitions " +
                            "SET RoleDefinitionId = {0} " +
                            "WHERE RoleDefinitionId = {1}"
                            , new_computer_role["RoleDefinitionId"].ToString()
                            , row["RoleDefinitionId"].ToString()
                            );

                            // Overwrites the successor's DetectionString with the Wow6432Node
                            // path, written with single backslashes in a verbatim string.
                            ESETLTDB.LtQuery(@"UPDATE roledefinitions " +
                            "SET DetectionString = '{0}' " +
                            "WHERE RoleDefinitionId = {1}"
                            , @"{%-HKLM\SOFTWARE\Wow6432Node\SOLVEREN\SOLVEREN Remote Administrator\Server\CurrentVersion\Info:ProductVersion-%}"
                            , new_computer_role["RoleDefinitionId"].ToString()
                            );
                            // The old definition is deleted only after its computer links were
                            // moved to the successor id.
                            ESETLTDB.LtQuery(@"DELETE FROM roledefinitions " +
                                "WHERE RoleDefinitionId = {0}"
                                , row["RoleDefinitionId"].ToString()
                                );
                        }
                        continue;
                    case "ac7a25b0-7664-5a80-f6b9-fdb2df116e71":
                        new_computer_role = rdm_dt.AsEnumerable()
                        .SingleOrDefault(r => r.Field<String>("RoleDetectionGuid") == Servers.V6.X32.role_guid);
                        break;
                    // GUIDs without a case are skipped, though the query's IN list only returns
                    // the nine handled here.
                    default:
                        continue;
                }

                // Shared relink for the other three replaced GUIDs. Every computerroledefinitions
                // row with the old RoleDefinitionId is moved to the successor's id; with an old id
                // of 12 and a successor id of 40, all rows holding 12 end up holding 40.
                if (new_computer_role != null)
                {
                    ESETLTDB.LtQuery(@"UPDATE computerroledefinitions " +
                    "SET RoleDefinitionId = {0} " +
                    "WHERE RoleDefinitionId = {1}"
                    , new_computer_role["RoleDefinitionId"].ToString()
                    , row["RoleDefinitionId"].ToString()
                    );

                    //without the current definition the old one stays until a later run finds the one created below
                    ESETLTDB.LtQuery(@"DELETE FROM roledefinitions " +
                    "WHERE RoleDefinitionId = {0}"
                    , row["RoleDefinitionId"].ToString()
                    );
                }
            }

            // Creation runs after the loop, so definitions inserted here take no part in this
            // pass's relinking.
            if (!V4_roledefinition)
            {
                CreateRoleDefinition(Endpoints.V4.X32);
            }

            if (!V5_roledefinition)
            {
                CreateRoleDefinition(Endpoints.V5.X32);
            }

            if (!V6_roledefinition)
            {
                CreateRoleDefinition(Endpoints.V6.X32);
            }

            if (!V5s_roledefinition)
            {
                CreateRoleDefinition(Servers.V5.X32);
            }

            if (!V6s_roledefinition)
            {
                CreateRoleDefinition(Servers.V6.X32);
            }
        }

        /// <summary>
        /// Inserts one definition unless a row with the same RoleDetectionGuid already exists, so
        /// repeated calls for the same role add nothing. parent_guid is written to
        /// ParentRoleDefinitionGuid.
        /// </summary>
        public static void CreateRoleDefinition(SOLVERENRole role, string parent_guid = "")
        {
            String rolesql = " `RoleName`, `RoleType`, `RoleSubType`, `DetectionString`, `ComparisonOperator`, `ComparisonResult`, `SerialKeyString`, `ProductKeyString`, `RoleDetectionGuid`, `IsRemote`, `ParentRoleDefinitionGuid` ";

            // Existence is judged by GUID alone, so a matching row with an older name, pattern or
            // detection string is left unchanged.
            DataTable rdm_check = ESETLTDB.LtQuery(@"SELECT RoleDefinitionId FROM roledefinitions WHERE RoleDetectionGuid = '{0}'", role.role_guid).Tables[0];

            if (rdm_check.Rows.Count < 1)
            {
                ELog.Send("Creating Role Definition {0}...", role.role_name);
                // Values follow the column order in rolesql. Every value is quoted except
                // is_remote, which goes in as a bare literal.
                string rdm = string.Format(@"INSERT INTO roledefinitions ({0}) VALUES('{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}',{10},'{11}') ",
                    rolesql,
                    role.role_name,
                    role.type,
                    role.sub_type,
                    role.detection_string,
                    role.comparison,
                    role.result,
                    role.serial_key,
                    role.product_key,
                    role.role_guid,
                    role.is_remote,
                    parent_guid
                );
                ESETLTDB.LtQuery(rdm);
                ELog.Send("Creating Role Definition {0}...Done", role.role_name);
            }
        }

        /// <summary>
        /// Gives the same GUID for the same input string on the same machine, since the GUID is
        /// built only from the string's hash.
        /// </summary>
        public static String RoleGUID(String value)
        {
            MD5 hasher = MD5.Create();
            // Encoding.Default depends on the platform; on .NET Framework it is the system ANSI
            // code page, so text outside ASCII can hash differently on machines with different
            // settings.
            byte[] data = hasher.ComputeHash(Encoding.Default.GetBytes(value));
            // The 16-byte MD5 digest fills the Guid directly. Guid stores its first three groups
            // little-endian, so the text shows those bytes in reverse of digest order, and "D"
            // gives the 36-character hyphenated form.
            return new Guid(data).ToString("D").ToLower();
        }
    }
}
