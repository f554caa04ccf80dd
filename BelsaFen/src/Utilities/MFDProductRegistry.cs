/*
 * Reads the MFDProductRegistry.json resource embedded in the given assembly and deserializes its
 * "MFDs" array into a list of registry items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BelsaFen.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BelsaFen.Utilities
{
    public class MFDProductRegistry
    {
        Assembly _assembly;

        public MFDProductRegistry(Assembly assembly)
        {
            _assembly = assembly;
        }

        public List<MFDProductRegistryItem> LoadProductsFromLocalRegistry()
        {
            // The lookup matches the end of the resource name. If zero or several resources match,
            // it throws before the null check below is reached.
            var stream = EmbeddedResourceLoader.GetEmbeddedResourceStream(_assembly, "MFDProductRegistry.json");

            if (stream == null)
            {
                throw new Exception("Failed to load MFDProductRegistry.json file!");

            }

            string strContents = "";
            // Disposing the reader also closes the resource stream.
            using (var sr = new StreamReader(stream))
            {
                strContents = sr.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<MFDProductRegistryItemsRoot>(strContents).MFDProductRegistryItems;
        }


    }
}
