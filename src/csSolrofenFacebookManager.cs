/*
 * Wraps the Facebook Unity SDK behind one shared instance whose construction starts SDK
 * initialization, then offers login with read permissions, logout, token refresh, link sharing, an
 * email Graph query and purchase logging. Login, refresh and share all report to HandleResult,
 * which logs only when a result has no error, was not cancelled and carries a non-empty raw
 * result. Login state lives in the SDK, not in this class, so the token and email methods read it
 * through AccessToken.CurrentAccessToken and Graph calls and rely on init and login having
 * finished first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using Facebook.Unity;

public class csSolrofenFacebookManager : MonoBehaviour
{
    public static csSolrofenFacebookManager _instance  = null;

    public static csSolrofenFacebookManager GetInstance()
    {
        // Casting to object skips Unity's overloaded == on objects, so this is a plain reference
        // test against null.
        if ((object)_instance == null)
        {
            // The constructor calls InitFacebook, so the first GetInstance call is what starts
            // FB.Init.
            _instance = new csSolrofenFacebookManager();
            
        }
        return _instance;
    }

    public csSolrofenFacebookManager()
    {
        InitFacebook();
    }

    /// <summary>
    /// 메인루틴
    /// </summary>
    void Update()
    {

    }

    //-----------------------초기화--------------------------------
    //-----------------------초기화--------------------------------
    //-----------------------초기화--------------------------------

    //FB초기화
    public void InitFacebook()
    {
                                                //↓VOID OnInitComplete⊂ㆍHideUnityDelegate⊂Callback
        FB.Init(OnInitComplete, OnHideUnity, null);      //<== INIT
    }
    
    private static FacebookDelegate<IGraphResult> m_oGetMeCallbackdell;

    //----------------------------로그인 & 로그아웃 tool---------------------------
    //----------------------------로그인 & 로그아웃 tool---------------------------
    //----------------------------로그인 & 로그아웃 tool---------------------------
    public void LoginFacebook()  //<== LOGIN
    {
        Debug.Log("LoginFacebook");

        //                     //↓FacebookDelegate⊂Callback
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email", "user_friends" }, HandleResult);
    }

    public void LogoutFacebook() //<== LOGOUT
    {
        FB.LogOut();
    }

    //----------------------------Token관리 tool---------------------------
    //----------------------------Token관리 tool---------------------------
    //----------------------------Token관리 tool---------------------------
    public void RefreshFacebookToken() //<== 토큰갱신
    {
        FB.Mobile.RefreshCurrentAccessToken(HandleResult);
    }

    protected void HandleResult(IResult result) //<== 콜백
    {
        if (result == null)
        {
            return;
        }

        // Error and cancellation branches are empty, so a failed or cancelled login, refresh or
        // share leaves no log at all.
        if (!String.IsNullOrEmpty(result.Error))
        {
        }
        else if (result.Cancelled)
        {
        }
        else if (!String.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log(" FaceBook Login Done : " + result.ToString());
            Debug.Log("AccessToken.CurrentAccessToken  : " + AccessToken.CurrentAccessToken.ToString());
        }
        else
        {
        }
    }

    //--------------------------------FB Callback---------------------------------
    //--------------------------------FB Callback---------------------------------
    //--------------------------------FB Callback---------------------------------

    void OnInitComplete()
    {
        Debug.Log("FB ACTIVATE");
        // Runs only from the Init callback, so app activation is reported once the SDK is ready.
        FB.ActivateApp();
    }
     void OnHideUnity(bool isGameShown)
    {
        Debug.Log("FB Out");
    }


    //--------------------------------FB Share---------------------------------
    //--------------------------------FB Share---------------------------------
    //--------------------------------FB Share---------------------------------
    public void ShareTest()
    {
        FB.ShareLink(new Uri("http://www.naver.com"), "테스트 입니다.", "나는 테스트를 좋아하지", new Uri("http://cfile275.uf.daum.net/image/231F5C4356AB2FEB180458"), HandleResult);
    }



    //--------------------------------FB Callback---------------------------------
    //--------------------------------FB Callback---------------------------------
    //--------------------------------FB Callback---------------------------------
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else // after resume
        {
        }
    }

    /// <summary>
    /// Every line dereferences CurrentAccessToken, so nothing is logged beyond the header before a
    /// successful login.
    /// </summary>
    public void GetFackBookToken()
    {
        Debug.Log("===========GetFackBookToken===========");
        // Guard placed after the header log, so a call before login prints only the header line.
        if (AccessToken.CurrentAccessToken == null)
        {
            return;
        }
        Debug.Log("AccessToken.CurrentAccessToken  : " + AccessToken.CurrentAccessToken.ToString());
        Debug.Log("TokenString : " + AccessToken.CurrentAccessToken.TokenString.ToString());
        Debug.Log("ExpirationTime : " + AccessToken.CurrentAccessToken.ExpirationTime.ToString());
        Debug.Log("Permissions : " + AccessToken.CurrentAccessToken.Permissions.ToString());
        Debug.Log("UserId : " + AccessToken.CurrentAccessToken.UserId.ToString());
        Debug.Log("LastRefresh : " + AccessToken.CurrentAccessToken.LastRefresh.ToString());
    }



    public void LoadFacebookEmail()
    {
        // Asks the Graph API for just the email field of the logged-in user; the delegate runs
        // asynchronously when the response arrives.
        FB.API("/me?fields=email", HttpMethod.GET, delegate (IGraphResult graphResult) {

            if (!string.IsNullOrEmpty(graphResult.Error))
            {
                Debug.Log("could not get email address");
                return;
            }

            // The as cast yields null rather than throwing when the stored value is not a string,
            // and that null is then logged.
            string email = graphResult.ResultDictionary["email"] as string;

            Debug.Log(email);
        });
    }



    public void InAppFaceBookTracking(string _itemKey, string _price )
    {
        try
        {
            // The price arrives as text and is parsed below, e.g. "1200" becomes 1200f logged as a
            // KRW purchase with item key and price as parameters.
            String price = (String)_price;

            Debug.Log("InAppFaceBookTracking");

            Dictionary<string, object> purchaseParam = new Dictionary<string, object>();
            purchaseParam["PurchasedItem"] = _itemKey;
            purchaseParam["Price"] = price;

            FB.LogPurchase(float.Parse(price), "KRW", purchaseParam);


        }
        catch (Exception ee)
        {
            Debug.Log("InAppFaceBookTracking Exception : " + ee.ToString());

            // When parsing or logging throws, a zero-amount KRW purchase with no parameters is
            // logged, so the purchase event is still recorded.
            FB.LogPurchase(0, "KRW", null);
        }
    }
}
