/*
 * A popup lets the player choose between uploading local game data to a server and loading saved
 * data from it. ShowPoup activates the popup and fills its labels. The button handlers switch
 * between the first choice panel and the save, load and fail panels. Saving runs a coroutine that
 * posts the user key, data version and game data, then acts on the status in the JSON reply.
 * Loading is passed to csDataReadWriteManager and is guarded by mLoadState.
 */
using UnityEngine;
using System.Collections;
using Valvivel.JSON;

public class csDataVersionCheckPopup : MonoBehaviour
{
    public csIntroController mIntroController;

    public GameObject mFirstObj;
    public GameObject mServerDataSave;
    public GameObject mSaveFailObj;
    public GameObject mServerDataLoad;

    public UILabel mFirstUserIdLabel;
    public UILabel mFirstUserLastUpdateLabel;

    /// <summary>
    /// Set when a server load begins; while it is true, further load presses and the load cancel
    /// button do nothing.
    /// </summary>
    bool mLoadState;

    public void ShowPoup( string _date )
    {
        gameObject.SetActive( true );

        string uniqueKey = csStringUtill.GetUniqueKeyCloud();
        string userNickName = csPlayerSecure.GetInstance().GetString( "UserNickName" );

        // The id label is filled only when both the cloud key and the nickname are non-empty;
        // otherwise it keeps its previous text.
        if( uniqueKey != string.Empty && userNickName != string.Empty )
        {
            string tempStr = LO.UILabelString( "Text_1_787" );
            tempStr = tempStr.Replace( "VALUE_1", csPlayerSecure.GetInstance().GetString( "UserNickName" ) );
            tempStr = tempStr.Replace( "VALUE_2", csStringUtill.GetUniqueKeyCloud() );

            mFirstUserIdLabel.text = tempStr;
        }

        string tempMsg = LO.UILabelString( "Text_1_797" );
        // The "[VALUE]" token in the localized text is replaced by _date exactly as passed, with
        // no formatting.
        tempMsg = tempMsg.Replace( "[VALUE]", _date );

        mFirstUserLastUpdateLabel.text = tempMsg;
    }

    public void ButtonActionDataSaveServer()
    {
        mFirstObj.SetActive( false );
        mServerDataSave.SetActive( true );
    }

    public void ButtonActionDataLoadServer()
    {
        mFirstObj.SetActive( false );
        mServerDataLoad.SetActive( true );
    }

    public void ButtonActionDataLoad()
    {
        if( !mLoadState )
        {
            // Set before the call so that repeated presses cannot start a second load.
            mLoadState = true;

            csDataReadWriteManager.GetInstance().LoadUserDataFromServer();
        }
    }

    public void ButtonActionDataLoadCancel()
    {
        if( !mLoadState )
        {
            mFirstObj.SetActive( true );
            mServerDataLoad.SetActive( false );
        }
    }

    public void ButtonActionDataSaveCancel()
    {
        mFirstObj.SetActive( true );
        mServerDataSave.SetActive( false );
    }

    public void ButtonActionDataSaveServerStart()
    {
        // Unity coroutines must be started from a MonoBehaviour, so the upload runs through
        // StartCoroutine.
        StartCoroutine( DataSaveToServer() );
    }

    public IEnumerator DataSaveToServer()
    {
        string GameData = csDataReadWriteManager.GetInstance().GetGameData();

        // Empty game data skips the request entirely and only logs a message.
        if( GameData != string.Empty )
        {
            WWWForm form = new WWWForm();

            form.AddField( "userId", csStringUtill.GetUniqueKeyCloud() );
            form.AddField( "deviceVersion", csStringUtill.GetCurrentUserDataVersion() );
            form.AddField( "deviceGameData", GameData );

            Debug.Log( "DataSaveServer" );

            WWW www = new WWW( "https://api.game.example:8888/check/insertGameData", form );

            // Suspends the coroutine until the request completes.
            yield return www;

            if( www.text != string.Empty )
            {
                JSONObject JsonTemp = new JSONObject( www.text );

                // ToString on a JSON string keeps its quotes, so they are stripped before the
                // status is compared.
                string Status = JsonTemp.GetField( "status" ).ToString().Replace( "\"", string.Empty );

                Debug.Log( "Data Save Success Status === " + Status );

                if( Status == "1" )
                {
                    string UserData = JsonTemp.GetField( "userData" ).ToString().Replace( "\"", string.Empty );

                    Debug.Log( "Data Save Success Data === " + UserData );

                    // The data version from the reply becomes the current local data version.
                    csStringUtill.SetCurrentUserDataVersion( JsonTemp.GetField( "SERVER_DATA_VERSION" ).ToString().Replace( "\"", string.Empty ) );

                    // Hides the popup and resets every panel to the first view, so the next
                    // ShowPoup opens at the choice screen.
                    gameObject.SetActive( false );

                    mFirstObj.SetActive( true );
                    mServerDataSave.SetActive( false );
                    mServerDataLoad.SetActive( false );

                    mIntroController.CheckEventHero();
                }
                else if( Status == "-3" )
                {
                    // Status "-3" swaps the save panel for the fail panel; any other status leaves
                    // the popup unchanged.
                    mSaveFailObj.SetActive( true );

                    mServerDataSave.SetActive( false );
                }
            }
        }
        else
        {
            Debug.Log( "GameData NULL" );
        }
    }

    public void ButtonActionFail()
    {
        // Returns from the fail panel to the first choice view.
        mFirstObj.SetActive( true );
        mSaveFailObj.SetActive( false );
    }
}
