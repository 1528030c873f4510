/*
 * Keeps one shared manager that finds or creates itself on demand and drives one banner component
 * looked up by name. ShowAd and ChangeAdPosition fetch the banner on first use, and ShowAd records
 * the current level so that reloading that level hides the banner.
 */
using NendUnityPlugin.Common;
using NendUnityPlugin.AD;

public class NendBannerManager : UnityEngine.MonoBehaviour
{
    private const string defaultBannerObjName = "NendAdBanner";
    private NendAdBanner banner;

    [UnityEngine.SerializeField]
    private string bannerObjctName;
    private static NendBannerManager s_manager;

    /// <summary>
    /// -1 means no level recorded; level indices start at 0, so it never matches.
    /// </summary>
    private int showedLevel = -1;

    /// <summary>
    /// managerを取得する。
    /// </summary>
    /// <returns>
    /// manager
    /// </returns>
    public static NendBannerManager GetManager()
    {
        // Unity's null check also treats a destroyed manager as null, which starts a new search.
        if (s_manager == null)
        {
            NendBannerManager manager = FindObjectOfType(typeof(NendBannerManager)) as NendBannerManager;
            if (manager)
            {
                s_manager = manager;
            }
            else
            {
                UnityEngine.GameObject target = new UnityEngine.GameObject("NendAdManager");
                manager = target.AddComponent<NendBannerManager>();
                s_manager = manager;
            }
        }
        return s_manager;
    }

    /// <summary>
    /// Awake.
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// バナーを表示する。
    /// </summary>
    /// <param name="adName">
    /// 広告名.
    /// </param>
    public void ShowAd(string adName = defaultBannerObjName)
    {
        CheckAdInstance(adName);
        showedLevel = UnityEngine.Application.loadedLevel;
        banner.Show();
    }

    /// <summary>
    /// バナー表示位置を移動する。
    /// </summary>
    /// <param name="adName">
    /// 広告名.
    /// </param>
    public void ChangeAdPosition( Gravity[] newGravity, string adName = defaultBannerObjName)
    {
        CheckAdInstance(adName);
        banner.ChangeGravity( newGravity );
    }


    /// <summary>
    /// Only the first name is looked up; later calls with another name reuse the cached banner.
    /// </summary>
    private void CheckAdInstance(string adName)
    {
        if (banner == null)
        {
            banner = NendUtils.GetBannerComponent(adName);
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // If shown at level 2, loading level 3 keeps the banner, while reloading level 2 hides it.
        if (level != this.showedLevel)
        {
            return;
        }

        this.showedLevel = -1;
        this.HideAd();
    }

    public void HideAd()
    {
        // Banner stays null until ShowAd or ChangeAdPosition has run, so hiding earlier does
        // nothing.
        if (this.banner != null)
        {
            this.banner.Hide();
        }
    }
}
