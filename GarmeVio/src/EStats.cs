/*
 * Collects installation details and counts in a form-value collection and posts them to a
 * statistics endpoint whose path ends with the caller's key. The post can also carry
 * Base64-encoded JSON lists of products and messages. Each property setter writes through to that
 * collection and removes the entry when given null or -1, so only values that were set are posted.
 * Separately, GetKey builds a random code: a random prefix is extended with characters derived by
 * base-36 arithmetic on the prefix and the caller's key, then cut into dash-separated groups of
 * four.
 */
using System;
using System.Net;
using System.Text;

using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Linq;
using System.Web.Script.Serialization;

namespace GarmeVio
{
    public class EStats
    {
        private string installation_name;
        private string location_ip;
        private string location_country;
        private string location_state;
        private string location_city;
        private int client_total_count;
        private int client_solveren_count;
        private int server_count;
        /// <summary>
        /// Form fields posted by send. The property setters and the Send overloads fill it and
        /// nothing clears it, so entries persist across later sends on the same instance.
        /// </summary>
        private NameValueCollection values = new NameValueCollection();
        private string server_url = "http://statistics.example/plugin_statistics/";

        /// <summary>
        /// Product and Message are passed to JavaScriptSerializer, which writes their public fields
        /// into the JSON that the Send overloads post.
        /// </summary>
        public class Product
        {
            public string Name;
            public int Total;
            public int Managed;

            public Product(string name, int total, int managed = -1)
            {
                Name = name;
                Total = total;
                Managed = managed;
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
            public string Subject;
            public string Body;
            public string Contact_Name;
            public string Contact_Number;
            public string Contact_Email;

            public Message(Message_Type type, string body, string subject = "", string contact_name = "", string contact_number = "", string contact_email = "")
            {
                Type = type;
                Body = body;
                Subject = subject;
                Contact_Name = contact_name;
                Contact_Number = contact_number;
                Contact_Email = contact_email;
            }

        }
        /// <summary>
        /// The -1 defaults pass through the setters, which drop those keys, so counts not passed in
        /// are left out of the post.
        /// </summary>
        public EStats(int client_total_count = -1, int client_solveren_count = -1, int server_count = -1)
        {
            Client_total_count = client_total_count;
            Client_solveren_count = client_solveren_count;
            Server_count = server_count;
        }


        /// <summary>
        /// Writes through to values as well as the field: null removes installation_name, and any
        /// other string, including an empty one, is posted. The four location properties below
        /// follow the same rule.
        /// </summary>
        public string Installation_name
        {
            set
            {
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
            get { return installation_name; }
        }
        public string Location_ip
        {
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
            get { return location_ip; }
        }
        public string Location_country
        {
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
            get { return location_country; }
        }
        public string Location_state
        {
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
            get { return location_state; }
        }
        public string Location_city
        {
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
            get { return location_city; }
        }
        /// <summary>
        /// -1 marks a count as not set and removes client_total_count from values. Any other number
        /// is posted in decimal. The other two counts work the same way.
        /// </summary>
        public int Client_total_count
        {
            set
            {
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
            get { return client_total_count; }
        }
        public int Client_solveren_count
        {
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
            get { return client_solveren_count; }
        }
        public int Server_count
        {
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
            get { return server_count; }
        }

        /// <summary>
        /// Posts values as a form to server_url followed by key, so key "install" targets
        /// .../plugin_statistics/install. The reply bytes are decoded with the system default
        /// encoding.
        /// </summary>
        private string send(string key)
        {
            string returnValue = "";

            using (WebClient webClient = new WebClient())
            {
                Byte[] response = webClient.UploadValues(String.Format("{0}{1}", server_url, key), values);
                returnValue = Encoding.Default.GetString(response);
            }
            return returnValue;
        }
        public string Send(string key)
        {
            return send(key);
        }
        /// <summary>
        /// The product list is serialized to JSON, then Base64-encoded from its UTF-8 bytes into
        /// the Products field. The field stays in values for later sends on this instance.
        /// </summary>
        public string Send(string key, Product[] products)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string productsJSON = Base64Encode(serializer.Serialize(products));
            values["Products"] = productsJSON;
            return send(key);
        }
        public string Send(string key, Message[] messages)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string messagesJSON = Base64Encode(serializer.Serialize(messages));
            values["Messages"] = messagesJSON;
            return send(key);
        }
        public string Send(string key, Product[] products, Message[] messages)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string productsJSON = Base64Encode(serializer.Serialize(products));
            string messagesJSON = Base64Encode(serializer.Serialize(messages));
            values["Messages"] = messagesJSON;
            values["Products"] = productsJSON;
            return send(key);
        }

        private string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Keys shorter than 3 characters are rejected. The prefix length is keylen / 3 = 6; the
        /// prefix is extended and then formatted as five groups of four, XXXX-XXXX-XXXX-XXXX-XXXX.
        /// </summary>
        public string GetKey(string key)
        {
            if (key.Length < 3)
            {
                throw new Exception("Key parameter must be greater than 3 characters.");
            }
            int length = initLen();
            string code = initCode(length);
            string extendedCode = extendCode(code, key);
            return format(extendedCode);
        }
        /// <summary>
        /// Reads only the first keylen (20) characters, so serial must be at least that long. A
        /// dash goes before indexes 4, 8, 12 and 16, giving 24 characters.
        /// </summary>
        private string format(string serial)
        {
            char[] serialarr = serial.ToCharArray();
            int len = keylen;
            string formattedserial = "";
            for (int i = 0; i < len; i++)
            {
                switch (i)
                {
                    case 4:
                    case 8:
                    case 12:
                    case 16:
                        formattedserial += "-";
                        break;
                }
                formattedserial += serialarr[i];
            }
            return formattedserial;
        }
        /// <summary>
        /// Builds sum from the decimal digit-sum of the prefix followed by the base-36 sum of the
        /// prefix and name plus a fixed suffix, then upper-cases it and strips 0, 1, O and I.
        /// Characters are then taken in pairs from both ends: first and last, then second and
        /// second-to-last. So "ABCD" yields "ADBC" after two rounds. Each round adds two, so str
        /// stops at exactly keylen - 2 = 18. The result is 6 + 18 + 4 = 28 characters.
        /// </summary>
        private string extendCode(string initcode, string name)
        {
            string sum = sumDigit(initcode);
            sum += add32(initcode, name + "EiEiO");

            sum = sum.ToUpper();
            sum = ReplaceAll(sum, new[] { "0", "1", "O", "I" }, new[] { "", "", "", "" });
            int sumlen = sum.Length;
            string str = "";

            int i = 0;
            while (str.Length < keylen - 2)
            {
                str += sum.Substring(i, 1);
                str += sum.Substring(sumlen - i - 1, 1);
                i++;
            }
            return initcode + str + "6F75";
        }
        private string add32(string a, string b)
        {
            long dec_a = Base36to10(a);
            long dec_b = Base36to10(b);

            long dec_c = (dec_a + dec_b);
            String result_36 = Base10to36(dec_c, base36);

            result_36 = ReplaceAll(result_36, new[] { "0", "1", "O", "I", "o", "i" }, new[] { "", "", "", "", "", "" });

            return result_36;
        }
        /// <summary>
        /// Sums each character's base-36 value and writes the total in decimal. For "2Z" that is 2
        /// + 35 = 37, giving "37". Each 0 and 1 is then swapped for a two-letter pair, so a total
        /// of 10 becomes "BYAZ".
        /// </summary>
        private string sumDigit(string str)
        {
            char[] strarr = str.ToCharArray();
            long x = 0;
            for (int i = 0; i < strarr.Count(); i++)
            {
                x += Base36to10(strarr[i].ToString());
            }
            string result = x.ToString();
            result = ReplaceAll(result, new[] { "0", "1", "O", "I", "o", "i" }, new[] { "AZ", "BY", "29", "38", "29", "38" });
            return result;
        }
        /// <summary>
        /// One third of keylen, at least 1; 20 / 3 is 6 by integer division.
        /// </summary>
        private int initLen()
        {
            int length = keylen / 3;
            length = Math.Max(length, 1);
            return length;
        }
        /// <summary>
        /// Picks each character from basechar. The upper bound of rnd.Next is exclusive, so
        /// charsetlen + 1 covers every index.
        /// </summary>
        private string initCode(int length = 14)
        {
            string charset = basechar;
            int charsetlen = charset.Length - 1;

            string str = "";
            length = Math.Max(length, 1);
            Random rnd = new Random();
            if (length > 0)
            {
                while (str.Length < length)
                {
                    str += charset[rnd.Next(0, charsetlen + 1)];
                }
            }

            return str;
        }

        /// <summary>
        /// Upper-cases a, then reads it as a base-36 number with the most significant character
        /// first. A character outside 0-9 and A-Z counts as 0 but still takes a place, so "2Z" is 2
        /// * 36 + 35 = 107.
        /// </summary>
        private long Base36to10(string a)
        {
            a = a.ToUpper();
            String valid = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            long decimal_value = 0;
            char[] val = a.ToCharArray();
            for ( int i = 0; i < val.Length; i++)
            {
                int char_value = 0;
                if ( valid.IndexOf(val[i]) > -1 )
                {
                    char_value = valid.IndexOf(val[i]);
                }
                long x = ((long)Math.Pow(36, (Convert.ToDouble(val.Length-1-i)))) * char_value;

                decimal_value = decimal_value + x;
            }

            return decimal_value;
        }
        /// <summary>
        /// Fills charArray from the end, one digit per division by radix, and then takes the filled
        /// tail. 107 gives remainder 35 (Z), then 2, so "2Z", returned as "2z". A negative value is
        /// converted by its magnitude and given a leading minus. Zero returns early because the
        /// loop would write nothing.
        /// </summary>
        private string Base10to36(long decimalNumber, int radix = base36)
        {

            if (radix < 2 || radix > base36)
            {
                throw new ArgumentException("The radix must be >= 2 and <= " + base36.ToString());
            }

            if (decimalNumber == 0)
            {
                return "0";
            }

            int index = max36loops - 1;
            long currentNumber = Math.Abs(decimalNumber);
            char[] charArray = new char[max36loops];

            for (; currentNumber != 0; currentNumber /= radix)
            {
                int remainder = (int)(currentNumber % radix);
                charArray[index--] = base36vals[remainder];
            }

            string result = new String(charArray, index + 1, max36loops - index - 1);
            if (decimalNumber < 0)
            {
                result = "-" + result;
            }
            return result.ToLower();
        }

        /// <summary>
        /// Replaces every occurrence of any old value in one regex pass. Each match is looked up by
        /// its text to find the replacement at the same index. Because it is one pass, inserted
        /// text such as "AZ" is not scanned again.
        /// </summary>
        private string ReplaceAll(string source, string[] oldValues, string[] newValues)
        {
            var pattern = string.Join("|", oldValues.Select(Regex.Escape));
            return Regex.Replace(source, pattern, match =>
            {
                int index = Array.IndexOf(oldValues, match.Value);
                return newValues[index];
            });
        }
        /// <summary>
        /// Builds the reversed string by reading s from its last character.
        /// </summary>
        string Reverse(string s)
        {
            char[] charArray = new char[s.Length];
            
            int len = s.Length - 1;
            for (int i = 0; i <= len; i++)
                charArray[i] = s[len - i];

            return new string(charArray);
        }

        static int keylen = 20;// default to 20
        static string basechar = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";
        const int base36 = 36;
        /// <summary>
        /// Size of the scratch buffer in Base10to36. A long has at most 64 binary digits, so a
        /// value in any radix from 2 to 36 fits.
        /// </summary>
        const int max36loops = 64;
        const string base36vals = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";


    }
}
