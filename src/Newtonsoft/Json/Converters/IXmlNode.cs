/*
 * Declares an internal marker interface with no members in the converters namespace.
 */
namespace Newtonsoft.Json.Converters
{
  internal interface IXmlNode
  {
  }
}
