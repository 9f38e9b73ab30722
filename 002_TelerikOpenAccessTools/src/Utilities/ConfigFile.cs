/*
 * Loads a configuration XML file into in-memory lists of assembly references, two sets of handler
 * entries, section declarations, report render extensions and connection strings, and later merges
 * those lists back into the same file. The constructor reads every list at once; callers then edit
 * the lists through the properties and call Save. Save loads the file from disk again. For each
 * block it keeps an existing element whose values equal an entry still in the list, deletes an
 * element with no such entry, and appends new elements for the entries left over. If a block's
 * parent element is absent from the file, that block is neither read nor written.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    internal class ConfigFile
    {
        /// <summary>
        /// Path of the connection strings block under a configuration root. ReadConnectionStrings
        /// and WriteConnectionStrings both try it first.
        /// </summary>
        internal const string ConnectionStringsXPath = "cfg:configuration/cfg:connectionStrings";

        /// <summary>
        /// Fallback path for files whose root is dataConfig. It is used only when the configuration
        /// path finds no node.
        /// </summary>
        internal const string SitefinityConnectionStringsXPath = "cfg:dataConfig/cfg:connectionStrings";

        /// <summary>
        /// The same path is read by the constructor and overwritten by Save.
        /// </summary>
        private string fileName;

        private ConfigReferences configReferences;
        /// <summary>
        /// Holds the entries under system.web/httpHandlers.
        /// </summary>
        private HttpHandlers httpHandlers;
        /// <summary>
        /// Uses the same HttpHandlers type as httpHandlers but maps system.webServer/handlers, so
        /// the two blocks are read and written separately.
        /// </summary>
        private HttpHandlers serverHandlers;
        private ConfigSections configSections;
        private RenderExtensions renderExtensions;
        private ConnectionStrings connectionStrings;

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }

        public ConfigReferences ConfigReferences
        {
            get
            {
                return this.configReferences;
            }
        }

        public HttpHandlers HttpHandlers
        {
            get
            {
                return this.httpHandlers;
            }
        }

        public HttpHandlers ServerHandlers
        {
            get
            {
                return this.serverHandlers;
            }
        }

        public ConfigSections ConfigSections
        {
            get
            {
                return this.configSections;
            }
        }

        public RenderExtensions RenderExtensions
        {
            get
            {
                return this.renderExtensions;
            }
        }

        public ConnectionStrings ConnectionStrings
        {
            get
            {
                return this.connectionStrings;
            }
            // Lets code in the same assembly swap in another list. Save writes whichever list is
            // assigned when it runs.
            internal set
            {
                this.connectionStrings = value;
            }
        }

        /// <summary>
        /// Every list is created before InitializeConfigFile runs, so the Read methods only append.
        /// If the file is missing or is not well-formed XML, XmlDocument.Load throws out of the
        /// constructor.
        /// </summary>
        public ConfigFile(string fileName)
        {
            this.fileName = fileName;
            this.configReferences = new ConfigReferences();
            this.httpHandlers = new HttpHandlers();
            this.serverHandlers = new HttpHandlers();
            this.configSections = new ConfigSections();
            this.renderExtensions = new RenderExtensions();
            this.connectionStrings = new ConnectionStrings();
            // This is a virtual call made from the base constructor. An override runs before any
            // derived constructor body, so it cannot rely on fields that a derived constructor
            // sets.
            this.InitializeConfigFile();
        }

        /// <summary>
        /// Each Read method fills only its own list, so their order here does not matter. Reads
        /// append, so calling this again on the same instance adds every entry a second time.
        /// </summary>
        internal virtual void InitializeConfigFile()
        {
            // Load the config file
            XmlDocument document = new XmlDocument();
            document.Load(this.fileName);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
            if (document.DocumentElement != null)
            {
                // Every XPath in this class uses the cfg prefix. Binding it to the root element's
                // namespace URI lets those paths match the file's elements, whatever namespace the
                // root declares.
                namespaceManager.AddNamespace("cfg", document.DocumentElement.NamespaceURI);
            }

            // Each reader takes the same document and manager. A reader whose parent path finds
            // nothing leaves its list empty.
            this.ReadConfigReferences(document, namespaceManager);
            this.ReadHttpHandlers(document, namespaceManager);
            this.ReadServerHandlers(document, namespaceManager);
            this.ReadConfigSections(document, namespaceManager);
            this.ReadRenderExtensions(document, namespaceManager);
            this.ReadConnectionStrings(document, namespaceManager);
        }

        /// <summary>
        /// Save parses the file again rather than reusing the document from the constructor. Only
        /// elements that differ from the lists are removed or appended, so unchanged elements keep
        /// their attributes, comments and position. Each writer works on a copy of its list, so the
        /// lists themselves are not changed by Save.
        /// </summary>
        public virtual void Save()
        {
            // Load the config file
            XmlDocument document = new XmlDocument();
            document.Load(this.fileName);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
            if (document.DocumentElement != null)
            {
                namespaceManager.AddNamespace("cfg", document.DocumentElement.NamespaceURI);
            }

            this.WriteConfigReferences(document, namespaceManager);
            this.WriteHttpHandlers(document, namespaceManager);
            this.WriteServerHandlers(document, namespaceManager);
            this.WriteConfigSections(document, namespaceManager);
            this.WriteRenderExtensions(document, namespaceManager);
            this.WriteConnectionStrings(document, namespaceManager);

            // Overwrites the file in place with the merged document.
            document.Save(this.fileName);
        }

        private void ReadConfigReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode assembliesNode = document.SelectSingleNode("cfg:configuration/cfg:system.web/cfg:compilation/cfg:assemblies", manager);
            if (assembliesNode != null)
            {
                // The union returns add and remove children in document order. Other children,
                // such as clear, are not read. LocalName gives the element name without a prefix;
                // for example, remove with assembly X becomes Action "remove", Assembly "X".
                XmlNodeList nodeList = assembliesNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    // The foreach casts each matched node to XmlElement; the cast holds because
                    // the path selects only elements.
                    foreach (XmlElement assemblyNode in nodeList)
                    {
                        ConfigReference configReference = new ConfigReference();
                        configReference.Action = assemblyNode.LocalName;
                        // GetAttribute returns an empty string for a missing attribute, so fields
                        // read here are "" rather than null. The writers rely on this when they
                        // compare entries built the same way.
                        configReference.Assembly = assemblyNode.GetAttribute("assembly");
                        this.configReferences.Add(configReference);
                    }
                }
            }
        }

        private void ReadHttpHandlers(XmlDocument document, XmlNamespaceManager manager)
        {
            // Maps system.web/httpHandlers into httpHandlers, using the same add/remove pattern as
            // the assemblies block.
            XmlNode httpHandlersNode = document.SelectSingleNode("cfg:configuration/cfg:system.web/cfg:httpHandlers", manager);
            if (httpHandlersNode != null)
            {
                XmlNodeList nodeList = httpHandlersNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement httpHandlerNode in nodeList)
                    {
                        HttpHandler httpHandler = new HttpHandler();
                        httpHandler.Action = httpHandlerNode.LocalName;
                        // All five attributes are stored even when empty, since HttpHandler.Equals
                        // compares all of them when Save matches elements.
                        httpHandler.Name = httpHandlerNode.GetAttribute("name");
                        httpHandler.Type = httpHandlerNode.GetAttribute("type");
                        httpHandler.Path = httpHandlerNode.GetAttribute("path");
                        httpHandler.Verb = httpHandlerNode.GetAttribute("verb");
                        httpHandler.Validate = httpHandlerNode.GetAttribute("validate");
                        this.httpHandlers.Add(httpHandler);
                    }
                }
            }
        }

        private void ReadServerHandlers(XmlDocument document, XmlNamespaceManager manager)
        {
            // Same reading as ReadHttpHandlers, but from system.webServer/handlers into
            // serverHandlers.
            XmlNode serverHandlersNode = document.SelectSingleNode("cfg:configuration/cfg:system.webServer/cfg:handlers", manager);
            if (serverHandlersNode != null)
            {
                XmlNodeList nodeList = serverHandlersNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement serverHandlerNode in nodeList)
                    {
                        HttpHandler httpHandler = new HttpHandler();
                        httpHandler.Action = serverHandlerNode.LocalName;
                        httpHandler.Name = serverHandlerNode.GetAttribute("name");
                        httpHandler.Type = serverHandlerNode.GetAttribute("type");
                        httpHandler.Path = serverHandlerNode.GetAttribute("path");
                        httpHandler.Verb = serverHandlerNode.GetAttribute("verb");
                        httpHandler.Validate = serverHandlerNode.GetAttribute("validate");
                        this.serverHandlers.Add(httpHandler);
                    }
                }
            }
        }

        private void ReadConfigSections(XmlDocument document, XmlNamespaceManager manager)
        {
            // Selects section elements directly under configSections. Sections nested inside a
            // sectionGroup do not match this path and are not read.
            XmlNodeList configSectionsNodes = document.SelectNodes("cfg:configuration/cfg:configSections/cfg:section", manager);
            if (configSectionsNodes != null)
            {
                foreach (XmlElement configSectionNode in configSectionsNodes)
                {
                    ConfigSection configSection = new ConfigSection();
                    configSection.Name = configSectionNode.GetAttribute("name");
                    configSection.Type = configSectionNode.GetAttribute("type");
                    configSection.AllowLocation = configSectionNode.GetAttribute("allowLocation");
                    configSection.AllowDefinition = configSectionNode.GetAttribute("allowDefinition");
                    this.configSections.Add(configSection);
                }
            }
        }

        private void ReadRenderExtensions(XmlDocument document, XmlNamespaceManager manager)
        {
            // Each Extension element becomes one RenderExtension, and its nested
            // Parameters/Parameter elements become that extension's parameters.
            XmlNodeList renderExtensionsNodes = document.SelectNodes("cfg:configuration/cfg:Telerik.Reporting/cfg:Extensions/cfg:Render/cfg:Extension", manager);
            if (renderExtensionsNodes != null)
            {
                foreach (XmlElement renderExtensionNode in renderExtensionsNodes)
                {
                    RenderExtension renderExtension = new RenderExtension();
                    renderExtension.Name = renderExtensionNode.GetAttribute("name");
                    renderExtension.Type = renderExtensionNode.GetAttribute("type");
                    renderExtension.Description = renderExtensionNode.GetAttribute("description");
                    renderExtension.Visible = renderExtensionNode.GetAttribute("visible");

                    // The path is relative to the current Extension element, so each extension
                    // collects only its own parameters.
                    XmlNodeList nodeList = renderExtensionNode.SelectNodes("cfg:Parameters/cfg:Parameter", manager);
                    if (nodeList != null)
                    {
                        foreach (XmlElement renderExtensionParameterNode in nodeList)
                        {
                            ExtensionParameter renderExtensionParameter = new ExtensionParameter();
                            renderExtensionParameter.Name = renderExtensionParameterNode.GetAttribute("name");
                            renderExtensionParameter.Value = renderExtensionParameterNode.GetAttribute("value");
                            renderExtension.ExtensionParameters.Add(renderExtensionParameter);
                        }
                    }

                    // The extension is added only after its parameters are filled.
                    this.renderExtensions.Add(renderExtension);
                }
            }
        }

        private void ReadConnectionStrings(XmlDocument document, XmlNamespaceManager manager)
        {
            // Tries the configuration root first. The dataConfig path is consulted only if no
            // configuration/connectionStrings node exists, so a file with both yields only the
            // first.
            XmlNode connectionStringsNode = document.SelectSingleNode(ConnectionStringsXPath, manager);
            if (connectionStringsNode == null)
            {
                connectionStringsNode = document.SelectSingleNode(SitefinityConnectionStringsXPath, manager);
            }

            if (connectionStringsNode != null)
            {
                // Only add elements are read; remove and clear children are ignored here and left
                // as they are on Save.
                XmlNodeList nodeList = connectionStringsNode.SelectNodes("cfg:add", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement connectionStringNode in nodeList)
                    {
                        ConnectionString connectionString = new ConnectionString();
                        // The name attribute is stored as Id, and WriteConnectionStrings writes Id
                        // back to name.
                        connectionString.Id = connectionStringNode.GetAttribute("name");
                        connectionString.Content = connectionStringNode.GetAttribute("connectionString");
                        connectionString.ProviderName = connectionStringNode.GetAttribute("providerName");
                        this.connectionStrings.Add(connectionString);
                    }
                }
            }
        }

        /// <summary>
        /// Merges configReferences into the assemblies element. An element equal to a remaining
        /// entry consumes that entry and stays; an element with no equal entry is deleted; each
        /// unconsumed entry is appended as a new element. If the assemblies element is missing,
        /// nothing is written.
        /// </summary>
        private void WriteConfigReferences(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode assembliesNode = document.SelectSingleNode("cfg:configuration/cfg:system.web/cfg:compilation/cfg:assemblies", manager);
            if (assembliesNode != null)
            {
                // The copy is used up by the matches, leaving configReferences intact. For
                // example, a list of add A and add B against a file holding add A and add C keeps
                // A, deletes C and appends B.
                ConfigReferences configReferencesCopy = new ConfigReferences(this.configReferences);
                XmlNodeList nodeList = assembliesNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement assemblyNode in nodeList)
                    {
                        // Built the same way as in ReadConfigReferences, so an unchanged element
                        // equals its entry.
                        ConfigReference configReference = new ConfigReference();
                        configReference.Action = assemblyNode.LocalName;
                        configReference.Assembly = assemblyNode.GetAttribute("assembly");
                        // List.Remove drops only the first equal entry. Two identical elements
                        // therefore need two identical entries, or the second one is deleted.
                        if (!configReferencesCopy.Remove(configReference))
                        {
                            assembliesNode.RemoveChild(assemblyNode);
                        }
                    }
                }

                // New elements take the parent's namespace URI so they sit in the same namespace
                // as their siblings and match the cfg paths on the next read.
                string namespaceUri = assembliesNode.NamespaceURI;
                foreach (ConfigReference configReference in configReferencesCopy)
                {
                    // Action becomes the element name, so every entry must carry an element name
                    // such as add or remove.
                    XmlElement newAssemblyNode = document.CreateElement(configReference.Action, namespaceUri);
                    // An empty Assembly is left out instead of being written as an empty
                    // attribute.
                    if (!string.IsNullOrEmpty(configReference.Assembly))
                    {
                        newAssemblyNode.SetAttribute("assembly", configReference.Assembly);
                    }

                    // New elements are appended after all existing children, so added entries
                    // always come last in the block.
                    assembliesNode.AppendChild(newAssemblyNode);
                }
            }
        }

        /// <summary>
        /// Same merge as WriteConfigReferences, applied to system.web/httpHandlers and the
        /// httpHandlers list.
        /// </summary>
        private void WriteHttpHandlers(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode httpHandlersNode = document.SelectSingleNode("cfg:configuration/cfg:system.web/cfg:httpHandlers", manager);
            if (httpHandlersNode != null)
            {
                // This copy is what gets consumed by matched elements, so httpHandlers itself
                // keeps every entry.
                HttpHandlers httpHandlersCopy = new HttpHandlers(this.httpHandlers);
                XmlNodeList nodeList = httpHandlersNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement httpHandlerNode in nodeList)
                    {
                        // Filled as on read, since HttpHandler.Equals compares all six fields; an
                        // element whose entry is unchanged keeps its other attributes.
                        HttpHandler httpHandler = new HttpHandler();
                        httpHandler.Action = httpHandlerNode.LocalName;
                        httpHandler.Name = httpHandlerNode.GetAttribute("name");
                        httpHandler.Type = httpHandlerNode.GetAttribute("type");
                        httpHandler.Path = httpHandlerNode.GetAttribute("path");
                        httpHandler.Verb = httpHandlerNode.GetAttribute("verb");
                        httpHandler.Validate = httpHandlerNode.GetAttribute("validate");
                        // A change to any one of the six fields makes the old element unmatched.
                        // It is deleted, and the edited entry is appended as a new element.
                        if (!httpHandlersCopy.Remove(httpHandler))
                        {
                            httpHandlersNode.RemoveChild(httpHandlerNode);
                        }
                    }
                }

                string namespaceUri = httpHandlersNode.NamespaceURI;
                foreach (HttpHandler httpHandler in httpHandlersCopy)
                {
                    // Action is used as the element name, the same as for assembly references.
                    XmlElement newHttpHandlerNode = document.CreateElement(httpHandler.Action, namespaceUri);
                    // Only non-empty fields become attributes; an entry with just Action and Path
                    // produces an element with only a path attribute.
                    if (!string.IsNullOrEmpty(httpHandler.Name))
                    {
                        newHttpHandlerNode.SetAttribute("name", httpHandler.Name);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Type))
                    {
                        newHttpHandlerNode.SetAttribute("type", httpHandler.Type);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Path))
                    {
                        newHttpHandlerNode.SetAttribute("path", httpHandler.Path);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Verb))
                    {
                        newHttpHandlerNode.SetAttribute("verb", httpHandler.Verb);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Validate))
                    {
                        newHttpHandlerNode.SetAttribute("validate", httpHandler.Validate);
                    }

                    httpHandlersNode.AppendChild(newHttpHandlerNode);
                }
            }
        }

        /// <summary>
        /// Same merge as WriteHttpHandlers, but for system.webServer/handlers and the
        /// serverHandlers list.
        /// </summary>
        private void WriteServerHandlers(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode serverHandlersNode = document.SelectSingleNode("cfg:configuration/cfg:system.webServer/cfg:handlers", manager);
            if (serverHandlersNode != null)
            {
                // The copy holds serverHandlers entries and is consumed as elements match.
                HttpHandlers httpHandlersCopy = new HttpHandlers(this.serverHandlers);
                XmlNodeList nodeList = serverHandlersNode.SelectNodes("cfg:add|cfg:remove", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement serverHandlerNode in nodeList)
                    {
                        // Same matching as WriteHttpHandlers: all six fields are set before the
                        // comparison.
                        HttpHandler httpHandler = new HttpHandler();
                        httpHandler.Action = serverHandlerNode.LocalName;
                        httpHandler.Name = serverHandlerNode.GetAttribute("name");
                        httpHandler.Type = serverHandlerNode.GetAttribute("type");
                        httpHandler.Path = serverHandlerNode.GetAttribute("path");
                        httpHandler.Verb = serverHandlerNode.GetAttribute("verb");
                        httpHandler.Validate = serverHandlerNode.GetAttribute("validate");
                        if (!httpHandlersCopy.Remove(httpHandler))
                        {
                            serverHandlersNode.RemoveChild(serverHandlerNode);
                        }
                    }
                }

                string namespaceUri = serverHandlersNode.NamespaceURI;
                // Handler entries left in the copy are written as new children of the handlers
                // element.
                foreach (HttpHandler httpHandler in httpHandlersCopy)
                {
                    XmlElement newHttpHandlerNode = document.CreateElement(httpHandler.Action, namespaceUri);
                    if (!string.IsNullOrEmpty(httpHandler.Name))
                    {
                        newHttpHandlerNode.SetAttribute("name", httpHandler.Name);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Type))
                    {
                        newHttpHandlerNode.SetAttribute("type", httpHandler.Type);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Path))
                    {
                        newHttpHandlerNode.SetAttribute("path", httpHandler.Path);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Verb))
                    {
                        newHttpHandlerNode.SetAttribute("verb", httpHandler.Verb);
                    }

                    if (!string.IsNullOrEmpty(httpHandler.Validate))
                    {
                        newHttpHandlerNode.SetAttribute("validate", httpHandler.Validate);
                    }

                    serverHandlersNode.AppendChild(newHttpHandlerNode);
                }
            }
        }

        /// <summary>
        /// Merges configSections into the section elements directly under configSections. This is
        /// the same scope ReadConfigSections reads, so sections inside groups are left alone.
        /// </summary>
        private void WriteConfigSections(XmlDocument document, XmlNamespaceManager manager)
        {
            // Unlike the read, which selects the section elements themselves, this selects their
            // parent so that new sections can be appended to it.
            XmlNode configSectionsNode = document.SelectSingleNode("cfg:configuration/cfg:configSections", manager);
            if (configSectionsNode != null)
            {
                // Deep copy of configSections, consumed by matching so the live list stays as it
                // is.
                ConfigSections configSectionsCopy = new ConfigSections(this.configSections);
                XmlNodeList nodeList = configSectionsNode.SelectNodes("cfg:section", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement configSectionNode in nodeList)
                    {
                        // Filled as on read, since all four fields take part in
                        // ConfigSection.Equals.
                        ConfigSection configSection = new ConfigSection();
                        configSection.Name = configSectionNode.GetAttribute("name");
                        configSection.Type = configSectionNode.GetAttribute("type");
                        configSection.AllowLocation = configSectionNode.GetAttribute("allowLocation");
                        configSection.AllowDefinition = configSectionNode.GetAttribute("allowDefinition");
                        // The first equal entry is consumed; an unmatched section element is
                        // deleted.
                        if (!configSectionsCopy.Remove(configSection))
                        {
                            configSectionsNode.RemoveChild(configSectionNode);
                        }
                    }
                }

                string namespaceUri = configSectionsNode.NamespaceURI;
                foreach (ConfigSection configSection in configSectionsCopy)
                {
                    // The element name is always section, because ConfigSection carries no action
                    // field.
                    XmlElement newConfigSectionNode = document.CreateElement("section", namespaceUri);
                    if (!string.IsNullOrEmpty(configSection.Name))
                    {
                        newConfigSectionNode.SetAttribute("name", configSection.Name);
                    }

                    if (!string.IsNullOrEmpty(configSection.Type))
                    {
                        newConfigSectionNode.SetAttribute("type", configSection.Type);
                    }

                    if (!string.IsNullOrEmpty(configSection.AllowLocation))
                    {
                        newConfigSectionNode.SetAttribute("allowLocation", configSection.AllowLocation);
                    }

                    if (!string.IsNullOrEmpty(configSection.AllowDefinition))
                    {
                        newConfigSectionNode.SetAttribute("allowDefinition", configSection.AllowDefinition);
                    }

                    configSectionsNode.AppendChild(newConfigSectionNode);
                }
            }
        }

        /// <summary>
        /// Merges renderExtensions into the Extension children of
        /// Telerik.Reporting/Extensions/Render.
        /// </summary>
        private void WriteRenderExtensions(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode renderExtensionsNode = document.SelectSingleNode("cfg:configuration/cfg:Telerik.Reporting/cfg:Extensions/cfg:Render", manager);
            if (renderExtensionsNode != null)
            {
                RenderExtensions renderExtensionsCopy = new RenderExtensions(this.renderExtensions);
                XmlNodeList nodeList = renderExtensionsNode.SelectNodes("cfg:Extension", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement renderExtensionNode in nodeList)
                    {
                        // The probe carries only name and type; its description, visible and
                        // parameters stay unset.
                        RenderExtension renderExtension = new RenderExtension();
                        renderExtension.Name = renderExtensionNode.GetAttribute("name");
                        renderExtension.Type = renderExtensionNode.GetAttribute("type");
                        // An element whose probe equals a remaining entry is kept unchanged,
                        // nested parameters included. Otherwise the element is deleted along with
                        // its children.
                        if (!renderExtensionsCopy.Remove(renderExtension))
                        {
                            renderExtensionsNode.RemoveChild(renderExtensionNode);
                        }
                    }
                }

                string namespaceUri = renderExtensionsNode.NamespaceURI;
                foreach (RenderExtension renderExtension in renderExtensionsCopy)
                {
                    // A new Extension gets its attributes first, then its parameters.
                    XmlElement newRenderExtensionNode = document.CreateElement("Extension", namespaceUri);
                    if (!string.IsNullOrEmpty(renderExtension.Name))
                    {
                        newRenderExtensionNode.SetAttribute("name", renderExtension.Name);
                    }

                    if (!string.IsNullOrEmpty(renderExtension.Type))
                    {
                        newRenderExtensionNode.SetAttribute("type", renderExtension.Type);
                    }

                    if (!string.IsNullOrEmpty(renderExtension.Description))
                    {
                        newRenderExtensionNode.SetAttribute("description", renderExtension.Description);
                    }

                    if (!string.IsNullOrEmpty(renderExtension.Visible))
                    {
                        newRenderExtensionNode.SetAttribute("visible", renderExtension.Visible);
                    }

                    // A Parameters child is created only when the extension has at least one
                    // parameter, so an extension without parameters is written as an empty
                    // Extension element.
                    if (renderExtension.ExtensionParameters.Count > 0)
                    {
                        XmlElement newRenderExtensionParameters = document.CreateElement("Parameters", namespaceUri);
                        foreach (ExtensionParameter extensionParameter in renderExtension.ExtensionParameters)
                        {
                            // Each parameter becomes one Parameter element; an empty name or value
                            // is left out as an attribute.
                            XmlElement newExtensionParameter = document.CreateElement("Parameter", namespaceUri);
                            if (!string.IsNullOrEmpty(extensionParameter.Name))
                            {
                                newExtensionParameter.SetAttribute("name", extensionParameter.Name);
                            }

                            if (!string.IsNullOrEmpty(extensionParameter.Value))
                            {
                                newExtensionParameter.SetAttribute("value", extensionParameter.Value);
                            }

                            newRenderExtensionParameters.AppendChild(newExtensionParameter);
                        }

                        // The filled Parameters element is attached to the Extension before the
                        // Extension is added to the document.
                        newRenderExtensionNode.AppendChild(newRenderExtensionParameters);
                    }

                    renderExtensionsNode.AppendChild(newRenderExtensionNode);
                }
            }
        }

        /// <summary>
        /// Merges connectionStrings into whichever block ReadConnectionStrings would use:
        /// configuration/connectionStrings, else dataConfig/connectionStrings.
        /// </summary>
        private void WriteConnectionStrings(XmlDocument document, XmlNamespaceManager manager)
        {
            XmlNode connectionStringsNode = document.SelectSingleNode(ConnectionStringsXPath, manager);
            if (connectionStringsNode == null)
            {
                connectionStringsNode = document.SelectSingleNode(SitefinityConnectionStringsXPath, manager);
            }

            if (connectionStringsNode != null)
            {
                // Deep copy of connectionStrings, consumed by matching so that the live list is
                // not changed.
                ConnectionStrings connectionStringsCopy = new ConnectionStrings(this.connectionStrings);
                XmlNodeList nodeList = connectionStringsNode.SelectNodes("cfg:add", manager);
                if (nodeList != null)
                {
                    foreach (XmlElement connectionStringNode in nodeList)
                    {
                        ConnectionString connectionString = new ConnectionString();
                        connectionString.Id = connectionStringNode.GetAttribute("name");
                        connectionString.Content = connectionStringNode.GetAttribute("connectionString");
                        connectionString.ProviderName = connectionStringNode.GetAttribute("providerName");
                        // Matching goes through ConnectionString.Equals, where an empty field on a
                        // list entry accepts any value. For example, an entry with only Id "Main"
                        // keeps an add element named Main, whatever its connectionString and
                        // providerName.
                        if (!connectionStringsCopy.Remove(connectionString))
                        {
                            connectionStringsNode.RemoveChild(connectionStringNode);
                        }
                    }
                }

                string namespaceUri = connectionStringsNode.NamespaceURI;
                foreach (ConnectionString connectionString in connectionStringsCopy)
                {
                    // Connection strings are always written as add elements in the parent's
                    // namespace.
                    XmlElement newConnectionStringNode = document.CreateElement("add", namespaceUri);
                    // Unlike the other writers, all three attributes are set without an emptiness
                    // check.
                    newConnectionStringNode.SetAttribute("name", connectionString.Id);
                    newConnectionStringNode.SetAttribute("connectionString", connectionString.Content);
                    newConnectionStringNode.SetAttribute("providerName", connectionString.ProviderName);
                    connectionStringsNode.AppendChild(newConnectionStringNode);
                }
            }
        }
    }
}
