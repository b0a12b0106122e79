namespace Zaltavik {
    /// <summary>
    /// A JSON serializer: turns JSON text into typed objects and objects into JSON text. The
    /// strategy arguments are handed to serializers that take one.
    /// </summary>
    public interface ISerializer {
        T DeserializeObject<T>(string json) where T : new();
        T DeserializeObject<T>(string json, object jsonSerializerStrategy) where T : new();
        string SerializeObject(object json);
        string SerializeObject(object json, object jsonSerializerStrategy);
    }
}
