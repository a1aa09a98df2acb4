/*
 * Implements IDataLoader on the local file system, optionally passing contents through
 * DataSecurity. With EnableEncryption set, saves write one encrypted block, appends add a split
 * block, and loads decrypt, falling back to plain text only when AllowPlainTextRetry is set.
 */
using System;
using System.IO;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

namespace NortaTec.Adventures.Data.DataPersistance
{
	public class FileSystemDataLoader : IDataLoader
    {
        protected DataSecurity SecurityProvider { get; private set; }

        public bool EnableEncryption { get; set; }
        public bool AllowPlainTextRetry { get; set; }
        public FileSystemDataLoader()
        {
            SecurityProvider = new DataSecurity();
        }

        public virtual string LoadFileAsString(string filename)
        {
            // Bytes without a recognised marker make Read return null, which throws unless
            // AllowPlainTextRetry lets the plain read below run.
            if (EnableEncryption)
            {
                byte[] bytes = File.ReadAllBytes(filename);
                var text = SecurityProvider.Read(bytes);
                if (text != null)
                {
                    return text;
                }

                if (!AllowPlainTextRetry)
                {
                    throw new Exception("Unable to read secure file");
                }
            }

            // The reader picks the encoding from a byte order mark when one is present.
            using (var reader = new StreamReader(filename, true))
            {
                return reader.ReadToEnd();
            }
        }

        public virtual void SaveStringToFile(string filename, string data)
        {
            if (EnableEncryption)
            {
                var bytes = SecurityProvider.Write(data);
                File.WriteAllBytes(filename, bytes);
            }
            else
            {
                using (var writer = new StreamWriter(filename, false))
                {
                    writer.Write(data);
                }
            }
        }

        public virtual void AppendStringToFile(string filename, string data)
        {
            if (EnableEncryption)
            {
                // Each block starts with the split marker, so Read can separate and join appended
                // blocks; plain appends add a line break instead.
                var bytes = SecurityProvider.WritePartial(data);
                using (var stream = new FileStream(filename, FileMode.Append))
                {
                    stream.Write(bytes, 0, bytes.Length);
                        
                }
            }
            else
            {
                using (var writer = new StreamWriter(filename, true))
                {
                    writer.WriteLine(data);
                }
            }
        }

        public virtual string[] GetFileList(string path, string searchPattern)
        {
            // searchPattern goes to Directory.GetFiles unchanged and follows its wildcard rules.
            return Directory.GetFiles(path, searchPattern);
        }

        public virtual DateTime GetLastWriteTimeUtc(string path)
        {
            return File.GetLastWriteTimeUtc(path);
        }
    }
}
