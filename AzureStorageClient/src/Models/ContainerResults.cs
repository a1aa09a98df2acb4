/*
 * XML shapes of a container listing read with XmlSerializer, laid out like the blob listing but
 * with Container elements under Containers and lease fields in each container's properties.
 */
using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// The list containers answer of blob storage.
    /// </summary>
    [XmlRoot("EnumerationResults")]
    public class ContainerResults
    {
        [XmlAttribute]
        public string ServiceEndpoint;
        public string Prefix;
        public string Marker;
        public string MaxResults;
        public string NextMarker;
        [XmlArray("Containers"), XmlArrayItem("Container")]
        public ContainerResult[] Containers;
    }

    public class ContainerResult
    {
        public string Name;
        public ContainerProperties Properties;
    }

    public class ContainerProperties
    {
        /// <summary>
        /// Only this field needs an explicit element name; the others match their elements by name.
        /// </summary>
        [XmlElement("Last-Modified")]
        public string LastModified;
        public string Etag;
        public string LeaseStatus;
        public string LeaseState;
    }
}
