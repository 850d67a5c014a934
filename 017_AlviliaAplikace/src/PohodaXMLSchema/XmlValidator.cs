/*
 * Validates an XML file against Pohoda XSD schemas cached in a shared application data folder.
 * Validate first calls EnsureSchemas, which walks each root URL in SchemaUrls and uses the
 * recursive download overload to fetch every schema reachable by import or include, refreshing
 * copies older than 30 days. It then loads every .xsd in the folder into one schema set, compiles
 * it and reads the document through a validating reader. Problems at every stage are collected as
 * strings rather than thrown, so an empty list means nothing was reported.
 */
using System.Xml;
using System.Xml.Schema;

namespace Alvilia.Aplikace.PohodaXMLSchema
{
    public static class XmlValidator
    {
        /// <summary>
        /// The folder sits under CommonApplicationData, so every user of the machine shares the
        /// cache. EnsureSchemas creates it before any download.
        /// </summary>
        private static string SchemaFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "PohodaSchemas"
        );

        /// <summary>
        /// Keys are local file names and values are URLs. This map also serves as the fallback for
        /// imports that give only a namespace.
        /// </summary>
        public static readonly Dictionary<string, string> SchemaUrls = new()
        {
            { "invoice.xsd", "http://www.stormware.cz/xml/schema/version_2/invoice.xsd"}
        };

        private static async Task DownloadSchemaRecursive(string url, string localName)
        {
            string localPath = Path.Combine(SchemaFolder, localName);

            // Check cache
            if (!File.Exists(localPath) || File.GetLastWriteTimeUtc(localPath) < DateTime.UtcNow.AddDays(-30))
            {
                using var client = new HttpClient();
                var bytes = await client.GetByteArrayAsync(url);
                File.WriteAllBytes(localPath, bytes);
            }

            // Parse xs:import
            var doc = new XmlDocument();
            doc.Load(localPath);

            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");

            var imports = doc.SelectNodes("//xs:import | //xs:include", nsmgr);
            foreach (XmlNode import in imports)
            {
                if (import.Attributes?["namespace"] != null)
                {
                    string ns = import.Attributes["namespace"].Value;
                    string fileName = Path.GetFileName(ns);
                    await DownloadSchemaRecursive(ns, fileName);
                }
            }
            
        }

        
        /// <summary>
        /// One visited set spans all roots, so a schema reached from several roots is fetched once
        /// per call. Errors from a root are dropped here and show up later, when the folder is
        /// loaded.
        /// </summary>
        private static async Task EnsureSchemas()
        {
            Directory.CreateDirectory(SchemaFolder);
            var visited = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kvp in SchemaUrls)
            {
                try
                {
                    await DownloadSchemaRecursive(kvp.Value, kvp.Key,  visited);
                }
                catch
                {
                    // Swallow per-schema errors; validation step will capture schema load failures
                }
            }
        }
        
        /// <summary>
        /// Returns at once past depth 50, on a blank or non-absolute URL, or on a URL already in
        /// visited, so cyclic imports end.
        /// </summary>
        private static async Task DownloadSchemaRecursive(string url, string localName, HashSet<string> visited, int depth = 0, int maxDepth = 50)
        {
            if (depth > maxDepth)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            // Normalize the URL
            Uri baseUri;
            try
            {
                baseUri = new Uri(url, UriKind.Absolute);
            }
            catch
            {
                return;
            }

            // Visited is keyed on the absolute URI text and filled before the download, so a
            // failed download is not retried within the same walk.
            var canonical = baseUri.AbsoluteUri;
            if (visited.Contains(canonical))
            {
                return; // Already processed
            }
            visited.Add(canonical);

            // Determine local filename
            string fileName = localName;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // Derive from URI
                fileName = Path.GetFileName(baseUri.LocalPath);
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    // Fallback to a deterministic safe name from URI
                    fileName = Uri.EscapeDataString(baseUri.AbsoluteUri).Replace("%", "_") + ".xsd";
                }
            }

            string localPath = Path.Combine(SchemaFolder, fileName);

            // Cache check and download with error handling
            try
            {
                // A file that is missing, or was last written more than 30 days ago, is fetched
                // again. If fetching fails, this branch ends without parsing even a stale copy, so
                // its imports are not followed.
                if (!File.Exists(localPath) || File.GetLastWriteTimeUtc(localPath) < DateTime.UtcNow.AddDays(-30))
                {
                    // download
                    using var client = new HttpClient();
                    var bytes = await client.GetByteArrayAsync(baseUri);
                    File.WriteAllBytes(localPath, bytes);
                }
            }
            catch
            {
                // If download fails, bail out of this branch
                return;
            }

            // Load and parse
            var doc = new XmlDocument();
            try
            {
                doc.Load(localPath);
            }
            catch
            {
                return; // Invalid schema file, skip
            }

            var nsmgr = new XmlNamespaceManager(doc.NameTable);
            nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");

            var importsOrIncludes = doc.SelectNodes("//xs:import | //xs:include", nsmgr);
            // A schema with no import or include ends the recursion here.
            if (importsOrIncludes == null || importsOrIncludes.Count == 0)
            {
                return;
            }

            // Recurse into imports/includes
            foreach (XmlNode node in importsOrIncludes)
            {
                // Prefer schemaLocation, fallback to namespace
                var schemaLocationAttr = node.Attributes?["schemaLocation"];
                var namespaceAttr = node.Attributes?["namespace"];

                string? childUrl = null;

                string loc = schemaLocationAttr?.Value?.Trim();
                if (!string.IsNullOrEmpty(loc))
                {
                    // If it's already absolute, use it; otherwise resolve relative to the current document
                    if (Uri.IsWellFormedUriString(loc, UriKind.Absolute))
                    {
                        childUrl = loc;
                    }
                    else
                    {
                        try
                        {
                            var resolved = new Uri(baseUri, loc);
                            childUrl = resolved.AbsoluteUri;
                        }
                        catch
                        {
                            // If URI resolution fails, skip this import/include
                            continue;
                        }
                    }
                }
                else if (namespaceAttr != null)
                {
                    // Fallback to known schema URL mappings using namespace
                    string ns = namespaceAttr.Value.Trim();
                    if (string.IsNullOrEmpty(ns))
                    {
                        continue;
                    }
                    // When a node gives only a namespace, the first SchemaUrls entry whose URL
                    // contains the namespace text, ignoring case, is used. With no match the node
                    // is skipped.
                    var mapping = SchemaUrls.FirstOrDefault(kvp => kvp.Value != null && kvp.Value.Contains(ns, StringComparison.OrdinalIgnoreCase));
                    if (string.IsNullOrEmpty(mapping.Value))
                    {
                        continue;
                    }
                    childUrl = mapping.Value;
                }

                // The child's local name is derived from its URI in the same way as above, and
                // depth grows by one per level.
                if (!string.IsNullOrEmpty(childUrl))
                {
                    // Download child schema recursively
                    string childLocal = null;
                    try
                    {
                        var childResolved = new Uri(childUrl, UriKind.Absolute);
                        childLocal = Path.GetFileName(childResolved.LocalPath);
                        if (string.IsNullOrWhiteSpace(childLocal))
                        {
                            childLocal = Uri.EscapeDataString(childResolved.AbsoluteUri).Replace("%", "_") + ".xsd";
                        }
                    }
                    catch
                    {
                        continue; // Can't determine a local name for this child
                    }

                    await DownloadSchemaRecursive(childUrl, childLocal, visited, depth + 1, maxDepth);
                }
            }
        }
        /// <summary>
        /// Returns schema read, compile, validation and XML syntax messages in one list. Warnings
        /// are included because ReportValidationWarnings is set, and validation events are prefixed
        /// with their severity.
        /// </summary>
        public static async Task<List<string>> Validate(string xmlPath)
        {
            await EnsureSchemas();

            var localErrors = new List<string>();
            XmlSchemaSet schemaSet = new XmlSchemaSet();

            // Add all XSDs from folder
            foreach (var file in Directory.GetFiles(SchemaFolder, "*.xsd"))
            {
                try
                {
                    // Each file is read on its own, so a broken XSD is reported with its path
                    // while the rest still load.
                    using var reader = XmlReader.Create(file);
                    var schema = XmlSchema.Read(reader, (s, e) => localErrors.Add($"[{file}] {e.Message}"));
                    if (schema != null)
                        schemaSet.Add(schema);
                }
                catch (Exception ex)
                {
                    localErrors.Add($"Chyba při načítání {file}: {ex.Message}");
                }
            }

            try
            {
                // Compile errors are recorded, and the reading below still proceeds.
                schemaSet.Compile();
            }
            catch (XmlSchemaException ex)
            {
                localErrors.Add($"Chyba při kompilaci: {ex.Message}");
            }

            var settings = new XmlReaderSettings
            {
                Schemas = schemaSet,
                ValidationType = ValidationType.Schema,
                ValidationFlags = XmlSchemaValidationFlags.ProcessIdentityConstraints
                    | XmlSchemaValidationFlags.AllowXmlAttributes
                    | XmlSchemaValidationFlags.ReportValidationWarnings
            };
            // The standard URL resolver fetches the external resources the reader needs by URL,
            // not from the local folder.
            settings.XmlResolver = new XmlUrlResolver();
            settings.ValidationEventHandler += (s, e) =>
                localErrors.Add($"{e.Severity}: {e.Message}");

            try
            {
                using var xmlReader = XmlReader.Create(xmlPath, settings);
                // Reading to the end drives validation. Each problem arrives through the handler
                // above, while malformed XML throws and is recorded as an XML error.
                while (xmlReader.Read()) { }
            }
            catch (XmlException ex)
            {
                localErrors.Add($"XML error: {ex.Message}");
            }

            return localErrors;
        }

        // Custom resolver so imports map to local XSDs
        private class LocalXmlResolver : XmlResolver
        {
            private readonly string _folder;
            public LocalXmlResolver(string folder) => _folder = folder;

            public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn)
            {
                string fileName = Path.GetFileName(absoluteUri.LocalPath);
                string localPath = Path.Combine(_folder, fileName);

                if (File.Exists(localPath))
                    return File.OpenRead(localPath);

                throw new FileNotFoundException("Nelze najít XSD: " + absoluteUri, localPath);
            }

            /// <summary>
            /// Credentials passed in are discarded, since files are only read from the local
            /// folder.
            /// </summary>
            public override System.Net.ICredentials Credentials { set { } }
        }
    }
}
