namespace Zaltavik {
    /// <summary>
    /// The JSON serializer the backend code uses, backed by SimpleJson, which builds typed nested
    /// lists and dictionaries (a profile's hands and card collection).
    /// </summary>
    public static class JsonWrapper {
        private static readonly ISerializer serializer = new SimpleJsonInstance();

        public static T DeserializeObject<T>(string json) where T : new() {
            return serializer.DeserializeObject<T>(json);
        }

        public static string SerializeObject(object json) {
            return serializer.SerializeObject(json);
        }
    }
}
