/*
 * Finds exactly one manifest resource in an assembly by matching the end of its name, and opens it
 * as a stream. It throws if no name matches or if more than one does.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace BelsaFen.Utilities
{
    public class EmbeddedResourceLoader
    {
        public EmbeddedResourceLoader()
        {
        }


        public static Stream GetEmbeddedResourceStream(Assembly assembly, string resourceFileName)
        {
            var matchingResourceNames =
                assembly
                    .GetManifestResourceNames()
                    .Where(x => x.EndsWith(resourceFileName, StringComparison.CurrentCultureIgnoreCase))
                    .ToArray();

            if (!matchingResourceNames.Any())
            {
                throw new Exception(string.Format("Resource ending with {0} not found.", resourceFileName));
            }

            // Listing every match in the message shows which names overlap, so the caller can pass
            // a longer, unique suffix.
            if (matchingResourceNames.Count() > 1)
            {
                throw new Exception(
                    string.Format(
                        "Multiple resources ending with {0} found: {1}{2}",
                        resourceFileName,
                        Environment.NewLine,
                        string.Join(Environment.NewLine, matchingResourceNames)));
            }

            return assembly.GetManifestResourceStream(matchingResourceNames.Single());
        }
    }
}
