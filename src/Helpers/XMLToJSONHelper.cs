using System.Xml;

using Newtonsoft.Json;

namespace xCommons.Helpers
{
    /// <summary>
    /// Converts XML text to JSON. Invalid XML throws XmlException.
    /// </summary>
    public static class XMLToJSONHelper
    {
        public static string ToJSON(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return JsonConvert.SerializeXmlNode(document);
        }
    }
}
