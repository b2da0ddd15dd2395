/*
 * Holds one endpoint's id, era_id and names. It is built either from explicit values, where the
 * names default to empty, or from a DataRow. The rows list starts empty for callers to fill.
 */
using System.Collections.Generic;
using System.Data;

namespace GarmeVio {
    public class SOLVERENEndpoint {
        public string id;
        public int era_id;
        public string computer_name;
        public string client_name;

        public List<DataRow> rows = new List<DataRow>();

        public SOLVERENEndpoint(string id, int era_id, string computer_name = "", string client_name = ""){
            this.id                 = id;
            this.era_id             = era_id;
            this.computer_name      = computer_name;
            this.client_name        = client_name;
        }

        public SOLVERENEndpoint(DataRow endpoint){
            id                      = endpoint["id"].ToString();
            // This is an unboxing cast, so the era_id column must hold a boxed int. DBNull or any
            // other numeric type throws InvalidCastException.
            era_id                  = (int)endpoint["era_id"];
            computer_name           = endpoint["computer_name"].ToString();
            client_name             = endpoint["client_name"].ToString();
        }
    }
}
