// The prefabs that Resources.Load asks for, built in code from the same rule as the scenes.
public static class Prefabs {
    public static void Register() {
    }
}
