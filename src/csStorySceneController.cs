/*
 * Plays a story cutscene with a comic intro and typed speech bubbles. Start sets the audio
 * volumes, reads the story number, and loads every table row for that story into parallel line and
 * side lists. Start also sets up the header, background and portrait from the first matching row.
 * Animation-driven tags arrive through Listener and step the comic pages. The first "BlackCover"
 * tag starts the dialogue, and a later one updates the stored map progress. MentSetting and
 * ShowMent alternate through Invoke: MentSetting sizes and shows a bubble, ShowMent types it one
 * character at a time, and then MentSetting is invoked again for the next line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class csStorySceneController : csEventReceiver
{
    public csMessagePopup mMessagePopup;
    public Animator mBlackCoverAnim;
    public SpriteRenderer mRightSprite;
    public UILabel mActNameLabel;
    public UILabel mCharacterNameLabel;
    public Animator mTalkBoxAnim_Left;
    public Animator mTalkBoxAnim_Right;
    public GameObject mArrowLeftObj;
    public GameObject mArrowRightObj;
    public UISprite mLeftTalkBox;
    public UISprite mRightTalkBox;
    public UILabel mLeftTalkLabel;
    public UILabel mRightTalkLabel;
    public List<GameObject> mComicBookObj = new List<GameObject>();
    public List<Animator> mComicBookAnim = new List<Animator>();
    public GameObject mLoadingObj;
    /// <summary>
    /// mMentContainer and mTalkType are parallel lists filled in Start: each story line's text and
    /// its side ("Right" or anything else, treated as left).
    /// </summary>
    private List<string> mMentContainer = new List<string>();
    private List<string> mTalkType = new List<string>();
    /// <summary>
    /// Index of the line being shown; it advances only after a line finishes typing.
    /// </summary>
    private int mMentListIndex;
    /// <summary>
    /// Position of the next character of mTempMent to type.
    /// </summary>
    private int mMentIndex;
    /// <summary>
    /// The line currently being typed; empty means no line is in progress, and MentSetting acts
    /// only then.
    /// </summary>
    private string mTempMent = string.Empty;
    /// <summary>
    /// The side of the last shown line, compared with the next line's side to decide whether the
    /// bubbles swap.
    /// </summary>
    private string mCurrentDirection = string.Empty;
    /// <summary>
    /// Makes the header, background and portrait come from the first matching row only.
    /// </summary>
    private bool mSetting;
    /// <summary>
    /// True until the first "BlackCover" tag, which starts the dialogue; after that, the tag runs
    /// the map-progress update instead.
    /// </summary>
    private bool mIsPlay = true;
    private string mLanguage = string.Empty;
    /// <summary>
    /// Guards "MoveMap" so the battle scene load starts only once.
    /// </summary>
    private bool mIsLoad;
    
    // Use this for initialization
    void Start()
    {
        string tBGM = csPlayerSecure.GetInstance().GetString("BGM_AudioOption");
        // An empty option is treated like "Y": both categories play at full volume. The option is
        // also saved as "Y" so later runs read it.
        if(tBGM == "Y" || tBGM == string.Empty)
        {
            AudioController.SetCategoryVolume("BGM" , 1f);
            AudioController.SetCategoryVolume("Sound" , 1f);
        }
        else
        {
            AudioController.SetCategoryVolume("BGM" , 0f);
            AudioController.SetCategoryVolume("Sound" , 0f);
        }

        if(tBGM == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("BGM_AudioOption" , "Y");        
        }

        csBGMManager.PlayBGM("BGM_Morning_Walk");
        
        //스토리 불러옴
        string tStorySceneNumber = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
        // The stored value has a "Number_" prefix; for example, "Number_3" becomes 3. An empty
        // value falls back to story 1. A non-numeric value makes Int32.Parse throw.
        tStorySceneNumber = tStorySceneNumber.Replace("Number_" , string.Empty);
        if(tStorySceneNumber == string.Empty)
        {
            tStorySceneNumber = "1";
        }
        int tStoryIndex = System.Int32.Parse(tStorySceneNumber);
        string tStorySceneTable = "story_ment_table";
        XmlDocument tStorySceneXmlDoc = csXMLParserManager.GetInstance().GetXmlDocumentFileName(tStorySceneTable);      
        XmlNode tStorySceneRoot = tStorySceneXmlDoc.DocumentElement;
        // Rows are read in order, with child 0 holding the story number. The loop stops at the
        // first row with a larger number, so the rows must be sorted by that number for every
        // matching row to be collected.
        if(tStorySceneRoot.HasChildNodes == true)
        {
            mLanguage = csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
            if(mLanguage == string.Empty)
            {
                mLanguage = "kr";
            }
            XmlNodeList tStorySceneList = tStorySceneRoot.ChildNodes;
            for(int i = 0; i < tStorySceneList.Count; i++)
            {
                XmlNode tStorySceneNode = tStorySceneList[i];
                string tStoryPhaseNumber = string.Empty;
                tStoryPhaseNumber = tStorySceneNode.ChildNodes[0].InnerXml;            
                int tStoryPhaseIndex = System.Int32.Parse(tStoryPhaseNumber);
                if(tStoryPhaseIndex == tStoryIndex)
                {
                    if(mSetting == false)
                    {
                        mSetting = true;
                        if(mLanguage == "kr")
                        {
                            // Child 1 holds the Korean act name; child 2 is used for every other
                            // language.
                            mActNameLabel.text = tStorySceneNode.ChildNodes[1].InnerXml;
                        }
                        else
                        {
                            mActNameLabel.text = tStorySceneNode.ChildNodes[2].InnerXml;
                        }
                        GameObject tStorySceneObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("bg/" + tStorySceneNode.ChildNodes[3].InnerXml);
                        // The background prefab named in child 3 is placed at (0, -0.3, 0).
                        tStorySceneObj.transform.position = new Vector3(0f , -0.3f , 0f);

                        //캐릭터 표시
                        if(tStorySceneNode.ChildNodes[4].InnerXml == "king")
                        {
                            Sprite[] tSpriteHeroArray = Resources.LoadAll<Sprite>("images/PackingImage/HeroSprite_04");
                            Sprite tSpriteHero = null;

                            for(int j = 0; j < tSpriteHeroArray.Length; j++)
                            {
                                if(tSpriteHeroArray[j].name == "king")
                                {
                                    tSpriteHero = tSpriteHeroArray[j];
                                    break;
                                }
                            }
                            mRightSprite.sprite = tSpriteHero;
                        }
                        else
                        {
                            // A value without ':' makes tNameSplit[1] throw
                            // IndexOutOfRangeException.
                            string[] tNameSplit = tStorySceneNode.ChildNodes[4].InnerXml.Split(':');
                            Sprite[] tSpriteHeroArray = Resources.LoadAll<Sprite>("images/PackingImage/" + tNameSplit[1]);
                            Sprite tSpriteHero = null;

                            for(int j = 0; j < tSpriteHeroArray.Length; j++)
                            {
                                if(tSpriteHeroArray[j].name == tNameSplit[0])
                                {
                                    tSpriteHero = tSpriteHeroArray[j];
                                    break;
                                }
                            }
                            mRightSprite.sprite = tSpriteHero;
                        }

                        if(mLanguage == "kr")
                        {
                            // The character name uses child 5 for Korean and child 6 for every
                            // other language.
                            mCharacterNameLabel.text = tStorySceneNode.ChildNodes[5].InnerXml;
                        }
                        else
                        {
                            mCharacterNameLabel.text = tStorySceneNode.ChildNodes[6].InnerXml;
                        }
                    }

                    // Each matching row adds its side from child 7, keeping mTalkType aligned with
                    // mMentContainer.
                    mTalkType.Add(tStorySceneNode.ChildNodes[7].InnerXml);
                    
                    //해당 씬 정보 쌓음
                    int tLanguageIndex = 11;
                    if(mLanguage == "kr")
                    {
                        tLanguageIndex = 11;
                    }
                    else if(mLanguage == "en")
                    {
                        tLanguageIndex = 12;
                    }
                    else if(mLanguage == "jp")
                    {
                        tLanguageIndex = 13;
                    }
                    else if(mLanguage == "ch")
                    {
                        tLanguageIndex = 14;
                    }
                    else if(mLanguage == "tw")
                    {
                        tLanguageIndex = 15;
                    }
                    else if(mLanguage == "fr")
                    {
                        tLanguageIndex = 16;
                    }
                    else if(mLanguage == "ru")
                    {
                        tLanguageIndex = 17;
                    }
                    else if(mLanguage == "es")
                    {
                        tLanguageIndex = 18;
                    }
                    else if(mLanguage == "de")
                    {
                        tLanguageIndex = 19;
                    }


                    string tStoryMent = tStorySceneNode.ChildNodes[tLanguageIndex].InnerText;
                    // The table stores line breaks as a literal backslash-n; these become real
                    // newlines so the sizing code can split on them.
                    tStoryMent = tStoryMent.Replace("\\n", "\n");
                    mMentContainer.Add(tStoryMent);
                }
                else if(tStoryPhaseIndex > tStoryIndex)
                {
                    break;
                }
            }
        }
        mLeftTalkLabel.text = string.Empty;
        mRightTalkLabel.text = string.Empty;

        //튜토리얼 진행 체크
        string tIsStoryComic = csPlayerSecure.GetInstance().GetString("TutorialSate");
        // Unless TutorialSate is "Y", the comic intro plays first and its last page triggers the
        // cover. Otherwise, the cover animation starts at once.
        if(tIsStoryComic != "Y")
        {
            mComicBookObj[0].SetActive(true);
        }
        else
        {
            mBlackCoverAnim.SetTrigger("On");
        }
    }

    public override void Listener(string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null)
    {
        if (_tag == "MoveMap")
        {
            if (mIsLoad == false)
            {
                mIsLoad = true;
                // Started by name, so the coroutine runs LoadBattleScene until the async load
                // finishes.
                StartCoroutine("LoadBattleScene");
            }                        
        }
        else if(_tag == "BlackCover")
        {
            if(mIsPlay == true)
            {
                mIsPlay = false;
                MentSetting();
            }
            else
            {
                // A later "BlackCover" shows the loading object. For any story number other than 1
                // or empty, it also rewrites map progress. For example, StorySceneNumber
                // "Number_3" with MapNumber "Number_2" gives AgoMapNumber "Number_1", MapState_1
                // "Wait", MapState_2 "Battle", MapNumber "Number_3" and StageNumber "Number_1".
                mLoadingObj.SetActive(true);
                string tStorySceneNumber = csPlayerSecure.GetInstance().GetString("StorySceneNumber");
                tStorySceneNumber = tStorySceneNumber.Replace("Number_" , string.Empty);
                if(tStorySceneNumber != "1" && tStorySceneNumber != string.Empty)
                {
                    int tMapNumber = System.Int32.Parse(tStorySceneNumber);
                    tMapNumber--;

                    string tCurrentMap = csPlayerSecure.GetInstance().GetString("MapNumber");
                    tCurrentMap = tCurrentMap.Replace("Number_" , string.Empty);
                    int tCurrentMapNumber = System.Int32.Parse(tCurrentMap);
                    tCurrentMapNumber -= 1;

                    csPlayerSecure.GetInstance().SetString("AgoMapNumber" , "Number_" + tCurrentMapNumber.ToString());

                    csPlayerSecure.GetInstance().SetString("MapState_" + tCurrentMapNumber.ToString() , "Wait");

                    csPlayerSecure.GetInstance().SetString("MapState_" + tMapNumber.ToString() , "Battle");

                    csPlayerSecure.GetInstance().SetString("MapNumber" , "Number_" + tStorySceneNumber);
                    csPlayerSecure.GetInstance().SetString("StageNumber" , "Number_1");
                }
            }
        }        
        else if(_tag == "ComicBook_1")
        {
            // Comic tags alternate between swapping to the next page object and firing a "Show"
            // trigger on the current page's animator. They run through pages 0 to 4, then hide the
            // last page and start the cover.
            mComicBookObj[0].SetActive(false);
            mComicBookObj[1].SetActive(true);
        }
        else if(_tag == "ComicBook_2")
        {
            mComicBookAnim[0].SetTrigger("Show");
        }
        else if(_tag == "ComicBook_3")
        {
            mComicBookObj[1].SetActive(false);
            mComicBookObj[2].SetActive(true);
        }
        else if(_tag == "ComicBook_4")
        {
            mComicBookAnim[1].SetTrigger("Show");
        }
        else if(_tag == "ComicBook_5")
        {
            mComicBookObj[2].SetActive(false);
            mComicBookObj[3].SetActive(true);
        }
        else if(_tag == "ComicBook_6")
        {
            mComicBookAnim[2].SetTrigger("Show");
        }
        else if(_tag == "ComicBook_7")
        {
            mComicBookObj[3].SetActive(false);
            mComicBookObj[4].SetActive(true);
        }
        else if(_tag == "ComicBook_8")
        {
            mComicBookObj[4].SetActive(false);
            mBlackCoverAnim.SetTrigger("On");
        }
    }

    private void MentSetting()
    {
        if(mTempMent == string.Empty)
        {
            if(mMentListIndex < mMentContainer.Count)
            {
                if(mMentListIndex != 0)
                {
                    // For lines after the first, the same side as before clears that side's label
                    // and replays its Show trigger. A change of side clears the new side's label,
                    // hides the old bubble and shows the new one. The arrows point to whichever
                    // side is speaking.
                    if(mCurrentDirection == mTalkType[mMentListIndex])
                    {
                        if(mCurrentDirection == "Right")
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);

                            if(mTalkBoxAnim_Right.gameObject.activeSelf == false)
                            {
                                mTalkBoxAnim_Right.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Show");
                        }
                        else
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if(mTalkBoxAnim_Left.gameObject.activeSelf == false)
                            {
                                mTalkBoxAnim_Left.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Left.SetTrigger("Show");
                        }
                    }
                    else
                    {
                        if(mCurrentDirection == "Right")
                        {
                            mLeftTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(false);
                            mArrowLeftObj.SetActive(true);
                            if(mTalkBoxAnim_Left.gameObject.activeSelf == false)
                            {
                                mTalkBoxAnim_Left.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Hide");
                            mTalkBoxAnim_Left.SetTrigger("Show");   
                        }
                        else
                        {
                            mRightTalkLabel.text = string.Empty;
                            mArrowRightObj.SetActive(true);
                            mArrowLeftObj.SetActive(false);
                            if(mTalkBoxAnim_Right.gameObject.activeSelf == false)
                            {
                                mTalkBoxAnim_Right.gameObject.SetActive(true);
                            }
                            mTalkBoxAnim_Right.SetTrigger("Show");
                            mTalkBoxAnim_Left.SetTrigger("Hide");   
                        }
                    }
                }
                else
                {
                    // The first line only activates the bubble object for its side; no Show
                    // trigger is fired here.
                    if(mTalkType[mMentListIndex] == "Right")
                    {
                        mTalkBoxAnim_Right.gameObject.SetActive(true);
                    }
                    else
                    {
                        mTalkBoxAnim_Left.gameObject.SetActive(true);        
                    }
                }

                mTempMent = mMentContainer[mMentListIndex];
                mCurrentDirection = mTalkType[mMentListIndex];
                
                string[] tMentSplit = mTempMent.Split('\n');
                int tSpacingCount = 0;
                int tMentCount = 0;
                if(tMentSplit.Length > 1)
                {
                    int tLongNode = 0;
                    // Finds the longest newline-separated piece; on equal lengths, the later piece
                    // wins. tMentCount is its length, and tSpacingCount is its count of
                    // space-separated words.
                    for(int i = 0; i < tMentSplit.Length - 1; i++)
                    {
                        if(tMentSplit[tLongNode].Length > tMentSplit[i + 1].Length)
                        {
                            tMentCount = tMentSplit[tLongNode].Length;
                            tSpacingCount = tMentSplit[tLongNode].Split(' ').Length;
                        }
                        else
                        {
                            tLongNode = i + 1;
                            tMentCount = tMentSplit[i + 1].Length;
                            tSpacingCount = tMentSplit[i + 1].Split(' ').Length;
                        }
                    }                    
                }
                else
                {
                    tMentCount = tMentSplit[0].Length;
                    tSpacingCount = tMentSplit[0].Split(' ').Length;
                }
                // For example, a two-piece Korean line whose longer piece is "efghij" gives 6
                // characters and 1 word. That becomes 5 after the decrement, minus 1/2 = 0, which
                // stays 5. The width is then 65 + 4 * 25 = 165, and the height is 85.
                tMentCount--;
                tSpacingCount /= 2;
                tMentCount -= tSpacingCount;

                // English halves the count and uses 30 per character, unless the halved count
                // exceeds 12. For example, 31 characters with 6 words gives 30 - 3 = 27, halved to
                // 13, so the width is 65 + 12 * 25 = 365.
                if(mLanguage == "en")
                {
                    tMentCount /= 2;
                }
                int tStartWidth = 65;
                int tStartHeight = 50;
                int tWidth = 25;

                if(mLanguage == "en")
                {
                    tWidth = 30;
                }

                if(tMentCount > 12)
                {
                    tWidth = 25;
                }
                tStartWidth += (tMentCount - 1) * tWidth;                

                // Only two- or three-piece lines grow the bubble height, to 85 or 120; one piece
                // or more than three pieces keep 50.
                if(tMentSplit.Length == 2)
                {
                    tStartHeight = 85;
                }
                else if(tMentSplit.Length == 3)
                {
                    tStartHeight = 120;
                }

                if(mCurrentDirection == "Right")
                {
                    mRightTalkBox.width = tStartWidth;
                    mRightTalkBox.height = tStartHeight;
                }
                else
                {
                    mLeftTalkBox.width = tStartWidth;
                    mLeftTalkBox.height = tStartHeight;
                }

                ShowMent();
            }
            else
            {
                Debug.Log("끄읏");
                // After the last line, the cover's "Off" trigger fires; nothing here schedules
                // another MentSetting.
                mBlackCoverAnim.SetTrigger("Off");
            }
        }        
    }
    
    private IEnumerator LoadBattleScene()
	{
		// Start an asynchronous operation to load the level        
		var async = Application.LoadLevelAsync("SceneBattle");
		// While the asynchronous operation to load the new level is not yet done, continue waiting until it is done
        while (!async.isDone)
        {
            // Yields once per frame until the scene finishes loading.
            yield return true;
        }
	}


    private void ShowMent()
    {
        // Each call plays the typing sound, appends one character, and schedules the next
        // character 0.05 seconds later.
        csBGMManager.PlayEffect("Sound_0_16_text");

        char tMent = mTempMent[mMentIndex];
        if(mCurrentDirection == "Right")
        {
            mRightTalkLabel.text += tMent;
        }
        else
        {
            mLeftTalkLabel.text += tMent;
        }
        mMentIndex++;
        if(mTempMent.Length > mMentIndex)
        {
            Invoke("ShowMent", 0.05f);
        }
        else
        {
            // Once the line is fully typed, the state is reset so MentSetting accepts the next
            // line, which starts after one second.
            mMentIndex = 0;
            mTempMent = string.Empty;
            mMentListIndex++;
            Invoke("MentSetting", 1f);
        }
    }

    public void ShowMessagePopup(string _msg, csEventReceiver _listener, string _tag , string _buttonMsg)
    {
        // Cancelling both pending invokes pauses the dialogue. Because mTempMent stays non-empty,
        // a later MentSetting call does nothing until ShowMent runs again.
        if(IsInvoking("ShowMent") == true)
        {
            CancelInvoke("ShowMent");
        }

        if(IsInvoking("MentSetting") == true)
        {
            CancelInvoke("MentSetting");
        }

        mMessagePopup.ShowMessage(_msg, _listener, _tag, _buttonMsg);
    }
}
