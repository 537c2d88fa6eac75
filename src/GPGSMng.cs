/*
 * Signs the player in to Google Play Games through Unity's Social API and exposes the signed-in
 * player's token, email, image, name and id. GetInstance lazily builds a host GameObject carrying
 * the component. LoginGPGS configures saved games, activates the platform and authenticates, and a
 * successful sign-in hands off to csDataReadWriteManager. Each accessor checks authentication
 * first and otherwise returns an empty string or null.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
public class GPGSMng : Singleton<GPGSMng>
{
    public static GPGSMng _instance = null;
    /// <summary>
    /// 얻기
    /// </summary>
    public static GPGSMng GetInstance()
    {
        // The first call creates the object and runs CustomInit; later calls return the cached
        // instance.
        if (_instance == null)
        {
            GameObject goObject = new GameObject("GPGSMngObject");
            goObject.AddComponent<GPGSMng>();
            _instance = goObject.GetComponent<GPGSMng>();
            _instance.CustomInit();
        }
        return _instance;
    }

    public void CustomInit()
    {
    }

    public bool bLogin { get; set; }
    /// <summary>
    /// 초기화
    /// </summary>
    public void InitializeGPGS()
    {
        bLogin = false;
        LoginGPGS();
    }

    public void OnAuthenticate(bool _result)
    {
        Debug.Log("OnAuthenticate : " + _result);
    }

    /// <summary>
    /// 로그인
    /// </summary>
    public void LoginGPGS()
    {
        bLogin = false;
        try
        {
            Debug.Log("Google LoginGPGS");
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
            // InitializeInstance must run before Activate, which makes PlayGamesPlatform the
            // Social.Active backend that later casts rely on.
            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.Activate();
            PlayGamesPlatform.Instance.localUser.Authenticate(OnAuthenticate);

            // The second authentication routes its result to LoginCallBackGPGS, where the
            // follow-up data check happens.
            Social.localUser.Authenticate(this.LoginCallBackGPGS);
        }
        catch (Exception e)
        {
            // Failures are only logged, so neither callback fires and bLogin stays false.
            Debug.Log(e);
        }
    }


    public void LoginCallBackGPGS(bool result)
    {
        if (result)
        {
            // Runs only on a successful sign-in; a failed one does nothing further.
            csDataReadWriteManager.GetInstance().CheckRepeaterGooglePID();
        }
    }

    /// <summary>
    /// 로그아웃
    /// </summary>
    public void LogoutGPGS()
    {
        // Signs out only when authenticated, so bLogin is left unchanged otherwise.
        if (Social.localUser.authenticated)
        {
            ((PlayGamesPlatform)Social.Active).SignOut();
            Debug.Log("LogoutGPGS 로그인이 되어 있으면");
            bLogin = false;
        }
    }

    public string GetLoginToken()
    {
        if (Social.localUser.authenticated)
            return ((PlayGamesPlatform)Social.Active).GetToken();

        return string.Empty;
    }

    public string GetUserEmail()
    {
        if (Social.localUser.authenticated)
        {
            string strEmail = ((PlayGamesPlatform)Social.Active).GetUserEmail();
            Debug.Log("GetUserEmail : Social.localUser.authenticated  : " + strEmail);
            return strEmail;
        }

        Debug.Log("GetUserEmail : Social.localUser.authenticated = false");
        return string.Empty;
    }

    /// <summary>
    /// 사용자의 이미지 반환
    /// </summary>
    public Texture2D GetImageGPGS()
    {
        if (Social.localUser.authenticated)
            return Social.localUser.image;

        return null;
    }
    /// <summary>
    /// 사용자의 이름 반환
    /// </summary>
    public string GetNameGPGS()
    {
        if (Social.localUser.authenticated)
            return Social.localUser.userName;

        // Returns null here, unlike GetUserID and GetLoginToken, which return an empty string.
        return null;
    }

    public string GetUserID()
    {
        if (Social.localUser.authenticated)
            return Social.localUser.id;

        return string.Empty;
    }
}
