// Stand-in for Unity's UnityEngine.AsyncOperation (engine not available here): done once its scene is loaded.
namespace UnityEngine {
    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }
}
