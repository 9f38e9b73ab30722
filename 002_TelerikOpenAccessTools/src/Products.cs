/*
 * Holds every known product version and builds upgrade mappings between those versions. Depending
 * on the upgrade option, the constructor adds products for the given directory and loads mapping
 * rules from that directory's files, from an embedded XML resource, or from both. It then sorts
 * the products and scans their installed files. Products are kept in ascending version order and
 * chained so that each one's Mapping.OldProduct is its predecessor. EnsureProductMappings redoes
 * this ordering before any index-based work, because GetProduct can append new versions at the
 * end. GetUpgradeMapping merges the mappings of all versions between two versions and reverses the
 * rules for a downgrade.
 */
namespace Telerik.OpenAccess.Tools
{
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Xml;
    using Telerik.OpenAccess.Tools.Utilities;

    internal class Products : List<Product>
    {
        /// <summary>
        /// Union of all products' resolved lists, built once on the first read of Assemblies and
        /// not rebuilt afterwards.
        /// </summary>
        private Assemblies assemblies;
        protected const string defaultVersion = "0.0.0.0";
        private const string oaAssemblyPattern = @".*[\\/]Telerik\.OpenAccess\.dll$";
        private ReferenceUpgradeOption upgradeMode;
        /// <summary>
        /// Names a resource embedded in this class's own assembly; when the resource is absent,
        /// LoadUpgradeInfoFromResource does nothing.
        /// </summary>
        private const string UpgradeInfoResourceName = "Telerik.OpenAccess.Upgrade.Engine.Resources.Upgrade.xml";

        internal Products()
            : this(string.Empty, null, ReferenceUpgradeOption.OpenAccessAssemblies)
        { }

        internal Products(string assembliesDirectory)
            : this(assembliesDirectory, null, ReferenceUpgradeOption.OpenAccessAssemblies)
        { }

        internal Products(string assembliesDirectory, List<string> assemblySubdirectories)
            : this(assembliesDirectory, assemblySubdirectories, ReferenceUpgradeOption.OpenAccessAssemblies)
        { }

        internal Products(string assembliesDirectory, List<string> assemblySubdirectories, ReferenceUpgradeOption upgradeMode)
        {
            this.upgradeMode = upgradeMode;

            // AllAssemblies adds both the catch-all default product and the versioned product over
            // the same directory, and takes rules from the directory's files and from the
            // resource. OpenAccessAssemblies uses only the versioned product and the resource
            // rules. SilverlightAssemblies uses only the default product, with rules from its
            // files. Any other value adds nothing.
            switch (this.upgradeMode)
            {
                case ReferenceUpgradeOption.AllAssemblies:
                    this.LoadDefaultProductFromDirectory(assembliesDirectory, assemblySubdirectories);
                    this.LoadOpenAccessProductFromDirectory(assembliesDirectory, assemblySubdirectories);
                    this.LoadDefaultUpgradeInfo();
                    this.LoadUpgradeInfoFromResource(UpgradeInfoResourceName);
                    break;
                case ReferenceUpgradeOption.OpenAccessAssemblies:
                    // When the given directory does not exist, the install directory read from the
                    // registry is used instead. If that is also missing, no product is added here,
                    // though resource rules still create products by version.
                    if (!Directory.Exists(assembliesDirectory))
                    {
                        assembliesDirectory = this.GetInstallDirectoryFromRegistry();
                    }

                    this.LoadOpenAccessProductFromDirectory(assembliesDirectory, assemblySubdirectories);
                    this.LoadUpgradeInfoFromResource(UpgradeInfoResourceName);
                    break;
                case ReferenceUpgradeOption.SilverlightAssemblies:
                    this.LoadSilverlightProductFromDirectory(assembliesDirectory);
                    this.LoadDefaultUpgradeInfo();
                    break;
                default:
                    break;
            }
            // Runs in every mode after all products exist, so each product resolves its list
            // through the final sorted chain before its files are scanned.
            ScanInstalledAssemblies();
        }

        private void ScanInstalledAssemblies()
        {
            EnsureProductMappings();
            foreach (Product product in this)
            {
                product.ScanInstalledAssemblies();
            }
        }

        internal string GetInstallDirectoryFromRegistry()
        {
            string registryKeyNet32 = @"SOFTWARE\Telerik\OpenAccess\5.0";
            string registryKeyNet64 = @"SOFTWARE\Wow6432Node\Telerik\OpenAccess\5.0";
            string registryValue = "OPENACCESSINSTALLDIR";
            // Falls back to the Wow6432Node copy of the key when the first key is absent.
            RegistryKey registry = Registry.LocalMachine.OpenSubKey(registryKeyNet32);

            if (registry == null)
                registry = Registry.LocalMachine.OpenSubKey(registryKeyNet64);

            if (registry != null)
            {
                // Returns an empty string when the value is missing and null when the value is not
                // a string; null is also returned when neither key exists.
                string installDirectory = registry.GetValue(registryValue, string.Empty) as string;
                registry.Close();
                return installDirectory;
            }

            return null;
        }

        /// <summary>
        /// Adds at most one product, versioned from the first file whose path ends in
        /// \Telerik.OpenAccess.dll or /Telerik.OpenAccess.dll; adds nothing when no file matches.
        /// </summary>
        internal void LoadOpenAccessProductFromDirectory(string installDirectory, List<string> assemblySubdirectories)
        {
            if (!Directory.Exists(installDirectory))
                return;

            Regex regex = new Regex(oaAssemblyPattern);
            AssemblyName assemblyName;

            foreach (string fileName in Helper.GetAssemblyNamesFromDirectory(installDirectory, assemblySubdirectories))
            {
                if (regex.IsMatch(fileName))
                {
                    assemblyName = AssemblyName.GetAssemblyName(fileName);
                    string version = assemblyName.Version.ToString();

                    if (!string.IsNullOrEmpty(version))
                    {
                        Product product = new Product(version, "Telerik.OpenAccess");
                        product.InstallDir = installDirectory;
                        product.InstallSubDirs = assemblySubdirectories;
                        this.Add(product);
                        return;
                    }
                }
            }
        }

        internal void LoadDefaultProductFromDirectory(string installDirectory, List<string> assemblySubdirectories)
        {
            if (!Directory.Exists(installDirectory))
                return;

            // Catch-all product at the lowest version; LoadDefaultUpgradeInfo fills its assembly
            // list and rules later.
            Product product = new Product(defaultVersion, "All assemblies");
            product.InstallDir = installDirectory;
            product.InstallSubDirs = assemblySubdirectories;
            this.Add(product);
        }

        internal void LoadSilverlightProductFromDirectory(string installDirectory)
        {
            if (!Directory.Exists(installDirectory))
                return;

            Product product = new Product(defaultVersion, "Silverlight assemblies");
            product.InstallDir = installDirectory;
            this.Add(product);
        }

        private static bool EqualKeys(byte[] curKey, byte[] addinKey)
        {
            if (curKey.Length != addinKey.Length)
                return false;

            for (byte i = 0; i < curKey.Length; i++)
                if (curKey[i] != addinKey[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Linear search by exact Version equality after parsing, so "4.2" does not find a product
        /// stored as 4.2.0.0. Returns null when nothing matches and throws on an unparseable
        /// string.
        /// </summary>
        private Product this[string version]
        {
            get
            {
                Version v = new Version(version);

                foreach (Product product in this)
                {
                    if (product.Version == v)
                        return product;
                }
                return null;
            }
        }

        internal Assemblies Assemblies
        {
            get
            {
                // Cached on the first read, so products or rules added afterwards do not change
                // the returned list.
                if (assemblies == null)
                {
                    EnsureProductMappings();

                    assemblies = new Assemblies();

                    foreach (Product product in this)
                    {
                        // Reading each product's Assemblies resolves that product through the
                        // chain EnsureProductMappings has just rebuilt.
                        assemblies.AddRange(product.Assemblies);
                    }
                }
                return assemblies;
            }
        }

        internal void LoadDefaultUpgradeInfo()
        {
            // Creates an empty default product if none exists yet. That product has no install
            // directory, and Directory.Exists returns false for null, so the method then adds
            // nothing.
            Product backupProduct = GetProduct(defaultVersion);
            if (!Directory.Exists(backupProduct.InstallDir))
                return;

            AssemblyName assemblyName;

            foreach (string fileName in Helper.GetAssemblyNamesFromDirectory(backupProduct.InstallDir, backupProduct.InstallSubDirs))
            {
                assemblyName = null;
                try
                {
                    assemblyName = AssemblyName.GetAssemblyName(fileName);
                }
                catch (Exception)
                {
                    // A file that is not a managed assembly is listed under its file name, with no
                    // version.
                    assemblyName = new AssemblyName();
                    assemblyName.Name = Path.GetFileNameWithoutExtension(fileName);
                }

                // Reading Assemblies here first runs the product's resolution while its list is
                // still empty. Once a name has been added, ResolveAssemblies no longer applies
                // this product's rules.
                if (!backupProduct.Assemblies.Contains(assemblyName))
                {
                    backupProduct.Assemblies.Add(assemblyName);
                }

                MappingRule mappingRule = new MappingRule();
                // Each file yields its own rule that adds a name-only AssemblyName, so a mapping
                // into this product adds the bare name rather than a specific version.
                mappingRule.NewAssemblies.Add(new AssemblyName(assemblyName.Name));
                backupProduct.Mapping.MappingRules.Add(mappingRule);
            }

        }

        internal void LoadUpgradeInfoFromResource(string resourceName)
        {
            Stream stream = this.GetType().Assembly.GetManifestResourceStream(resourceName);
            if (stream != null)
            {
                XmlDocument doc = new XmlDocument();
                using (stream) { doc.Load(stream); }
                XmlElement rootElement = doc.DocumentElement;

                if (rootElement != null)
                {
                    // Expects a root element whose child elements each carry a version attribute
                    // and an optional name, and each hold add, remove or map elements. GetProduct
                    // creates a product for any version not yet seen, so the resource can
                    // introduce versions that have no install directory.
                    foreach (XmlElement productElement in rootElement.ChildNodes)
                    {
                        Product product = GetProduct(productElement.GetAttribute("version"));
                        string name = productElement.GetAttribute("name");
                        // An empty or missing name keeps the current name, which for a newly
                        // created product is its version string.
                        if (!string.IsNullOrEmpty(name))
                            product.Name = name;

                        foreach (XmlElement ruleElement in productElement.ChildNodes)
                        {
                            MappingRule rule = new MappingRule();
                            // "add" names an assembly to gain, "remove" names one to drop, and
                            // "map" does both; for example, map with old=A and new=B makes one
                            // rule that removes A and adds B. An element with any other name still
                            // adds an empty rule.
                            switch (ruleElement.Name)
                            {
                                case "add":
                                    string target = ruleElement.Attributes["name"].Value;
                                    rule.NewAssemblies.Add(new AssemblyName(target));
                                    break;
                                case "remove":
                                    string source = ruleElement.Attributes["name"].Value;
                                    rule.OldAssemblies.Add(new AssemblyName(source));
                                    break;
                                case "map":
                                    string oldName = ruleElement.Attributes["old"].Value;
                                    string newName = ruleElement.Attributes["new"].Value;

                                    rule.OldAssemblies.Add(new AssemblyName(oldName));
                                    rule.NewAssemblies.Add(new AssemblyName(newName));
                                    break;
                                default:
                                    break;
                            }
                            product.Mapping.MappingRules.Add(rule);
                        }
                    }
                }
            }
        }

        internal Product GetProduct(string version)
        {
            // Looks the product up by version, and otherwise appends a new product named after its
            // version string. The list is then unsorted until EnsureProductMappings runs again.
            Product product = this[version];

            if (product == null)
            {
                product = new Product(version, version);
                this.Add(product);
            }
            return product;
        }

        private List<Mapping> GetMappingSequence(Product oldProduct, Product newProduct)
        {
            EnsureProductMappings();

            int oldIndex = this.IndexOf(oldProduct);
            int newIndex = this.IndexOf(newProduct);

            List<Mapping> mappings = new List<Mapping>();

            for (int i = oldIndex + 1; i <= newIndex; i++)
            {
                Product p = this[i];
                // Versions without rules contribute nothing, so the list holds only the steps that
                // change assemblies.
                if (p.Mapping.MappingRules.Count > 0)
                    mappings.Add(p.Mapping);
            }

            return mappings;
        }

        private void EnsureProductMappings()
        {
            // Sorts ascending by version, so index order matches version order both for
            // GetMappingSequence and for the OldProduct chain.
            this.Sort(new ProductComparer());

            Product prevProduct = null;

            foreach (Product p in this)
            {
                // The first product gets null as its OldProduct, so it resolves from its own rules
                // only.
                p.Mapping.OldProduct = prevProduct;
                prevProduct = p;
            }
        }

        private class ProductComparer : IComparer<Product>
        {
            #region IComparer<Product> Members

            public int Compare(Product x, Product y)
            {
                // Compares products by version alone; no other field takes part.
                if (x.Version != y.Version)
                    return (x.Version > y.Version) ? 1 : -1;
                else
                    return 0;
            }

            #endregion
        }

        internal Mapping GetUpgradeMapping(string oldVersion, string newVersion)
        {
            // Both versions are created if unknown, so a mapping can be requested for versions
            // that were never installed.
            Product oldProduct = GetProduct(oldVersion);
            Product newProduct = GetProduct(newVersion);

            Mapping mapping = new Mapping();

            mapping.OldProduct = oldProduct;
            mapping.NewProduct = newProduct;

            // For an upgrade, the step mappings are merged from old to new in order. For a
            // downgrade or equal versions, the sequence runs from new to old and is merged, then
            // its rules are reversed; with equal versions the sequence is empty.
            if (oldProduct.Version < newProduct.Version)
            {
                List<Mapping> mappings = GetMappingSequence(oldProduct, newProduct);
                mapping.Merge(mappings);
            }
            else
            {
                List<Mapping> mappings = GetMappingSequence(newProduct, oldProduct);
                mapping.Merge(mappings);
                mapping.ReverseRules();
            }

            mapping.AddMissingRules();

            return mapping;
        }

        internal void ResolveAssemblies()
        {
            // Rebuilds the chain first, because each product's resolution walks its OldProduct
            // link.
            EnsureProductMappings();

            foreach (Product product in this)
            {
                product.ResolveAssemblies();
            }
        }

        internal bool ContainsAssembly(AssemblyName assemblyName)
        {
            // Checks the cached union, so it only sees products that were present when Assemblies
            // was first read.
            return Assemblies.Contains(assemblyName);
        }
    }
}
