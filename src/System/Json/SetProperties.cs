/*
 * Delegate type for a callback that is handed a JsonObject to act on.
 */
#define USE_NET4
using System.Security;
using System.Xml.Serialization;

namespace System.Json
{
    public delegate void SetProperties(JsonObject Property);
}
