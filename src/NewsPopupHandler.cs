using UnityEngine;
using System.Collections.Generic;

public class NewsPopupHandler : MonoBehaviour {

    [SerializeField]
    private Transform scrollerContent;      // news entries are tagged onto a verticle scrolling list
    [SerializeField]
    private NewsEntryHandler newsEntryPrefab;

    // list of news items from the server        
    List<NewsItem> newsItems = new List<NewsItem>();
        
	// Use this for initialization
	public void Initialise() 
    {
        // check if we have news items on the stack already
        // if not get them from the GlobalAppData
        if(newsItems.Count == 0)
            GlobalAppData.instance.RequestNewsData(NewsDataCallback);
        else
        {
            // News items have already been downloaded
        }
	}

    /// <summary>
    /// On success the list is replaced and rows are built. On failure the list stays empty, so the
    /// next Initialise requests the news again.
    /// </summary>
    void NewsDataCallback(bool bSuccess, List<NewsItem> news)
    {
        if(bSuccess)
        {
            newsItems = news;
            UpdatePopup();
        }
        else
        {
            // something happened somewhere, news was not recival or something failed
        }  
    }

    /// <summary>
    /// Appends one entry per news item under the scroller content.
    /// </summary>
    void UpdatePopup()
    {
        foreach(NewsItem newsItem in newsItems)
        {
            NewsEntryHandler newsEntry = Instantiate(newsEntryPrefab);
            newsEntry.Initialise(newsItem);
            // SetParent keeps the world position by default, so the position is zeroed first and
            // the scale is reset to 1 after reparenting.
            newsEntry.gameObject.transform.position = Vector3.zero;
            newsEntry.gameObject.transform.SetParent(scrollerContent);
            newsEntry.transform.localScale = new Vector3(1,1,1);
        }
    }


    public void Close()
    {
        gameObject.SetActive(false);
    }
}
