/*
 * Shows a news message in the news pop-up. SetScreen hides everything when m_Shown is already set,
 * shows a fixed hoax image when hoaxNews is on, and otherwise starts FetchNewsFeed. FetchNewsFeed
 * posts the version, device identifier and OS, and WaitForRequest stores the response text and
 * raises m_RequestReceived. Update then splits off an update link, writes the news text and shows
 * the update button. Because m_Shown is static, every instance shares it.
 */
using UnityEngine;
using System.Collections;

public class NewsPopup : MonoBehaviour
{  
  #region Member Variables

  private static string SEND_URL = "http://motd.example/news/motd.php";

  /// <summary>
  /// Set once the first request finishes, whether it succeeded or not, or when the hoax pop-up is
  /// closed; later SetScreen calls then hide the pop-up.
  /// </summary>
  private static bool m_Shown = false;

  [SerializeField] private SharedAssets sharedLogic;
  [SerializeField] private GameObject background;
  [SerializeField] private tk2dTextMesh textTitle;
  [SerializeField] private tk2dTextMesh textNews;
  [SerializeField] private tk2dTextMesh textLoading;
  [SerializeField] private GameObject closeButton;
  [SerializeField] private GameObject updateButton;

[SerializeField] private bool hoaxNews = false;
[SerializeField] private GameObject imageHoaxNews;
[SerializeField] private tk2dTextMesh textHoaxNews;

  private string m_NewsFeed;
  private string m_UpdateUrl;
  /// <summary>
  /// Raised by WaitForRequest and cleared by Update once the feed has been written to the text
  /// mesh.
  /// </summary>
  private bool m_RequestReceived = false;

  #endregion

  #region Methods

  private void Start()
  {
    m_RequestReceived = false;
  }

  private void Update()
  {
if (!hoaxNews)
{
  if (m_RequestReceived)
  {
    textLoading.gameObject.SetActive(false);
    
    // split up string if update link is given
    string loadTail = m_NewsFeed;
    string updateUrl = string.Empty;
    
    // Example: "Hello UPDATE_URL:abc" shows "Hello " and keeps "abc" as the update link; a second
    // marker would leave everything after it unused.
    if (loadTail.Contains("UPDATE_URL:"))
    {
      string[] split = loadTail.Split(new string[] { "UPDATE_URL:" }, System.StringSplitOptions.None);
      loadTail = split[0];
      updateUrl = split[1];
    }
    
    // save leftovers
    textNews.text = loadTail;
    // The update button only appears when text follows the marker.
    if (updateUrl.Length > 0)
    {
      m_UpdateUrl = updateUrl;
      updateButton.SetActive(true);
    }

    // done
    m_RequestReceived = false;
  }
}
  }

  public void SetScreen()
  {
    // hoax news
    imageHoaxNews.SetActive(false);
    textHoaxNews.gameObject.SetActive(false);

    // After one showing the whole pop-up stays dismissed.
    if (m_Shown)
    {
      // dismiss textfield
      background.SetActive(false);
      textTitle.gameObject.SetActive(false);
      textNews.gameObject.SetActive(false);
      textLoading.gameObject.SetActive(false);
      
      // dismiss button
      closeButton.SetActive(false);
      updateButton.SetActive(false);
    }
    else
    {
      // dismiss button
      updateButton.SetActive(false);

if (hoaxNews)
{
  textLoading.gameObject.SetActive(false);
  textHoaxNews.gameObject.SetActive(true);
  imageHoaxNews.SetActive(true);
}
else
{
      // fetch news feed
      FetchNewsFeed();
}
    }
  }

  private void FetchNewsFeed()
  {
    WWWForm WWWFormFromDict = new WWWForm();
    WWWFormFromDict.AddField("version", VersionData.Version);
    WWWFormFromDict.AddField("deviceID", SystemInfo.deviceUniqueIdentifier.ToString());
    WWWFormFromDict.AddField("OS", SystemInfo.operatingSystem.ToString());

    WWW newsRequest = new WWW(SEND_URL, WWWFormFromDict.data);
    StartCoroutine(WaitForRequest(newsRequest));
  }

  private IEnumerator WaitForRequest(WWW www)
  {
    // Yielding the request suspends the coroutine until the download completes.
    yield return www;

    if (Tuner.DebugNewsMenu)
    {
      // check for errors
      if (string.IsNullOrEmpty(www.error))
      {
        if (Tuner.OutputGame)
        {
          Debug.Log("News received!" + www.text);
        }
      }
      else
      {
        if (Tuner.OutputGame)
        {
          Debug.Log("WWW Error: " + www.error);
        }
      }
    }

    // On an error m_NewsFeed is left as it was and Update never hides the loading text.
    if (string.IsNullOrEmpty(www.error))
    {
      m_NewsFeed = www.text;
      m_RequestReceived = true;
    }

    // This is set even on failure, so the feed is requested only once.
    m_Shown = true;
  }

  private void OnCloseButton()
  {
    // In hoax mode no request runs, so closing the pop-up is what marks it as shown.
    if (hoaxNews)
    {
      m_Shown = true;
    }
  }

  private void OnUpdateButton()
  {
    // Opens the link that Update split off the feed; the button is only shown when that link is
    // non-empty.
    Application.OpenURL(m_UpdateUrl);
  }

  #endregion
}
