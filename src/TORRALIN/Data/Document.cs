using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using TORRALIN.Unity;


namespace TORRALIN.Data {
    /// <summary>
    /// Represents an TORRALIN document that can be serialized/deserialized
    /// </summary>
    public class Document {
        /// <summary>
        /// Gets or sets the path of the document on disk or the web
        /// </summary>
        public string FilePath {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the root node of the document
        /// </summary>
        public Node ParentNode {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the loaded nodes that comprise this document
        /// </summary>
        public List<Node> Nodes {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the parent document, used for external file names
        /// </summary>
        public Document Parent {
            get; private set;
        }

        /// <summary>
        /// Gets or sets child documents of this external document
        /// </summary>
        public List<Document> Children {
            get; private set;
        }

        /// <summary>
        /// Specifies whether the document has been updated since it was created,
        /// </summary>
        public bool Updated {
            get;
            protected set;
        }

        /// <summary>
        /// The number of times per second the document should be updated.
        /// </summary>
        public float UpdateFrequency {
            get;
            protected set;
        }

        /// <summary>
        /// Initializes a new instance of the Document class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="node">The node.</param>
        /// <param name="parent">The parent.</param>
        public Document(string filePath, Node node = null, Document parent = null) {
            this.FilePath = filePath;
            this.Parent = parent;
            this.ParentNode = node;

            this.Children = new List<Document>();
            this.Nodes = new List<Node>();

            // The path is checked before this document is linked into Parent.Children or
            // ParentNode. A rejected path therefore leaves no reference to a half-built document.
            if(filePath == null || filePath.Length == 0) {
                throw new ArgumentNullException("filePath");
            }

            // Update parent
            if(this.Parent != null) {
                this.Parent.Children.Add(this);
            }

            // Update node
            if(this.ParentNode != null) {
                // Back-link so the node can reach the document that owns it.
                this.ParentNode.Document = this;
            }
        }

        /// <summary>
        /// Deserializes the file.
        /// </summary>
        public void Deserialize() {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while parsing.
            xmlDoc.XmlResolver = null;

            // The extension is dropped before loading, e.g. "ui/menu.xml" becomes "ui/menu".
            string filePath = Path.GetDirectoryName(FilePath) + "/" + Path.GetFileNameWithoutExtension(FilePath);

            xmlDoc.Load(new StringReader(Manager.LoadString(filePath)));

            if(xmlDoc.DocumentElement.Name != "torralin") {
                throw new Exception("Invalid TORRALIN file: " + filePath);
            }

            // Load root node
            foreach(XmlNode childNode in xmlDoc.DocumentElement.ChildNodes) {
                // Child elements whose name ParentNode does not contain are skipped silently.
                if(ParentNode.Contains(childNode.Name)) {
                    Node rootNode = ParentNode[childNode.Name];

                    // Only generic nodes accept entries. A matching non-generic node aborts
                    // loading with an exception.
                    if(rootNode.GetType().IsGenericType) {
                        string arrayName = null;

                        if(childNode.Attributes["id"] != null) {
                            arrayName = childNode.Attributes["id"].InnerText;
                        }

                        // Update array name if it isn't set or if it contains another name
                        for(int count = rootNode.ChildCount; arrayName == null || arrayName.Length == 0 || rootNode.Contains(arrayName); count++) {
                            // A missing, empty or already used id falls back to the element name
                            // plus the current count, or the next count no child uses yet. For
                            // example, a "button" added to a root with two children becomes "button2".
                            arrayName = childNode.Name + count;
                        }

                        // Add node to root
                        Node node = rootNode.Add(arrayName);

                        Serialization.Deserialize(node, childNode);

                        // Nodes holds only the entries added from this file, in document order.
                        Nodes.Add(node);
                    } else {
                        throw new Exception("Invalid node name '" + childNode.Name + "' for " + ParentNode.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the file.
        /// </summary>
        /// <param name="timesUpdated">The number of times the node has been updated.</param>
        /// <exception cref="System.Exception">Thrown when the remote upload does not succeed.</exception>
        public void Serialize(float timesUpdated = 1.0f) {
            // Create document
            XmlDocument document = new XmlDocument();

            // Create our node and call into our serialization process
            document.AppendChild(Serialization.Serialize(ParentNode, document, timesUpdated));

            // Check if we're saving to a remote source
            if(!FilePath.StartsWith("http")) {
                // Paths that start with "http", which includes "https", are uploaded. All other
                // paths are written as local files.
                document.Save(FilePath);
            } else {
                using(WebClient client = new WebClient()) {
                    client.Encoding = Encoding.UTF8;

                    // The XML is sent as UTF-8. A reply not starting with "OK" raises an exception
                    // that carries the reply.
                    string response = client.UploadString(this.FilePath, document.InnerXml);

                    if(!response.StartsWith("OK")) {
                        throw new Exception("Serialization Failed: " + response);
                    }
                }
            }
        }
    }
}
