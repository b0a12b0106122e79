/*
 * Copies a news item's header and body into the entry's two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsEntryHandler : MonoBehaviour {

    [SerializeField]
    private Text headerTF;
    [SerializeField]
    private Text bodyTF;

    public void Initialise(NewsItem news)
    {
        headerTF.text = news.header;
        bodyTF.text = news.body;
    }
}
