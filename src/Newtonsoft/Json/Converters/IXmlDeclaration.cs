using System;
using System.Text;
#if !NET20
#endif
#if NET20
using Newtonsoft.Json.Utilities.LinqBridge;
#else
#endif

namespace Newtonsoft.Json.Converters
{
  internal interface IXmlDeclaration : IXmlNode
  {
    string Version { get; }
    string Encoding { get; set; }
    string Standalone { get; set; }
  }
}
