using System;
using System.Linq;
using System.Windows.Forms;
using LabTech.Interfaces;

namespace GarmeVio.SOLVEREN_Plugin
    {
    class Permissions
        {

        //Get a list of groups current user is allowed to manage
        public static string[] GetUserGroupPermissions(int userID)
            {
            //If user has access to edit appliance
            if (HasFullPermissions())
                {
                //Dont turn this into a list, this forces a logic bypass that we are using for no permissions check
                return null;
                }
            else
                {
                // The user id is concatenated straight into the SQL, so it has to stay an int.
                string topGroupQuery = @"SELECT GROUP_CONCAT(`mastergroups`.`GroupID`,',') FROM `mastergroups` LEFT JOIN `users` ON `users`.userid = " + Global.CurrentUserID +
                    @" WHERE(((SELECT BIT_OR(`userclasses`.`Permissions`) & 1 FROM `userclasses` WHERE FIND_IN_SET(`userclasses`.`ClassID`,`users`.`ClientID`)) = 1) OR FIND_IN_SET(`GroupID`, (SELECT CONCAT(`users`.`Secondary`, GROUP_CONCAT(`mastergroups`.`Children` SEPARATOR '')) FROM `mastergroups`))) AND `ParentID`= 0";
                string childGroupQuery = @"SELECT GROUP_CONCAT(A.GroupID, A.Children) FROM mastergroups A JOIN users B ON B.UserID = " + Global.CurrentUserID + " LEFT JOIN mastergroups D ON A.ParentID = D.GroupID WHERE A.GroupType <> 2 AND A.ParentID > 0 AND FIND_IN_SET(A.GroupID, B.Secondary)";

                string topGroups = DB.QueryValue(topGroupQuery);
                string childGroups = DB.QueryValue(childGroupQuery);
                // Either query may return an empty value, and empty entries are removed by the
                // split on the next line.
                string allGroups = topGroups + "," + childGroups;
                string[] groupPermission = allGroups.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                return groupPermission;
                }
            }

        /// <summary>
        /// This reads the list cached at startup, so permission changes made during the session are
        /// not picked up.
        /// </summary>
        public static bool CheckGroup(int groupID)
            {
            //If Agent has access to modify the specified group
            if (HasFullPermissions())
                {
                return true;
                }
            else

                return Global.CurrentUserGroupPermissions.Contains(groupID.ToString());
            } //end function

        //Detects whether or not the current user has unlimited edit privileges
        public static bool HasFullPermissions()
            {
            //Get Current LabTech User
            LabTech.Interfaces.IControlCenter2 cc2 = (LabTech.Interfaces.IControlCenter2)Global.ControlCenterHost;

            //If they have the right to access LabTech editor they have full permissions
            if (cc2.UserSystemAccess(LabTech.Interfaces.UserPermissions.Edit))
                {
                return true;
                }
            else
                {
                return false;
                }
            }

        public static void Denied()
            {
            MessageBox.Show("You do not have permissions to modify this group", "Permissions", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        //Get a list of groups for the current user in a hierarchy (not duplicated)
        //Used to detect if a child group (triangle) has endpoints or not, since the library doesn't compute that
        public static string GetUserGroupsHierarchy()
            {
            if (HasFullPermissions())
                {
                //Dont turn this into a list, this forces a logic bypass that we are using for no permissions check
                return null;
                }
            else
                {
                string dbTopGroupString = @"SELECT GROUP_CONCAT(`mastergroups`.`GroupID`,',') FROM `mastergroups` LEFT JOIN `users` ON `users`.userid = " + Global.CurrentUserID +
                    @" WHERE(((SELECT BIT_OR(`userclasses`.`Permissions`) & 1 FROM `userclasses` WHERE FIND_IN_SET(`userclasses`.`ClassID`,`users`.`ClientID`)) = 1) OR FIND_IN_SET(`GroupID`, (SELECT CONCAT(`users`.`Secondary`, GROUP_CONCAT(`mastergroups`.`Children` SEPARATOR '')) FROM `mastergroups`))) AND `ParentID`= 0";
                // Unlike GetUserGroupPermissions, parents are included here so that higher groups
                // of a permitted child still appear in the tree.
                string dbChildrenString = @"SELECT GROUP_CONCAT(A.Parents,A.GroupID, A.Children) FROM mastergroups A JOIN users B ON B.UserID = " + Global.CurrentUserID + " LEFT JOIN mastergroups D ON A.ParentID = D.GroupID WHERE A.GroupType <> 2 AND A.ParentID > 0 AND FIND_IN_SET(A.GroupID, B.Secondary)";

                string topGroups = DB.QueryValue(dbTopGroupString);
                string childGroups = DB.QueryValue(dbChildrenString);
                string allGroups = topGroups + "," + childGroups;

                //Join top and child groups into one list without empty or repeated entries
                string[] dedupGroups = allGroups.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string ret = string.Join(",", dedupGroups.Distinct());
                return ret;
                }
            }
        }
    }
