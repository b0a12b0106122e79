// Stand-in for TrueSync's per-player input of one tick (lockstep library not available here).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TrueSync {
    /// <summary>
    /// What one player set in OnSyncedInput for one tick. Each value type has its own table, so an
    /// int and a string may share a key. As JSON (for the other clients):
    /// {"i":{key:int}, "s":{key:string}, "v":{key:[x,y,z]}}, the vectors' FP as their raw bits.
    /// </summary>
    internal sealed class InputData {
        internal readonly Dictionary<byte, int> Ints = new Dictionary<byte, int>();
        internal readonly Dictionary<byte, string> Strings = new Dictionary<byte, string>();
        internal readonly Dictionary<byte, TSVector> TSVectors = new Dictionary<byte, TSVector>();

        internal static readonly InputData Empty = new InputData();

        internal JObject ToJson() {
            JObject ints = new JObject();
            foreach (var entry in Ints) {
                ints[entry.Key.ToString()] = entry.Value;
            }
            JObject strings = new JObject();
            foreach (var entry in Strings) {
                strings[entry.Key.ToString()] = entry.Value;
            }
            JObject vectors = new JObject();
            foreach (var entry in TSVectors) {
                vectors[entry.Key.ToString()] = new JArray(entry.Value.x.RawValue, entry.Value.y.RawValue, entry.Value.z.RawValue);
            }
            return new JObject { ["i"] = ints, ["s"] = strings, ["v"] = vectors };
        }

        internal static InputData FromJson(JToken json) {
            InputData input = new InputData();
            foreach (JProperty entry in ((JObject)json["i"]).Properties()) {
                input.Ints[byte.Parse(entry.Name)] = (int)entry.Value;
            }
            foreach (JProperty entry in ((JObject)json["s"]).Properties()) {
                input.Strings[byte.Parse(entry.Name)] = (string)entry.Value;
            }
            foreach (JProperty entry in ((JObject)json["v"]).Properties()) {
                JArray raw = (JArray)entry.Value;
                input.TSVectors[byte.Parse(entry.Name)] = new TSVector(FP.FromRaw((long)raw[0]), FP.FromRaw((long)raw[1]), FP.FromRaw((long)raw[2]));
            }
            return input;
        }
    }
}
