/*
 * Shows a spinning loading sprite with a message that gains trailing dots. ShowLoading resets the
 * angle and starts two repeating invokes, one rotating the sprite every mTime seconds and one
 * animating the dots every half second; CloseLoading cancels both and hides the object.
 */
using UnityEngine;

public class csLoadingRotation : MonoBehaviour
{
    public UILabel mLoadingLabel;
    public GameObject mLoadingSprite;

    public float mTime = 0.01f;

    float mRotation_z;

    int mLoadingCount;

    string mMsg = string.Empty;

    public void ShowLoading( string _msg )
    {
        mMsg = _msg;
        mRotation_z = 0f;

        mLoadingLabel.text = mMsg;

        this.gameObject.SetActive( true );

        mLoadingSprite.transform.rotation = Quaternion.Euler( 0f, 0f, mRotation_z );

        InvokeRepeating( "LoadingRotation", mTime, mTime );
        InvokeRepeating( "LoadingLabel", 0.5f, 0.5f );
    }

    public void CloseLoading()
    {
        CancelInvoke( "LoadingRotation" );
        CancelInvoke( "LoadingLabel" );

        this.gameObject.SetActive( false );
    }

    void LoadingRotation()
    {
        // Turns 2 degrees per tick in the negative direction, then wraps to 0 at -360.
        mRotation_z -= 2f;

        mLoadingSprite.transform.rotation = Quaternion.Euler( 0f, 0f, mRotation_z );

        if( mRotation_z <= -360f )
        {
            mRotation_z = 0f;
        }
    }

    void LoadingLabel()
    {
        // Appends a dot on each of six ticks, then restores the plain message on the seventh.
        if( mLoadingCount < 6 )
        {
            mLoadingLabel.text += ".";
            mLoadingCount++;
        }
        else
        {
            mLoadingCount = 0;
            mLoadingLabel.text = mMsg;
        }
    }
}
