/*
 * Keeps JSON documents as one file each in a folder, named by the document's "_doc" id plus
 * ".json". Post stamps a new id and local creation time, while Put copies those two values from
 * the stored copy. Both write through Save, which creates the folder when needed and returns the
 * compact text written. Gets and Get read files back as raw text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Renridor.ServiceDesk.Infrastructure.PFileSystemStorage
{
    /// <summary>
    /// JSON documents kept as files of one folder. The store gives each posted document its id
    /// ("_doc") and creation time ("Created").
    /// </summary>
    public class PFileSystemStorage
    {
        private readonly string _folder;

        public PFileSystemStorage(string folder)
        {
            _folder = folder;
        }

        public List<string> Gets()
        {
            var documents = new List<string>();
            // A missing folder means no documents yet, so Gets returns an empty list.
            if (Directory.Exists(_folder))
            {
                foreach (string file in Directory.GetFiles(_folder, "*.json"))
                    documents.Add(File.ReadAllText(file));
            }
            return documents;
        }

        /// <summary>
        /// The document of the given id, or null.
        /// </summary>
        public string Get(string id)
        {
            string file = FileName(id);
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        public string Post(string json)
        {
            JObject document = JObject.Parse(json);
            // The "N" format gives 32 hex digits without hyphens, which also form the file name.
            document["_doc"] = Guid.NewGuid().ToString("N");
            // The sortable pattern yyyy-MM-ddTHH:mm:ss, in local time and without offset.
            document["Created"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
            return Save(document);
        }

        public string Put(string id, string json)
        {
            JObject document = JObject.Parse(json);
            // The id must name a stored document, and any "_doc" or "Created" in the incoming JSON
            // is replaced by the stored values.
            JObject stored = JObject.Parse(Get(id));
            document["_doc"] = stored["_doc"];
            document["Created"] = stored["Created"];
            return Save(document);
        }

        private string Save(JObject document)
        {
            Directory.CreateDirectory(_folder);
            string text = document.ToString(Newtonsoft.Json.Formatting.None);
            File.WriteAllText(FileName((string)document["_doc"]), text);
            return text;
        }

        private string FileName(string id)
        {
            // Path.GetFileName keeps only the part after the last directory separator, so the id
            // "a/b" maps to b.json in the folder.
            return Path.Combine(_folder, Path.GetFileName(id) + ".json");
        }
    }
}
