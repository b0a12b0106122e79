// The menu scene ("IntroScene").
public static class IntroScene {
    public static void Build() {
    }
}
