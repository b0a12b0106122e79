namespace Zaltavik {
    /// <summary>
    /// Asks the backend to answer with an error (tests the error path).
    /// </summary>
    public class TestErrorRequest : AlmeliaRequest {
    }
}
