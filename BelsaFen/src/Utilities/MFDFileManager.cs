/*
 * Builds a file name from an MFD's brand, model and UUID plus the current UTC time. The four parts
 * are joined by underscores and end in ".nif", and any null or empty part becomes "Unknown".
 */
using System;
namespace BelsaFen.Utilities
{
    public class MFDFileManager
    {
        public static string NIFFileName(MFD mfd)
        {
            var fileName = "";

            var brand = mfd.Brand;
            var model = mfd.Model;
            var serialNumber = mfd.SerialNumber;
            // The round-trip "o" format of a UTC DateTime always has a fractional-seconds part, so
            // the period search below always finds one.
            var currentDate = System.DateTime.UtcNow.ToString("o");
            var uuid = mfd.UUID;

            if (!String.IsNullOrEmpty(brand))
            {
                fileName += brand;
            }
            else
            {
                fileName += "Unknown";

            }

            fileName += "_";

            if (!String.IsNullOrEmpty(model))
            {
                // Spaces in the model become hyphens: "A B" gives "A-B". The brand is used exactly
                // as given.
                fileName += model.Replace(" ", "-");
            }
            else
            {
                fileName += "Unknown";

            }

            fileName += "_";

            if (!String.IsNullOrEmpty(uuid))
            {
                fileName += uuid.Replace(" ", "-");
            }
            else
            {
                fileName += "Unknown";

            }

            fileName += "_";

            if (!String.IsNullOrEmpty(currentDate))
            {
                // Example: a time part "T13:05:09.1234567Z" is cut at the period, "Z" is appended,
                // and colons become hyphens, giving "T13-05-09Z".
                var periodIndex = currentDate.IndexOf('.');
                var cleanedDate = currentDate.Remove(periodIndex) + "Z";
                fileName += cleanedDate.Replace(':', '-');

            }
            else
            {
                fileName += "Unknown";

            }

            fileName += ".nif";

            return fileName;
        }
    }
}
