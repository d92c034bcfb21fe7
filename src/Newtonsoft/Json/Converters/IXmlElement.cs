#if !NET20
#endif
#if NET20
using Newtonsoft.Json.Utilities.LinqBridge;
#else
#endif

namespace Newtonsoft.Json.Converters
{
  internal interface IXmlElement : IXmlNode
  {
    void SetAttributeNode(IXmlNode attribute);
    string GetPrefixOfNamespace(string namespaceURI);
  }
}
