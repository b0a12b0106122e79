// The tool scenes, opened with the host's `scene` command as the editor opens them.
public static class ToolScenes {
    public static void Register() {
    }
}
