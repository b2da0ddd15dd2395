using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;

namespace GarmeVio.Forms.Actions
{
    /// <summary>
    /// Adds a policy from a .pol export written by PolicyEditor (a Policy in JSON).
    /// </summary>
    public class policyImport : templateUpload
    {
        public policyImport() : base(null)
        {
            this.Text = "Import Policy";
            this.buttonUploadPrimary.Text = "Import";
            this.openFileDialog1.Filter = "SOLVEREN Plugin Policy|*.pol";
        }

        protected override string Upload(string file, string name)
        {
            if (name == "")
                return "Please enter a policy name.";
            try
            {
                Policy policy;
                using (FileStream fs = File.OpenRead(file))
                    policy = (Policy)new DataContractJsonSerializer(typeof(Policy)).ReadObject(fs);
                policy.name = name;
                templateCreateEdit.Store(-1, policy, policy.v6.Products().Select(product => product.id));
                return "Success";
            }
            catch (Exception ex)
            {
                ELog.Send("Import policy failed: {0}", ex.Message);
                return "The file could not be imported: " + ex.Message;
            }
        }
    }
}
