// Stand-in for SimpleJson's IJsonSerializerStrategy (SimpleJson not available here): a strategy names the Newtonsoft.Json settings to (de)serialize with.
using Newtonsoft.Json;

namespace SimpleJson {
    public interface IJsonSerializerStrategy {
        JsonSerializerSettings SerializerSettings { get; }
    }
}
