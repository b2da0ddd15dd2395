using System;
using System.Globalization;
using System.Linq;

namespace GarmeVio
{
    static class Functions
    {
        //Escapes a value for use inside a quoted MySQL string literal
        public static string sqlEscape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        //Turns Global.LogFilter into { " AND <date condition>", " LIMIT n" }; logs are stored in UTC
        //"7" = last 7 days, "50"/"100"/"500"/"1000" = that many rows, "start|end" = that date range
        public static string[] GetFilterLogStrings(string column)
        {
            string[] parts = Global.LogFilter.Split('|');
            if (parts.Length > 1)
            {
                DateTime start, end;
                if (DateTime.TryParse(parts[0], out start) && DateTime.TryParse(parts[1], out end))
                    return new string[] { String.Format(" AND {0} >= '{1}' AND {0} < '{2}'", column, start.Date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), end.Date.AddDays(1).ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)), "" };
                return new string[] { "", "" };
            }
            int n;
            if (!int.TryParse(Global.LogFilter, out n))
                return new string[] { "", "" };
            if (n == 7)
                return new string[] { String.Format(" AND {0} >= UTC_TIMESTAMP() - INTERVAL 7 DAY", column), "" };
            return new string[] { "", " LIMIT " + n };
        }

        //Splits "1,0,,3" into { 1, 0, 0, 3 }: every position is kept, non-numbers become 0
        public static int[] SplitStringIntoInts(string value)
        {
            return value.Split(',').Select(s => { int i; int.TryParse(s.Trim(), out i); return i; }).ToArray();
        }

        //Parses a date read from the database; the date is left unchanged when the text is not a date
        public static bool TryParseDate(string value, ref DateTime date)
        {
            DateTime parsed;
            if (!DateTime.TryParse(value, out parsed))
                return false;
            date = parsed;
            return true;
        }
    }
}
