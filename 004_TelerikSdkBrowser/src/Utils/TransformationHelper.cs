/*
 * Applies an XSLT stylesheet, read from a resource embedded in the executing assembly, to an
 * XmlDocument and returns the result as a string. The stylesheet is loaded and compiled again on
 * every call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;

namespace Telerik.Sdk.Browser.Utils
{
    public class TransformationHelper : ITransformationHelper
    {
        private static ITransformationHelper instance;

        public static ITransformationHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new TransformationHelper();
                }
                return instance; 
            }
            internal set
            {
                instance = value;
            }
        }

        /// <summary>
        /// xsltPath is a manifest resource name, not a file path; an unknown name gives an empty
        /// string rather than an exception.
        /// </summary>
        public string Transform(XmlDocument document, string xsltPath)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(xsltPath);
            if (stream == null)
            {
                return String.Empty;
            }

            XslCompiledTransform xslt = new XslCompiledTransform();
            // CloseInput makes disposing the reader also close the resource stream.
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true }))
            {
                xslt.Load(reader);
            }
        
            using (StringWriter writer = new StringWriter())
            {
                // Passes no XSLT arguments, so stylesheet parameters keep their defaults.
                xslt.Transform(document, null, writer);
                return writer.ToString();
            }
        }
     }
}
