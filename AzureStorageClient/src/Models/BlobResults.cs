/*
 * XML shapes of a blob listing read with XmlSerializer: the root EnumerationResults carries the
 * listing's attributes and paging fields, and each Blob element holds a name and its properties.
 */
using System.Xml.Serialization;

namespace AzureStorageClient.Models
{
    /// <summary>
    /// The list blobs answer of blob storage.
    /// </summary>
    [XmlRoot("EnumerationResults")]
    public class BlobResults
    {
        /// <summary>
        /// These two come from attributes of the root element, not from child elements.
        /// </summary>
        [XmlAttribute]
        public string ServiceEndpoint;
        [XmlAttribute]
        public string ContainerName;
        public string Prefix;
        public string Marker;
        public string MaxResults;
        /// <summary>
        /// Paging values stay strings as received; NextMarker is the marker for a following listing
        /// request.
        /// </summary>
        public string NextMarker;
        [XmlArray("Blobs"), XmlArrayItem("Blob")]
        public BlobResult[] Blobs;
    }

    public class BlobResult
    {
        public string Name;
        public BlobProperties Properties;
    }

    public class BlobProperties
    {
        /// <summary>
        /// Element names with hyphens are mapped explicitly, since they cannot be C# field names.
        /// </summary>
        [XmlElement("Last-Modified")]
        public string LastModified;
        public string Etag;
        [XmlElement("Content-Length")]
        public long ContentLength;
        [XmlElement("Content-Type")]
        public string ContentType;
        [XmlElement("Content-MD5")]
        public string ContentMD5;
        [XmlElement("Content-Disposition")]
        public string ContentDisposition;
        public string BlobType;
    }
}
