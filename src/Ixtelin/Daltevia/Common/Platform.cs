/*
 * Holds eight string facts about one machine and turns them into an XElement named Platform with
 * one child per property, in a fixed order. A null property gives an empty child element rather
 * than leaving the child out.
 */
using System.Xml.Linq;

namespace Ixtelin.Daltevia.Common
{
    /// <summary>
    /// The facts that describe one machine; ToCOPPlatform gives them as one element.
    /// </summary>
    public class Platform
    {
        public string OSName { get; set; }
        public string OSVersion { get; set; }
        public string Locale { get; set; }
        public string Architecture { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string SKUNumber { get; set; }
        public string SystemSN { get; set; }

        public XElement ToCOPPlatform()
        {
            // Child names match the property names, so a reader such as the tests can look up a
            // fact with Element("Manufacturer").
            return new XElement("Platform",
                new XElement("OSName", OSName),
                new XElement("OSVersion", OSVersion),
                new XElement("Locale", Locale),
                new XElement("Architecture", Architecture),
                new XElement("Manufacturer", Manufacturer),
                new XElement("Model", Model),
                new XElement("SKUNumber", SKUNumber),
                new XElement("SystemSN", SystemSN));
        }
    }
}
