/*
 * Reads the Register and Assembly directives of an ASP.NET page, user control or master page into
 * two collections, and later writes those collections back into the same file. The constructor
 * detects the file's encoding, runs the framework's SimpleDirectiveRegex over the whole text and
 * fills both collections, which callers reach through the properties. Save rereads the file and
 * cuts it after the last directive found. It reconciles Register and then Assembly directives in
 * that head part, and rejoins the untouched remainder. The encoding found at load is reused for
 * the reread and the final write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web.RegularExpressions;

namespace Telerik.OpenAccess.Tools.Utilities
{
    internal class WebPageFile
    {
        #region Fields

        private string fileName;
        /// <summary>
        /// Kept from the constructor so Save reads and writes with the same encoding instead of
        /// detecting it again.
        /// </summary>
        private Encoding fileEncoding;

        private RegisterDirectives registerDirectives;
        private AssemblyDirectives assemblyDirectives;

        #endregion

        #region Properties

        public string FileName
        {
            get { return fileName; }
        }

        public RegisterDirectives RegisterDirectives
        {
            get { return registerDirectives; }
        }

        public AssemblyDirectives AssemblyDirectives
        {
            get { return assemblyDirectives; }
        }

        #endregion

        #region Initialization

        public WebPageFile(string fileName)
        {
            this.fileName = fileName;
            fileEncoding = EncodingHelper.GetEncoding(this.fileName);
            string webPageText = File.ReadAllText(this.fileName, fileEncoding);
            SimpleDirectiveRegex simpleDirectiveRegex = new SimpleDirectiveRegex();
            MatchCollection directiveMatchCollection = simpleDirectiveRegex.Matches(webPageText);
            registerDirectives = new RegisterDirectives();
            assemblyDirectives = new AssemblyDirectives();
            ReadRegisterDirectives(directiveMatchCollection);
            ReadAssemblyDirectives(directiveMatchCollection);
        }

        #endregion

        #region File Operations

        /// <summary>
        /// Rereads the file rather than reusing the text from load, so the head and tail reflect
        /// what is on disk at save time.
        /// </summary>
        public void Save()
        {
            string webPageText = File.ReadAllText(fileName, fileEncoding);
            SimpleDirectiveRegex regex = new SimpleDirectiveRegex();
            MatchCollection matchCollection = regex.Matches(webPageText);
            // maxIndex ends up at the end of the last directive. Example: directives at index 0
            // with length 30 and at 32 with length 40 give maxIndex 72, so characters 0 to 71 form
            // the head and the rest, including the line break after that directive, is the tail.
            // With no directives maxIndex stays 0 and the head is empty.
            int maxIndex = 0;
            foreach (Match match in matchCollection)
            {
                maxIndex = Math.Max(maxIndex, match.Index + match.Length);
            }

            string webPageTextDirectivesPart = webPageText.Substring(0, maxIndex);
            string webPageTextEndPart = webPageText.Substring(maxIndex);
            StringBuilder stringBuilder = new StringBuilder(webPageTextDirectivesPart);
            // Register directives go first and Assembly second. Each pass rematches the builder
            // text because the previous pass may have shortened or extended it, which would make
            // earlier match indexes wrong.
            WriteRegisterDirectives(stringBuilder, regex);
            WriteAssemblyDirectives(stringBuilder, regex);
            stringBuilder.Append(webPageTextEndPart);
            webPageText = stringBuilder.ToString();
            File.WriteAllText(fileName, webPageText, fileEncoding);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Only matches whose first attrname capture is register, in any case, become entries. The
        /// later attrname captures are taken as attribute names, and the attrval capture at the
        /// same index as their value. Names are compared lower-cased, values are kept as written,
        /// and other attributes are ignored. An attribute that appears twice keeps its last value.
        /// </summary>
        private void ReadRegisterDirectives(MatchCollection matchCollection)
        {
            foreach (Match match in matchCollection)
            {
                Group attributeNamesGroup = match.Groups["attrname"];
                Group attributeValuesGroup = match.Groups["attrval"];
                if (attributeNamesGroup.Captures.Count > 0)
                {
                    Capture firstCapture = attributeNamesGroup.Captures[0];
                    string firstCaptureValue = firstCapture.Value.ToLower();
                    if (firstCaptureValue == "register")
                    {
                        RegisterDirective registerDirective = new RegisterDirective();
                        for (int i = 1; i < attributeNamesGroup.Captures.Count; i++)
                        {
                            Capture attributeNameCapture = attributeNamesGroup.Captures[i];
                            Capture attributeValueCapture = attributeValuesGroup.Captures[i];
                            string attributeName = attributeNameCapture.Value.ToLower();
                            switch (attributeName)
                            {
                                case "assembly": registerDirective.Assembly = attributeValueCapture.Value; break;
                                case "namespace": registerDirective.Namespace = attributeValueCapture.Value; break;
                                case "src": registerDirective.Source = attributeValueCapture.Value; break;
                                case "tagname": registerDirective.TagName = attributeValueCapture.Value; break;
                                case "tagprefix": registerDirective.TagPrefix = attributeValueCapture.Value; break;
                            }
                        }

                        registerDirectives.Add(registerDirective);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ReadRegisterDirectives, but for matches whose first name is assembly,
        /// keeping only the name and src attributes.
        /// </summary>
        private void ReadAssemblyDirectives(MatchCollection matchCollection)
        {
            foreach (Match match in matchCollection)
            {
                Group attributeNamesGroup = match.Groups["attrname"];
                Group attributeValuesGroup = match.Groups["attrval"];
                if (attributeNamesGroup.Captures.Count > 0)
                {
                    Capture firstCapture = attributeNamesGroup.Captures[0];
                    string firstCaptureValue = firstCapture.Value.ToLower();
                    if (firstCaptureValue == "assembly")
                    {
                        AssemblyDirective assemblyDirective = new AssemblyDirective();
                        for (int i = 1; i < attributeNamesGroup.Captures.Count; i++)
                        {
                            Capture attributeNameCapture = attributeNamesGroup.Captures[i];
                            Capture attributeValueCapture = attributeValuesGroup.Captures[i];
                            string attributeName = attributeNameCapture.Value.ToLower();
                            switch (attributeName)
                            {
                                case "name": assemblyDirective.Name = attributeValueCapture.Value; break;
                                case "src": assemblyDirective.Source = attributeValueCapture.Value; break;
                            }
                        }

                        assemblyDirectives.Add(assemblyDirective);
                    }
                }
            }
        }

        /// <summary>
        /// directiveRegex is the instance created in Save. Only the head text is searched here,
        /// since the tail has not been appended yet.
        /// </summary>
        private void WriteRegisterDirectives(StringBuilder stringBuilder, Regex directiveRegex)
        {
            MatchCollection matchCollection = directiveRegex.Matches(stringBuilder.ToString());
            WriteRegisterDirectives(stringBuilder, matchCollection);
        }

        /// <summary>
        /// A page Register directive that Remove finds in the working set stays in the text as
        /// written, and one it does not find is deleted from the text. Entries still in the working
        /// set afterwards are appended as new directives.
        /// </summary>
        private void WriteRegisterDirectives(StringBuilder stringBuilder, MatchCollection matchCollection)
        {
            RegisterDirectives existingDirectives = new RegisterDirectives(registerDirectives);
            // Walking backwards means each deletion shifts only text after the current match, so
            // the Index of every earlier match stays valid.
            for (int index = matchCollection.Count - 1; index >= 0; index--)
            {
                Match match = matchCollection[index];
                Group attributeNamesGroup = match.Groups["attrname"];
                Group attributeValuesGroup = match.Groups["attrval"];
                if (attributeNamesGroup.Captures.Count > 0)
                {
                    Capture firstCapture = attributeNamesGroup.Captures[0];
                    string firstCaptureValue = firstCapture.Value.ToLower();
                    if (firstCaptureValue == "register")
                    {
                        // The probe reads the attributes as on load, so a page directive is
                        // matched against the collection on all five.
                        RegisterDirective registerDirective = new RegisterDirective();
                        for (int i = 1; i < attributeNamesGroup.Captures.Count; i++)
                        {
                            Capture attributeNameCapture = attributeNamesGroup.Captures[i];
                            Capture attributeValueCapture = attributeValuesGroup.Captures[i];
                            string attributeName = attributeNameCapture.Value.ToLower();
                            switch (attributeName)
                            {
                                case "assembly": registerDirective.Assembly = attributeValueCapture.Value; break;
                                case "namespace": registerDirective.Namespace = attributeValueCapture.Value; break;
                                case "src": registerDirective.Source = attributeValueCapture.Value; break;
                                case "tagname": registerDirective.TagName = attributeValueCapture.Value; break;
                                case "tagprefix": registerDirective.TagPrefix = attributeValueCapture.Value; break;
                            }
                        }

                        // Remove returning false means the collection holds no such directive, so
                        // its text is cut out of the head.
                        if (!existingDirectives.Remove(registerDirective))
                        {
                            stringBuilder.Remove(match.Index, match.Length);
                            // After the cut, match.Index points at the character that followed the
                            // directive. Replace with a count of 1 removes it only if it is a
                            // carriage return, and the next step does the same for a line feed, so
                            // at most one line break is dropped. The bounds checks skip this when
                            // the directive ended the head.
                            if (match.Index < stringBuilder.Length)
                            {
                                stringBuilder.Replace("\r", string.Empty, match.Index, 1);
                            }
                            if (match.Index < stringBuilder.Length)
                            {
                                stringBuilder.Replace("\n", string.Empty, match.Index, 1);
                            }
                        }
                    }
                }
            }

            // Each entry left here was not found in the page and is added after the existing text,
            // on a new line when the head is not empty. For a page with no directives the first
            // entry is written at position 0 with no line break before it.
            foreach (RegisterDirective directive in existingDirectives)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.AppendLine();
                }
                stringBuilder.Append(directive);
            }
        }

        private void WriteAssemblyDirectives(StringBuilder stringBuilder, Regex directiveRegex)
        {
            MatchCollection matchCollection = directiveRegex.Matches(stringBuilder.ToString());
            WriteAssemblyDirectives(stringBuilder, matchCollection);
        }

        /// <summary>
        /// Same reconciliation as the Register overload, applied to Assembly directives in the text
        /// that the Register pass produced.
        /// </summary>
        private void WriteAssemblyDirectives(StringBuilder stringBuilder, MatchCollection matchCollection)
        {
            AssemblyDirectives existingDirectives = new AssemblyDirectives(assemblyDirectives);
            for (int index = matchCollection.Count - 1; index >= 0; index--)
            {
                Match match = matchCollection[index];
                Group attributeNamesGroup = match.Groups["attrname"];
                Group attributeValuesGroup = match.Groups["attrval"];
                if (attributeNamesGroup.Captures.Count > 0)
                {
                    Capture firstCapture = attributeNamesGroup.Captures[0];
                    string firstCaptureValue = firstCapture.Value.ToLower();
                    if (firstCaptureValue == "assembly")
                    {
                        AssemblyDirective assemblyDirective = new AssemblyDirective();
                        for (int i = 1; i < attributeNamesGroup.Captures.Count; i++)
                        {
                            Capture attributeNameCapture = attributeNamesGroup.Captures[i];
                            Capture attributeValueCapture = attributeValuesGroup.Captures[i];
                            string attributeName = attributeNameCapture.Value.ToLower();
                            switch (attributeName)
                            {
                                case "name": assemblyDirective.Name = attributeValueCapture.Value; break;
                                case "src": assemblyDirective.Source = attributeValueCapture.Value; break;
                            }
                        }

                        if (!existingDirectives.Remove(assemblyDirective))
                        {
                            stringBuilder.Remove(match.Index, match.Length);
                            if (match.Index < stringBuilder.Length)
                            {
                                stringBuilder.Replace("\r", string.Empty, match.Index, 1);
                            }
                            if (match.Index < stringBuilder.Length)
                            {
                                stringBuilder.Replace("\n", string.Empty, match.Index, 1);
                            }
                        }
                    }
                }
            }

            foreach (AssemblyDirective directive in existingDirectives)
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.AppendLine();
                }
                stringBuilder.Append(directive);
            }
        }

        #endregion
    }
}
