// The match scenes: "LoadToMatchScene" and the arenas that GameManager picks.
public static class MatchScenes {
    public static void Register() {
    }
}
