// Stand-in for SimpleJson's JsonArray (SimpleJson not available here): an untyped JSON array.
using System.Collections.Generic;

namespace SimpleJson {
    public class JsonArray : List<object> {
    }
}
