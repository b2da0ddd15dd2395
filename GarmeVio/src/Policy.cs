/*
 * Loads, merges, copies and stores policy templates kept in database tables, each in two forms at
 * once: an XML document (V5) and a list of per-product policy strings (V6). A Policy is built
 * either from a numeric template id or from a meld key (serial id). The template row fills V5, and
 * each config row adds one V6_Product whose policy string is read from the database only when
 * first requested. SyncMeldedPolicies drives the main flow: it reads meld descriptions for each
 * client, rebuilds missing melds through ReMeldPolicies (V6.Merge, then V5.Merge), upserts them
 * into the meld tables and pushes them to the client through ERA. Setting template_id cascades
 * through V6, ProductList and every product into its nested data holder, which uses that id for
 * its lazy query.
 */
using EraApiWrapper;
using GarmeVio.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web.Script.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Xml.XPath;
using System.Runtime.Serialization;

namespace GarmeVio
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization, so template_id and
    /// the ScriptIgnore fields are left out of it; ScriptIgnore also hides a member from
    /// JavaScriptSerializer output.
    /// </summary>
    [DataContract]
    public class Policy
    {
        /// <summary>
        /// Backing field for template_id. Assign through the property rather than here, or the id
        /// never reaches v6 and the lazy product loads would query with a stale template id.
        /// </summary>
        private int TemplateID = 0;

        public int template_id
        {
            get { return TemplateID; }
            // The v6 field initializer runs before any constructor body, so v6 is never null here.
            // V6.TemplateID forwards the id to its ProductList, which passes it to each product
            // and then into each product's data holder.
            set { TemplateID = value; v6.TemplateID = value; }
        }

        [DataMember]
        public string name = "";
        [ScriptIgnore]
        public string meld_key = "";
        [DataMember]
        public bool merge = false;
        [ScriptIgnore]
        public DateTime updated = new DateTime();
        [DataMember]
        public V5 v5 = new V5();
        [DataMember]
        public V6 v6 = new V6();

        /// <summary>
        /// Loads a melded policy by serial id and throws if no meld row exists. Unlike the
        /// template-id constructor, it fills neither name nor merge, and template_id stays 0.
        /// Because every product receives this meld_key, their data comes from
        /// plugin_eset_ra_template_config_meld.
        /// </summary>
        public Policy(string meld_key)
        {
            this.meld_key = meld_key;
            using (DataTable data = DB.Query("SELECT * FROM plugin_eset_ra_template_meld WHERE serial_id='" + meld_key + "' LIMIT 1"))
            {
                if (data.Rows.Count > 0)
                {
                    // Set Modification time on Policy
                    Functions.TryParseDate(data.Rows[0]["updated"].ToString(), ref updated);

                    // Set V5 Policy
                    if (!string.IsNullOrEmpty(data.Rows[0]["policy"].ToString()))
                    {
                        // SetPolicy(DataRow) casts the "policy" column to byte[], so that column
                        // must hold binary data. A DBNull value turns into an empty string through
                        // ToString and is skipped by the check above.
                        v5.SetPolicy(data.Rows[0]);
                    }

                    // Set V6 Policy
                    using (DataTable data6 = DB.Query("SELECT product_id FROM plugin_eset_ra_template_config_meld WHERE serial_id = '" + meld_key + "'"))
                    {
                        if (data.Rows.Count > 0)
                        {
                            // Each config row gets a fresh copy of the catalog entry. A product_id
                            // outside the catalog gives null from GetProductById, and the next
                            // line then throws.
                            foreach (DataRow prod in data6.Rows)
                            {
                                V6.V6_Product product = V6.GetProductById((int)prod["product_id"]);
                                // Exists only marks the policy string as present in the database;
                                // nothing is fetched until policy_data.data is read. The
                                // TemplateID setter on the next line also copies the product id
                                // into the holder, which the lazy query needs.
                                product.policy_data.Exists = true;
                                product.TemplateID = template_id;
                                product.meld_key = meld_key;
                                // ProductList.Add replaces any product with the same id, so
                                // duplicate product rows leave only the last one.
                                this.v6.Products().Add(product);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Melded Policy (" + meld_key + ") was not found.");
                }
            }
        }

        /// <summary>
        /// A call to new Policy() binds to this constructor rather than to the optional-parameter
        /// one, because C# prefers the candidate that needs no default arguments. The result is an
        /// empty, unsaved Policy that the merge code uses as a target or placeholder, with no
        /// database access.
        /// </summary>
        public Policy() {}

        /// <summary>
        /// Loads a template by id and throws when no row matches. An id of 0 returns right after
        /// the assignment, leaving an empty Policy, so ReMeldPolicies given "0" adds an empty
        /// policy to the merge. Setting template_id first pushes the id into the product list,
        /// which then stamps it on every product appended below.
        /// </summary>
        public Policy(int policy_id = 0)
        {
            template_id = policy_id;

            if (policy_id == 0) return;

            using (DataTable data = DB.Query("SELECT * FROM plugin_eset_ra_template WHERE template_id=" + policy_id + " LIMIT 1"))
            {
                if (data.Rows.Count > 0)
                {
                    name = data.Rows[0]["template_name"].ToString();
                    merge = data.Rows[0]["merge"].ToString() == "1";
                    DateTime date = new DateTime();
                    // Logs the raw updated value before it is parsed.
                    ELog.Send(data.Rows[0]["updated"].ToString());
                    Functions.TryParseDate(data.Rows[0]["updated"].ToString(), ref date);
                    updated = date;

                    // Set V5 Policy
                    if (!string.IsNullOrEmpty(data.Rows[0]["policy"].ToString()))
                    {
                        v5.SetPolicy(data.Rows[0]);
                    }

                    // Set V6 Policy
                    using (DataTable data6 = DB.Query("SELECT product_id FROM plugin_eset_ra_template_config WHERE template_id = " + policy_id))
                    {
                        if (data.Rows.Count > 0)
                        {
                            foreach (DataRow prod in data6.Rows)
                            {
                                V6.V6_Product product = V6.GetProductById((int)prod["product_id"]);
                                product.policy_data.Exists = true;
                                product.TemplateID = template_id;
                                product.meld_key = meld_key;
                                this.v6.Products().Add(product);
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Policy ID (" + policy_id + ") was not found.");
                }
            }
        }

        /// <summary>
        /// Copies this template under a new id and returns that id. DB.Query fills {0} and {1} from
        /// its trailing arguments. The new id is taken as the largest template_id in the table
        /// after the insert. Product policies are copied row for row in SQL from the stored config
        /// of the current template_id, not from the objects held in memory. The merge flag is not
        /// copied.
        /// </summary>
        public int Clone()
        {
            DB.Query("INSERT INTO plugin_eset_ra_template (template_name,policy) VALUES ('{0}','{1}')", name, v5.GetPolicyText());
            int newPolicyID = Convert.ToInt32(DB.Query("SELECT template_id FROM plugin_eset_ra_template ORDER BY template_id DESC LIMIT 1").Rows[0]["template_id"].ToString());
            DB.Query("INSERT INTO plugin_eset_ra_template_config (template_id,product_id,policy) SELECT "+newPolicyID+" AS a, product_id, policy FROM plugin_eset_ra_template_config WHERE template_id = "+template_id);
            return newPolicyID;
        }

        /// <summary>
        /// Merges a list of policies into one new unsaved Policy. V6.Merge creates the result
        /// object and the merged products, then the merged V5 XML is placed on it. Unlike
        /// ReMeldPolicies, it does not set updated.
        /// </summary>
        public static Policy Merge(List<Policy> policies)
        {
            // Create a Policy
            // Return the Policy
            string v5Merge = V5.Merge(policies);
            Policy policy = V6.Merge(policies);
            policy.v5.SetPolicy(v5Merge);
            return policy;
        }

        /// <summary>
        /// Runs Resources.MeldQuery and treats each row as one client: an era_id plus a data column
        /// that describes its melds. A meld is rebuilt and upserted only when its exists flag is
        /// not "1"; otherwise the stored meld is loaded. In both cases the result is pushed to the
        /// client and the client's policies are cleaned up.
        /// </summary>
        public static void SyncMeldedPolicies()
        {
            DataTable data = DB.Query(Resources.MeldQuery);
            List<string> finished = new List<string>();
            // Loop through results
            if (data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    // Create Client
                    int era_id = (int)dr["era_id"];
                    // One ERA client per result row, disposed once all of that row's meld entries
                    // have been processed.
                    using (ERA client = new ERA(era_id))
                    {
                        // Get Client Melds
                        string melds = dr["data"].ToString();

                        // Examine Client Melds
                        // Entries separated by semicolon: Policy Key/Policy IDs separated by comma/Applied Groups separated by comma/MeldExists
                        string[] policies = melds.Split(';');
                        // Worked example: the entry "k1/3,7/12,15/0" gives policy_key "k1",
                        // templates 3 and 7, groups 12 and 15, and exists false, so the meld is
                        // rebuilt. An entry with fewer than four '/' fields throws
                        // IndexOutOfRangeException. Nothing here catches it, so the rest of the
                        // sync stops.
                        foreach (string policy in policies)
                        {
                            string[] fields = policy.Split('/');
                            string policy_key = fields[0];

                            /* Add Policy Meld - If melds dont exist
                             * ReMerge Policy
                             * Send Policy and Reapply Groups
                             * Clean Up Policies
                             */
                            string[] templateList = fields[1].Split(',');
                            string[] groups = fields[2].Split(',');
                            bool exists = fields[3] == "1";
                            ELog.Send("Policy {0} Exists: {1}", policy_key, exists.ToString());

                            // Create Policy
                            Policy PolicyMeld = new Policy();
                            // A meld marked as existing skips the rebuild and is read back from
                            // the meld tables in the else branch.
                            if (!finished.Contains(policy_key) && !exists)
                            {
                                // Loads every listed template from the database and merges them.
                                // The result comes back with updated set to the current UTC time.
                                PolicyMeld = ReMeldPolicies(templateList, policy_key);

                                // Insert new template_meld data
                                ELog.Send("Updating template_meld... {0}", policy_key);
                                if (!string.IsNullOrEmpty(PolicyMeld.v5.GetPolicyText()))
                                {
                                    // Upsert on serial_id, which relies on a unique key for ON
                                    // DUPLICATE KEY UPDATE. The timestamp is written in a sortable
                                    // "yyyy-MM-dd HH:mm:ss" text form.
                                    DB.Query("INSERT INTO plugin_eset_ra_template_meld (serial_id, policy,updated) VALUES('{0}','{1}','{2}') ON DUPLICATE KEY UPDATE policy = '{1}', updated = '{2}';", policy_key, PolicyMeld.v5.GetPolicyText(), PolicyMeld.updated.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                                else
                                {
                                    // A meld without V5 data is still stored, with an empty
                                    // policy, so a meld row exists for the later new
                                    // Policy(policy_key) lookups.
                                    DB.Query("INSERT INTO plugin_eset_ra_template_meld (serial_id, policy,updated) VALUES('{0}','{1}','{2}') ON DUPLICATE KEY UPDATE policy = '{1}', updated = '{2}';", policy_key, "", PolicyMeld.updated.ToString("yyyy-MM-dd HH:mm:ss"));
                                }

                                // Insert new template_config_meld data
                                foreach (V6.V6_Product product in PolicyMeld.v6.Products())
                                {
                                    ELog.Send("Updating template_meld_config... {0}:{1}", policy_key, product.id);
                                    // Each merged product's data was set in memory by V6.Merge, so
                                    // reading product.policy_data.data here returns that string
                                    // without a database query.
                                    DB.Query("INSERT INTO plugin_eset_ra_template_config_meld (serial_id,product_id, policy, updated) VALUES('{0}',{1},'{2}','{3}') ON DUPLICATE KEY UPDATE policy = '{2}', updated = '{3}';", policy_key, product.id, product.policy_data.data, PolicyMeld.updated.ToString("yyyy-MM-dd HH:mm:ss"));
                                }

                                // Set the Meld Key on the Policy
                                PolicyMeld.meld_key = policy_key;
                            }
                            else
                            {
                                // Throws if no meld row exists for this key, for example when the
                                // descriptor claims the meld exists but the table has no row for
                                // it.
                                PolicyMeld = new Policy(policy_key);
                            }

                            // Update Melded Policy on Client
                            client.UpdateClientPolicies(PolicyMeld, groups);

                            // Clean Up Policies On Client
                            client.CleanUpPolicies();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// int.Parse throws on any non-numeric template id, and each id must exist or the Policy
        /// constructor throws. The Policy created below is replaced by the V6.Merge result before
        /// it is used.
        /// </summary>
        public static Policy ReMeldPolicies(string[] templates, string meldkey)
        {
            List<Policy> Policies = new List<Policy>();
            Policy PolicyMeld = new Policy();

            foreach (string template_id in templates)
            {
                Policies.Add(new Policy(int.Parse(template_id)));
            }

            // V6.Merge returns a new Policy that holds only the merged products. V5 and the
            // timestamp are then added to that same object.
            PolicyMeld = V6.Merge(Policies);
            PolicyMeld.v5.SetPolicy(V5.Merge(Policies));
            PolicyMeld.updated = DateTime.UtcNow;
            return PolicyMeld;
        }

        /// <summary>
        /// Checks run in order: file exists, extension, name length, then XML content. The first
        /// failing check returns its message, and any exception becomes "Error has occurred.". Only
        /// the exact extensions ".xml" and ".XML" pass, so ".Xml" is rejected. A name needs at
        /// least three characters. Success inserts a new template row with no product config rows.
        /// </summary>
        public static string UploadPolicy(string file, string name)
        {
            try
            {
                if (File.Exists(file))
                {
                    string ext = Path.GetExtension(file);
                    if (ext == ".xml" || ext == ".XML")
                    {
                        if (name.Length > 2)
                        {
                            string xml = File.ReadAllText(file);

                            // Check if valid Eset Policy
                            if (V5.VerifyValidPolicy(xml))
                            {
                                DB.Query("INSERT INTO plugin_eset_ra_template (template_name,policy) VALUES('{0}','{1}')", name, xml);
                                return "Success";
                            }
                            return "File does not appear to be a valid ESET XML File.";
                        }
                        return "Policy name must be greater than 2 characters";
                    }
                    return "File must be an ESET XML file.";
                }
                return "File does not exist.";
            }
            catch (Exception)
            {
                return "Error has occurred.";
            }
        }

        /// <summary>
        /// Holds the XML form of a policy as plain text in data. The static helpers parse,
        /// serialize, validate and merge that XML.
        /// </summary>
        public class V5
        {
            [ScriptIgnore]
            public string updated;

            [DataMember]
            public string data = "";

            public V5() {}

            /// <summary>
            /// Stores the string unchanged; Merge output goes in through this overload.
            /// </summary>
            public void SetPolicy(string XML_STRING)
            {
                data = XML_STRING;
            }

            public void SetPolicy(DataRow SQL)
            {
                // Decodes with Encoding.Default, the system's default encoding, so the stored
                // bytes must use that same encoding.
                data = SQLToString((byte[])SQL["policy"]);
            }

            public void SetPolicy(XDocument doc)
            {
                // XMLtoString throws ArgumentNullException when doc is null.
                data = XMLtoString(doc);
            }

            /// <summary>
            /// DTDs are ignored and no resolver is set, so external entity or DTD references are
            /// not fetched. Whitespace-only nodes are dropped while parsing.
            /// </summary>
            private static XmlReaderSettings SafeXmlSettings()
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                settings.IgnoreWhitespace = true;
                return settings;
            }

            public XDocument GetPolicyXML()
            {
                // Returns null for empty data, so callers check before use; Merge checks HasData
                // first.
                if (string.IsNullOrEmpty(this.data)) return null;
                return XDocument.Load(XmlReader.Create(new StringReader(this.data), SafeXmlSettings()));
            }

            public XElement GetPolicyXMLElement()
            {
                if (string.IsNullOrEmpty(this.data)) return null;
                return XElement.Load(XmlReader.Create(new StringReader(this.data), SafeXmlSettings()));
            }

            public string GetPolicyText()
            {
                // Goes through HasData, so a one-character data string also comes back as "".
                if (!HasData()) return "";
                return data;
            }

            public bool HasData()
            {
                // True only for two or more characters; for example "x" gives false.
                return data.Length > 1;
            }

            public static int Count(string xml)
            {
                if (string.IsNullOrEmpty(xml)) return 0;

                // A string containing no invalid path characters is passed to XmlReader.Create as
                // a file path or URI and loaded from there; otherwise it is parsed as XML text.
                // The count covers every NODE element at any depth, not just direct children.
                XElement xDoc = (xml.IndexOfAny(Path.GetInvalidPathChars()) == -1) ? XElement.Load(XmlReader.Create(xml, SafeXmlSettings())) : XElement.Load(XmlReader.Create(new StringReader(xml), SafeXmlSettings()));
                var elements = xDoc.Descendants("NODE").Count();
                return elements;
            }

            public static string XMLtoString(XDocument doc)
            {
                if (doc == null)
                {
                    throw new ArgumentNullException("doc");
                }

                var outputBuilder = new StringBuilder();

                // ExtentedStringWriter writes into outputBuilder, which holds the whole document
                // once the writer is disposed.
                using (TextWriter writer = new ExtentedStringWriter(outputBuilder))
                {
                    doc.Save(writer);
                }

                return outputBuilder.ToString();
            }

            public static string SQLToString(byte[] bytes)
            {
                return Encoding.Default.GetString(bytes);
            }

            public static bool VerifyValidPolicy(string xml)
            {
                try
                {
                    XDocument doc = XDocument.Load(XmlReader.Create(new StringReader(xml), SafeXmlSettings()));
                    // Element() on an XDocument looks only at the root, so this is true only when
                    // the root element has the expected name. Parse errors, and a null xml that
                    // makes StringReader throw, both return false.
                    return doc.Element("ESET") != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public static string Merge(List<Policy> policies)
            {
                XDocument mergeDoc = new XDocument(
                    new XElement("ESET")
                );

                foreach (Policy policy in policies)
                {
                    if (!policy.v5.HasData()) { continue; }
                    
                    //merge with previous doc

                    XElement policypolicies = policy.v5.GetPolicyXMLElement();
                    // Descendants finds PROFILES at any depth. A parent named PLUGIN maps to
                    // PLUGIN and any other parent maps to SCANNER.
                    foreach (XElement srcprof in policypolicies.Descendants("PROFILES"))
                    {

                        string srcActive = "";
                        string currentprofilename = "@My profile";
                        string productletter = (srcprof.Parent.Name == "PLUGIN") ? "P" : "S";

                        string productname = srcprof.Parent.Name == "PLUGIN" ? "PLUGIN" : "SCANNER";

                        // The parent must have an ID attribute. For example, PLUGIN with ID "3"
                        // gives the key "P3".
                        string productkey = productletter + srcprof.Parent.Attribute("ID").Value;
                        // Takes the nearest SECTION ancestor. A PROFILES element with no SECTION
                        // ancestor makes FirstOrDefault return null, and this line throws.
                        string sectionname = srcprof.Ancestors("SECTION").FirstOrDefault().Attribute("ID").Value;

                        // for each profile file, there are NODEs (should just be names)
                        foreach (XElement node in srcprof.Elements("NODE")) {

                            // A missing DELETE attribute counts as "0".
                            string deletestate = (node.Attribute("DELETE") != null) ? node.Attribute("DELETE").Value : "0";

                            // Every child NODE of PROFILES must carry a NAME attribute, or this
                            // line throws.
                            currentprofilename = node.Attribute("NAME").Value;                              

                            // if this is the Active setting, we cant add it yet since we need another attribute - the NAME of the profile (i.e. Active + My Profile - we cant have this node without the profile)
                            if (node.Attribute("NAME").Value == "Active")
                            {
                                // The Active value is recorded but written only when the
                                // destination product element is first created below. So it is
                                // carried over only if it comes before a profile node in the same
                                // PROFILES, and only from the first policy that creates that
                                // product.
                                srcActive = node.Attribute("VALUE").Value;
                            }
                            else
                            {
                                // Each child NODE of a profile is one setting. Its TYPE and NAME
                                // decide below whether it is appended or replaced.
                                foreach (XElement node2 in node.Elements("NODE"))
                                {

                                    string valuetype = (node2.Attribute("TYPE") != null) ? node2.Attribute("TYPE").Value : "";
                                    string valueattrname2 = (node2.Attribute("NAME") != null) ? node2.Attribute("NAME").Value : "";

                                    string dstsection = sectionname;
                                    // Strips the letter again, for example "P3" becomes "3", which
                                    // serves as the destination product ID.
                                    string dstprofile = productkey.Replace("S", "").Replace("P", "");
                                    string dstprodname = productname;

                                    // lets check for required destination elements and create them if needed

                                    // see if we need SECTION
                                    if (mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']", dstsection)) == null)
                                    {
                                        // The destination tree is built one level at a time. Each
                                        // .// lookup searches the whole merged document, so a
                                        // level is created only when no earlier setting has
                                        // already made it.
                                        mergeDoc.Element("ESET").Add(new XElement("SECTION",
                                       new XAttribute("ID", dstsection),
                                       new XElement("SETTINGS")
                                   ));
                                    }

                                    // see if we need <PRODUCT>S
                                    if (mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S", dstsection, dstprodname)) == null)
                                    {
                                        mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS", dstsection))
                                        .Add(
                                            new XElement(string.Format("{0}S", dstprodname))
                                        );
                                    }

                                    // see if we need PRODUCT PROFILE
                                    if (mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']", dstsection, dstprodname, dstprofile)) == null)
                                    {
                                        mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S", dstsection, dstprodname))
                                        .Add(
                                            new XElement(dstprodname, new XAttribute("ID", dstprofile),
                                                new XElement("PROFILES")
                                            )
                                        );

                                        // might also need ACTIVE attribute
                                        if (srcActive != "")
                                        {
                                            // The same XPath is evaluated again so the Active node
                                            // is placed under the PROFILES element that was just
                                            // added.
                                            mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES", dstsection, dstprodname, dstprofile)).Add(
                                                new XElement("NODE",
                                                    new XAttribute("NAME", "Active"),
                                                        new XAttribute("VALUE", srcActive),
                                                        new XAttribute("TYPE", "STRING")
                                                )
                                            );
                                        }
                                    }

                                    // see if we need settings NODE
                                    string settingxpath = string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']", dstsection, dstprodname, dstprofile, currentprofilename);

                                    if (mergeDoc.XPathSelectElement(settingxpath) == null)
                                    {
                                        // The profile node takes its DELETE value from the first
                                        // policy that creates it; later policies do not change it.
                                        mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES", dstsection, dstprodname, dstprofile))
                                            .Add(
                                                new XElement("NODE", new XAttribute("NAME", currentprofilename),
                                                                     new XAttribute("DELETE", deletestate),
                                                                     new XAttribute("TYPE", "SUBNODE")
                                                   )
                                            );
                                    }

                                    // now we can add/replace the setting (side note - will wipe out existing setting like root directories)
                                    if (valuetype == "SUBNODE" && (valueattrname2.ToLower() == "exclusions" || valueattrname2.ToLower() == "scheduler") && policy.merge == true) {
                                        //merge
                                        if (mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']/NODE[@NAME='{4}']", dstsection, dstprodname, dstprofile, currentprofilename, valueattrname2)) == null)
                                        {
                                            // The node still belongs to the source document, and
                                            // LINQ to XML clones an element that already has a
                                            // parent when it is added, so the source stays
                                            // unchanged.
                                            mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']", dstsection, dstprodname, dstprofile, currentprofilename))
                                                    .Add(
                                                        node2
                                                    );
                                        } else {
                                            // setting already exists, append the incoming nodes and tasks to it
                                            foreach (XElement taskNode in node2.Elements().Where(e => e.Name.LocalName == "NODE" || e.Name.LocalName == "TASK"))
                                            {
                                                mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']/NODE[@NAME='{4}']", dstsection, dstprodname, dstprofile, currentprofilename, valueattrname2)).Add(taskNode);
                                            }
                                        }
                                    } else {
                                        // check if we have exclusions and remove them, since we are just dumping into it
                                        if (mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']/NODE[@NAME='{4}']", dstsection, dstprodname, dstprofile, currentprofilename, valueattrname2)) != null)
                                        {
                                            // Removing before adding makes the last policy in the
                                            // list win for this setting name.
                                            mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']/NODE[@NAME='{4}']", dstsection,dstprodname,dstprofile,currentprofilename,valueattrname2)).Remove();
                                        }

                                        mergeDoc.XPathSelectElement(string.Format(".//SECTION[@ID='{0}']/SETTINGS/{1}S/{1}[@ID='{2}']/PROFILES/NODE[@NAME='{3}']", dstsection, dstprodname, dstprofile, currentprofilename))
                                                    .Add(
                                                        node2
                                                    );
                                    }
                                }
                            }                            
                        }
                    }
                }

                string xml = XMLtoString(mergeDoc);
                return xml;
            }
        }
        // END POLICY_VERSION 5

        // BEGIN POLICY_VERSION 6
        public class V6
        {
            [ScriptIgnore]
            public string updated;
            /// <summary>
            /// Backing field for TemplateID; the V6 class holds the per-product policies of one
            /// Policy.
            /// </summary>
            private int templateID = 0;
            [ScriptIgnore]
            public int TemplateID
            {
                get { return templateID; }
                // The products initializer below runs when V6 is constructed, so products is never
                // null when this setter is called.
                set { templateID = value; products.TemplateID = value; }
            }

            /// <summary>
            /// Groups products by id across all policies in list order. Each group's stored strings
            /// are decoded with EraApiWrapper's decodePolicyData, combined by its Merge class and
            /// re-encoded into one new product per id. The returned Policy has no name, template
            /// id, V5 data or timestamp.
            /// </summary>
            public static Policy Merge(List<Policy> policies)
            {
                // New Policy
                Policy p = new Policy();

                Dictionary<int,List<V6.V6_Product>> pGroup = new Dictionary<int,List<V6.V6_Product>>();

                // Retrieve Policies By Product
                foreach (Policy policy in policies)
                {
                    foreach (V6.V6_Product product in policy.v6.Products())
                    {
                        // Is Same Product Type
                        if (pGroup.ContainsKey(product.id))
                        {
                            pGroup[product.id].Add(product);
                        }
                        else
                        {
                            List<V6.V6_Product> list = new List<V6.V6_Product>();
                            list.Add(product);
                            pGroup.Add(product.id, list);
                        }
                    }
                }

                // Merge Group Types
                foreach (List<Policy.V6.V6_Product> group in pGroup.Values)
                {
                    List<string> MergeArray = new List<string>();

                    // Setup Policies To Merge Together
                    foreach (Policy.V6.V6_Product product in group)
                    {
                        // Reading policy_data.data may run the lazy database query for that
                        // product.
                        MergeArray.Add(EraApiWrapper.G2_Server.Policy.decodePolicyData(product.policy_data.data));
                    }

                    // Create Merger
                    EraApiWrapper.G2_Server.Policy.Merge merger = new EraApiWrapper.G2_Server.Policy.Merge(MergeArray.ToArray());
                    
                    // Create New Product
                    Policy.V6.V6_Product product_merge = new Policy.V6.V6_Product(group[0].id);
                    // The data setter marks the holder as existing and loaded, so later reads
                    // return this string without querying.
                    product_merge.policy_data.data = EraApiWrapper.G2_Server.Policy.encodePolicyData(merger.PolicyJSON());
                    // The result's list has TemplateID 0, so the appended product's holder also
                    // gets template id 0 and its own product id.
                    p.v6.Products().Add(product_merge);
                }
                return p;
            }

            [DataMember]
            public ProductList products = new ProductList();

            public V6() {}

            /// <summary>
            /// Returns the live list, not a copy, so callers add to it directly.
            /// </summary>
            public ProductList Products()
            {
                return products;
            }

            /// <summary>
            /// Looks only in this policy's own products and returns that same instance, or null
            /// when the id is absent.
            /// </summary>
            public V6_Product GetProductByID(int product_id)
            {
                foreach (V6_Product product in products)
                {
                    if (product.id == product_id) return product;
                }
                return null;
            }

            /// <summary>
            /// Returns a new copy with its own data holder, so changes to a loaded product never
            /// touch the shared catalog entry. Returns null for an id that is not in the catalog.
            /// </summary>
            public static V6_Product GetProductById(int product_id)
            {
                foreach (V6_Product product in V6_PRODUCTS)
                {
                    if (product.id == product_id) return new V6_Product(product.id, product.name, product.value);
                }
                return null;
            }

            /// <summary>
            /// Matches the value key, not the display name. Returns 0 when nothing matches; the
            /// catalog never uses 0 as an id.
            /// </summary>
            public static int GetProductIdByName(string name)
            {
                foreach (V6_Product product in V6_PRODUCTS)
                {
                    if (product.value == name) return product.id;
                }
                return 0;
            }

            /// <summary>
            /// The catalog has twenty entries with ids 1 to 20. It must stay declared above
            /// AllProducts: static initializers run in the order they appear in the text, and
            /// AllProducts would otherwise iterate a null array.
            /// </summary>
            private static V6_Product[] V6_PRODUCTS = new V6_Product[]
                         {
                             new V6_Product(1, "Security Product - Windows", "eset.local.products.endpoint"),
                             new V6_Product(2, "Security Product - OS X & Linux", "eset.local.products.endpoint_mac"),
                             new V6_Product(3, "Shared Local Cache", "eset.local.products.eslc_linux"),
                             new V6_Product(4, "Mobile Device Management for iOS", "eset.local.eset.local.products.era.mdm.ios.eslc_linux"),
                             new V6_Product(5, "Rogue Detection Sensor", "eset.local.products.era.rdsensor"),
                             new V6_Product(6, "Remote Administrator Agent", "eset.local.products.era.agent"),
                             new V6_Product(7, "Remote Administrator Proxy", "eset.local.products.era.proxy"),
                             new V6_Product(8, "Remote Administrator Server", "eset.local.products.era.server"),
                             new V6_Product(9, "Security Product - Android (V2+)", "eset.local.products.eesa"),
                             new V6_Product(10, "Mobile Device Connector", "eset.local.products.era.mdmcore"),
                             new V6_Product(11, "Mail Security - Microsoft Exchange (V6+)", "eset.local.products.emsx"),
                             new V6_Product(12, "Mail Security - Microsoft Exchange (V4)", "eset.local.products.emsx4"),
                             new V6_Product(13, "File Security - Windows Server (V6+)", "eset.local.products.efsw"),
                             new V6_Product(14, "File Security - Windows Server (V4)", "eset.local.products.efsw4"),
                             new V6_Product(15, "Mail Security (IBM,Lotus,Domino) (V6 & newer)", "eset.local.products.emsl"),
                             new V6_Product(16, "ESET Mail Security (IBM,Lotus,Domino) (V4)", "eset.local.products.emsl4"),
                             new V6_Product(17, "Security for Kerio (V6+)", "eset.local.products.emsk"),
                             new V6_Product(18, "Security for Kerio (V4)", "eset.local.products.emsk4"),
                             new V6_Product(19, "Security for Microsoft SharePoint Server (V6+)", "eset.local.products.eshp"),
                             new V6_Product(20, "Security for Microsoft SharePoint Server (V4)", "eset.local.products.eshp4"),
                         };
            
            /// <summary>
            /// Holds the catalog instances themselves rather than copies, so GetProductById is the
            /// way to get an entry that can be changed.
            /// </summary>
            public static ProductList AllProducts = new ProductList(V6_PRODUCTS);

            /// <summary>
            /// A product list that keeps at most one product per id when items are added through
            /// ProductList.Add. Its TemplateID is stamped on each product.
            /// </summary>
            public class ProductList : List<V6_Product> 
            {
                private int templateID = 0;
                [ScriptIgnore]
                public int TemplateID
                {
                    get { return templateID; }
                    // Updates every product already in the list. Products appended later get the
                    // id from Add instead.
                    set { templateID = value; foreach (V6.V6_Product product in this) { product.TemplateID = value; } }
                }

                public ProductList() {}

                /// <summary>
                /// new ProductList() binds to the parameterless constructor, so this one runs only
                /// when an argument is passed.
                /// </summary>
                public ProductList(int TemplateID = 0)
                {
                    this.TemplateID = TemplateID;
                }

                public ProductList(V6.V6_Product[] products)
                {
                    foreach (V6.V6_Product p in products)
                    {
                        this.Add(p);
                    }
                }

                /// <summary>
                /// Hides List.Add with new, so only calls made through a ProductList reference get
                /// the replace-by-id behaviour. Calls through List&lt;V6_Product&gt; or IList
                /// bypass it. A replacing product keeps its own TemplateID, while an appended one
                /// takes the list's id. AddRange is used because calling this.Add here would
                /// recurse.
                /// </summary>
                public new void Add(V6.V6_Product p)
                {
                    // if exists, replace it
                    for (int i = 0; i < Count; i++)
                    {
                        if (p.id == this[i].id)
                        {
                            this[i] = p;
                            return;
                        }
                    }
                    p.TemplateID = TemplateID;
                    List<V6.V6_Product> t = new List<V6.V6_Product>();
                    t.Add(p);
                    this.AddRange(t);
                }
            }

            /// <summary>
            /// A catalog entry (id, display name, value key) paired with a lazily loaded policy
            /// string held in its nested Policy class.
            /// </summary>
            [DataContract]
            public class V6_Product
            {
                [DataMember]
                public int id;
                [DataMember]
                public string name;
                [DataMember]
                public string value;

                /// <summary>
                /// Private, yet marked DataMember, so the meld key still appears in data-contract
                /// output.
                /// </summary>
                [DataMember]
                private string meldkey = "";
                [DataMember]
                public Policy policy_data
                {
                    get
                    {
                        return policyData;
                    }
                    set
                    {
                        policyData = value;
                        policyData.meld_key = meld_key;
                    }
                }

                [ScriptIgnore]
                public string meld_key
                {
                    get
                    {
                        return meldkey;
                    }
                    set
                    {
                        meldkey = value;
                        // The holder's meld_key decides which table the lazy load reads: the
                        // template config table when empty, the meld config table otherwise.
                        policyData.meld_key = meld_key;
                    }
                }

                private Policy policyData = new Policy();

                private DateTime updated = new DateTime();

                private int templateID = 0;
                [ScriptIgnore]
                public int TemplateID 
                {
                    get { return templateID;}
                    // Also copies id into productID, so TemplateID must be set after id or the
                    // lazy query runs with the wrong product. The constructors never call this
                    // setter; productID stays 0 until ProductList.Add or the Policy constructors
                    // set TemplateID.
                    set { templateID = value; policyData.TemplateID = value; policyData.productID = id;}
                }
                [ScriptIgnore]
                public DateTime Updated
                {
                    get { return updated; }
                    // Copies the date and the current meld key into the holder.
                    set { updated = value; policyData.Updated = value; policyData.meld_key = meld_key;}
                }

                public V6_Product(int id, string name, string value)
                {
                    this.id = id;
                    this.name = name;
                    this.value = value;
                    // TemplateID is still 0 here, so the holder starts with template id 0 and
                    // product id 0.
                    this.policy_data = new Policy(TemplateID);
                }

                public V6_Product(int id)
                {
                    // An id that is not in the catalog gives null here, and the next line throws
                    // NullReferenceException.
                    V6_Product tProduct = V6.GetProductById(id);
                    this.id = tProduct.id;
                    this.name = tProduct.name;
                    this.value = tProduct.value;
                    this.policy_data = new Policy(TemplateID);
                }

                public override string ToString()
                {
                    return this.name;
                }

                /// <summary>
                /// Holds one product's policy string. Only data is a DataMember; everything else
                /// steers the lazy load.
                /// </summary>
                [DataContract]
                public class Policy
                {
                    private int templateID = 0;
                    [ScriptIgnore]
                    public int TemplateID { get { return templateID; } set { templateID = value; } }

                    [ScriptIgnore]
                    public int productID = 0;

                    [ScriptIgnore]
                    public DateTime Updated = new DateTime();

                    [ScriptIgnore]
                    public string meld_key = "";

                    /// <summary>
                    /// Exists means data is expected from the database or was set directly. Loaded
                    /// means Data already holds it, so the getter skips the query.
                    /// </summary>
                    [ScriptIgnore]
                    public bool Exists = false;
                    [ScriptIgnore]
                    public bool Loaded = false;

                    public Policy(int TemplateID = 0)
                    {
                        this.TemplateID = TemplateID;
                    }

                    private string Data = "";

                    [DataMember]
                    public string data
                    {
                        get
                        {
                            // Worked trace: Exists true, Loaded false and meld_key empty run the
                            // template config query. A row with a non-empty policy caches the
                            // text, sets Loaded and parses updated. With no such row, control
                            // falls to the reset below and returns "". When Exists is false, the
                            // getter always resets and returns "" without touching the database.
                            if (Exists)
                            {
                                if (!Loaded)
                                {
                                    // Loading Policy
                                    // If Meld - Use DB Melded Policy
                                    if (string.IsNullOrEmpty(meld_key))
                                    {
                                        using (DataTable pol = DB.Query("SELECT policy,updated FROM plugin_eset_ra_template_config WHERE template_id = {0} AND product_id = {1}", templateID, productID))
                                        {
                                            if (pol.Rows.Count > 0 && !string.IsNullOrEmpty(pol.Rows[0]["policy"].ToString()))
                                            {
                                                Loaded = true;
                                                Data = V5.SQLToString((byte[])pol.Rows[0]["policy"]);
                                                Functions.TryParseDate(pol.Rows[0]["updated"].ToString(), ref Updated);
                                                return this.Data;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The meld path filters by serial id and product id only;
                                        // templateID is not used.
                                        using (DataTable pol = DB.Query("SELECT policy,updated FROM plugin_eset_ra_template_config_meld WHERE serial_id = '{0}' AND product_id = {1}", meld_key, productID))
                                        {
                                            if (pol.Rows.Count > 0 && !string.IsNullOrEmpty(pol.Rows[0]["policy"].ToString()))
                                            {
                                                Loaded = true;
                                                Data = V5.SQLToString((byte[])pol.Rows[0]["policy"]);
                                                Functions.TryParseDate(pol.Rows[0]["updated"].ToString(), ref Updated);
                                                return this.Data;
                                            }
                                        }
                                    }
                                }

                                // Returned Data Exists - Return It
                                if (!string.IsNullOrEmpty(this.Data))
                                    return this.Data;
                            }

                            // Data Doesn't Exist, Make It So
                            Exists = false;
                            // After a failed load the flags stay cleared, so later reads return ""
                            // with no query until the setter stores data or Exists is set to true
                            // again.
                            Loaded = false;
                            Data = "";

                            return this.Data;
                        }

                        set
                        {
                            // Setting null or "" marks the holder as having no data; any other
                            // value makes the holder existing and loaded, so reads return it
                            // without a database query.
                            Data = value;
                            Loaded = !string.IsNullOrEmpty(value);
                            Exists = !string.IsNullOrEmpty(value);
                        }
                    }
                }
            }
        }
        //END POLICY_VERSION 6
    }
}
