using UnityEngine;

public class csMonsterMovePosX : MonoBehaviour
{
    public bool mIsPlay;
    public float mPosX = 0.01f;
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Moves by mPosX each physics step, so speed follows the fixed timestep rate. Negative values
    /// move left.
    /// </summary>
    void FixedUpdate()
    {
        if (mIsPlay)
        {
            Vector3 _pos = this.transform.position;
            _pos.x += mPosX;
            this.transform.position = _pos;
        }
    }
}
