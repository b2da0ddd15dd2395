namespace GarmeVio
{
    class ELog : global::QuasaRa.ELog
    {
        public static bool DebugLogging = false;

        //Debug logging is switched on with the plugin property DebugLogging = 1 or True
        public static bool GetDebugLogging()
        {
            string value = DB.GetProperty("DebugLogging");
            return value == "1" || value.ToLower() == "true";
        }
    }
}
