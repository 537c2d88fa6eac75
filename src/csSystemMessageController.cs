/*
 * Shows one system message at a time for a set duration and ignores new messages while one is
 * visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSystemMessageController : csEventReceiver
{
    public GameObject mMessageObj;
    public UILabel mMessageLabel;

    public Animator mAnim;

    public void ShowSysMessage( string _msg, float _time = 3f )
    {
        if( !mMessageObj.activeSelf )
        {
            if( mAnim == null )
            {
                mAnim = mMessageObj.GetComponent<Animator>();
            }

            mMessageLabel.text = _msg;

            mMessageObj.SetActive( true );

            // After _time seconds (3 by default) the Off trigger is fired.
            Invoke( "MessageOff", _time );
        }
    }

    void MessageOff()
    {
        // Only starts the hide animation; the object stays active until Listener receives
        // "MessageOff", so new messages are dropped until then.
        mAnim.SetTrigger( "Off" );
    }

    public override void Listener( string _tag = "", Dictionary<string, string> _info = null, Transform _transform = null )
    {
        if( _tag == "MessageOff" )
        {
            mMessageObj.SetActive( false );
        }
    }
}
