/*
 * Loads an ad catalogue from XML and turns it into lists of ads with images. The XML comes from a
 * Resources text asset or from a remote feed that has one fallback address. Both paths fill
 * parallel arrays of image URLs, store bundles and names, then start one image download per chosen
 * game, feeding FeatureData and a randomly picked LoadedData. ShowCustomAd and ShowFeatureAd pick
 * a random downloaded entry, set SelectedBundle and display it on adImage. OpenURL then opens that
 * bundle and logs the click under the type set by the last Show call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using UnityEngine.UI;

public class CustomDataLoader : MonoBehaviour
{

    /// <summary>
    /// When true, Start reads the catalogue from Resources instead of the network.
    /// </summary>
    public bool isLocal;

    [Header("\n\n Featured Games")]
    public string[] _FeatureURL;
    public string[] _FeatureBundle;
    public string[] _FeatureGameNames;

    [Header("\n\n AllGames")]
    public string[] _AllURL;
    public string[] _AllBundle;
    public string[] _AllName;

    public Image adImage;
    public List<Data> LoadedData;
    public List<Data> FeatureData;
    /// <summary>
    /// Caps how many games RandomItemPicker queues; each load overwrites it from the ListLimit
    /// element of the XML.
    /// </summary>
    public int ListLimit = 5;

    private bool _isURLLoaded;
    /// <summary>
    /// Static, so it outlives scene changes: the first Awake sets it and every later copy destroys
    /// itself.
    /// </summary>
    private static bool ObjCreated;
    private string googleDriveURL = "https://mirror.example/uc?export=download&id=ads-feed";
    private string url = "https://feed.example/s/ads-feed/AdsFeed.xml?dl=0";
    /// <summary>
    /// Opened by OpenURL; this default holds until a Show call replaces it.
    /// </summary>
    public string SelectedBundle = "play.google.com/store/apps/details?id=com.example.game";
    public string SelectedURL = string.Empty;
    /// <summary>
    /// Full store page address of this app; any game whose bundle equals it is skipped.
    /// </summary>
    public string curAppBundle = string.Empty;
    /// <summary>
    /// Records that the fallback address has been tried, so a second failure stops instead of
    /// retrying.
    /// </summary>
    private bool ifURLNotWorking;
    /// <summary>
    /// Bundles already queued by RandomItemPicker, so each game enters LoadedData at most once.
    /// </summary>
    private List<string> bundleAddedCheck = new List<string>();
    /// <summary>
    /// Counts queued downloads, not finished ones, and is never reset.
    /// </summary>
    private int totalElementsToAd;
    private float timeScale = 1f;
    private string adClickType = string.Empty;


    public static CustomDataLoader _instance = null;
    /// <summary>
    /// Searches the scene when Awake has not yet set _instance.
    /// </summary>
    public static CustomDataLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CustomDataLoader)) as CustomDataLoader;
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (!ObjCreated)
        {
            DontDestroyOnLoad(this.gameObject);
            if (_instance == null)
            {
                _instance = this;
            }
            ObjCreated = true;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        curAppBundle = "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;

        if (isLocal)
        {
            SetInitialReferences();
        }
        else
        {
            StopAllCoroutines();
            // Stops any coroutines already running on this component before the network load
            // begins.
            StartCoroutine(LoadData());
        }
    }

    /// <summary>
    /// Downloads the feed and, on success, parses it the same way SetInitialReferences does. On the
    /// first failure it switches url to the fallback and restarts once. On a second failure it
    /// stops, leaving _isURLLoaded false.
    /// </summary>
    IEnumerator LoadData()
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(www.text);
            _isURLLoaded = true;
            int _totalAllGameCount = xmlDoc.SelectNodes("AdsCompaign/AllGames/Game").Count;
            int _totalFeatureGameCount = xmlDoc.SelectNodes("AdsCompaign/FeatureGames/Game").Count;
            // If ListLimit is missing or not an integer this line throws, and the arrays and lists
            // are left unfilled.
            ListLimit = int.Parse(xmlDoc.DocumentElement.SelectSingleNode("/AdsCompaign/ListLimit").InnerText);

            _AllURL = new string[_totalAllGameCount];
            _AllBundle = new string[_totalAllGameCount];
            _AllName = new string[_totalAllGameCount];

            _FeatureURL = new string[_totalFeatureGameCount];
            _FeatureBundle = new string[_totalFeatureGameCount];
            _FeatureGameNames = new string[_totalFeatureGameCount];

            // Both calls only start coroutines, so FeatureData and LoadedData fill later, as the
            // images arrive.
            AddFeatureDataInList(xmlDoc.SelectNodes("AdsCompaign/FeatureGames/Game"));
            AddDataInToList(xmlDoc.SelectNodes("AdsCompaign/AllGames/Game"));

        }
        else
        {
            Debug.Log("ERROR: " + www.error);
            _isURLLoaded = false;

            if (!ifURLNotWorking)
            {
                print("DropBox Link Not Working");
                StopAllCoroutines();
                // Every later call reads the replaced url, so the fallback stays in use from here
                // on.
                url = googleDriveURL;
                ifURLNotWorking = true;
                StartCoroutine(LoadData());
            }
            else
            {
                StopAllCoroutines();
                ifURLNotWorking = true;
                _isURLLoaded = false;
            }
        }

        yield return null;
    }

    //Local Data 

    void SetInitialReferences()
    {
        //Load Files from Resource Folder
        TextAsset xmlTextFile = Resources.Load("AdsData") as TextAsset;

        //Parse Document
        XmlDocument xmlDoc = new XmlDocument();
        // Expects a TextAsset named AdsData in a Resources folder, laid out like the feed; it is
        // parsed without downloading.
        xmlDoc.LoadXml(xmlTextFile.text);
        _isURLLoaded = true;

        int _totalAllGameCount = xmlDoc.SelectNodes("AdsCompaign/AllGames/Game").Count;
        int _totalFeatureGameCount = xmlDoc.SelectNodes("AdsCompaign/FeatureGames/Game").Count;
        ListLimit = int.Parse(xmlDoc.DocumentElement.SelectSingleNode("/AdsCompaign/ListLimit").InnerText);

        _AllURL = new string[_totalAllGameCount];
        _AllBundle = new string[_totalAllGameCount];
        _AllName = new string[_totalAllGameCount];
        _FeatureURL = new string[_totalFeatureGameCount];
        _FeatureBundle = new string[_totalFeatureGameCount];
        _FeatureGameNames = new string[_totalFeatureGameCount];

        AddFeatureDataInList(xmlDoc.SelectNodes("AdsCompaign/FeatureGames/Game"));
        AddDataInToList(xmlDoc.SelectNodes("AdsCompaign/AllGames/Game"));
    }

    //Getters

    public bool isURLLoaded()
    {
        // Becomes true as soon as the XML is parsed, even while the images are still downloading.
        return _isURLLoaded;
    }

    /// <summary>
    /// Each Game node needs URL, Bundle and Name children. After copying them, a download starts
    /// for every feature game except this app's own.
    /// </summary>
    void AddFeatureDataInList(XmlNodeList nodes)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            _FeatureURL[i] = (nodes[i].SelectSingleNode("URL").InnerText);
            _FeatureBundle[i] = (nodes[i].SelectSingleNode("Bundle").InnerText);
            _FeatureGameNames[i] = (nodes[i].SelectSingleNode("Name").InnerText);
        }

        for (int i = 0; i < _FeatureBundle.Length; i++)
        {
            if (!(_FeatureBundle[i].Equals(curAppBundle)))
            {
                StartCoroutine(AddFeatureData(_FeatureURL[i], _FeatureBundle[i], _FeatureGameNames[i]));
            }
        }
    }

    /// <summary>
    /// Adds the entry only if the image downloads without error, so FeatureData follows completion
    /// order, not XML order.
    /// </summary>
    IEnumerator AddFeatureData(string _URL, string _bundle, string _name)
    {
        Data curData = new Data();
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(_URL);
        yield return www;

        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);
            curData.URL = _URL;
            curData.Bundle = _bundle;
            curData.Texture = texture;
            curData.Name = _name;
            FeatureData.Add(curData);
        }
    }

    void AddDataInToList(XmlNodeList nodes)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            _AllURL[i] = (nodes[i].SelectSingleNode("URL").InnerText);
            _AllBundle[i] = (nodes[i].SelectSingleNode("Bundle").InnerText);
            _AllName[i] = (nodes[i].SelectSingleNode("Name").InnerText);
        }
        RandomItemPicker();
    }

    /// <summary>
    /// Picks random indices, calling itself after every try, even one that hits this app or a
    /// repeat. It stops when ListLimit games are queued or when no other unqueued game remains.
    /// Example: 3 eligible games and ListLimit 5 gives three queued games, after which the scan
    /// finds none left and returns with totalElementsToAd at 3.
    /// </summary>
    void RandomItemPicker()
    {
        bool anyLeft = false;
        foreach (string bundle in _AllBundle)
        {
            if (!bundle.Equals(curAppBundle) && !CheckIfAlreadyInList(bundle))
            {
                anyLeft = true;
                break;
            }
        }
        if (!anyLeft)
            return;

        // Integer Random.Range excludes the maximum, so rand already lies in 0..Length-1 and the
        // clamp keeps it there.
        int rand = Random.Range(0, _AllBundle.Length);
        rand = Mathf.Clamp(rand, 0, _AllBundle.Length - 1);

        if (!(_AllBundle[rand].Equals(curAppBundle)))
        {
            string url = _AllURL[rand];
            string bun = _AllBundle[rand];
            string name = _AllName[rand];
            if (!(CheckIfAlreadyInList(bun)))
            {
                bundleAddedCheck.Add(bun);
                StartCoroutine(AddData(url, bun, name));
                totalElementsToAd += 1;
                if (totalElementsToAd >= ListLimit)
                    return;
            }
        }

        RandomItemPicker();

    }


    /// <summary>
    /// Linear scan over the queued bundles.
    /// </summary>
    bool CheckIfAlreadyInList(string bundle)
    {
        foreach (string item in bundleAddedCheck)
        {
            if (item.Equals(bundle))
            {
                return true;
            }
        }
        return false;
    }

    IEnumerator AddData(string _URL, string _bundle, string _name)
    {
        Data curData = new Data();
        // LoadImageIntoTexture resizes this 1x1 placeholder to the downloaded image's size.
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(_URL);
        yield return www;
        // A game whose image fails to download is left out of LoadedData, as feature games are.
        if (www.error == null)
        {
            www.LoadImageIntoTexture(texture);

            curData.URL = _URL;
            curData.Bundle = _bundle;
            curData.Texture = texture;
            curData.Name = _name;

            LoadedData.Add(curData);
        }
    }


    void Update()
    {

    }

    /// <summary>
    /// Does nothing until at least one image has downloaded. Otherwise it picks a random entry and
    /// builds a sprite over the whole texture with a centred pivot.
    /// </summary>
    public void ShowCustomAd()
    {
        if (LoadedData != null)
        {
            if (LoadedData.Count >= 1)
            {
                adClickType = "RandomCustom";
                int rand = Random.Range(0, LoadedData.Count);
                rand = Mathf.Clamp(rand, 0, LoadedData.Count - 1);
                SelectedBundle = LoadedData[rand].Bundle;
                SelectedURL = LoadedData[rand].URL;
                adImage.sprite = Sprite.Create(LoadedData[rand].Texture, new Rect(0.0f, 0.0f, LoadedData[rand].Texture.width, LoadedData[rand].Texture.height), new Vector2(0.5f, 0.5f));
                adImage.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Works like ShowCustomAd but draws from FeatureData and tags a later click as Featured.
    /// </summary>
    public void ShowFeatureAd()
    {
        if (FeatureData != null)
        {
            if (FeatureData.Count >= 1)
            {
                adClickType = "Featured";
                int rand = Random.Range(0, FeatureData.Count);
                rand = Mathf.Clamp(rand, 0, FeatureData.Count - 1);
                SelectedBundle = FeatureData[rand].Bundle;
                SelectedURL = FeatureData[rand].URL;
                adImage.sprite = Sprite.Create(FeatureData[rand].
                                               Texture, new Rect(0.0f, 0.0f, FeatureData[rand].
                                                                 Texture.width, FeatureData[rand].
                                                                 Texture.height),
                                               new Vector2(0.5f, 0.5f));
                adImage.gameObject.SetActive(true);
            }
        }
    }

    public void OpenURL()
    {
        // Opens SelectedBundle, the store link, not SelectedURL, which holds the image address.
        Application.OpenURL(SelectedBundle);
        // adClickType is empty if no ad has been shown yet.
        Singleton<GameController>.Instance.ref_UnityAds.LogEvent("CustomAdShow", adClickType, "Clicked");
    }

    public void DisableAd()
    {
        // Only hides the image; the selection stays, so a later OpenURL still targets the last
        // game shown.
        adImage.gameObject.SetActive(false);
    }


    /// <summary>
    /// One downloaded game: URL is the image address it came from, and Bundle is the store link
    /// that OpenURL opens.
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public string Name;
        public string URL;
        public string Bundle;
        public Texture2D Texture;
    }
}
