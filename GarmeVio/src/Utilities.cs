/*
 * Holds string writers that report UTF-8 instead of StringWriter's default UTF-16, plus simple
 * name/value holder classes.
 */
using System.Text;


namespace GarmeVio
{
    /// <summary>
    /// The overridden Encoding is what an XmlWriter over this writer puts in its XML declaration.
    /// </summary>
    public class Utf8StringWriter : System.IO.StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }

    public sealed class ExtentedStringWriter : System.IO.StringWriter
    {
        private readonly Encoding stringWriterEncoding;

        /// <summary>
        /// Text is written into the caller's StringBuilder, and the encoding is fixed at UTF-8
        /// here.
        /// </summary>
        public ExtentedStringWriter(StringBuilder builder)
            : base(builder)
        {
            this.stringWriterEncoding = Encoding.UTF8;
        }

        public override Encoding Encoding
        {
            get
            {
                return this.stringWriterEncoding;
            }
        }
    }

    /// <summary>
    /// Pairs a display name with an integer value.
    /// </summary>
    public class NameValueInt
    {
        public int Value { get; set; }
        public string Name { get; set; }
    }

    public class NameValueString
    {
        public string Value { get; set; }
        public string Name { get; set; }
    }
}
