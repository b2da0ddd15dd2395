/*
 * Collects installation statistics and posts them as form fields to a web endpoint, and separately
 * generates formatted random keys. Each settable property mirrors its value into one shared
 * NameValueCollection and removes the field when set to null (or -1 for counts), so only known
 * values are posted. The Send overloads add Base64-encoded JSON arrays to the same collection and
 * then post it. Fields are never cleared, so anything added by an earlier call is resent by later
 * ones on the same instance. GetKey does not post anything: it builds a random prefix, derives
 * more characters from it and the caller's key by base-36 arithmetic, and formats the result into
 * dash-separated groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Web.Script.Serialization;
using System.Collections.Specialized;

namespace GarmeVio
{
    public class Statistics
    {
        private string installation_name;
        private string location_ip;
        private string location_country;
        private string location_state;
        private string location_city;
        private string plugin_version;
        private int client_total_count;
        private int client_solveren_count;
        private int server_count;
        /// <summary>
        /// Form fields posted by send. All property setters and Send overloads share this
        /// collection, and it is never cleared.
        /// </summary>
        NameValueCollection values = new NameValueCollection();

        public class Product
        {
            public String Name;
            public int Total;
            public int Managed;

            /// <summary>
            /// Managed defaults to -1. Unlike the counts on Statistics, that value is serialized
            /// as-is rather than omitted.
            /// </summary>
            public Product(string name, int total, int managed = -1)
            {
                this.Name = name;
                this.Total = total;
                this.Managed = managed;
            }
        }

        public class eraLicense
        {
            public String licensedTo;
            public String partnerId;
            public String licenseProduct;
            public String licenseExpires;
            public int licenseClients;

            public eraLicense(string licensedto, string partnerid, string licenseproduct, string licenseexpires, int licenseclients)
            {
                this.licensedTo = licensedto;
                this.partnerId = partnerid;
                this.licenseProduct = licenseproduct;
                this.licenseExpires = licenseexpires;
                this.licenseClients = licenseclients;
            }
        }

        public class Message
        {
            public enum Message_Type
            {
                Issue,
                Suggestion,
                Feedback,
                Request,
                Support
            }

            public Message_Type Type;
            public String Subject;
            public String Body;
            public String Contact_Name;
            public String Contact_Number;
            public String Contact_Email;

            public Message(Message_Type type, string body, string subject = "", string contact_name = "", string contact_number = "", string contact_email = "")
            {
                this.Type = type;
                this.Body = body;
                this.Subject = subject;
                this.Contact_Name = contact_name;
                this.Contact_Number = contact_number;
                this.Contact_Email = contact_email;
            }
        }


        /// <summary>
        /// The -1 defaults go through the setters, so counts that are not supplied are removed from
        /// the posted fields rather than sent as -1.
        /// </summary>
        public Statistics(int client_total_count = -1, int client_solveren_count = -1, int server_count = -1)
        {
            this.Client_total_count = client_total_count;
            this.Client_solveren_count = client_solveren_count;
            this.Server_count = server_count;
        }

        public string Installation_name
        {
            get
            {
                return installation_name;
            }
            set
            {
                // Null removes the field so nothing is posted for it. Any other value overwrites
                // the earlier one.
                if (value == null)
                {
                    values.Remove("installation_name");
                }
                else
                {
                    values["installation_name"] = value;
                }
                installation_name = value;
            }
        }


        public string Location_ip
        {
            get
            {
                return location_ip;
            }
            set
            {
                if (value == null)
                {
                    values.Remove("location_ip");
                }
                else
                {
                    values["location_ip"] = value;
                }
                location_ip = value;
            }
        }

        public string Location_country
        {
            get
            {
                return location_country;
            }
            set
            {
                if (value == null)
                {
                    values.Remove("location_country");
                }
                else
                {
                    values["location_country"] = value;
                }
                location_country = value;
            }
        }

        public string Location_state
        {
            get
            {
                return location_state;
            }
            set
            {
                if (value == null)
                {
                    values.Remove("location_state");
                }
                else
                {
                    values["location_state"] = value;
                }
                location_state = value;
            }
        }

        public string Location_city
        {
            get
            {
                return location_city;
            }
            set
            {
                if (value == null)
                {
                    values.Remove("location_city");
                }
                else
                {
                    values["location_city"] = value;
                }
                location_city = value;
            }
        }

        public int Client_total_count
        {
            get
            {
                return client_total_count;
            }
            set
            {
                // -1 means unknown and removes the field. Any other value, including 0 or other
                // negatives, is posted as its decimal text.
                if (value == -1)
                {
                    values.Remove("client_total_count");
                }
                else
                {
                    values["client_total_count"] = value.ToString();
                }
                client_total_count = value;
            }
        }

        public int Client_solveren_count
        {
            get
            {
                return client_solveren_count;
            }
            set
            {
                if (value == -1)
                {
                    values.Remove("client_solveren_count");
                }
                else
                {
                    values["client_solveren_count"] = value.ToString();
                }
                client_solveren_count = value;
            }
        }


        public int Server_count
        {
            get
            {
                return server_count;
            }

            set
            {
                if (value == -1)
                {
                    values.Remove("server_count");
                }
                else
                {
                    values["server_count"] = value.ToString();
                }
                server_count = value;
            }
        }

        public string Plugin_version
        {
            get
            {
                return plugin_version;
            }
            set
            {
                if (value == null)
                {
                    values.Remove("plugin_version");
                }
                else
                {
                    values["plugin_version"] = value;
                }
                plugin_version = value;
            }
        }

        string server_url = "https://stats.vendor.example/plugin_statistics/";

        /// <summary>
        /// UploadValues posts the collection as a form to server_url with key appended. The
        /// response bytes are decoded with the system's default ANSI code page, and network or HTTP
        /// failures propagate as WebException.
        /// </summary>
        private string send(string key)
        {
            string rtn = "";
            using (var wb = new WebClient())
            {
                var response = wb.UploadValues(string.Format("{0}{1}", server_url, key), values);
                rtn = Encoding.Default.GetString(response);
            }
            return rtn;
        }

        //public methods -> make sure all private calls are through these methods
        public string Send(string key)
        {
            return send(key);
        }

        public string Send(string key, Product[] products)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // The array is JSON-serialized and then Base64-encoded over UTF-8, so the field
            // carries only ASCII; a null array serializes to the text null.
            string Products = Base64Encode(js.Serialize(products));

            values["Products"] = Products;

            return send(key);
        }

        public string Send(string key, eraLicense[] eralicenses)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string eraLicenses = Base64Encode(js.Serialize(eralicenses));

            values["eraLicenses"] = eraLicenses;

            return send(key);
        }


        /// <summary>
        /// Both fields are overwritten on each call, while fields set earlier by other overloads
        /// stay in values and are posted again.
        /// </summary>
        public string Send(string key, Product[] products, eraLicense[] eralicenses)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string eraLicenses = Base64Encode(js.Serialize(eralicenses));
            string Products = Base64Encode(js.Serialize(products));

            values["eraLicenses"] = eraLicenses;
            values["Products"] = Products;

            return send(key);
        }

        public string Send(string key, Message[] messages)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string Messages = Base64Encode(js.Serialize(messages));

            values["Messages"] = Messages;

            return send(key);
        }

        public string Send(string key, Product[] products, Message[] messages)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string Products = Base64Encode(js.Serialize(products));
            string Messages = Base64Encode(js.Serialize(messages));

            values["Messages"] = Messages;
            values["Products"] = Products;

            return send(key);
        }


        private string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }


        /// <summary>
        /// Keys shorter than 3 characters throw. The 6-character random prefix length comes from
        /// initLen, extendCode appends derived characters, and format keeps the first 20 in five
        /// groups of four. Because the prefix is random, the same key gives a different result on
        /// each call.
        /// </summary>
        public string GetKey(string key)
        {
            if (key.Length < 3)
            {
                throw new Exception("Key parameter must be greater than 3 characters.");
            }

            int initlen = initLen();
            string initcode = initCode(initlen);
            string extendedCode = extendCode(initcode, key);
            return format(extendedCode);
        }

        /// <summary>
        /// Inserts a dash before indexes 4, 8, 12 and 16, giving 24 characters in total. serial
        /// must have at least keylen (20) characters, or the indexing throws.
        /// </summary>
        private string format(string serial)
        {
            char[] serialarray = serial.ToCharArray();
            int serialarraylen = keylen;
            string formatserial = "";
            for (int i = 0; i < serialarraylen; i++)
            {
                switch (i)
                {
                    case 4:
                    case 8:
                    case 12:
                    case 16:
                        formatserial += "-";
                        break;
                }
                formatserial += serialarray[i];
            }
            return formatserial;
        }

        private string extendCode(string initcode, string name)
        {
            // The digit sum comes first, followed by the base-36 sum of the prefix and the name
            // with a fixed suffix. Both helpers strip 0, 1, O and I, and the same characters are
            // stripped again after upper-casing.
            string sum = sumDigit(initcode);
            sum += add32(initcode, name + "EiEiO");
            sum = sum.ToUpper();
            sum = ReplaceAll(sum, new string[] { "0", "1", "O", "I" }, new string[] { "", "", "", "" });
            int sumlen = sum.Length;
            string extendedcode = "";
            int i = 0;
            // Takes characters alternately from the front and the back of sum: i=0 adds sum[0] and
            // sum[last], and i=1 adds sum[1] and sum[last-1]. With keylen 20 the loop stops at 18
            // characters after nine rounds, so sum needs at least nine characters or Substring
            // throws.
            while (extendedcode.Length < keylen - 2)
            {
                extendedcode += sum.Substring(i, 1);
                extendedcode += sum.Substring(sumlen - i - 1, 1);
                i += 1;
            }
            return initcode + extendedcode + "6F75";
        }

        private string add32(string a, string b)
        {
            // Both strings are read as base-36 numbers and added. For example, "Z" (35) + "10"
            // (36) = 71, which Base10to36 writes as "1z"; removing the 1 leaves "z".
            long dec = Base36to10(a) + Base36to10(b);
            string str = Base10to36(dec, 36);
            str = ReplaceAll(str, new string[] { "0", "1", "O", "I", "o", "i" }, new string[] { "", "", "", "", "", "" });
            return str;
        }

        private string sumDigit(string str)
        {
            char[] strarray = str.ToCharArray();
            // Adds up each character's base-36 value and then replaces digits in the decimal
            // result. For example, "2A" gives 2 + 10 = 12, and "12" becomes "BY2".
            long mySum = 0;
            for (int i = 0; i < strarray.Count(); i++)
            {
                mySum += Base36to10(strarray[i].ToString());
            }
            string myStr = mySum.ToString();
            myStr = ReplaceAll(myStr, new string[] { "0", "1", "O", "I", "o", "i" }, new string[] { "AZ", "BY", "29", "38", "29", "38" });
            return myStr;
        }

        static int keylen = 20;
        static string basechar = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        private int initLen()
        {
            // With keylen 20 this is 6. The Max keeps at least one character if keylen is very
            // small.
            int len = keylen / 3;
            len = Math.Max(len, 1);
            return len;
        }

        private string initCode(int length = 14)
        {
            string rnd_str_base = basechar;
            int rnd_str_base_len = rnd_str_base.Length - 1;
            string key = "";

            length = Math.Max(length, 1);
            // A new Random is created on every call, so calls in quick succession can produce the
            // same prefix.
            Random rnd = new Random();

            if (length > 0)
            {
                while (key.Length < length)
                {
                    // Next's upper bound is exclusive, so the +1 makes all 32 characters
                    // reachable.
                    key = key + rnd_str_base[rnd.Next(0, rnd_str_base_len + 1)];
                }
            }
            return key;
        }

        /* Numeral System function */

        private long Base36to10(string a)
        {
            a = a.ToUpper();
            string key36 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            long result = 0;
            char[] numberArray = a.ToCharArray();

            for (int i = 0; i < numberArray.Length; i++)
            {
                int scale = 0;
                // Characters outside 0-9 and A-Z count as 0 but still take up a digit position.
                // Each digit is weighted by 36 raised to its distance from the right, so "1Z" = 36
                // + 35 = 71.
                if (key36.IndexOf(numberArray[i]) > -1)
                {
                    scale = key36.IndexOf(numberArray[i]);
                }
                long designnunm = (long)Math.Pow(36, Convert.ToDouble(numberArray.Length - 1 - i)) * scale;
                result += designnunm;
            }
            return result;
        }

        private string Base10to36(long decimalNumber, int radix = 36)
        {
            const string _digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

            if (radix < 2 || radix > _digits.Length)
                throw new ArgumentException("The radix must be >= 2 and <= " +
                    _digits.Length.ToString());

            if (decimalNumber == 0)
                return "0";

            // Digits fill the 64-character buffer from the end, least significant first, so the
            // slice starting at index + 1 reads most significant first. For 71 the remainders are
            // 35 ('Z') and then 1.
            int index = 63;
            long currentNumber = Math.Abs(decimalNumber);
            char[] charArray = new char[64];

            while (currentNumber != 0)
            {
                int remainder = (int)(currentNumber % radix);
                charArray[index--] = _digits[remainder];
                currentNumber = currentNumber / radix;
            }

            string result = new String(charArray, index + 1, 64 - index - 1);
            if (decimalNumber < 0)
            {
                result = "-" + result;
            }

            // The result is lower-case, which is why add32 also strips lower-case o and i.
            return result.ToLower();
        }

        private string ReplaceAll(string source, string[] oldValues, string[] newValues)
        {
            // The old values are regex-escaped and joined as alternatives, and each match is
            // replaced by the new value at the same index. Matching is case-sensitive and done in
            // one pass, so inserted text is not scanned again.
            string pattern = string.Join("|", oldValues.Select(System.Text.RegularExpressions.Regex.Escape).ToArray());

            return System.Text.RegularExpressions.Regex.Replace(source, pattern, m =>
            {
                int i = Array.IndexOf(oldValues, m.Value);
                return newValues[i];
            });
        }

        private string Reverse(string s)
        {
            char[] charArray = new char[s.Length];

            for (int i = s.Length - 1, j = 0; i >= 0; i--, j++)
                charArray[j] = s[i];

            return new string(charArray);
        }
    }
}
