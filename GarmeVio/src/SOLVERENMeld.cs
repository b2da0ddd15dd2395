/*
 * Melds the policies of the LabTech groups each endpoint belongs to and puts the melds on the
 * servers, through Policy.SyncMeldedPolicies (every server) or one server's part of the meld query.
 */
using System;
using System.Data;
using System.Linq;
using GarmeVio.Properties;

namespace GarmeVio
{
    public class SOLVERENMeld
    {
        public event Action<string> OnProgressUpdate;

        public void CheckEndpointMelds()
        {
            Progress("Melding endpoint policies...");
            Policy.SyncMeldedPolicies();
        }

        //Each meld query entry is key/template ids/group ids/meld exists; a meld that is not
        //stored yet is made by CheckEndpointMelds, which then updates every server
        public void UpdateEra(ERA era)
        {
            Progress("Updating endpoint policies...");
            foreach (DataRow row in DB.Query(Resources.MeldQuery).Rows.Cast<DataRow>().Where(r => (int)r["era_id"] == era.era_id))
            {
                string[][] melds = row["data"].ToString().Split(';').Select(entry => entry.Split('/')).ToArray();
                if (melds.Any(meld => meld[3] != "1"))
                {
                    CheckEndpointMelds();
                    return;
                }
                foreach (string[] meld in melds)
                    era.UpdateClientPolicies(new Policy(meld[0]), meld[2].Split(','));
                era.CleanUpPolicies();
            }
        }

        private void Progress(string text)
        {
            if (OnProgressUpdate != null)
                OnProgressUpdate(text);
        }
    }
}
