/*
 * Opens external store and social pages from UI button handlers, choosing the address by the
 * running platform. Every per-platform handler reads index 0 on Android, 1 on iPhone and 2 on the
 * macOS player. On any other platform, including the editor, it opens nothing. The two static
 * arrays are shared by all instances, while the other link fields belong to each component and can
 * be changed in the inspector.
 */
using UnityEngine;

public class AboutUI : MonoBehaviour
{
    /// <summary>
    /// Static, so every AboutUI reads the same three entries; their index order must match the
    /// platform checks in the handlers below.
    /// </summary>
    public static string[] rateLink = { "https://store.example/android/chinese-chess", "https://store.example/ios/chinese-chess", "https://store.example/mac/chinese-chess" };
    public static string[] moreLink = { "https://store.example/android/developer", "https://store.example/ios/developer", "https://store.example/ios/developer" };

    public string fanPage = "https://social.example/fanpage";
    /// <summary>
    /// Each of these arrays needs at least three entries, since the macOS branch reads index 2 and
    /// a shorter array throws IndexOutOfRangeException there.
    /// </summary>
    public string[] magicLineLink = { "https://store.example/android/magic-line", "https://store.example/ios/magic-line", "https://store.example/mac/magic-line" };
    public string[] tankAmazingLink = { "https://store.example/android/tank-game", "https://store.example/ios/tank-game", "https://store.example/mac/tank-game" };
    public string[] chessFreeLink = { "https://store.example/android/chess-free", "https://store.example/ios/chess-free", "https://store.example/mac/chess-free" };

    /// <summary>
    /// Only the three listed platforms open a page; on Windows, for example, no branch matches and
    /// the call returns without effect.
    /// </summary>
    public void OnRate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(rateLink[0]);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(rateLink[1]);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(rateLink[2]);
        }
    }
    public void OnMoreGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(moreLink[0]);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(moreLink[1]);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(moreLink[2]);
        }
    }
    /// <summary>
    /// Unlike the other handlers, this one ignores the platform and opens the same page everywhere.
    /// </summary>
    public void OnFBPage()
    {
        Application.OpenURL(fanPage);
    }
    public void OnMagicLine()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(magicLineLink[0]);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(magicLineLink[1]);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(magicLineLink[2]);
        }
    }
    public void OnTankAmazing()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(tankAmazingLink[0]);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(tankAmazingLink[1]);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(tankAmazingLink[2]);
        }
    }
    public void OnChessFree()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL(chessFreeLink[0]);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(chessFreeLink[1]);
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            Application.OpenURL(chessFreeLink[2]);
        }
    }
}
