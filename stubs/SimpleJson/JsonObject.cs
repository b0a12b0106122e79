// Stand-in for SimpleJson's JsonObject (SimpleJson not available here): an untyped JSON object.
using System.Collections.Generic;

namespace SimpleJson {
    public class JsonObject : Dictionary<string, object> {
    }
}
