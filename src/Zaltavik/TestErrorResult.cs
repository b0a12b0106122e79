namespace Zaltavik {
    /// <summary>
    /// Answer to TestErrorRequest (only reached if the backend does not fail).
    /// </summary>
    public class TestErrorResult {
    }
}
