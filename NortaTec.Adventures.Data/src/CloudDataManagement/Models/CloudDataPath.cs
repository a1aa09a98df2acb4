/*
 * Pairs a path string with its CloudDataPathType.
 */
using NortaTec.Adventures.Data.CloudDataManagement.Utils;

namespace NortaTec.Adventures.Data.CloudDataManagement.Models
{
	public class CloudDataPath
	{
		public CloudDataPathType PathType;
		public string Path;
	}
}
