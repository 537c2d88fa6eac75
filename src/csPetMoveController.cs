/*
 * Animates a pet sprite that wanders left and right along a fixed height. PetImageSetting must run
 * first, because it fills the sprite lookup that MoveAnimation reads. While mIsPlay is set, Update
 * moves the pet toward random x targets. Frame changes and movement are independent: MoveAnimation
 * advances one frame per call, and movement happens every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPetMoveController : MonoBehaviour
{
    public SpriteRenderer mSpriteRenderer;
    public bool mIsPlay;
    private int mMoveIndex;
    public string mPetIndex = "1";
    private Vector3 mMoveRandomPos = Vector3.zero;

    /// <summary>
    /// Filled by PetImageSetting; Dictionary.Add throws on a repeated sprite name, so a second call
    /// on the same instance fails.
    /// </summary>
    private Dictionary<string, Sprite> mPetImage = new Dictionary<string, Sprite>();

    // Update is called once per frame
    void Update()
    {
        if(mIsPlay)
        {
            MoveToRandom();
        }
    }

    public void PetImageSetting()
    {
        Sprite[] tSpriteArray = Resources.LoadAll<Sprite>("images/PackingImage/MonsterSprite_02");
        for(int i = 0; i < tSpriteArray.Length; i++)
        {
            if(tSpriteArray[i].name.Contains("pet_ss_move_") == true)
            {
                mPetImage.Add(tSpriteArray[i].name, tSpriteArray[i]);
            }
        }
    }

    public void MoveAnimation()
    {
        // Calls one to six show frames "01" to "06"; the seventh call shows "01" and resets the
        // counter to 0, so the next call shows "01" again.
        mMoveIndex++;
        string tIndex = "01";
        if (mMoveIndex == 7)
        {
            tIndex = "01";
            mMoveIndex = 0;
        }
        else
        {
            tIndex = mMoveIndex.ToString();
        }

        if(tIndex.Length == 1)
        {
            tIndex = "0" + tIndex;
        }
        // The key is "pet_ss_move_" + mPetIndex + "_" + two digits; a missing sprite throws
        // KeyNotFoundException.
        Sprite tSprite = mPetImage["pet_ss_move_" + mPetIndex + "_" + tIndex];
        mSpriteRenderer.sprite = tSprite;
    }

    private void MoveToRandom()
    {
        //목표 설정
        if(mMoveRandomPos == Vector3.zero)
        {
            // Vector3.zero means no current target; a new x in [-1.4, 1.4] is picked at the pet's
            // present height.
            float tR = Random.Range(-1.4f , 1.4f);            
            mMoveRandomPos = new Vector3(tR, transform.position.y, 0);
        }

        //방향 설정                
        if(mMoveRandomPos.x > transform.position.x)
        {
            transform.rotation = Quaternion.Euler(0 , 0 , 0);
        }
        else
        {
            // A 180-degree turn about Y mirrors the sprite so it faces left when the target lies
            // at or left of it.
            transform.rotation = Quaternion.Euler(0 , 180 , 0);
        }

        // The pet moves at 0.1 units per second; once within 0.01 of the target, the target is
        // cleared so the next frame picks another.
        Vector2 tPosition = Vector2.MoveTowards(new Vector3(transform.position.x , transform.position.y), mMoveRandomPos, Time.deltaTime * 0.1f);
        transform.position = new Vector3(tPosition.x, tPosition.y , 0);
        float tD = Vector2.Distance(transform.position, mMoveRandomPos);
        if(tD < 0.01f)
        {            
            mMoveRandomPos = Vector3.zero;
        }
    }
}
