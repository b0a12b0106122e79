// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup (engine not available here): no layout is computed.
namespace UnityEngine.UI {
    public class GridLayoutGroup : Behaviour { }
}
